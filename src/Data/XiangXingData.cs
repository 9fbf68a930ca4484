/*
 * Serializable record with a Restrain code and primary and secondary attribute codes, each paired
 * with a double buff.
 */
using System;

namespace XiuZhen.Data {
    [Serializable]
    public class XiangXingData : BaseData {
        public int Restrain;
        public int PrimaryAttribute;
        public double PrimaryBuff;
        public int SecondaryAttribute;
        public double SecodaryBuff;
    }

}
