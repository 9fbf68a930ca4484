/*
 * Response carrying three whole-number counters and a list of JiYuanItem entries. Write sends the
 * counters, then the item count, then for each item three numbers (LocationId, Level, Count), each
 * with a filler tag of 1. Read reads the counters by tag and, for the list, skips each filler byte
 * and fills the item fields in that fixed order.
 */
using System.Collections.Generic;
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 世界BOSS的状态响应数据
    /// </summary>
    public class WorldBossStatusResponseModel : DataModel
    {
        public override short Type => (short)ResponseType.WorldBossStatus;

        public int AttackCount;
        public int JieYuan;
        public int ChuDao;
        /// <summary>
        /// Each item is sent as three numbers with no per-item record type, so the field order in
        /// Write and Read must match.
        /// </summary>
        public List<JiYuanItem> JiYuanItems = new List<JiYuanItem>();

        private class Types
        {
            public const byte AttackCount = 1;
            public const byte JieYuan = 2;
            public const byte ChuDao = 3;
            public const byte JiYuanCount = 4;
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.AttackCount:
                    this.AttackCount = (int)Helper.ReadNumber(br);
                    break;
                case Types.JieYuan:
                    this.JieYuan = (int)Helper.ReadNumber(br);
                    break;
                case Types.ChuDao:
                    this.ChuDao = (int)Helper.ReadNumber(br);
                    break;
                // Reads the item count, then three tagged numbers per item. For example, a count
                // of 2 is followed by six tag/number pairs.
                case Types.JiYuanCount:

                    int jiyuanCount = (int)Helper.ReadNumber(br);
                    for (int i = 0; i < jiyuanCount; i++)
                    {
                        JiYuanItem jiyuan = new JiYuanItem();
                        // The tag byte before each field is skipped rather than checked, so item
                        // fields are identified only by their position.
                        br.ReadByte();
                        jiyuan.LocationId = (int)Helper.ReadNumber(br);

                        br.ReadByte();
                        jiyuan.Level = (int)Helper.ReadNumber(br);

                        br.ReadByte();
                        jiyuan.Count = (int)Helper.ReadNumber(br);

                        JiYuanItems.Add(jiyuan);
                    }
                    break;
            }
        }

        protected override void Write(BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.AttackCount, AttackCount);
            Helper.WriteNumber(bw, Types.JieYuan, JieYuan);
            Helper.WriteNumber(bw, Types.ChuDao, ChuDao);

            // Only LocationId, Level and Count are written for each item, so any other data an
            // item holds is not sent.
            Helper.WriteNumber(bw, Types.JiYuanCount, JiYuanItems.Count);
            foreach (var item in JiYuanItems)
            {
                // Tag 1 fills the tag slot and is ignored on read. Position, not the tag, tells
                // the reader which field this is.
                Helper.WriteNumber(bw, 1, item.LocationId);
                Helper.WriteNumber(bw, 1, item.Level);
                Helper.WriteNumber(bw, 1, item.Count);
            }
        }
    }
}
