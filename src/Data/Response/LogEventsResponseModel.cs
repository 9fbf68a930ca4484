/*
 * Response carrying a list of LogEventRecord entries. Write sends a count under the Length tag and
 * then each record's own tagged fields. Read reads the count and constructs that many records from
 * the same stream.
 */
using System.Collections.Generic;
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// log events 响应数据
    /// </summary>
    public class LogEventsResponseModel : DataModel
    {
        public override short Type => (short)ResponseType.LogEvents;

        public List<LogEventRecord> LogEvents = new List<LogEventRecord>();

        private class Types
        {
            public const byte Length = 1;
            public const byte SubLength = 2;
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                // Each LogEventRecord reads its two tagged fields straight after the count, in the
                // same order the writer emitted them. Records are appended to any already in the
                // list.
                case Types.Length: //子节点的数量
                    int length = (int)Helper.ReadNumber(br);
                    for (int i = 0; i < length; i++)
                    {
                        LogEventRecord record = new LogEventRecord();
                        record.Read(br);
                        LogEvents.Add(record);
                    }
                    break;
            }

        }

        /// <summary>
        /// The count is written before the records, because Read needs it to know how many to
        /// parse.
        /// </summary>
        protected override void Write(BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.Length, LogEvents.Count);

            for (int i = 0; i < LogEvents.Count; i++)
            {
                LogEvents[i].Write(bw);
            }
        }
    }
}
