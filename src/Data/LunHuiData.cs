/*
 * Serializable record adding RequiredLevel, ColorId and a double Buff.
 */
using System;

namespace XiuZhen.Data {
    [Serializable]
    public class LunHuiData : BaseData {
        public int RequiredLevel;
        public int ColorId;
        public double Buff;

    }

}
