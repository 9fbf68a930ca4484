/*
 * Serializable BaseFeature subclass whose only member reports FeatureType.FuZhou.
 */
using System;

namespace XiuZhen.Data
{
	[Serializable]
	public class FuZhou : BaseFeature
	{
		public override FeatureType FeatureType => FeatureType.FuZhou;
	}
}
