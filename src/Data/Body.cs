/*
 * Serializable BaseFeature subclass whose only member reports FeatureType.Body.
 */
using System;

namespace XiuZhen.Data
{
	[Serializable]
	public class Body : BaseFeature
	{
		public override FeatureType FeatureType => FeatureType.Body;
	}
}
