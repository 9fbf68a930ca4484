/*
 * Feature data whose only member reports FeatureType.ZiZhi to BaseFeature.
 */
using System;
namespace XiuZhen.Data
{
    [Serializable]
    public class ZiZhi : BaseFeature
    {
        public override FeatureType FeatureType => FeatureType.ZiZhi;
    }
}
