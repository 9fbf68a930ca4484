/*
 * Feature data whose only member reports FeatureType.ZongMen to BaseFeature.
 */
using System;

namespace XiuZhen.Data
{
    [Serializable]
    public class ZongMen : BaseFeature
    {
        public override FeatureType FeatureType => FeatureType.ZongMen;
    }
}
