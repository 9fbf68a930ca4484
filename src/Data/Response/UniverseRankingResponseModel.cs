/*
 * Response carrying a list of UniverseRankingRecord entries and a Spacing value, in the same
 * layout as RankingResponseModel. Write sends Spacing, then the count, then each record. Read
 * handles each tag in its own case and, for Length, parses that many records back to back from the
 * stream.
 */
using System.Collections.Generic;
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 排行榜响应数据
    /// </summary>
    public class UniverseRankingResponseModel : DataModel
    {
        public override short Type => (short)ResponseType.UniverseRanking;
        /// <summary>
        /// Always written as a whole number under the Spacing tag.
        /// </summary>
        public int Spacing;
        private class Types
        {
            public const byte Length = 1;
            public const byte Spacing = 2;
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                // The count is read as a long. That many UniverseRankingRecords follow directly in
                // the stream, and each is appended.
                case Types.Length: //总人数
                    long length = Helper.ReadNumber(br);
                    for (int i = 0; i < length; i++)
                    {
                        UniverseRankingRecord record = new UniverseRankingRecord();
                        record.Read(br);
                        RankingRecords.Add(record);
                    }
                    break;
                case Types.Spacing://轮训间隔
                    this.Spacing = (int)Helper.ReadNumber(br);
                    break;
            }
        }


        protected override void Write(BinaryWriter bw)
        {
            // Spacing is written before the count even though its tag is 2, because Read matches
            // each tag in its own case.
            Helper.WriteNumber(bw, Types.Spacing, this.Spacing);
            Helper.WriteNumber(bw, Types.Length, RankingRecords.Count);
            foreach (var item in RankingRecords)
            {
                item.Write(bw);
            }
        }


        public List<UniverseRankingRecord> RankingRecords = new List<UniverseRankingRecord>();
    }
}
