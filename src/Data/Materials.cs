/*
 * Saved material stock counts; Restore has no derived state to rebuild.
 */
using System;

namespace XiuZhen.Data
{
    [Serializable]
    public class Materials : IRestorable
    {
        [SavableAttribute]
        public long QiangHuaShi;
        [SavableAttribute]
        public long QiLing;
        [SavableAttribute]
        public long HunYuanShi;

        public void Restore()
        {

        }
    }
}
