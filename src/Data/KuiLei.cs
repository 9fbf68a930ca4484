/*
 * Feature data whose only member reports FeatureType.KuiLei to BaseFeature.
 */
using System;

namespace XiuZhen.Data
{
    [Serializable]
    public class KuiLei: BaseFeature
    {
        public override FeatureType FeatureType => FeatureType.KuiLei;
    }
}
