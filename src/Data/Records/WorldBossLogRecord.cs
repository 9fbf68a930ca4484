/*
 * Logs one world boss event as four tagged fields: two numbers, Years and Stage, and two names.
 * All four are written on each call, and ReadCore fills the field that matches each tag it
 * receives.
 */
using System.IO;
using System.Xml.Serialization;

namespace XiuZhen.Data
{
    public class WorldBossLogRecord : BaseRecord
    {
        private class Types
        {
            public const byte Years = 1;
            public const byte PlayerName = 2;
            public const byte BossName = 3;
            public const byte Stage = 4;
        }

        /// <summary>
        /// Kept as an int and restored from the read number with a cast.
        /// </summary>
        public int Years;
        public string PlayerName;
        public string BossName;
        public int Stage;

        protected override int FieldCount => 4;

        /// <summary>
        /// Tags 1 to 4 select the field. Any other tag reads nothing in this method.
        /// </summary>
        protected override void ReadCore(System.IO.BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Years:
                    Years = (int)Helper.ReadNumber(br);
                    break;
                case Types.PlayerName:
                    PlayerName = Helper.ReadString(br);
                    break;
                case Types.BossName:
                    BossName = Helper.ReadString(br);
                    break;
                case Types.Stage:
                    Stage = (int)Helper.ReadNumber(br);
                    break;
            }
        }

        /// <summary>
        /// Makes one Helper call per field in tag order. The strings are passed as they are, with
        /// no check for empty values.
        /// </summary>
        protected override void WriteCore(System.IO.BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.Years, Years);
            Helper.WriteString(bw, Types.PlayerName, PlayerName);
            Helper.WriteString(bw, Types.BossName, BossName);
            Helper.WriteNumber(bw, Types.Stage, Stage);
        }
    }

}
