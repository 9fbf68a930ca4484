/*
 * Stores one position's saved level and names. Restore derives its buff, upgrade costs, fullness
 * and display name from them.
 */
using System;

namespace XiuZhen.Data
{
	[Serializable]
	public class JieWeiItem : IRestorable
	{
		[Savable]
		public int Id;
		[Savable]
		public int Level;
		[Savable]
		public string JieWeiName;
		[Savable]
		public string CultivatorName;
		[Savable]
		public string CultivatorUserName;
		public string DisplayName;
		public long UpgradeNeedJieLing;
		public long UpgradeNeedFaith;
		public double Buff;
		public bool IsFull;

		public JieWeiItem() { }

		public JieWeiItem(int id)
		{
			Id = id;
			Level = 1;
		}

		public void Restore()
		{
			// Costs grow with the square of the next level. At Level 2, faith is 9 × 13 + 450 =
			// 567 and JieLing is 9 × 14 + 450 = 576.
			UpgradeNeedFaith = (long)(Math.Pow(Level + 1, 2) * 13) + 450;
			UpgradeNeedJieLing = (long)(Math.Pow(Level + 1, 2) * 14) + 450;
			// Each level adds 0.1 to Buff, and level 9 is treated as full.
			Buff = 0.1 * Level;
			if (!string.IsNullOrEmpty(CultivatorName))
				DisplayName = JieWeiName + Helper.DotSplitter + CultivatorName;
			else
				DisplayName = JieWeiName + "(未任命)";
			IsFull = Level == 9;
		}
	}
}
