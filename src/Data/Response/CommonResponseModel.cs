/*
 * Generic response whose message type is chosen at construction and whose payload is any mix of
 * optional ids, counts, values and strings. Write emits a tagged field only for values that are
 * present, and Read fills just the field named by each incoming tag. Absent fields therefore stay
 * null on the receiving side.
 */
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 基础类型返回数据模型
    /// </summary>
    public class CommonResponseModel : DataModel
    {
        /// <summary>
        /// Comes from the constructor argument, and Read never changes it. The parameterless
        /// constructor leaves it at 0.
        /// </summary>
        public override short Type => type;
        private short type;

        /// <summary>
        /// Nullable so Write can tell "not set" from zero. A null field is not written at all.
        /// </summary>
        public int? Id;
        public int? Count;
        public long? CountInt64;
        public int? ValueInt32;
        public long? ValueInt64;
        public string Name;
        public string Message;

        private class Types
        {
            public const byte Id = 1;
            public const byte Count = 2;
            public const byte CountInt64 = 3;
            public const byte ValueInt32 = 4;
            public const byte ValueInt64 = 5;
            public const byte Name = 6;
            public const byte Message = 7;

        }

        /// <summary>
        /// Leaves type at 0. A caller that needs a real type has to use one of the other
        /// constructors.
        /// </summary>
        public CommonResponseModel()
        {
        }

        public CommonResponseModel(short type)
        {
            this.type = type;
        }

        /// <summary>
        /// Stores the ResponseType enum value as the short Type.
        /// </summary>
        public CommonResponseModel(ResponseType type)
        {
            this.type = (short)type;
        }


        /// <summary>
        /// Each tag assigns only its own field. Fields whose tags never arrive keep their previous
        /// value, which is null on a new instance.
        /// </summary>
        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Id:
                    this.Id = (int)Helper.ReadNumber(br);
                    break;
                case Types.Count:
                    this.Count = (int)Helper.ReadNumber(br);
                    break;
                case Types.CountInt64:
                    this.CountInt64 = Helper.ReadNumber(br);
                    break;
                case Types.ValueInt32:
                    this.ValueInt32 = (int)Helper.ReadNumber(br);
                    break;
                case Types.ValueInt64:
                    this.ValueInt64 = Helper.ReadNumber(br);
                    break;
                case Types.Name:
                    this.Name = Helper.ReadString(br);
                    break;

                case Types.Message:
                    this.Message = Helper.ReadString(br);
                    break;
            }
        }

        /// <summary>
        /// Only set values are written, so the number of tagged fields varies. For example, with
        /// only Id = 5 and Message = "ok" set, just tags 1 and 7 are emitted.
        /// </summary>
        protected override void Write(BinaryWriter bw)
        {
            if (Id.HasValue)
            {
                Helper.WriteNumber(bw, Types.Id, Id.Value);
            }
            if (Count.HasValue)
            {
                Helper.WriteNumber(bw, Types.Count, Count.Value);
            }

            if (CountInt64.HasValue)
            {
                Helper.WriteNumber(bw, Types.CountInt64, CountInt64.Value);
            }

            if (ValueInt32.HasValue)
            {
                Helper.WriteNumber(bw, Types.ValueInt32, ValueInt32.Value);
            }

            if (ValueInt64.HasValue)
            {
                Helper.WriteNumber(bw, Types.ValueInt64, ValueInt64.Value);
            }


            // Empty strings are skipped as well as null ones, so an empty Name arrives as null on
            // the other side.
            if (!string.IsNullOrEmpty(Name))
            {
                Helper.WriteString(bw, Types.Name, Name);
            }
            if (!string.IsNullOrEmpty(Message))
            {
                Helper.WriteString(bw, Types.Message, Message);
            }

        }
    }
}
