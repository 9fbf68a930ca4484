/*
 * Feature data whose only member reports FeatureType.ZhenFa to BaseFeature.
 */
using System;
namespace XiuZhen.Data
{
    [Serializable]
    public class ZhenFa : BaseFeature
    {
        public override FeatureType FeatureType => FeatureType.ZhenFa;
    }
}
