/*
 * Saves a DaoHang count and a request timestamp; GetDaoHangValue splits a count into years and
 * days.
 */
namespace XiuZhen.Data
{
	public class DaoHang : IRestorable
	{
		public DaoHang()
		{
		}

		[Savable]
		public long Count;

		[Savable]
		public long RequestTimestamp;

		public static int ActivedLevel = 101;

		public void Restore()
		{
		}

		public static DaoHangValue GetDaoHangValue(long value)
		{
			// 200 units make one day and 365 days make one year: 146,200 gives 731 days, or 2
			// years and 1 day.
			var days = value / 200;
			var year = (days / 365);
			var day = (int)(days % 365);

			return new DaoHangValue(year, day);
		}
	}
}
