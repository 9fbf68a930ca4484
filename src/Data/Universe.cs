/*
 * Models a player's universe as saved progress fields plus derived values that Restore rebuilds.
 * The inputs are those fields, the GameData tables, and the contained FaZheItem and JieWeiItem
 * lists. Restore seeds default laws when the list is empty, restores each child so its totals are
 * current, then derives caps, speeds, costs and display text. AddResouce applies those speeds to
 * the stored totals, so Restore must have run first. UpdateMaterial sets one total directly and
 * returns the change.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
	[Serializable]
	public class Universe : IRestorable
	{

		/// <summary>
		/// Restore uses the items found for FatihFaZhe, LifeFaZhe, HumanFaZhe, PowerFaZhe and
		/// ShangFaZhe without null checks, so faZheItems must contain those ids.
		/// </summary>
		public const int ExpFaZhe = 1;
		public const int TianDaoFaZhe = 2;
		public const int TimeFaZhe = 3;
		public const int XianYuanFaZhe = 4;
		public const int ZhanDouFaZhe = 5;
		public const int WuXingFaZhe = 6;
		public const int DaoHangFaZhe = 7;
		public const int DaoYinFaZhe = 8;
		public const int RatioFaZhe = 9;
		public const int KongJianFaZhe = 10;
		public const int FatihFaZhe = 11;
		public const int LifeFaZhe = 12;
		public const int HumanFaZhe = 13;
		public const int PowerFaZhe = 14;
		public const int ShangFaZhe = 15;

		public const int RuJieLevel = 61;
		public const int ActivedLevel = 801;

		public const int JeiWeiActiveLevel = 3;
		public const int FaZheActivedLevel = 5;
		public const int YanJieActivedLevel = 21;
		public const int HeiJieActivedLevel = 41;
		public const int MieShiActivedLevel = 51;
		public const int ChuanShiActivedLevel = 51;
		public const int ShiJieActivedLevel = 31;
		public const int CreateNeedChuDao = 1000;
		public const int CreateNeedJieYuan = 1200;
		public const int CreateNeedDaoXin = 1500;
		public const int CreateNeedXianYuan = 2000;
		/// <summary>
		/// Size of TotalShang in either direction beyond which ShangBuff moves away from 1.
		/// </summary>
		public const int ShangBuffInterval = 10000;

		[Savable]
		public bool IsModifiedByAdmin;
		[Savable]
		public string Name;
		[Savable]
		public string OwnerUserName;
		[Savable]
		public string OwnerName;
		[Savable]
		public long CreatedTimestamp;
		[Savable]
		public long UpdateInfoTimestamp;
		[Savable]
		public long ActivityTimestamp;
		[Savable]
		public int Level = 1;
		[Savable]
		public int LevelPercentage;
		[Savable]
		public int Turns;
		[Savable]
		public long TotalPower;
		[Savable]
		public long TotalLife;
		[Savable]
		public long TotalHuman;
		[Savable]
		public long TotalFaith;
		[Savable]
		public long TotalShang;
		[Savable]
		public int TotalCultivator;
		[Savable]
		public double Buff;
		[Savable]
		public long TotalJieLing;

		[Savable]
		public List<JieWeiItem> jieWeiItems;
		[Savable]
		public List<FaZheItem> faZheItems;
		[Savable]
		public long TotalFaZhePoints;
		[Savable]
		public int TaXuTimes;
		[Savable]
		public int InviteRuJieTimes;
		[Savable]
		public int LianHuaJieLingTimes;
		[Savable]
		public int LingWuFaZheTimes;
		[Savable]
		public long RequestLianHuaJieLingTimestamp;
		[Savable]
		public long RequestTaXuTimestamp;
		[Savable]
		public long RequestLingWuFaZheTimestamp;
		[Savable]
		public long InviteRuJieTimestamp;
		[Savable]
		public List<MessageGift> MessageGifts;
		[Savable]
		public long Age;

		public int UpgradeNeedHunYuanShi;
		public int UpgradeNeedJieYuan;
		public int UpgradeNeedChuDao;
		public long MaxPower;
		public long MaxLife;
		public long MaxHuman;
		public int MaxCultivator;
		public long PowerSpeed;
		public long LifeSpeed;
		public long HumanSpeed;
		public long FaithSpeed;
		public long ShangSpeed;
		public string PowerUnitName;
		public string JieWeText;
		public string FaZheText;
		public string TurnsText;
		public int ColorId;
		public string DisplayName;
		public string DisplayLevel;
		public string AgeText;
		public long TotalCostFaith;
		public int TotalCultivatorWorker;

		public int MaxTaXuTimes;
		public int MaxInviteTimes;
		public int MaxLingWuTimes;
		public int MaxLianHuaJieLingTimes;

		public int MaxJieWeiCount;

		public long LianHuaJieLingMilliSeconds;
		public long LingWuFaZheMilliSeconds;
		public long JinLingMaxPoints;
		public long FaZheMaxPoint;
		public double ShangBuff;

		/// <summary>
		/// The lists created by the named constructor are what Restore iterates, so they are never
		/// null after construction.
		/// </summary>
		public Universe() : this("1") { }

		public Universe(string name)
		{
			Name = name;
			faZheItems = new List<FaZheItem>();
			jieWeiItems = new List<JieWeiItem>();
			MessageGifts = new List<MessageGift>();
		}

		public void Restore()
		{
			// Only an empty list is seeded, with every Type 0 law. The Find check skips duplicate
			// ids in the table.
			if (faZheItems.Count == 0)
			{
				foreach (var data in GameData.Instance.FaZhes)
				{
					if (data.Type == 0 && faZheItems.Find(i => i.Id == data.Id) == null)
						faZheItems.Add(new FaZheItem(data.Id));
				}
			}

			// Totals are reset before summing so repeated Restore calls do not accumulate.
			TotalCostFaith = 0; TotalCultivatorWorker = 0;
			foreach (var item in faZheItems)
			{
				item.Restore();
				TotalCostFaith += item.TotalCostFaith;
				TotalCultivatorWorker += item.CurrentCultivator;
			}

			foreach (var item in jieWeiItems)
			{
				item.Restore();
			}

			// Age is recomputed from CreatedTimestamp on every Restore, replacing the saved value.
			Age = Helper.GetTimestamp() - CreatedTimestamp;
			AgeText = Helper.GetAgeInYears(Age) + "年";

			// Durations scale with list size: 2 positions give 3 × 10 × 60 × 1000 = 1,800,000 ms,
			// and 4 laws give 5 × 15 minutes.
			LianHuaJieLingMilliSeconds = ((jieWeiItems.Count + 1) * 10 * 60 * 1000);
			LingWuFaZheMilliSeconds = ((faZheItems.Count + 1) * 15 * 60 * 1000);

			// Example: 4 laws give a cap of (4 + 3) × 400 = 2800 points.
			FaZheMaxPoint = (faZheItems.Count + 3) * 400;
			JinLingMaxPoints = (jieWeiItems.Count + 3) * 300;

			var locationId = Helper.GetMainLevel(Level, 10);
			// locationId starts at 1, because Locations is indexed at locationId - 1.
			var location = GameData.Instance.Locations[locationId - 1];
			var daoXin = GameData.Instance.DaoXins.Find(d => d.Id == locationId);
			// subLevel runs from 1 to 10 within each block of ten levels: Level 10 gives 10 and
			// Level 11 gives 1. Sub-level 10 keeps the fixed name instead of a SubItems entry.
			var subLevel = (Level - 1) % 10 + 1;
			var daoGuoName = "大道圆满";
			if (subLevel < 10)
			{
				daoGuoName = daoXin.SubItems[subLevel - 1];
			}
			PowerUnitName = location.UnitName;
			ColorId = location.ColorId;
			DisplayName = Name.GetColoredText(ColorId) ?? "";
			// Example: sub-level 5 gives 5 / 2 + 1 = 3, which selects the DaoGuo colour.
			var daoGuoLevel = ((Level - 1) % 10 + 1) / 2 + 1;
			DisplayLevel = string.Format("{0}·{1}({2})", location.Name.TrimEnd('界').GetColoredText(ColorId), daoGuoName.GetColoredText(GameData.Instance.DaoGuos.Find(d => d.Id == daoGuoLevel).ColorId), this.LevelPercentage);

			TurnsText = Turns == 0 ? "未发生" : Helper.GetLevelNumber(Turns) + "纪元";

			var lifefaZheItem = faZheItems.Find(f => f.Id == LifeFaZhe);
			var humanFaZheItem = faZheItems.Find(f => f.Id == HumanFaZhe);
			var powerFaZheItem = faZheItems.Find(f => f.Id == PowerFaZhe);
			// Example: Level 12, Turns 1 and a law at TotalLevel 23, BigLevel 2 give 12 × 2 × 150
			// + 23 × 2 × 30 + 100 = 5080.
			MaxLife = Level * (Turns + 1) * 150 + lifefaZheItem.TotalLevel * lifefaZheItem.BigLevel * 30 + 100;
			MaxHuman = Level * (Turns + 1) * 150 + humanFaZheItem.TotalLevel * humanFaZheItem.BigLevel * 30 + 90;
			MaxPower = Level * (Turns + 1) * 150 + powerFaZheItem.TotalLevel * powerFaZheItem.BigLevel * 30 + 110;
			MaxCultivator = Level * 2 + 10;

			MaxTaXuTimes = (3 + location.ExtraDaoXin * 2);
			MaxInviteTimes = (3 + location.ExtraDaoXin);
			MaxLingWuTimes = (4 + location.ExtraDaoXin);
			MaxLianHuaJieLingTimes = (4 + location.ExtraDaoXin);

			// Uses integer division: location Level 5 and Id 4 give 2 + 2 + 3 = 7 positions.
			MaxJieWeiCount = (location.Level / 2) + (location.Id / 2) + 3;

			// Example: Level 12 in locationId 2 needs 13 × 25 × 2 + 20 = 670.
			UpgradeNeedHunYuanShi = ((Level + 1) * 25 * locationId) + 20;
			UpgradeNeedJieYuan = ((Level + 1) * 23 * locationId) + 20;
			UpgradeNeedChuDao = ((Level + 1) * 21 * locationId) + 20;

			FaZheText = string.Format("{0}/{1}", faZheItems.Count, GameData.Instance.FaZhes.Count);
			JieWeText = string.Format("{0}/{1}({2:f2}%)", jieWeiItems.Count, MaxJieWeiCount, GetJieWeiTotalBuff());
			ShangBuff = 1;
			// ShangBuff stays 1 inside ±ShangBuffInterval. TotalShang 20000 gives 20000 / 10000 =
			// 2 by long division, so ShangBuff is 1 - 0.002 = 0.998. Negative Shang raises it
			// above 1.
			if (TotalShang < -ShangBuffInterval || TotalShang > ShangBuffInterval)
				ShangBuff -= (TotalShang / ShangBuffInterval / 1000.0);

			var turnBuff = (Turns + 1) * ShangBuff;
			FaithSpeed = (long)faZheItems.Find(f => f.Id == FatihFaZhe).TotalBuff;
			LifeSpeed = (long)(faZheItems.Find(f => f.Id == LifeFaZhe).TotalBuff);
			HumanSpeed = (long)(faZheItems.Find(f => f.Id == HumanFaZhe).TotalBuff);
			PowerSpeed = (long)(faZheItems.Find(f => f.Id == PowerFaZhe).TotalBuff);

			// Cultivators assigned to laws minus the Shang law's buff, with the buff truncated to
			// a whole number.
			ShangSpeed = TotalCultivatorWorker - (long)faZheItems.Find(f => f.Id == ShangFaZhe).TotalBuff;
		}

		public void AddResouce(long times = 1)
		{
			// times applies several ticks at once. Shang changes even when faith later runs out.
			TotalShang = (TotalShang + ShangSpeed * times);
			// Faith gain is scaled by ShangBuff and truncated, then the faith cost of every
			// assigned cultivator is subtracted.
			TotalFaith = TotalFaith + (long)(FaithSpeed * times * ShangBuff) - TotalCostFaith * times;

			// At zero or below, faith is clamped to 0 and life, human and power do not grow on
			// this call.
			if (TotalFaith <= 0)
			{
				TotalFaith = 0;
				return;
			}

			// Growth is capped at the Max values computed by Restore.
			TotalLife = Math.Min(MaxLife, TotalLife + LifeSpeed * times);
			TotalHuman = Math.Min(MaxHuman, TotalHuman + HumanSpeed * times);
			TotalPower = Math.Min(MaxPower, TotalPower + PowerSpeed * times);
		}

		public double GetJieWeiTotalBuff()
		{
			double totalBuff = 0;
			foreach (var jieWei in this.jieWeiItems)
			{
				totalBuff += jieWei.Buff;
			}
			return totalBuff;
		}

		public double GetFaZheBuff(int faZheId)
		{
			var faZheItem = faZheItems.Find(f => f.Id == faZheId);
			// A missing law or no faith gives no buff.
			if (faZheItem == null || this.TotalFaith <= 0)
				return 0.0;
			return faZheItem.TotalBuff;
		}

		public long UpdateMaterial(ResourceType resourceType, long value)
		{
			// Returns the new value minus the old one. A resource type not handled here is left
			// unchanged and returns 0.
			long totalDiffValue = 0;
			switch (resourceType)
			{
				case ResourceType.UniversePower:
					totalDiffValue = value - this.TotalPower;
					this.TotalPower = value;
					break;
				case ResourceType.UniverseLife:
					totalDiffValue = value - this.TotalLife;
					this.TotalLife = value;
					break;
				case ResourceType.UniverseHuman:
					totalDiffValue = value - this.TotalHuman;
					this.TotalHuman = value;
					break;
				case ResourceType.UniverseFaith:
					totalDiffValue = value - this.TotalFaith;
					this.TotalFaith = value;
					break;
				case ResourceType.UniverseCultivator:
					totalDiffValue = value - this.TotalCultivator;
					// TotalCultivator is an int, so the value is narrowed here.
					this.TotalCultivator = (int)value;
					break;
				case ResourceType.UniverseShang:
					totalDiffValue = value - this.TotalShang;
					this.TotalShang = value;
					break;
				case ResourceType.UniverseJieLing:
					totalDiffValue = value - this.TotalJieLing;
					this.TotalJieLing = value;
					break;
			}

			return totalDiffValue;
		}

	}
}
