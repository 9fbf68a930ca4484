/*
 * Stores when a VIP period was activated and how many days it lasts; Restore derives EndTimestamp
 * in milliseconds.
 */
using System;

namespace XiuZhen.Data
{
	[Serializable]
	public class ConsumableVip : IRestorable
	{
		public ConsumableVip()
		{
		}

		[Savable]
		public long ActivatedTimestamp;

		[Savable]
		public int Days;

		public long EndTimestamp;

		public void Restore()
		{
			if (this.ActivatedTimestamp > 0)
			{
				// 24L keeps the product in long so that large Days don't overflow int.
				this.EndTimestamp = this.ActivatedTimestamp + this.Days * 24L * 60 * 60 * 1000;
			}
		}
	}
}
