/*
 * Records one resource amount as its ResourceType plus a nested NumberRecord, a plain long Value,
 * or both. Each of the two is written only when present. The nested record is written inline in
 * the same stream right after its tag, so the reader and writer must handle it in the same
 * sequence.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace XiuZhen.Data
{
    public class ResourceRecord : BaseRecord
    {
        private class Types
        {
            public const byte Type = 1;
            public const byte Number = 2;
            public const byte Value = 3;
        }

        public ResourceType ResourceType;

        public NumberRecord Number;

        public long? Value;

        protected override int FieldCount => 2;

        /// <summary>
        /// Leaves Number and Value null; ReadCore fills in whichever of them the stream carries.
        /// </summary>
        public ResourceRecord()
        {
               
        }

        public ResourceRecord(ResourceType type, Number number)
        {
            this.ResourceType = type;
            Number = new NumberRecord(number);
        }

        public ResourceRecord(ResourceType type, long value)
        {
            this.ResourceType = type;
            this.Value = value;
        }

        protected override void ReadCore(System.IO.BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Type:
                    ResourceType = (ResourceType)Helper.ReadNumber(br);
                    break;
                // The number after this tag is only a marker, because WriteCore writes the tag
                // value itself, so it is discarded. The nested record's own fields follow directly
                // and are read by a new NumberRecord from the same reader.
                case Types.Number:
                    Helper.ReadNumber(br);
                    Number = new NumberRecord();
                    Number.Read(br);
                    break;
                case Types.Value:
                    Value = Helper.ReadNumber(br);
                    break;
            }
        }

        protected override void WriteCore(System.IO.BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.Type, (long)ResourceType);

            if (Number != null)
            {
                // Writes the tag with a placeholder value so that the reader reaches the
                // Types.Number case. The nested record then writes its fields immediately after,
                // and ReadCore depends on exactly this sequence.
                Helper.WriteNumber(bw, Types.Number, Types.Number);
                Number.Write(bw);
            }
            // A null Value writes nothing, so a record read back keeps Value null.
            if (Value != null)
            {
                Helper.WriteNumber(bw, Types.Value, Value.Value);
            }
        }
    }

}
