/*
 * Serialises one combat action as nine tagged fields, the last being a count followed by that many
 * nested BuffItemRecord entries. Write and read both walk the same stream, so each nested record's
 * own tagged fields sit inline after the count. Damage travels as a double, and the other scalars
 * travel as whole numbers.
 */
using System.Collections.Generic;
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 战斗记录描述
    /// </summary>
    public class BattleRecord : BaseRecord
    {
        /// <summary>
        /// Nine counts the BuffItems list as a single field. BaseRecord reads its count tag once,
        /// and the nested records are consumed inside that one ReadCore call.
        /// </summary>
        protected override int FieldCount
        {
            get
            {
                return 9;
            }
        }

        public int AttackerId;
        public int DefenderId;
        public double Damage;
        public DamageType DamageType;
        public int Killed;
        public int DaoFaId;
        public int DaoFaRound;
        public int DaoFaBigLevel;

        /// <summary>
        /// Created in the constructor, so WriteCore can read Count and ReadCore can append without
        /// null checks.
        /// </summary>
        public List<BuffItemRecord> BuffItems;

        public BattleRecord()
        {
            BuffItems = new List<BuffItemRecord>();
        }

        private class Types
        {
            public const byte AttackerId = 1;
            public const byte DefenderId = 2;
            public const byte Damage = 3;
            public const byte DamageType = 4;
            public const byte Killed = 5;
            public const byte DaoFaId = 6;
            public const byte DaoFaRound = 7;
            public const byte DaoFaBigLevel = 8;
            public const byte BuffItems = 9;
        }

        protected override void ReadCore(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.AttackerId:
                    AttackerId = (int)Helper.ReadNumber(br);
                    break;

                case Types.DefenderId:
                    DefenderId = (int)Helper.ReadNumber(br);
                    break;

                // Damage keeps fractions because it uses ReadDouble/WriteDouble instead of the
                // whole-number helpers.
                case Types.Damage:
                    Damage = Helper.ReadDouble(br);
                    break;

                case Types.DamageType:
                    DamageType = (DamageType)Helper.ReadNumber(br);
                    break;

                case Types.Killed:
                    Killed = (int)Helper.ReadNumber(br);
                    break;

                case Types.DaoFaId:
                    this.DaoFaId = (int)Helper.ReadNumber(br);
                    break;


                case Types.DaoFaRound:
                    this.DaoFaRound = (int)Helper.ReadNumber(br);
                    break;


                case Types.DaoFaBigLevel:
                    this.DaoFaBigLevel = (int)Helper.ReadNumber(br);
                    break;

                // Reads the count, then that many BuffItemRecords from the same stream. For
                // example, count 2 is followed by 2 × 4 tagged fields. Records are appended, so
                // reading into a reused instance adds to any buffs already in the list.
                case Types.BuffItems:
                    int count = (int)Helper.ReadNumber(br);
                    for (int i = 0; i < count; i += 1)
                    {
                        var buffItem = new BuffItemRecord();
                        buffItem.Read(br);
                        this.BuffItems.Add(buffItem);
                    }
                    break;
            }
        }

        protected override void WriteCore(BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.AttackerId, AttackerId);
            Helper.WriteNumber(bw, Types.DefenderId, DefenderId);
            Helper.WriteDouble(bw, Types.Damage, Damage);
            Helper.WriteNumber(bw, Types.DamageType, (int)DamageType);
            Helper.WriteNumber(bw, Types.Killed, Killed);
            Helper.WriteNumber(bw, Types.DaoFaId, DaoFaId);
            Helper.WriteNumber(bw, Types.DaoFaRound, DaoFaRound);
            Helper.WriteNumber(bw, Types.DaoFaBigLevel, DaoFaBigLevel);

            // The count goes out under the BuffItems tag first, and then each nested record writes
            // its own four tagged fields. This matches the order the read loop expects.
            Helper.WriteNumber(bw, Types.BuffItems, this.BuffItems.Count);
            for (int i = 0; i < this.BuffItems.Count; i++)
            {
                this.BuffItems[i].Write(bw);
            }
        }
    }
}
