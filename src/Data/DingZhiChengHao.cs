/*
 * Holds a saved custom title with its activation flag and use count. Buff starts at 1, and Restore
 * leaves it unchanged.
 */
using System;

namespace XiuZhen.Data
{
	[Serializable]
	public class DingZhiChengHao : IRestorable
	{
		public DingZhiChengHao()
		{
			this.IsActived = false;
		}

		[Savable]
		public bool IsActived;

		[Savable]
		public string ChengHao;

		[Savable]
		public int UsedCount;

		public double Buff = 1;

		public string BuffString;

		public void Restore()
		{
		}
	}
}
