/*
 * Response carrying a single string, MingGeItemJson, under one tag. Write always sends it, and
 * Read replaces the field with the received string.
 */
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 命格重铸响应数据
    /// </summary>
    public class MingGeItemChongZhuResponse : DataModel
    {
        /// <summary>
        /// Starts empty rather than null, so Write has a string to send on a fresh instance.
        /// </summary>
        public string MingGeItemJson = "";

        public override short Type => (short)ResponseType.ChongZhuMingGe;

        private class Types
        {
            public const byte MingGeItem = 1;
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.MingGeItem:
                    MingGeItemJson = Helper.ReadString(br);
                    break;
            }
        }

        protected override void Write(BinaryWriter bw)
        {
            Helper.WriteString(bw, Types.MingGeItem, MingGeItemJson);
        }
    }
}
