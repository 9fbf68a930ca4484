/*
 * Response carrying MingGeItemJson, a location id, and a list of strings sent as one ';'-joined
 * value. Read handles each tag on its own, so the write order does not have to match the tag
 * numbers. An empty joined string reads back as an empty list.
 */
using System.Collections.Generic;
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 命格响应数据
    /// </summary>
    public class MingGeItemResponseModel : DataModel
    {
        public string MingGeItemJson = "";

        /// <summary>
        /// Joined with ';' on write. An entry containing ';' reads back as several entries.
        /// </summary>
        public List<string> MingHuns = new List<string>();
        public int LocationId = 0;
        public override short Type => (short)ResponseType.MingGeItem;

        private class Types
        {
            public const byte MingGeItem = 1;
            public const byte MingHuns = 2;
            public const byte LocatoinId = 3;
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                // An empty string maps to an empty list rather than a list holding one "".
                case Types.MingHuns:
                    var mingHuns = Helper.ReadString(br);
                    if (string.IsNullOrEmpty(mingHuns))
                        MingHuns = new List<string>();
                    else
                        MingHuns = new List<string>(mingHuns.Split(';'));
                    break;
                case Types.MingGeItem:
                    MingGeItemJson = Helper.ReadString(br);
                    break;

                case Types.LocatoinId:
                    LocationId =(int) Helper.ReadNumber(br);
                    break;
            }
        }

        /// <summary>
        /// All three fields are always written, in the order MingGeItem, LocatoinId, MingHuns,
        /// which differs from their tag numbers.
        /// </summary>
        protected override void Write(BinaryWriter bw)
        {
            Helper.WriteString(bw, Types.MingGeItem, MingGeItemJson);
            Helper.WriteNumber(bw, Types.LocatoinId, LocationId);
            Helper.WriteString(bw, Types.MingHuns, string.Join(";", MingHuns));
        }
    }
}
