/*
 * Serialises one event entry as two tagged whole-number fields: Age and Level.
 */
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 走火入魔记录对象描述
    /// </summary>
    public class LogEventRecord : BaseRecord
    {
        protected override int FieldCount => 2;

        /// <summary>
        /// Stored as a double but sent as a whole number, so only the integer part survives a round
        /// trip.
        /// </summary>
        public double Age;
        public int Level;

        private class Types
        {
            public const byte Age = 1;
            public const byte Level = 2;
        }

        protected override void ReadCore(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Age:
                    Age = Helper.ReadNumber(br);
                    break;
                case Types.Level:
                    Level = (int)Helper.ReadNumber(br);
                    break;
            }
        }

        protected override void WriteCore(BinaryWriter bw)
        {
            // The cast to long drops the fraction toward zero. For example, Age 12.7 is written as
            // 12 and reads back as 12.0.
            Helper.WriteNumber(bw , Types.Age , (long)this.Age);
            Helper.WriteNumber(bw , Types.Level , this.Level);
        }
    }
}
