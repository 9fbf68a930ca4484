/*
 * Stores a saved level and the current experience. Restore reloads the upgrade threshold from
 * GameData.Instance.Levels and recomputes the speed.
 */
using System;

namespace XiuZhen.Data
{
	[Serializable]
	public class Exp : IRestorable
	{
		public Exp()
		{

		}

		public Exp(int level, double currentExp, double maxExp)
		{
			this.Level = level;
			this.CurrentExp = new Number(currentExp);
			this.UpgradeExp = new Number(maxExp);
			this.SpeedBuff = new Number();
		}

		[Savable]
		public Number CurrentExp;

		[Savable]
		public int Level;

		public Number Speed;

		public Number UpgradeExp;

		public Number SpeedBuff;

		public string SpeedBuffString;

		public void Restore()
		{
			var levels = GameData.Instance.Levels;
			// Levels is zero-based, so level 1 reads entry 0.
			this.UpgradeExp = levels[this.Level - 1].UpgradeExp.Clone();
			// Speed is Level * 80 + 160, so level 3 gives 400; it is scaled by SpeedBuff only when
			// the buff's base value is nonzero.
			this.Speed = new Number(this.Level * 80 + 160);
			if (this.SpeedBuff.BaseValue != 0)
			{
				this.Speed = this.Speed * this.SpeedBuff;
			}
		}
	}
}
