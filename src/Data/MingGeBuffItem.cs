/*
 * Computes one MingGe buff value from its type and Progress, then scales it by the owning item's
 * location and quality.
 */
using System;
namespace XiuZhen.Data
{
    [Serializable]
    public class MingGeBuffItem : IRestorable
    {
        [SavableAttribute]
        public int Id;

        [SavableAttribute]
        public BuffType BuffType;
        /// <summary>
        /// 0到100
        /// </summary>
        [SavableAttribute]
        public int Progress;
        public double Buff;
        public void Restore(int locationId, int quality)
        {
            switch (this.BuffType)
            {
                case BuffType.Exp:
                    // Progress maps linearly onto half to full of the base: Exp goes from 1.5 at 0
                    // to 3 at 100.
                    this.Buff = 3 * (100 + this.Progress) / 200d;
                    break;
                case BuffType.DaoXin:
                case BuffType.XianYuan:
                case BuffType.DaoYin:
                    this.Buff = 70 * (100 + this.Progress) / 200d;
                    break;
                case BuffType.WuXing:
                    this.Buff = 2 * (100 + this.Progress) / 200d;
                    break;
                case BuffType.Time:
                    this.Buff = 1.5 * (100 + this.Progress) / 200d;
                    // A BuffType with no case keeps whatever Buff held before it is scaled.
                    break;
            }
            int locationIndex = locationId - BenMing.MingGeActiveLevel / 100 - 1;
            int qualityIndex = quality - 1;
            // Each location step adds 5% and each quality step counts as three location steps;
            // locationIndex 0 at quality 2 gives 1.05^3, about 1.158.
            this.Buff = Math.Pow(1.05, locationIndex + qualityIndex * 3) * this.Buff;

            if ((this.BuffType == BuffType.DaoXin || this.BuffType == BuffType.DaoYin || this.BuffType == BuffType.XianYuan || this.BuffType == BuffType.WuXing) && this.Progress == 100)
            {
                // Flat buffs at full progress round up: 70 * 1.157625 = 81.03 becomes 82.
                this.Buff = Math.Ceiling(this.Buff);
            }
        }
        public void Restore()
        {
        }
    }
}
