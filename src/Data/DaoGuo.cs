/*
 * Combines the saved DaoGuo items, DaoNian stacks and DaoLing counts into display summaries and
 * one DaoYuan bonus. Restore runs in order: it restores every DaoGuoItem (which sets LocationId,
 * DaoYuanType and names), then restores every DaoNianItem and groups them by location, then
 * formats the DaoLing counts for qualities HuaLingLevel through 9, and last joins the DaoYuan name
 * and bonus. Later steps read fields that earlier steps set, so the order matters. AddDaoNian
 * merges new stacks so each location and quality pair has one entry.
 */
using System.Collections.Generic;
using System.Text;

namespace XiuZhen.Data
{
	public class DaoGuo : IRestorable
	{
		public DaoGuo()
		{
			this.Items = new List<DaoGuoItem>();
			this.DaoNianItems = new List<DaoNianItem>();
			this.DaoLingItems = new Dictionary<string, int>();
			this.DaoNianLocations = new Dictionary<int, List<DaoNianItem>>();
			this.DaoLingInfoItems = new List<string>();
		}

		[Savable]
		public List<DaoGuoItem> Items;

		[Savable]
		public List<DaoNianItem> DaoNianItems;

		[Savable]
		public Dictionary<string, int> DaoLingItems;

		public static int DaoNianActivedLevel = 601;

		public static int MaxDaoGuoCountInSameLoction = 3;

		public static int HuaLingLevel = 4;

		public int ActiveDaoYuanType;

		public string ActiveDaoYuanName;

		public int DaoYuanBuff;

		public string DaoGuoSummary;

		public int ActiveDaoGuoCount;

		public int DaoGuoCount;

		public int DaoNianCount;

		public Dictionary<int, List<DaoNianItem>> DaoNianLocations;

		public List<string> DaoLingInfoItems;

		public string DaoLingSummary = "暂无道灵";

		public string DaoYuanSummary;

		public void Restore()
		{
			this.RestoreDaoGuoItem();

			this.RestoreDaoNianItem();

			this.DaoLingInfoItems.Clear();
			// DaoLingItems is keyed by quality as a string, so quality 4 is looked up as "4". A
			// dictionary that holds only keys outside 4..9 gives an empty summary instead of the
			// placeholder.
			for (var quality = HuaLingLevel; quality <= 9; quality++)
			{
				if (this.DaoLingItems.ContainsKey(quality.ToString()))
				{
					var count = this.DaoLingItems[quality.ToString()];
					// Each listed quality needs a DaoGuos entry with that Id, otherwise reading
					// ColorId throws.
					var colorId = GameData.Instance.DaoGuos.Find(d => d.Id == quality).ColorId;
					var text = string.Format("{0}阶·{1}", Helper.GetLevelNumber(quality), count);
					text = Helper.GetColoredText(text, colorId);
					this.DaoLingInfoItems.Add(text);
				}
			}

			this.DaoLingSummary = "暂无道灵";
			if (this.DaoLingItems.Count > 0)
			{
				this.DaoLingSummary = string.Join("|", this.DaoLingInfoItems);
			}

			// A DaoYuanBuff of 20 appends " +20%" to the name; at 0 the name stands alone.
			this.DaoYuanSummary = this.ActiveDaoYuanName + (this.DaoYuanBuff > 0 ? string.Format(" +{0}%", this.DaoYuanBuff) : string.Empty);
		}

		/// <summary>
		/// Keeps one entry per location and quality pair: a new pair starts at the given count, and
		/// an existing one grows by it. The count is not checked, so zero or negative values are
		/// applied as given.
		/// </summary>
		public void AddDaoNian(int loction, int quality, int count)
		{
			var item = this.DaoNianItems.Find(d => d.LocationId == loction && d.Quality == quality);
			if (item == null)
			{
				item = new DaoNianItem(loction, quality);
				item.Count = count;
				this.DaoNianItems.Add(item);
			}
			else
			{
				item.Count += count;
			}
		}

		/// <summary>
		/// Rebuilds DaoNianLocations from scratch, so stale groupings are dropped. DaoNianCount is
		/// the sum of the Count values, not the number of entries.
		/// </summary>
		private void RestoreDaoNianItem()
		{
			this.DaoNianCount = 0;
			this.DaoNianLocations.Clear();
			foreach (var item in this.DaoNianItems)
			{
				item.Restore();
				this.DaoNianCount += item.Count;
				if (!this.DaoNianLocations.ContainsKey(item.LocationId))
				{
					this.DaoNianLocations[item.LocationId] = new List<DaoNianItem>();
				}
				this.DaoNianLocations[item.LocationId].Add(item);
			}
		}

		/// <summary>
		/// Resets all derived fields first, so inactive or empty input ends with placeholders, type
		/// -1 and no bonus. Only active items are grouped by location and counted per DaoYuanType.
		/// </summary>
		private void RestoreDaoGuoItem()
		{
			this.ActiveDaoYuanName = "暂无激活道源";
			this.DaoGuoSummary = "暂无激活道果";
			this.ActiveDaoYuanType = -1;
			this.DaoYuanBuff = 0;
			this.ActiveDaoGuoCount = 0;
			this.DaoGuoCount = this.Items.Count;
			var xiWuCount = 0;
			var woWuCount = 0;
			var anWuCount = 0;
			var daoGuos = new Dictionary<int, List<DaoGuoItem>>();
			foreach (var item in this.Items)
			{
				item.Restore();
				if (item.IsActive)
				{
					this.ActiveDaoGuoCount++;
					var location = item.LocationId;
					if (!daoGuos.ContainsKey(location))
					{
						daoGuos[location] = new List<DaoGuoItem>();
					}

					daoGuos[location].Add(item);
					switch (item.DaoYuanType)
					{
						case 0:
							xiWuCount++;
							break;
						case 1:
							woWuCount++;
							break;
						case 2:
							anWuCount++;
							break;
					}
				}
			}

			if (daoGuos.Count > 0)
			{
				var maxLocation = 0;
				List<DaoGuoItem> maxLocationItems = null;
				// Picks the group with the largest LocationId. Item Restore sets LocationId to at
				// least 1 for any Type of 1 or more, which beats the starting value of 0.
				foreach (var item in daoGuos)
				{
					if (item.Key > maxLocation)
					{
						maxLocation = item.Key;
						maxLocationItems = item.Value;
					}
				}

				var maxQuality = 0;
				var maxQualityLevel = 0;
				DaoGuoItem maxQualityItem = null;
				foreach (var item in maxLocationItems)
				{
					// The highest Quality wins, and a tie goes to the higher Level. On a full tie
					// the earlier item stays.
					if (item.Quality > maxQuality || (item.Quality == maxQuality && item.Level > maxQualityLevel))
					{
						maxQualityItem = item;
						maxQuality = item.Quality;
						maxQualityLevel = item.Level;
					}
				}

				this.ActiveDaoYuanType = maxQualityItem.DaoYuanType;
				this.ActiveDaoYuanName = maxQualityItem.DaoYuan;
				// The bonus uses the largest per-type count across all active items, not just the
				// chosen location. Counts of 3, 1 and 0 give 20; one of each gives 0; 9 to 12
				// share the cap of 150.
				var maxCount = (xiWuCount > woWuCount ? xiWuCount : woWuCount);
				maxCount = maxCount > anWuCount ? maxCount : anWuCount;
				switch (maxCount)
				{
					case 2:
						this.DaoYuanBuff = 10;
						break;
					case 3:
						this.DaoYuanBuff = 20;
						break;
					case 4:
						this.DaoYuanBuff = 35;
						break;
					case 5:
						this.DaoYuanBuff = 50;
						break;
					case 6:
						this.DaoYuanBuff = 70;
						break;
					case 7:
						this.DaoYuanBuff = 90;
						break;
					case 8:
						this.DaoYuanBuff = 120;
						break;
					case 9:
					case 10:
					case 11:
					case 12:
						this.DaoYuanBuff = 150;
						break;
					default:
						this.DaoYuanBuff = 0;
						break;
				}
			}

			var sb = new StringBuilder();

			// With more than four items, the summary breaks to a new line after the active entry
			// numbered Items.Count / 2. The index counts only active items, while the split uses
			// all items: 6 items split after the third active entry.
			var splitIndex = -1;
			if (this.Items.Count > 4)
			{
				splitIndex = this.Items.Count / 2;
			}

			var index = 1;
			foreach (var item in this.Items)
			{
				if (item.IsActive)
				{
					sb.Append(string.Format("{0}·{1}|", item.SimpleName, item.Level));
					if (index == splitIndex)
					{
						sb.Remove(sb.Length - 1, 1);
						sb.AppendLine();
					}

					index++;
				}
			}

			// Trims the trailing separator. An empty builder skips this, and the placeholder is
			// restored below.
			if (sb.Length > 2)
			{
				sb.Remove(sb.Length - 1, 1);
			}

			this.DaoGuoSummary = sb.ToString();
			if (string.IsNullOrEmpty(this.DaoGuoSummary))
			{
				this.DaoGuoSummary = "暂无激活道果";
			}
		}
	}
}
