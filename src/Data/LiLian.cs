/*
 * Feature data whose only member reports FeatureType.LiLian to BaseFeature.
 */
using System;

namespace XiuZhen.Data
{
    [Serializable]
    public class LiLian : BaseFeature
    {
        public override FeatureType FeatureType => FeatureType.LiLian;
    }
}
