/*
 * Feature data whose only member reports FeatureType.DaoTu to BaseFeature.
 */
using System;

namespace XiuZhen.Data
{
    [Serializable]
    public class DaoTu : BaseFeature
    {

        public override FeatureType FeatureType => FeatureType.DaoTu;
    }
}
