/*
 * Feature data whose only member reports FeatureType.Soul to BaseFeature.
 */
using System;
namespace XiuZhen.Data
{
    [Serializable]
    public class Soul:BaseFeature
    {
        public override FeatureType FeatureType => FeatureType.Soul;
    }
}
