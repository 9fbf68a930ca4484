/*
 * Describes one DaoGuo; Restore derives its DaoYuanType, LocationId and colored names from the
 * saved Type and Quality using GameData.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
	[Serializable]
	public class DaoGuoItem
	{
		public DaoGuoItem()
		{
			this.AttributeTypes = new List<int>();
		}

		[Savable]
		public int Id;

		[Savable]
		public int Quality;

		[Savable]
		public int Type;

		[Savable]
		public int Level;

		[Savable]
		public List<int> AttributeTypes;

		[Savable]
		public bool IsActive;

		public int DaoYuanType;

		public string FullName;

		public string SimpleName;

		public string DaoYuan;

		public string RestrainedDaoYuan;

		public int LocationId;

		public void Restore()
		{
			// Type is 1-based. Types 1 to 9 map to location 1 and 10 to 18 to location 2, while
			// DaoYuanType cycles 0, 1, 2. Type 11 gives location 2 and DaoYuanType 1.
			this.DaoYuanType = (this.Type - 1) % 3;
			this.LocationId = ((this.Type - 1) / 9) + 1;
			var daoXinData = GameData.Instance.DaoXins.Find(d => d.Id == this.LocationId);
			// Indexes the Type's position among its location's nine SubItems (Type 11 gives index
			// 1), then cuts the last two characters off that name.
			var subName = daoXinData.SubItems[this.Type - ((daoXinData.Id - 1) * 9) - 1];
			subName = subName.Substring(0, subName.Length - 2);
			var colorId = GameData.Instance.DaoGuos.Find(d => d.Id == this.Quality).ColorId;
			var quality = Helper.GetLevelNumber(this.Quality) + "阶";
			this.SimpleName = Helper.GetColoredText(subName, colorId);
			this.FullName = Helper.GetColoredText(subName + "之道果·" + quality, colorId);
			// The three DaoYuan names restrain each other in a cycle, each one restraining the
			// next.
			switch (this.DaoYuanType)
			{
				case 0:
					this.DaoYuan = "无之道";
					this.RestrainedDaoYuan = "止之道";
					break;
				case 1:
					this.DaoYuan = "止之道";
					this.RestrainedDaoYuan = "境之道";
					break;
				case 2:
					this.DaoYuan = "境之道";
					this.RestrainedDaoYuan = "无之道";
					break;
			}
		}
	}
}
