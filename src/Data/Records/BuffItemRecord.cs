/*
 * Serialises one buff entry nested inside BattleRecord as four tagged fields: three whole numbers
 * and one double. Reading goes through BaseRecord.Read, which pulls four tags and dispatches each
 * one to ReadCore. Both directions must keep the same tags and count.
 */
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// Buff处理项
    /// </summary>
    public class BuffItemRecord : BaseRecord
    {
        /// <summary>
        /// Four matches the four tagged writes in WriteCore. BattleRecord relies on this, because
        /// it reads nested buffs with no length prefix of their own.
        /// </summary>
        protected override int FieldCount
        {
            get
            {
                return 4;
            }
        }

        public int DaoFaId;
        public int DaoFaRound;
        public int DaoFaBigLevel;
        public double DaoFaDamage;

        private class Types
        {
            public const byte DaoFaId = 1;
            public const byte DaoFaRound = 2;
            public const byte DaoFaBigLevel = 3;
            public const byte DaoFaDamage = 4;
        }

        /// <summary>
        /// DaoFaDamage is the only field read as a double. The rest are narrowed to int.
        /// </summary>
        protected override void ReadCore(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.DaoFaId:
                    this.DaoFaId = (int)Helper.ReadNumber(br);
                    break;

                case Types.DaoFaRound:
                    this.DaoFaRound = (int)Helper.ReadNumber(br);
                    break;

                case Types.DaoFaBigLevel:
                    this.DaoFaBigLevel = (int)Helper.ReadNumber(br);
                    break;

                case Types.DaoFaDamage:
                    this.DaoFaDamage = Helper.ReadDouble(br);
                    break;
            }
        }

        /// <summary>
        /// Written in tag order. BaseRecord.Read dispatches by tag, but it still reads exactly four
        /// of them.
        /// </summary>
        protected override void WriteCore(BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.DaoFaId, this.DaoFaId);
            Helper.WriteNumber(bw, Types.DaoFaRound, this.DaoFaRound);
            Helper.WriteNumber(bw, Types.DaoFaBigLevel, this.DaoFaBigLevel);
            Helper.WriteDouble(bw, Types.DaoFaDamage, this.DaoFaDamage);
        }
    }
}
