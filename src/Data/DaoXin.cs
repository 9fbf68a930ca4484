/*
 * Holds saved DaoXin progress, the ad and RongHe timestamps, and the per-item list. The two task
 * getters collect each item's non-null DaoHangWuDao or RongHe task, in list order. Restore
 * recomputes the totals. TotalCount adds BuffCount to TotalRequestedCount. DaDaoProgress compares
 * the sum of the items' MadeItems with the number of SubItems across every GameData.DaoXins entry.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
	[Serializable]
	public class DaoXin : IRestorable
	{
		public DaoXin()
		{
			this.DaoXinItems = new List<DaoXinItem>();
		}

		[Savable]
		public int RequestedCount;

		[Savable]
		public int TotalRequestedCount;

		[Savable]
		public long FirstRequestAdTimestamp;

		[Savable]
		public long PrepareAdTimestamp;

		[Savable]
		public long RequestAdTimestamp;

		[Savable]
		public long RequestRongHeTimestamp;

		[Savable]
		public List<DaoXinItem> DaoXinItems;

		[Savable]
		public bool AutoRongHeStatus;

		[Savable]
		public int RemainAdCount;

		[Savable]
		public XiuZhenTask LearningTask;

		public int BuffCount;

		public int TotalCount;

		public int CurrentDaDaoCount;

		public int TotalDaDaoCount;

		public string DaDaoProgress;

		public List<XiuZhenTask> GetDaoHangWuDaoTasks()
		{
			var list = new List<XiuZhenTask>();
			var daoXins = this.DaoXinItems.FindAll((d) => d.DaoHangWuDaoTask != null);
			foreach (var item in daoXins)
			{
				list.Add(item.DaoHangWuDaoTask);
			}

			return list;
		}

		public List<XiuZhenTask> GetRongHeTasks()
		{
			var list = new List<XiuZhenTask>();
			var daoXins = this.DaoXinItems.FindAll((d) => d.RongHeTask != null);
			foreach (var item in daoXins)
			{
				list.Add(item.RongHeTask);
			}

			return list;
		}

		public void Restore()
		{
			// BuffCount is not saved, so it holds whatever was set before Restore, or 0 on a new
			// object.
			this.TotalCount = this.BuffCount + this.TotalRequestedCount;
			this.CurrentDaDaoCount = 0;
			this.TotalDaDaoCount = 0;
			foreach (var item in this.DaoXinItems)
			{
				// MadeItems is read before item.Restore() runs, so the sum uses the value from
				// before this pass.
				this.CurrentDaDaoCount += item.MadeItems;
				item.Restore();
			}

			foreach (var item in GameData.Instance.DaoXins)
			{
				this.TotalDaDaoCount += item.SubItems.Count;
			}

			// For example, 5 made items against two DaoXin entries of 9 SubItems each shows
			// "5/18".
			this.DaDaoProgress = string.Format("{0}/{1}", this.CurrentDaDaoCount, this.TotalDaDaoCount);
		}
	}
}
