/*
 * Response describing a location's leader name, a challenge time, and a map from int key to member
 * count. Write sends the name only when non-empty, the timestamp always, and then the map as a
 * count tag followed by pairs of numbers. Each of those numbers has a filler tag that Read skips.
 * Read dispatches per tag and adds each pair to Populations.
 */
using System.Collections.Generic;
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 地区势力响应数据
    /// </summary>
    public class LocationZhongZuResponseModel : DataModel
    {
        public string ZuZhang;
        /// <summary>
        /// Sent as a whole number even when zero, because Write always emits it.
        /// </summary>
        public long RequestTiaoZhanTimestamp;
        public Dictionary<int, int> Populations = new Dictionary<int, int>();

        public override short Type => (short)ResponseType.LocationZhongZuStatus;

        private class Types
        {
            public const byte ZuZhang = 1; // 族长
            public const byte RequestTiaoZhanTimestamp = 2; // 发起挑战时间
            public const byte LocationZhongZuPopulation = 3; // 族人人数
           
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.ZuZhang:
                    ZuZhang = Helper.ReadString(br);
                    break;

                case Types.RequestTiaoZhanTimestamp:
                    RequestTiaoZhanTimestamp = Helper.ReadNumber(br);
                    break;

                case Types.LocationZhongZuPopulation:

                    // Each entry is a key number and a value number, each preceded by a filler tag
                    // byte that is skipped here.
                    int count = (int)Helper.ReadNumber(br);
                    for (int i = 0; i < count; i++)
                    {
                        br.ReadByte();
                        int key = (int)Helper.ReadNumber(br);

                        br.ReadByte();
                        int value = (int)Helper.ReadNumber(br);

                        // A repeated key makes Dictionary.Add throw ArgumentException.
                        Populations.Add(key, value);
                    }
                    break;
            }
        }

        protected override void Write(BinaryWriter bw)
        {
            // A null or empty ZuZhang is left out, so the receiving side keeps its field as null.
            if (!string.IsNullOrEmpty(ZuZhang))
            {
                Helper.WriteString(bw, Types.ZuZhang, ZuZhang);
            }

            Helper.WriteNumber(bw, Types.RequestTiaoZhanTimestamp, RequestTiaoZhanTimestamp);

            // The count precedes the pairs, and each key and value goes out with a filler tag of
            // 0.
            Helper.WriteNumber(bw, Types.LocationZhongZuPopulation, Populations.Count);
            foreach (KeyValuePair<int, int> keyValue in Populations)
            {
                Helper.WriteNumber(bw, 0, keyValue.Key);
                Helper.WriteNumber(bw, 0, keyValue.Value);
            }
        }
    }
}
