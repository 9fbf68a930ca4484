/*
 * Helpers that pause and restart a System.Threading.Timer, and that treat a sequence of KeyValue
 * pairs as a small map. The map helpers search by linear scan with Key.Equals, so the first pair
 * with a key wins and later duplicates are never seen.
 */
using System.Collections.Generic;
using System.Threading;

namespace XiuZhen.Data {
    public static class Extensions {
        
        /// <summary>
        /// An infinite due time and period stop all further callbacks until Start is called.
        /// </summary>
        public static void Stop(this Timer timer) {
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// The first callback comes after interval milliseconds, then one comes every interval.
        /// </summary>
        public static void Start(this Timer timer, int interval) {
            timer.Change(interval, interval);
        }

        public static bool ContainsKey<K, V>(this IEnumerable<KeyValue<K, V>> keyValues, K key) {
            foreach (var keyValue in keyValues) {
                if (keyValue.Key.Equals(key)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A missing key returns default(V), which looks the same as a stored 0 or null; call
        /// ContainsKey first if the difference matters.
        /// </summary>
        public static V GetValue<K, V>(this IEnumerable<KeyValue<K, V>> keyValues, K key) {
            foreach (var keyValue in keyValues) {
                if (keyValue.Key.Equals(key)) {
                    return keyValue.Value;
                }
            }

            return default(V);
        }

        public static KeyValue<K, V> Get<K, V>(this IEnumerable<KeyValue<K, V>> keyValues, K key) {

            foreach (var keyValue in keyValues) {
                if (keyValue.Key.Equals(key)) {
                    return keyValue;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds each of the values in others to the matching source entry, or appends a new pair;
        /// for example, source [(a,2)] with others [(a,3),(b,1)] gives [(a,5),(b,1)].
        /// </summary>
        public static void AppendValues<K>(this List<KeyValue<K, int>> source, List<KeyValue<K, int>> others) {
            foreach (var other in others) {
                if (source.ContainsKey(other.Key)) {
                    source.Get(other.Key).Value += other.Value;

                } else {
                    source.Add(new KeyValue<K, int>(other.Key, other.Value));
                }
            }
        }

    }

}
