/*
 * Response carrying a list of WorldBossLogRecord entries. It is written as a count under the Count
 * tag followed by each record's own fields. Read reads the count and parses that many records from
 * the same stream.
 */
using System.Collections.Generic;
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 世界Boss列表响应数据
    /// </summary>
    public class WorldBossLogResponseModel : DataModel
    {
        public override short Type => (short)ResponseType.WorldBossLogs;

        public List<WorldBossLogRecord> Records = new List<WorldBossLogRecord>();

        private class Types
        {
            public const byte Count = 1;
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                // Records are appended to any already in Records, one per loop pass.
                case Types.Count: //子节点的数量
                    long length = Helper.ReadNumber(br);
                    for (int i = 0; i < length; i++)
                    {
                        WorldBossLogRecord record = new WorldBossLogRecord();
                        record.Read(br);
                        Records.Add(record);
                    }
                    break;
            }

        }

        /// <summary>
        /// The count is written first, so the reader knows how many records follow.
        /// </summary>
        protected override void Write(BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.Count, Records.Count);
            for (int i = 0; i < Records.Count; i++)
            {
                Records[i].Write(bw);
            }
        }
    }
}
