/*
 * Holds one DaoFa's saved progress and, in Restore, rebuilds everything derived from it using
 * GameData: the name, the element relations, the next-level costs, the current and next Buff, and
 * ShengYanCost. None of the derived fields are saved, so they are only current after Restore has
 * run. Each Restore also zeroes the battle counters. It clears ShengYanCount unless IsActiveNew is
 * set. The costs and the buffs all come from TotalLevel, which flattens Level and BigLevel into
 * one number.
 */
using System;

namespace XiuZhen.Data
{
	[Serializable]
	public class DaoFaItem : IRestorable
	{
		/// <summary>
		/// Starts at id 0, Level 0 and BigLevel 1.
		/// </summary>
		public DaoFaItem() : this(0)
		{
		}

		public DaoFaItem(int id)
		{
			this.Id = id;
			this.Level = 0;
			this.BigLevel = 1;
		}

		[Savable]
		public int Id;

		[Savable]
		public int Level;

		[Savable]
		public int BigLevel;

		[Savable]
		public bool IsActive;

		[Savable]
		public bool IsActiveNew;

		[Savable]
		public int OrderId;

		[Savable]
		public int ShengYanCount;

		public XiangXingType XiangXingType;

		public DaoFaType DaoFaType;

		public XiangXingType RestrainedType;

		public XiangXingType AssitType;

		public bool IsFull;

		public bool IsFullBigLevel;

		public int NeedDaoYin;

		public int NeedQianNeng;

		public int NeedDunWuDian;

		public int BattleUsedCount;

		public int ActiveCount;

		public int UsedActiveCount;

		public string Name;

		public int Attribute;

		public double Buff;

		public double NextBuff;

		public int TotalLevel;

		public int ShengYanCost;

		public void Restore()
		{
			this.BattleUsedCount = 0;
			this.ActiveCount = 0;
			this.UsedActiveCount = 0;
			// If the Id is absent from GameData.DaoFas, daoFaData is null and the Name assignment
			// throws a NullReferenceException.
			var daoFaData = GameData.Instance.DaoFas.Find(d => d.Id == this.Id);
			this.Name = daoFaData.Name;

			if (!this.IsActiveNew)
			{
				this.ShengYanCount = 0;
			}

			this.XiangXingType = (XiangXingType)daoFaData.XiangXingType;
			// Each of the five element values gets a RestrainedType and an AssitType. Together
			// they form two five-step cycles. Any other value leaves both fields as they were.
			switch (this.XiangXingType)
			{
				case XiangXingType.Jin:
					this.RestrainedType = XiangXingType.Mu;
					this.AssitType = XiangXingType.Shui;
					break;
				case XiangXingType.Mu:
					this.RestrainedType = XiangXingType.Tu;
					this.AssitType = XiangXingType.Huo;
					break;
				case XiangXingType.Shui:
					this.RestrainedType = XiangXingType.Huo;
					this.AssitType = XiangXingType.Mu;
					break;
				case XiangXingType.Huo:
					this.RestrainedType = XiangXingType.Jin;
					this.AssitType = XiangXingType.Tu;
					break;
				case XiangXingType.Tu:
					this.RestrainedType = XiangXingType.Shui;
					this.AssitType = XiangXingType.Jin;
					break;
			}

			// Each BigLevel allows 10 levels, so BigLevel 2 is full at Level 20; BigLevel 9 counts
			// as the last big level.
			this.IsFull = this.Level >= this.BigLevel * 10;
			this.IsFullBigLevel = this.BigLevel >= 9;
			var xiangXing = GameData.Instance.XiangXings.Find(d => d.Id == daoFaData.XiangXingType);
			this.Attribute = xiangXing.PrimaryAttribute;
			this.TotalLevel = this.Level;

			// Adds 10 * (i - 1) for every big level i up to BigLevel. With BigLevel 3 and Level 5,
			// TotalLevel is 5 + 0 + 10 + 20 = 35.
			for (var index = 1; index <= this.BigLevel; index++)
			{
				this.TotalLevel = (index - 1) * 10 + this.TotalLevel;
			}

			// These costs are for the next level. At TotalLevel 0 they are 2 DaoYin, 150 QianNeng
			// and 8 DunWuDian. The int cast truncates the power before it is multiplied by 150.
			this.NeedDaoYin = (this.TotalLevel + 1) * 2;
			this.NeedQianNeng = (int)Math.Pow(this.TotalLevel + 1, 1.8) * 150;
			this.NeedDunWuDian = (this.TotalLevel + 1) * 8;
			this.DaoFaType = (DaoFaType)daoFaData.Type;
			// At TotalLevel 0 no formula runs, so Buff and NextBuff keep their previous values,
			// which are 0 on a new object.
			if (this.TotalLevel > 0)
			{
				switch (this.DaoFaType)
				{
					case DaoFaType.ShangHai:
						// The ShangHai buff starts at 50 and grows slowly: at TotalLevel 1 it is
						// 50 + 1/35, about 50.03.
						this.Buff = 50 + Math.Pow(this.TotalLevel, 1.6) / 35;
						this.NextBuff = 50 + Math.Pow(this.TotalLevel + 1, 1.6) / 35;
						break;
					case DaoFaType.BeiDong:
						this.Buff = xiangXing.PrimaryBuff * Math.Pow(this.TotalLevel, 1.8) / 10;
						this.NextBuff = xiangXing.PrimaryBuff * Math.Pow(this.TotalLevel + 1, 1.8) / 10;
						break;
					case DaoFaType.ZhangAi:
					case DaoFaType.FuZhu:
						// Ids 13 to 16 and id 18 each have their own exponent and factor. Any
						// other ZhangAi or FuZhu id uses 0.6 and 2.5. For example, id 13 at
						// TotalLevel 4 gives √4 × 1.5 = 3.
						if (this.Id == 13)
						{
							this.Buff = Math.Pow(this.TotalLevel, 0.5) * 1.5;
							this.NextBuff = Math.Pow(this.TotalLevel + 1, 0.5) * 1.5;
						}
						else if (this.Id == 18)
						{
							this.Buff = Math.Pow(this.TotalLevel, 0.6) * 1.5;
							this.NextBuff = Math.Pow(this.TotalLevel + 1, 0.6) * 1.5;
						}
						else if (this.Id == 14)
						{
							this.Buff = Math.Pow(this.TotalLevel, 0.5) * 1.6;
							this.NextBuff = Math.Pow(this.TotalLevel + 1, 0.5) * 1.6;
						}
						else if (this.Id == 15)
						{
							this.Buff = Math.Pow(this.TotalLevel, 0.6) * 1.9;
							this.NextBuff = Math.Pow(this.TotalLevel + 1, 0.6) * 1.9;
						}
						else if (this.Id == 16)
						{
							this.Buff = Math.Pow(this.TotalLevel, 0.6) * 1.7;
							this.NextBuff = Math.Pow(this.TotalLevel + 1, 0.6) * 1.7;
						}
						else
						{
							this.Buff = Math.Pow(this.TotalLevel, 0.6) * 2.5;
							this.NextBuff = Math.Pow(this.TotalLevel + 1, 0.6) * 2.5;
						}
						break;
				}
			}

			// The id checks run before the type check, so ids 14 and 15 keep costs of 3 and 5
			// whatever their DaoFaType.
			if (this.Id == 14)
			{
				this.ShengYanCost = 3;
			}
			else if (this.Id == 15)
			{
				this.ShengYanCost = 5;
			}
			else if (this.DaoFaType == DaoFaType.BeiDong)
			{
				this.ShengYanCost = 0;
			}
			else
			{
				this.ShengYanCost = 1;
			}
		}
	}
}
