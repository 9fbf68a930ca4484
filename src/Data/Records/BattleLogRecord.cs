/*
 * Serialises one battle log entry as six tagged fields through BaseRecord. WriteCore emits the
 * fields in tag order, and ReadCore assigns whichever field the current tag names. The numeric
 * fields are read back as one number type and narrowed to int, long or ResourceType.
 */
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 战斗记录描述
    /// </summary>
    public class BattleLogRecord : BaseRecord
    {
        public int Age;
        public int Times;
        public int EnemeyLevel;
        public string EnemeyName;
        public long Rewards;
        public ResourceType RewardsType;

        /// <summary>
        /// Tag bytes for each field. WriteCore and ReadCore must use the same value per field.
        /// </summary>
        private class Types
        {
            public const byte Age = 1;
            public const byte Times = 2;
            public const byte EnemeyLevel = 3;
            public const byte EnemeyName = 4;
            public const byte Rewards = 5;
            public const byte RewardsType = 6;
        }

        /// <summary>
        /// Must equal the number of tagged writes in WriteCore (six), because BaseRecord.Read reads
        /// this many tags.
        /// </summary>
        protected override int FieldCount => 6;

        /// <summary>
        /// Each call parses only the value for one tag. A tag outside 1–6 matches no case and
        /// assigns nothing.
        /// </summary>
        protected override void ReadCore(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Age:
                    Age = (int)Helper.ReadNumber(br);
                    break;

                case Types.Times:
                    Times = (int)Helper.ReadNumber(br);
                    break;

                case Types.EnemeyLevel:
                    EnemeyLevel = (int)Helper.ReadNumber(br);
                    break;

                case Types.EnemeyName:
                    EnemeyName = Helper.ReadString(br);
                    break;

                case Types.Rewards:
                    Rewards = Helper.ReadNumber(br);
                    break;

                case Types.RewardsType:
                    RewardsType = (ResourceType)Helper.ReadNumber(br);
                    break;
            }
        }

        /// <summary>
        /// RewardsType goes out as its int value and ReadCore casts it back, so the enum's numeric
        /// values must stay the same on both ends.
        /// </summary>
        protected override void WriteCore(BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.Age, Age);
            Helper.WriteNumber(bw, Types.Times, Times);
            Helper.WriteNumber(bw, Types.EnemeyLevel, EnemeyLevel);
            Helper.WriteString(bw, Types.EnemeyName, EnemeyName);
            Helper.WriteNumber(bw, Types.Rewards, Rewards);
            Helper.WriteNumber(bw, Types.RewardsType, (int)RewardsType);
        }
    }
}
