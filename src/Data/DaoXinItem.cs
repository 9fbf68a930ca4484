/*
 * Holds a player's saved progress on one dao-heart entry, and through Restore rebuilds its display
 * fields from the definition in GameData.Instance.DaoXins whose Id matches. Restore should run
 * after Id and MadeItems are loaded, because the level requirement, the completion flag and both
 * summaries are all derived from those two values.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
	[Serializable]
	public class DaoXinItem : IRestorable
	{
		public DaoXinItem()
		{
		}

		[Savable]
		public int Id;

		[Savable]
		public int MadeItems;

		[Savable]
		public int RongHeTimes;

		[Savable]
		public int DaoHangCount;

		[Savable]
		public int DaoHangTurns;

		[Savable]
		public XiuZhenTask RongHeTask;

		[Savable]
		public XiuZhenTask DaoHangWuDaoTask;

		public string Name;

		public int RequiredLevel;

		public string RequiredLevelName;

		public double CostHours;

		public int RequiredDaoXins;

		public int SubItemRequiredLevel;

		public string SubItemRequiredLevelName;

		public string Description;

		public string SubItems;

		public int MixTianDao;

		public bool IsFull;

		public bool CanRongHe;

		public string DaoXinSummary = "尚未感悟天道";

		public string DaoYuSummary = "大道尚未圆满";

		public void Restore()
		{
			var daoXin = GameData.Instance.DaoXins.Find(d => d.Id == this.Id);
			this.Name = Helper.GetColoredText(daoXin.Name, daoXin.ColorId);
			this.MixTianDao = daoXin.MixTianDao;
			this.Description = daoXin.Description;
			this.RequiredLevel = daoXin.RequiredLevel;
			this.RequiredLevelName = Helper.GetPlayerLevelName(this.RequiredLevel);
			this.CostHours = daoXin.CostHours;
			// Each made sub-item raises the next requirement by LevelStep; for example,
			// RequiredLevel 100, LevelStep 10 and MadeItems 2 give 120.
			this.SubItemRequiredLevel = daoXin.LevelStep * this.MadeItems + this.RequiredLevel;			
			this.IsFull = this.MadeItems == daoXin.SubItems.Count;
			if (!this.IsFull)
			{
				this.SubItemRequiredLevelName = Helper.GetPlayerLevelName(this.SubItemRequiredLevel);
				// RequiredDaoXins is indexed by MadeItems, and this line is reached only when
				// MadeItems is not equal to the SubItems count.
				this.RequiredDaoXins = daoXin.RequiredDaoXins[this.MadeItems];
			}
			else
			{
				this.DaoYuSummary = Helper.GetColoredText(string.Join(Helper.DotSplitter, daoXin.SubItems).Replace("之道", string.Empty), daoXin.ColorId);
			}
			
			this.Description = daoXin.Description;
			var subItems = new List<string>();

			var count = this.MadeItems;
			// Made sub-items are grouped into rows of up to three, with at most three rows; for
			// example, MadeItems 5 gives one row of items 0-2 and one of items 3-4, and the third
			// row is skipped because count has dropped below zero.
			for (var index = 0; index < 3; index++)
			{
				if (count > 0)
				{
					var items = new List<string>();
					for (var i = 0; i < Math.Min(count, 3); i++)
					{
						items.Add(daoXin.SubItems[i + index * 3]);
					}

					subItems.Add(string.Join(Helper.DotSplitter, items));
					count -= 3;
				}
			}

			// When no sub-item has been made, SubItems stays unset and DaoXinSummary keeps its
			// default text.
			if (subItems.Count > 0)
			{
				this.SubItems = string.Join(Helper.NewLine, subItems);
				this.DaoXinSummary = Helper.GetColoredText(this.SubItems, daoXin.ColorId);
			}
		}
	}
}
