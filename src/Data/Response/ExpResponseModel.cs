/*
 * Response reporting an experience total, the change, and a reason. Each Number is wrapped in a
 * NumberRecord and written right after a tagged placeholder value. Read discards that placeholder
 * and then lets a fresh NumberRecord parse the value. The reason string travels under its own tag.
 */
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 经验获得数据对象
    /// </summary>
    public class ExpResponseModel : DataModel
    {
        public override short Type => (short)ResponseType.Exp;

        public Number Current;
        public Number Delta;
        public string Reason;

        private class Types
        {
            public const byte Current = 1;
            public const byte Delta = 2;
            public const byte Reason = 3;
        }

        /// <summary>
        /// Defaults to zero current, zero delta and an empty reason, taking each Number from
        /// Number.Zero.Clone().
        /// </summary>
        public ExpResponseModel() : this(Number.Zero.Clone() ,Number.Zero.Clone() ,"")
        {
        }


        public ExpResponseModel(Number current, Number delta, string reason="")
        {
            Current = current;
            Delta = delta;
            Reason = reason;
        }


        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                // The value after the tag is a placeholder that Write fills with 1 or 2. It is
                // read only to move past it, and then the NumberRecord reads its own fields.
                case Types.Current:
                    Helper.ReadNumber(br);
                    var current = new NumberRecord();
                    current.Read(br);
                    Current = current.Number;
                    break;
                case Types.Delta:
                    Helper.ReadNumber(br);
                    var delta = new NumberRecord();
                    delta.Read(br);
                    Delta = delta.Number;
                    break;

                case Types.Reason:
                    this.Reason = Helper.ReadString(br);
                    break;
            }
        }

        protected override void Write(BinaryWriter bw)
        {
            // The placeholder (1 here, 2 for Delta) just fills the value slot after the tag. The
            // reader ignores it and takes the real value from the NumberRecord that follows.
            Helper.WriteNumber(bw, Types.Current, 1);
            var currentRecord = new NumberRecord(Current);
            currentRecord.Write(bw);

            Helper.WriteNumber(bw, Types.Delta, 2);
            var deltaRecord = new NumberRecord(Delta);
            deltaRecord.Write(bw);

            Helper.WriteString(bw, Types.Reason, Reason);
        }
    }
}
