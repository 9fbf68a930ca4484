/*
 * Keeps the saved ChengHao entries and the active id, and on Restore turns the active id into a
 * Buff multiplier and its display string. Each entry in ChengHaos is an int array: the lookups
 * compare element 0 with a location and element 1 with an id. The lookups scan the list linearly.
 * Restore reads GameData.Instance.ChengHaos, so it only gives a bonus once that table is loaded.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
	[Serializable]
	public class ChengHao : IRestorable
	{
		public ChengHao()
		{
		}

		[Savable]
		public int ActiveId;

		[Savable]
		public int ActiveLocation;

		[Savable]
		public List<int[]> ChengHaos = new List<int[]>();

		[Savable]
		public int AttackPoJieZhe = 0;

		[Savable]
		public long AttackPoJieZheTimestamp = 0;

		public static int UpgradeIndex = 3;

		public double Buff = 1;

		public string BuffString;

		/// <summary>
		/// Returns the last matching entry, or null; the loop keeps going after a hit, so with
		/// duplicate ids the later entry wins.
		/// </summary>
		public int[] GetChengHaoById(int id)
		{
			int[] chengHao = null;
			foreach (int[] item in this.ChengHaos)
			{
				if (item[1] == id)
				{
					chengHao = item;
				}
			}

			return chengHao;
		}

		public int[] GetChengHaoById(int id, int location)
		{
			int[] chengHao = null;
			foreach (int[] item in this.ChengHaos)
			{
				if (item[1] == id && item[0] == location)
				{
					chengHao = item;
				}
			}

			return chengHao;
		}

		/// <summary>
		/// True when the location has any entry whose id lies between 2 and 5 inclusive.
		/// </summary>
		public bool HasPoJieZhe(int location)
		{
			int[] chengHao = this.ChengHaos.Find(c => c[0] == location && c[1] <= 5 && c[1] >= 2);
			return chengHao != null;
		}

		public void Restore()
		{
			double buff = 1;
			// With ActiveId 0, or an id missing from GameData, Buff stays 1, meaning no bonus.
			if (this.ActiveId != 0)
			{
				ChengHaoData chengHao = GameData.Instance.ChengHaos.Find(c => c.Id == this.ActiveId);
				if (chengHao != null)
				{
					buff = buff * (chengHao.Buff / 100 + 1);
					if (this.ActiveId > 5 && chengHao.ColorId > UpgradeIndex)
					{
						int[] activeChengHao = this.GetChengHaoById(this.ActiveId);
						if (activeChengHao != null && activeChengHao.Length > 0 && activeChengHao[0] > 0)
						{
							// Extra bonus from the active entry's element 0: ColorId 5 with
							// element 0 equal to 10 adds 10 * (2² / 100) / 100 = 0.004.
							buff += activeChengHao[0] * (Math.Pow(chengHao.ColorId - UpgradeIndex, 2) / 100) / 100;
						}
					}
				}
			}

			this.Buff = buff;
			// Only the part above 1 is shown, as a percent: a multiplier of 1.204 is formatted
			// from 20.4.
			this.BuffString = (new Number((this.Buff - 1) * 100)).ToUnitString(Colors.Green, "%", 2);
		}
	}
}
