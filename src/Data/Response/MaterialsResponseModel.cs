/*
 * Response carrying a list of resource records, an optional time, and a rewards flag. Its Type is
 * set by the constructor and defaults to Materials. Write sends the list as a count followed by
 * each record, adds Time only when it has a value, and always sends the flag as 1 or 0. Read fills
 * the matching field for each tag and then passes the same tag to the base Read.
 */
using System.Collections.Generic;
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 材料响应数据
    /// </summary>
    public class MaterialsResponseModel : DataModel
    {
        /// <summary>
        /// Set only by the constructors. The parameterless constructor and both resource
        /// constructors use Materials.
        /// </summary>
        private short type;
        public override short Type => type;

        public List<ResourceRecord> Materials = new List<ResourceRecord>();
        public long? Time;
        /// <summary>
        /// Sent as 1 or 0.
        /// </summary>
        public bool IsRewards = false;

        private class Types
        {
            public const byte MaterialsLength = 1;
            public const byte Time = 2;
            public const byte IsRewards = 3;
        }

        public MaterialsResponseModel()
        {
            type = (short)ResponseType.Materials;
        }

        public MaterialsResponseModel(ResponseType type)
        {
            this.type = (short)type;
        }

        /// <summary>
        /// Shortcut that builds a Materials response already holding one resource entry.
        /// </summary>
        public MaterialsResponseModel(ResourceType type, Number number)
        {
            this.type = (short)ResponseType.Materials;
            this.Materials.Add(new ResourceRecord(type, number));
        }

        public MaterialsResponseModel(ResourceType type, long value)
        {
            this.type = (short)ResponseType.Materials;
            this.Materials.Add(new ResourceRecord(type, value));
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.MaterialsLength:
                    // The count is read as a long. The loop then reads that many ResourceRecords
                    // from the stream and appends them.
                    long length = Helper.ReadNumber(br);
                    for (int i = 0; i < length; i++)
                    {
                        ResourceRecord record = new ResourceRecord();
                        record.Read(br);
                        this.Materials.Add(record);
                    }
                    break;

                case Types.Time:
                    this.Time = Helper.ReadNumber(br);
                    break;

                case Types.IsRewards:
                    // Only an exact 1 sets the flag. Any other value, 2 included, reads as false.
                    this.IsRewards = Helper.ReadNumber(br) == 1;
                    break;
            }

            // Runs for every tag, including those already handled in the switch above.
            base.Read(br, type);
        }

        protected override void Write(BinaryWriter bw)
        {
            // The list is always sent, even when empty: the count 0 with no records after it.
            Helper.WriteNumber(bw, Types.MaterialsLength, this.Materials.Count);
            for (int i = 0; i < this.Materials.Count; i++)
            {
                this.Materials[i].Write(bw);
            }

            if (Time.HasValue)
            {
                Helper.WriteNumber(bw, Types.Time, Time.Value);
            }

            // Always written, so the reader sees the flag even when it is false.
            Helper.WriteNumber(bw, Types.IsRewards, IsRewards ? 1:0);
        }

        /// <summary>
        /// Appends a resource entry. Duplicate resource types are kept as separate entries.
        /// </summary>
        public void AddResource(ResourceType type, Number number)
        {
            this.Materials.Add(new ResourceRecord(type, number));
        }

        public void AddResource(ResourceType type, long value)
        {
            this.Materials.Add(new ResourceRecord(type, value));
        }
    }
}
