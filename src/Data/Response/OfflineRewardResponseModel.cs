/*
 * Response carrying offline rewards as a list of ResourceRecord plus a time value. Write sends
 * Time first, then a count and each record. Read handles each tag on its own and passes every tag
 * on to the base Read afterwards.
 */
using System.Collections.Generic;
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 离线获得受益数据
    /// </summary>
    public class OfflineRewardResponseModel : DataModel
    {
        public override short Type => (short)ResponseType.OfflineReward;

        public List<ResourceRecord> Records = new List<ResourceRecord>();
        public long Time;


        private class Types
        {
            public const byte Length = 1;
            public const byte Time = 2;
        }

        /// <summary>
        /// Under the Length tag the count is read as a long, and that many ResourceRecords are
        /// parsed from the same stream and appended.
        /// </summary>
        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Length:
                    long length = Helper.ReadNumber(br);
                    for (int i = 0; i < length; i++)
                    {
                        var record = new ResourceRecord();
                        record.Read(br);
                        Records.Add(record);
                    }
                    break;
                case Types.Time:
                    this.Time = Helper.ReadNumber(br);
                    break;
            }

            // Called for every tag after the switch, whether or not one of the cases above handled
            // it.
            base.Read(br, type);
        }

        protected override void Write(BinaryWriter bw)
        {
            // Time goes out before the list, even though its tag number is higher.
            Helper.WriteNumber(bw, Types.Time, Time);
            Helper.WriteNumber(bw, Types.Length, Records.Count);
            for (int i = 0; i < Records.Count; i++)
            {
                this.Records[i].Write(bw);
            }
        }
    }
}
