/*
 * One stack of DaoNian at a given location and quality. Restore builds colored display names for
 * this quality and for the next one by replacing the "道念" text.
 */
using System;

namespace XiuZhen.Data
{
	[Serializable]
	public class DaoNianItem : BaseItem
	{
		public DaoNianItem()
		{
		}

		/// <summary>
		/// Count starts at 1; AddDaoNian then overwrites it with the requested count.
		/// </summary>
		public DaoNianItem(int locationId, int quality)
		{
			this.LocationId = locationId;
			this.Quality = quality;
			this.Count = 1;
		}

		[Savable]
		public int LocationId;

		[Savable]
		public int Quality;

		[Savable]
		public int Count;

		public string DaoNianName;

		public string DaoLingName;

		public string DaoGuoName;

		public string NextName;

		public static int HeDaoBaseCout = 4;

		public static int NingDaoNeedXianYuan = 23;

		public static int NingDaoNeedDaoXin = 23;

		public static int NingDaoNeedDunWuDian = 68;

		public override void Restore()
		{
			this.DaoNianName = this.GetName(Quality);
			this.DaoLingName = this.DaoNianName.Replace("道念", "道灵");
			this.DaoGuoName = this.DaoNianName.Replace("道念", "道果");
			this.NextName = this.GetName(this.Quality + 1);
		}

		/// <summary>
		/// A quality beyond the GameData.DaoGuos table, such as NextName at the top quality, falls
		/// back to the last entry's color. The level name still uses the requested quality.
		/// </summary>
		private string GetName(int quality)
		{
			var daoGuo = GameData.Instance.DaoGuos.Find(d => d.Id == quality);
			if (daoGuo == null)
			{
				daoGuo = GameData.Instance.DaoGuos[GameData.Instance.DaoGuos.Count - 1];
			}

			var levelName = Helper.GetLevelName(quality, LevelType.Jie);
			return Helper.GetColoredText(levelName + "道念", daoGuo.ColorId);
		}
	}
}
