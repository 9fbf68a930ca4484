/*
 * Holds one ranking row as plain fields and moves them through a tagged binary stream, with one
 * tag per field from Types. WriteCore writes every field, strings included, on each call. ReadCore
 * sets whichever field the given tag names, so the reader does not depend on field order. Most
 * numbers are narrowed to int on read, while Age and DaoHang stay long.
 */
using System.IO;
using System.Xml.Serialization;

namespace XiuZhen.Data
{
    public class RankingRecord : BaseRecord
    {
        /// <summary>
        /// Tags 1 to 15 identify the fields. They must not be renumbered once records exist,
        /// because ReadCore knows a field only by its tag.
        /// </summary>
        private class Types
        {
            public const byte Id = 1;
            public const byte Name = 2;
            public const byte Level = 3;
            public const byte Age = 4;    
            public const byte ChengHaoCount = 5;
            public const byte ChengHaoId = 6;
            public const byte DaoXin = 7;
            public const byte XianYuan = 8;
            public const byte DaoHang = 9;
            public const byte ShiDaoJiFen = 10;
            public const byte LunHui = 11;
            public const byte ZhongZuId = 12;
            public const byte JinDiLevel = 13;
            public const byte ChuDao = 14;
            public const byte IsZuZhang = 15;
        }

        public int Id;
        public string Name;
        public int Level;
        /// <summary>
        /// Age and DaoHang are long and are read without a cast, unlike the int fields.
        /// </summary>
        public long Age;

        /// <summary>
        /// 称号数量
        /// </summary>
        public int ChengHaoCount = 0;

        /// <summary>
        /// 最新的称号
        /// </summary>
        public int ChengHaoId = 0;

        /// <summary>
        /// 道心
        /// </summary>
        public int DaoXin;

        /// <summary>
        /// 仙缘
        /// </summary>
        public int XianYuan;

        public long DaoHang;
        public int ShiDaoJiFen;
        /// <summary>
        /// Starts as an empty string rather than null, and WriteCore writes it unconditionally.
        /// </summary>
        public string LunHui = "";
        public int ZhongZuId;
        public int JinDiLevel;
        public int ChuDao;
        /// <summary>
        /// Used as a flag but kept as an int, and written through WriteNumber like the counts.
        /// </summary>
        public int IsZuZhang;
        protected override int FieldCount => 15;

        /// <summary>
        /// Each case reads one value for its tag. A tag outside 1 to 15 matches no case, and
        /// nothing is read here.
        /// </summary>
        protected override void ReadCore(System.IO.BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Id:
                    // These values were written from int fields, so casting the read number back
                    // to int restores them.
                    Id = (int)Helper.ReadNumber(br);
                    break;
                case Types.Name:
                    Name = Helper.ReadString(br);
                    break;
                case Types.Level:
                    Level = (int)Helper.ReadNumber(br);
                    break;
                case Types.Age:
                    Age = Helper.ReadNumber(br);
                    break;
                case Types.ChengHaoCount:
                    ChengHaoCount = (int)Helper.ReadNumber(br);
                    break;
                case Types.ChengHaoId:
                    ChengHaoId = (int)Helper.ReadNumber(br);
                    break;
                case Types.DaoXin:
                    DaoXin = (int)Helper.ReadNumber(br);
                    break;
                case Types.XianYuan:
                    XianYuan = (int)Helper.ReadNumber(br);
                    break;
                case Types.DaoHang:
                    DaoHang = Helper.ReadNumber(br);
                    break;
                case Types.ShiDaoJiFen:
                    ShiDaoJiFen = (int)Helper.ReadNumber(br);
                    break;
                case Types.LunHui:
                    LunHui = Helper.ReadString(br);
                    break;
                case Types.ZhongZuId:
                    ZhongZuId = (int)Helper.ReadNumber(br);
                    break;
                case Types.JinDiLevel:
                    JinDiLevel = (int)Helper.ReadNumber(br);
                    break;
                case Types.ChuDao:
                    ChuDao = (int)Helper.ReadNumber(br);
                    break;
                case Types.IsZuZhang:
                    IsZuZhang = (int)Helper.ReadNumber(br);
                    break;
            }
        }

        protected override void WriteCore(System.IO.BinaryWriter bw)
        {
            // Makes one Helper call per field, in tag order, with no conditions on any of them.
            Helper.WriteNumber(bw, Types.Id, Id);
            Helper.WriteString(bw, Types.Name, Name);
            Helper.WriteNumber(bw, Types.Level, Level);
            Helper.WriteNumber(bw, Types.Age, Age);
            Helper.WriteNumber(bw, Types.ChengHaoCount, ChengHaoCount);
            Helper.WriteNumber(bw, Types.ChengHaoId, ChengHaoId);
            Helper.WriteNumber(bw, Types.DaoXin, DaoXin);
            Helper.WriteNumber(bw, Types.XianYuan, XianYuan);
            Helper.WriteNumber(bw, Types.DaoHang, DaoHang);
            Helper.WriteNumber(bw, Types.ShiDaoJiFen, ShiDaoJiFen);
            Helper.WriteString(bw, Types.LunHui, LunHui);
            Helper.WriteNumber(bw, Types.ZhongZuId, ZhongZuId);
            Helper.WriteNumber(bw, Types.JinDiLevel, JinDiLevel);
            Helper.WriteNumber(bw, Types.ChuDao, ChuDao);
            Helper.WriteNumber(bw, Types.IsZuZhang, IsZuZhang);

        }
    }

}
