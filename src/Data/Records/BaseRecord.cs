/*
 * Base for tagged binary records. Write hands the stream to WriteCore, and Read reads exactly
 * FieldCount tag bytes, passing each tag to ReadCore to parse the value that follows. WriteCore
 * therefore has to emit exactly FieldCount tagged fields.
 */
using System.IO;

namespace XiuZhen.Data
{
    public abstract class BaseRecord
    {
        protected abstract int FieldCount { get; }

        protected abstract void WriteCore(BinaryWriter bw);

        protected abstract void ReadCore(BinaryReader br, byte type);

        public void Write(BinaryWriter bw)
        {
            this.WriteCore(bw);
        }

        public void Read(BinaryReader br)
        {
            for (int i = 0; i < this.FieldCount; i++)
            {
                byte type = br.ReadByte();
                this.ReadCore(br, type);
            }
        }
    }
}
