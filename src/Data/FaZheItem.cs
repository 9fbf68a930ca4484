/*
 * Holds one law's saved progress. Restore recomputes every field without [Savable] from the saved
 * fields and from the GameData FaZhes row with the same Id. Restore must run after loading or
 * after any saved field changes, or those derived values stay stale.
 */
using System;

namespace XiuZhen.Data
{
	[Serializable]
	public class FaZheItem : IRestorable
	{
		[Savable]
		public int Id;
		[Savable]
		public int BigLevel;
		[Savable]
		public int Level;
		[Savable]
		public int CurrentCultivator;
		
		public bool IsFullLevel;
		public bool IsFullBigLevel;
		public string DisplayName;
		public string DisplayLevel;
		public string DisplayBuff;
		public string XingYangBuff;
		public double TotalBuff;
		public long UpgradeNeedLife;
		public long UpgradeNeedHuman;
		public long UpgradeNeedPower;
		public long TotalCostFaith;
		public int TotalLevel;
		public int Type;

		public FaZheItem() { }

		public FaZheItem(int id)
		{
			Id = id;
			BigLevel = 1;
			Level = 1;
		}

		public void Restore()
		{
			// Level caps at ten per BigLevel, so at BigLevel 2 the item is full at Level 20.
			// BigLevel caps at 9.
			IsFullLevel = Level >= BigLevel * 10;
			IsFullBigLevel = BigLevel >= 9;
			// Example: BigLevel 2 and Level 3 give TotalLevel 23.
			TotalLevel = BigLevel * 10 + Level;

			// Id must exist in GameData FaZhes, because the result is used without a null check.
			var faZheData = GameData.Instance.FaZhes.Find(f => f.Id == Id);
			// Each TotalLevel adds 1% of the base buff, so TotalLevel 23 gives base × 1.23.
			// TotalBuff then multiplies this by the number of assigned cultivators.
			var buff = faZheData.Buff * (this.TotalLevel * 0.01 + 1.0);
			this.Type = faZheData.Type;
			TotalCostFaith = faZheData.CostFaith * CurrentCultivator;
			TotalBuff = buff * CurrentCultivator;
			DisplayName = (faZheData.Name + "·" + Helper.GetLevelName(BigLevel, LevelType.Jie)).GetColoredText(BigLevel);
			DisplayLevel = Helper.GetLevelName(Level, LevelType.Ji);
			// Units of "%" are shown as percentages, so a buff of 0.05 displays as 5.00.
			var d = faZheData.Unit == "%" ? buff * 100.0 : buff;
			DisplayBuff = "每" + "1".GetColoredText(Colors.Green) + "修真者增加" + d.ToString("f2").GetColoredText(Colors.Green) + faZheData.Unit;
			if (faZheData.CostFaith == 0)
				XingYangBuff = "该法则不消耗信仰";
			else
				XingYangBuff = "该法则效果每" + "1".GetColoredText(Colors.Green) + "修真者消耗" + faZheData.CostFaith.GetColoredText(Colors.Green) + "信仰";

			// Cost example: TotalLevel 23 at BigLevel 2 needs 24 × 2 × 23 + 80 = 1184 life.
			UpgradeNeedLife = (this.TotalLevel + 1) * this.BigLevel * 23 + 80;
			UpgradeNeedHuman = (this.TotalLevel + 1) * this.BigLevel * 21 + 80;
			UpgradeNeedPower = (this.TotalLevel + 1) * this.BigLevel * 26 + 80;
		}
	}
}
