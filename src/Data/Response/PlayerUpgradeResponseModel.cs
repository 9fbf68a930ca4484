/*
 * Response reporting an upgrade result and a level as two tagged whole numbers. The
 * CharactorUpgradeResult is sent as its int value and cast back on read.
 */
using System.IO;

namespace XiuZhen.Data
{
    /// <summary>
    /// 角色升级响应数据
    /// </summary>
    public class PlayerUpgradeResponseModel : DataModel
    {
        public override short Type => (short)ResponseType.UpgradePlayer;

        public CharactorUpgradeResult Result;
        public int Level;

        private class Types
        {
            public const byte Result = 1;
            public const byte Level = 2;
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Result:
                    // The cast back to CharactorUpgradeResult depends on both sides agreeing on
                    // the enum's numeric values.
                    Result = (CharactorUpgradeResult)Helper.ReadNumber(br);
                    break;
                case Types.Level:
                    Level = (int)Helper.ReadNumber(br);
                    break;
            }
        }

        protected override void Write(BinaryWriter bw)
        {
            // Both fields are always written, the result first.
            Helper.WriteNumber(bw, Types.Result, (int)Result);
            Helper.WriteNumber(bw, Types.Level, Level);
        }
    }
}
