/*
 * Feature data whose only member reports FeatureType.ZhuanSheng to BaseFeature.
 */
using System;

namespace XiuZhen.Data
{
    [Serializable]
    public class ZhuanSheng : BaseFeature
    {

        public override FeatureType FeatureType => FeatureType.ZhuanSheng;
    }
}
