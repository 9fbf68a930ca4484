/*
 * Holds one universe ranking row and serializes it as nine tagged fields. WriteCore sends every
 * field in tag order without conditions, and ReadCore sets the field named by each tag it is
 * given. Id, Level and FaZheCount are narrowed to int when read. Age, XinYang, TianDaoCount and
 * Shang keep the full long range.
 */
using System.IO;
using System.Xml.Serialization;

namespace XiuZhen.Data
{
    public class UniverseRankingRecord : BaseRecord
    {
        /// <summary>
        /// Tags identify fields on the wire and must stay stable. OnwerName is matched by tag 3,
        /// not by its spelling.
        /// </summary>
        private class Types
        {
            public const byte Id = 1;
            public const byte Name = 2;
            public const byte OnwerName = 3;
            public const byte Level = 4;
            public const byte Age = 5;
            public const byte XinYang = 6;
            public const byte FaZheCount = 7;
            public const byte TianDaoCount = 8;
            public const byte Shang = 9;
        }

        public int Id;
        public string Name;

        /// <summary>
        /// 所有者名称
        /// </summary>
        public string OnwerName;

        public int Level;
        /// <summary>
        /// These long fields take their values straight from Helper.ReadNumber with no narrowing.
        /// </summary>
        public long Age;
        public long XinYang;
        public int FaZheCount;
        public long TianDaoCount;

        public long Shang;

        protected override int FieldCount => 9;

        /// <summary>
        /// Dispatching by tag lets fields arrive in any order. An unknown tag matches no case, and
        /// nothing is read for it here.
        /// </summary>
        protected override void ReadCore(System.IO.BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Id:
                    Id = (int)Helper.ReadNumber(br);
                    break;
                case Types.Name:
                    Name = Helper.ReadString(br);
                    break;
                case Types.OnwerName:
                    OnwerName = Helper.ReadString(br);
                    break;
                case Types.Level:
                    // Level was written from an int, so the cast back loses nothing for values
                    // this class wrote.
                    Level = (int)Helper.ReadNumber(br);
                    break;
                case Types.Age:
                    Age = Helper.ReadNumber(br);
                    break;
                case Types.XinYang:
                    XinYang = Helper.ReadNumber(br);
                    break;
                case Types.FaZheCount:
                    FaZheCount = (int)Helper.ReadNumber(br);
                    break;
                case Types.TianDaoCount:
                    TianDaoCount = Helper.ReadNumber(br);
                    break;
                case Types.Shang:
                    Shang = Helper.ReadNumber(br);
                    break;
            }
        }

        /// <summary>
        /// Name and OnwerName are passed to WriteString whatever their value. MessageGiftRecord, by
        /// contrast, skips empty strings.
        /// </summary>
        protected override void WriteCore(System.IO.BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.Id, Id);
            Helper.WriteString(bw, Types.Name, Name);
            Helper.WriteString(bw, Types.OnwerName, OnwerName);
            Helper.WriteNumber(bw, Types.Level, Level);
            Helper.WriteNumber(bw, Types.Age, Age);
            Helper.WriteNumber(bw, Types.XinYang, XinYang);
            Helper.WriteNumber(bw, Types.FaZheCount, FaZheCount);
            Helper.WriteNumber(bw, Types.TianDaoCount, TianDaoCount);
            Helper.WriteNumber(bw, Types.Shang, Shang);
        }
    }

}
