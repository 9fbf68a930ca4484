/*
 * Response carrying two counts, a reward string, and a list of log strings. Write sends the counts
 * and the reward string, then a log count followed by each log string under a filler tag. Read
 * skips that filler byte for each log. Each tag is matched by its own case in Read, so the write
 * order need not follow the tag numbers.
 */
using System.Collections.Generic;
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 势力夺山状态响应数据
    /// </summary>
    public class ShiDaoStatusResponseModel : DataModel
    {
        public override short Type => (short)ResponseType.ShiDaoStatus;

        public int ShiDaoCount;

        public string Rewards;
        public int TiaoZhanCount;
        /// <summary>
        /// Each entry goes out as its own tagged string after the count.
        /// </summary>
        public List<string> Logs = new List<string>();

        private class Types
        {
            public const byte ShiDaoCount = 1;
            public const byte Rewards = 2;
            public const byte TiaoZhanCount = 3;
            public const byte LogLength = 4;
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.ShiDaoCount:
                    this.ShiDaoCount = (int)Helper.ReadNumber(br);
                    break;
                case Types.Rewards:
                    Rewards = Helper.ReadString(br);
                    break;
                case Types.TiaoZhanCount:
                    this.TiaoZhanCount = (int)Helper.ReadNumber(br);
                    break;
                // Reads the count, then for each log skips the filler tag byte and reads the
                // string. Strings are appended to Logs.
                case Types.LogLength:
                    int logLength = (int)Helper.ReadNumber(br);
                    for (int i = 0; i < logLength; i++)
                    {
                        br.ReadByte();
                        string json = Helper.ReadString(br);
                        Logs.Add(json);
                    }
                    break;
            }
        }

        protected override void Write(BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.ShiDaoCount, ShiDaoCount);
            Helper.WriteNumber(bw, Types.TiaoZhanCount, TiaoZhanCount);
            // Always written, even when Rewards is null or empty.
            Helper.WriteString(bw, Types.Rewards, Rewards);

            Helper.WriteNumber(bw, Types.LogLength, Logs.Count);
            foreach (var item in Logs)
            {
                // Tag 1 here is only a filler. Read discards it with ReadByte instead of checking
                // it.
                Helper.WriteString(bw, 1, item);
            }
        }
    }
}
