/*
 * Serializable BaseFeature subclass whose only member reports FeatureType.LianDan.
 */
using System;

namespace XiuZhen.Data
{
	[Serializable]
	public class DanYao : BaseFeature
	{
		public override FeatureType FeatureType => FeatureType.LianDan;
	}
}
