/*
 * Feature data whose only member reports FeatureType.DaoLv to BaseFeature.
 */
using System;

namespace XiuZhen.Data
{
    [Serializable]
    public class DaoLv : BaseFeature
    {

        public override FeatureType FeatureType => FeatureType.DaoLv;
    }
}
