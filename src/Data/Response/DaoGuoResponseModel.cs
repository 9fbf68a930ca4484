/*
 * Response carrying two string lists, each sent as a single ';'-joined string under its own tag.
 * Read splits the string back into a list and maps an empty string to an empty list. The
 * constructor creates both lists so Write can join them even when nothing was added.
 */
using System.Collections.Generic;
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 道果响应数据
    /// </summary>
    public class DaoGuoResponseModel : DataModel
    {
        /// <summary>
        /// Fixed to RongHeDaoGuo, whatever the content.
        /// </summary>
        public override short Type => (short)ResponseType.RongHeDaoGuo;

        private List<string> daoGuos;
        public List<string> DaoGuos
        {
            get => daoGuos; set => daoGuos = value;
        }
        private List<string> daoNians;

        public List<string> DaoNians
        {
            get => daoNians; set => daoNians = value;
        }

        /// <summary>
        /// Both lists start empty, so string.Join in Write has a list to work on for a fresh
        /// instance.
        /// </summary>
        public DaoGuoResponseModel()
        {
            daoGuos = new List<string>();
            daoNians = new List<string>();
        }

        private class Types
        {
            public const byte DaoGuos = 1;
            public const byte DaoNians = 2;
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                // An empty string becomes an empty list rather than a one-element list holding "".
                // An entry that itself contains ';' comes back split into several entries.
                case Types.DaoGuos:
                    string daoguo = Helper.ReadString(br);
                    if (string.IsNullOrEmpty(daoguo))
                        daoGuos = new List<string>();
                    else
                        daoGuos = new List<string>(daoguo.Split(';'));
                    break;
                case Types.DaoNians:
                    string daonian = Helper.ReadString(br);
                    if (string.IsNullOrEmpty(daonian))
                        daoNians = new List<string>();
                    else
                        daoNians = new List<string>(daonian.Split(';'));
                    break;
            }
        }

        protected override void Write(BinaryWriter bw)
        {
            // Both lists are always written. An empty list goes out as "", and so does a list
            // holding a single empty string; both read back as an empty list.
            Helper.WriteString(bw, Types.DaoGuos, string.Join(";", DaoGuos));
            Helper.WriteString(bw, Types.DaoNians, string.Join(";", DaoNians));
        }
    }
}
