/*
 * Stores a Number as three tagged numeric fields. The floating base value becomes a scaled whole
 * number on write and is scaled back on read.
 */
namespace XiuZhen.Data
{
    public class NumberRecord : BaseRecord
    {
        private class Types
        {
            public const byte Base = 1;
            public const byte UnitId = 2;
            public const byte Power = 3;
        }

        public Number Number;

        protected override int FieldCount => 3;

        public NumberRecord() : this(new Number())
        {
        }

        public NumberRecord(Number number)
        {
            Number = number.Clone();
        }

        protected override void ReadCore(System.IO.BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Base:
                    double val = Helper.ReadNumber(br);
                    // Reverses the scaling done in WriteCore: a stored 150000000000 becomes a
                    // BaseValue of 1.5.
                    Number.BaseValue = val/100000000000.0;
                    break;
                case Types.UnitId:
                    Number.UnitId = (int)Helper.ReadNumber(br);
                    break;
                case Types.Power:
                    Number.Power = (int)Helper.ReadNumber(br);
                    break;
            }
        }

        protected override void WriteCore(System.IO.BinaryWriter bw)
        {
            // Multiplies by 1e11 and truncates to a long, which keeps eleven decimal places. For
            // example, 1.23456789012345 is stored as 123456789012 and reads back as 1.23456789012.
            // The product must fit in a long, so the magnitude of BaseValue is bounded at about
            // 9.2e7.
            Helper.WriteNumber(bw, Types.Base, (long)(Number.BaseValue * 100000000000.0));
            Helper.WriteNumber(bw, Types.UnitId, Number.UnitId);
            Helper.WriteNumber(bw, Types.Power, Number.Power);
        }
    }
}
