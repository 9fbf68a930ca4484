/*
 * Tracks saved dao-yin and potential counters with their timestamps, and derives per-location
 * costs from fixed bases. Restore sets Total to TotalDaoYin plus BuffCount, so BuffCount should be
 * set first.
 */
using System;

namespace XiuZhen.Data
{
	[Serializable]
	public class DaoYin : IRestorable
	{
		public DaoYin()
		{
		}

		[Savable]
		public int TotalDaoYin;

		[Savable]
		public long TotalQianNeng;

		[Savable]
		public int WenDaoRequestCount;

		[Savable]
		public long RequestWenDaoTimestamp;

		[Savable]
		public long RequestQianNengTimestamp;

		[Savable]
		public XiuZhenTask QianNengTask;

		[Savable]
		public long WenDaoTimestamp;

		[Savable]
		public int MaxDaoYinTimes;

		[Savable]
		public int MinDaoYinTimes;

		public int Total;

		public int BuffCount;

		public int MinDaoYin;

		public int MaxDaoYin;

		private static int qianNengNeedCostSecond = 5;

		public static int WenDaoNeedCostSecond = 600;

		private static int needDaoYin = 40;

		private static int qianNengPoints = 60;

		public static int ActivedLevel = 701;

		public void Restore()
		{
			this.Total = this.TotalDaoYin + this.BuffCount;
		}

		public int GetQianNengCostSecond(int locationId)
		{
			// Location 7 gives (7 - 5) * 2 + 5 = 9 seconds.
			return ((locationId - qianNengNeedCostSecond) * 2) + qianNengNeedCostSecond;
		}

		public int GetNeedDaoYin(int locationId)
		{
			// The need grows by 20 for each location past 6; location 8 needs 40 + 40 = 80.
			return needDaoYin + ((locationId - 6) * 20);
		}

		public int GetQianNengPoints(int locationId)
		{
			// The points grow with the square of the distance from location 6; location 8 gives 60
			// + 4 * 20 = 140.
			return qianNengPoints + (int)Math.Pow(locationId - 6, 2) * 20;
		}
	}
}
