/*
 * Feature data for ChongWu that reports its FeatureType and adds 120 minutes to a YuDao level for
 * sweeps, so 30 gives 150.
 */
using System;

namespace XiuZhen.Data
{
    [Serializable]
    public class ChongWu: BaseFeature
    {
        public static int YuDaoActiveLevel = 201;
        public override FeatureType FeatureType => FeatureType.ChongWu;

        public static int GetSweepMinutes(int yuDaoLevel)
        {
            return yuDaoLevel + 120;
        }
    }
}
