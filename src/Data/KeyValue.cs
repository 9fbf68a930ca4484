/*
 * Mutable serializable key-value pair, with concrete subclasses for the key and value types the
 * data records use. The subclasses add the parameterless constructors that the generic base lacks.
 */
using System;

namespace XiuZhen.Data {
    [Serializable]
    public class KeyValue<K, V> {
        [Savable]
        public K Key;
        [Savable]
        public V Value;

        public KeyValue(K key, V value) {
            this.Key = key;
            this.Value = value;
        }

        /// <summary>
        /// Formats the pair as "Key, Value"; for example, KVIntInt(3, 7) gives "3, 7".
        /// </summary>
        public override string ToString() {
            return string.Format("{0}, {1}", Key.ToString(), Value.ToString());
        }
    }

    [Serializable]
    public class KVBuffTypeNumber : KeyValue<BuffType, Number> {

        /// <summary>
        /// Defaults to BuffType.Exp with a null Number until Value is set.
        /// </summary>
        public KVBuffTypeNumber() : this(BuffType.Exp, null) {

        }

        public KVBuffTypeNumber(BuffType key, Number value) : base(key, value) {

        }
    }

    [Serializable]
    public class KVIntInt : KeyValue<int, int> {

        public KVIntInt() : this(0, 0) {

        }

        public KVIntInt(int key, int value) : base(key, value) {

        }
    }

    [Serializable]
    public class KVIntString : KeyValue<int, string> {

        public KVIntString() : this(0, string.Empty) {

        }

        public KVIntString(int key, string value) : base(key, value) {

        }
    }
}
