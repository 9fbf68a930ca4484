/*
 * Serializable BaseFeature subclass that reports FeatureType.BenMing and shares a
 * MingGeActiveLevel value of 601.
 */
using System;

namespace XiuZhen.Data
{
	[Serializable]
	public class BenMing : BaseFeature
	{
		public override FeatureType FeatureType => FeatureType.BenMing;

		public static int MingGeActiveLevel = 601;
	}
}
