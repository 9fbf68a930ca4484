/*
 * Serializable record adding a level cap, upgrade costs, a probability and buff values; all stay
 * zero until filled.
 */
using System;

namespace XiuZhen.Data {
    [Serializable]
    public class DaoGuoData : BaseData {
        public int MaxLevel;
        public int UpgradeExpConsume;
        public int UpgradeDunWuConsume;
        public double AcquisitionProbability;
        public double Buff;
        public int ColorId;
        public int BuffPropertiesCount;

    }

}
