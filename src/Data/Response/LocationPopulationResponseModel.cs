/*
 * Response carrying a map from int key to int count. It is sent as one count tag followed by
 * key/value pairs, each written as a number with a throwaway tag. Read skips that tag byte for
 * every number and adds each pair to Populations.
 */
using System.Collections.Generic;
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 地区人数响应数据
    /// </summary>
    public class LocationPopulationResponseModel : DataModel
    {
        /// <summary>
        /// Created at declaration, so Read can add to it and Write can read Count right away.
        /// </summary>
        public Dictionary<int, int> Populations = new Dictionary<int, int>();

        public override short Type => (short)ResponseType.LocationPopulations;

        private class Types
        {
            public const byte Count = 1;
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Count:
                    // Each pair is two tagged numbers. The ReadByte calls skip the 0 tags that
                    // Write puts before every key and value.
                    int count = (int)Helper.ReadNumber(br);
                    for (int i = 0; i < count; i++)
                    {
                        br.ReadByte();
                        int key = (int)Helper.ReadNumber(br);

                        br.ReadByte();
                        int value = (int)Helper.ReadNumber(br);

                        // Dictionary.Add throws ArgumentException if a key repeats, either in the
                        // stream or in entries already present in Populations.
                        Populations.Add(key, value);
                    }
                    break;
            }
        }

        protected override void Write(BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.Count, Populations.Count);
            foreach (KeyValuePair<int, int> keyValue in Populations)
            {
                // Tag 0 is only a filler for the slot the reader skips with ReadByte.
                Helper.WriteNumber(bw, 0, keyValue.Key);
                Helper.WriteNumber(bw, 0, keyValue.Value);
            }
        }
    }
}
