/*
 * Response carrying a list of MessageGiftRecord entries. It is written as a count under the Length
 * tag, followed by each record's own fields. Read reads the count and parses that many records
 * from the same stream, appending each one to the list.
 */
using System.Collections.Generic;
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// message gifts 响应数据
    /// </summary>
    public class MessageGiftsResponseModel : DataModel
    {
        public override short Type => (short)ResponseType.RetreiveGifts;

        public List<MessageGiftRecord> MessageGiftRecords = new List<MessageGiftRecord>();

        private class Types
        {
            public const byte Length = 1;
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                // The count arrives as a long and drives how many MessageGiftRecords are read back
                // to back.
                case Types.Length: //子节点的数量
                    long length = Helper.ReadNumber(br);
                    for (int i = 0; i < length; i++)
                    {
                        MessageGiftRecord record = new MessageGiftRecord();
                        record.Read(br);
                        MessageGiftRecords.Add(record);
                    }
                    break;
            }

        }

        /// <summary>
        /// Count first, then each record, matching what the read loop expects.
        /// </summary>
        protected override void Write(BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.Length, MessageGiftRecords.Count);

            for (int i = 0; i < MessageGiftRecords.Count; i++)
            {
                MessageGiftRecords[i].Write(bw);
            }
        }
    }
}
