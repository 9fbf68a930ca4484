/*
 * Derives YuDao pet, YaoYu and level data from saved values and GameData. YuDao.Restore restores
 * each ChongWuItem, sums a LingShi rate from the active ones, tops up YaoYuItems so there is one
 * per location, restores those with the YuDao level, and computes upgrade costs and the level
 * title. ChongWuItem.Restore derives a pet's display name, costs, release gains and per-attribute
 * growth caps and buffs from its level, Jie, location and XiangXing; ChongWuAttribute only stores
 * the saved growth and the values it is given. YaoYuItem.Restore sets sweep rewards and duration
 * from progress, id and the YuDao level passed in.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
    [Serializable]
    public class ChongWuAttribute
    {
        #region Fields

        [Savable]
        public int CurrentGrow;
        [Savable]
        public AttributeType Type;

        public int MaxGrow;
        public double Buff;
        public string DisplayText;

        #endregion Fields
    }

    [Serializable]
    public class ChongWuItem : IRestorable
    {
        #region Fields

        [Savable]
        public int Id;
        [Savable]
        public int LocationId;
        [Savable]
        public int FeiShengCount;
        [Savable]
        public List<ChongWuAttribute> Attributes = new List<ChongWuAttribute>();
        [Savable]
        public int Type;
        [Savable]
        public int Level;
        [Savable]
        public bool Active;
        [Savable]
        public int Jie;
        [Savable]
        public int XiangXingId;

        public XiangXingType XiangXingType;
        public string Name;
        public int Grow;
        public int MaxGrow;

        public string LocationName;

        public long EnhanceNeedYaoHun;
        public long EnhanceNeedNeiDan;
        public Number PracticeNeedLingShi;

        public long FeiShengNeedYaoHun;
        public long FeiShengNeedNeiDan;
        public Number FeiShengNeedLingShi;

        public int ReleaseGainYaoHun;
        public int ReleaseGainNeiDan;

        public string FullName;
        public bool IsMaxLevel;

        #endregion Fields

        #region Methods

        public void Restore()
        {
            // The level cap grows by 100 for each location step and each FeiSheng: LocationId 3
            // with one FeiSheng caps at 400.
            this.IsMaxLevel = this.Level >= (this.LocationId + this.FeiShengCount) * 100;
            var location = GameData.Instance.Locations.Find(x => x.Id == this.LocationId);
            var chongWuData = GameData.Instance.ChongWus.Find(x => x.Id == this.Type);
            var colorId = GameData.Instance.DaoGuos.Find(d => d.Id == this.Jie).ColorId;
            this.LocationName = location.Name + (this.FeiShengCount == 0 ? string.Empty : "飞升+" + this.FeiShengCount);
            // Keeps the text before the first '·' and drops its first two characters.
            this.Name = chongWuData.Name.Split('·')[0].Substring(2);
            this.FullName = Helper.GetColoredText(this.LocationName, location.ColorId) + "·" + Helper.GetColoredText(this.Name, colorId);

            this.XiangXingType = (XiangXingType)this.XiangXingId;

            // Jie 2 at LocationId 3 gives 130 + 2×5×3 = 160.
            this.MaxGrow = 130 + this.Jie * 5 * this.LocationId;
            this.Grow = 0;
            // Jie 2 at LocationId 3 costs 2²×3 = 12 YaoHun and 3²×3 = 27 NeiDan; FeiSheng then
            // needs 8× and 16× these, 96 and 432.
            this.EnhanceNeedYaoHun = (long)(Math.Pow(2, this.Jie) * this.LocationId);
            this.EnhanceNeedNeiDan = (long)(Math.Pow(3, this.Jie) * this.LocationId);
            // Level/10 is integer division: Jie 2, LocationId 3, Level 25 gives 2×3×2×3 = 36
            // YaoHun and 54 NeiDan.
            this.ReleaseGainYaoHun = this.Jie * this.LocationId * 2 * (this.Level / 10 + 1);
            this.ReleaseGainNeiDan = this.Jie * this.LocationId * 3 * (this.Level / 10 + 1);
            // Level 3, Jie 2, LocationId 3: 4^2.5 = 32, times 4 and 3 is 384, rounded up; FeiSheng
            // needs three times that, 1152.
            this.PracticeNeedLingShi = new Number(Math.Ceiling(Math.Pow(this.Level + 1, 2.5) * Math.Pow(2, this.Jie) * this.LocationId));
            this.FeiShengNeedLingShi = PracticeNeedLingShi * 3;
            this.FeiShengNeedYaoHun = this.EnhanceNeedYaoHun * 8;
            this.FeiShengNeedNeiDan = this.EnhanceNeedNeiDan * 16;

            // Each attribute starts with a tenth of MaxGrow (160 gives 16), Grow becomes the sum
            // of CurrentGrow after the reset above, and Buff at Level 10 with CurrentGrow 5 is
            // 0.15 + 1 + 2 = 3.15.
            foreach (var a in this.Attributes)
            {
                a.MaxGrow = this.MaxGrow / 10;
                this.Grow += a.CurrentGrow;
                a.Buff = this.Level * 0.003 * a.CurrentGrow + this.Level * 0.1 + a.CurrentGrow * 0.4;
            }

            var xiangXingData = GameData.Instance.XiangXings.Find(x => x.Id == this.XiangXingId);
            // Without a matching XiangXing entry the bonus goes to the fifth and sixth attributes,
            // which must exist; with MaxGrow 160 they gain 48 and 16.
            if (xiangXingData == null)
            {
                this.Attributes[4].MaxGrow += this.MaxGrow / 10 * 3;
                this.Attributes[5].MaxGrow += this.MaxGrow / 10;
            }
            else
            {
                // An attribute whose type matches the entry's PrimaryAttribute gains three tenths
                // of MaxGrow, and one matching SecondaryAttribute gains one tenth.
                foreach (var a in this.Attributes)
                {
                    if ((int)a.Type == xiangXingData.PrimaryAttribute)
                    {
                        a.MaxGrow += this.MaxGrow / 10 * 3;
                    }
                    else if ((int)a.Type == xiangXingData.SecondaryAttribute)
                    {
                        a.MaxGrow += this.MaxGrow / 10;
                    }
                }
            }

            // Hands out the remainder lost by dividing by ten, one point at a time from the first
            // attribute, wrapping to the start by setting i to -1 before the increment: MaxGrow
            // 165 adds one to each of the first five attributes.
            var odd = this.MaxGrow % 10;
            for (int i = 0; i < this.Attributes.Count && odd > 0; i++)
            {
                this.Attributes[i].MaxGrow++;
                odd--;
                if (i == this.Attributes.Count - 1) i = -1;
            }

            foreach (var a in this.Attributes)
            {
                // Buff is shown rounded to two decimals as a percent, followed by current over
                // maximum growth.
                a.DisplayText = $"{Math.Round(a.Buff, 2)}%|{a.CurrentGrow}/{a.MaxGrow}";
            }
        }

        #endregion Methods
    }

    [Serializable]
    public class YaoYuItem
    {
        #region Fields

        [Savable]
        public int Id;
        [Savable]
        public int Progress;

        [Savable]
        public int Sweeped = 0;
        [Savable]
        public long SweepTimestamp = 0;
        [Savable]
        public int AttackCount = 0;
        [Savable]
        public long AttackTimestamp = 0;
        [Savable]
        public XiuZhenTask SweepTask;

        public int SweepRewardYaoHun;
        public int SweepRewardNeiDan;
        public int SweepMinutes;

        #endregion Fields

        #region Methods

        public void Restore(int yuDaoLevel)
        {
            // Level/10 and Level/100 are integer divisions: yuDaoLevel 120, Progress 3, Id 2 gives
            // 13×2×3×2×2 = 312 YaoHun and 468 NeiDan; Progress 0 gives nothing.
            this.SweepRewardYaoHun = (yuDaoLevel / 10 + 1) * (yuDaoLevel / 100 + 1) * this.Progress * this.Id * 2;
            this.SweepRewardNeiDan = (yuDaoLevel / 10 + 1) * (yuDaoLevel / 100 + 1) * this.Progress * this.Id * 3;
            // Same example: (3/2+1)×(120/50+1)×2 = 2×3×2 = 12 minutes.
            this.SweepMinutes = (this.Progress / 2 + 1) * (yuDaoLevel / 50 + 1) * 2;
        }

        #endregion Methods
    }

    [Serializable]
    public class YuDao : IRestorable
    {
        #region Fields

        [Savable]
        public int Level;
        [Savable]
        public Number LingShi;
        [Savable]
        public long YaoHun;
        [Savable]
        public long NeiDan;
        [Savable]
        public List<ChongWuItem> ChongWus;
        [Savable]
        public List<YaoYuItem> YaoYuItems;

        public Number LingShiSpeed;
        public long UpgradeNeedDaoYin;
        public long UpgradeNeedQianNeng;
        public int UpgradeNeedDunWuDian;
        public string LevelName;
        public static int MaxLevel = 1300;
        public string LingShiText;

        #endregion Fields

        #region Constructors

        public YuDao()
        {
            this.ChongWus = new List<ChongWuItem>();
            // Uses a clone of Number.Zero rather than the shared instance itself.
            this.LingShi = Number.Zero.Clone();
            this.YaoYuItems = new List<YaoYuItem>();
            // A new record starts at level 1.
            this.Level = 1;
        }

        #endregion Constructors

        #region Methods

        public void Restore()
        {
            var speed = Number.Zero.Clone();

            foreach (var chongWu in this.ChongWus)
            {
                chongWu.Restore();
                // Only active pets add to the rate: Jie 3, LocationId 2, Level 25 adds
                // (3/2+1)×2×(25/10+1) = 12.
                if (chongWu.Active)
                {
                    speed += (chongWu.Jie / 2 + 1) * chongWu.LocationId * (chongWu.Level / 10 + 1);
                }
            }

            var locations = GameData.Instance.Locations;
            // Pads by index, so the new item at position i takes the id of the i-th location;
            // existing items are not re-matched and extra items are kept.
            for (int i = this.YaoYuItems.Count; i < locations.Count; i++)
            {
                var y = new YaoYuItem();
                y.Id = locations[i].Id;
                this.YaoYuItems.Add(y);
            }
            foreach (var yaoYuItem in this.YaoYuItems)
            {
                yaoYuItem.Restore(this.Level);
            }

            // A speed of 12 at Level 60 becomes 12 × (60/50+1) × 3 = 72.
            this.LingShiSpeed = speed * (this.Level / 50 + 1) * 3;

            // Up to level 60 upgrades need no DaoYin or QianNeng.
            if (this.Level <= 60)
            {
                this.UpgradeNeedDaoYin = 0;
                this.UpgradeNeedQianNeng = 0;
            }
            else
            {
                // The cast truncates before multiplying: Level 61 gives (4^3.2 ≈ 84.4 + 61) → 145,
                // times 2 = 290 DaoYin, and (2^4.8 ≈ 27.9 + 61) → 88, times 1200 = 105,600
                // QianNeng.
                this.UpgradeNeedDaoYin = (long)(Math.Pow((this.Level - 60) * 4, 3.2) + this.Level) * 2;
                this.UpgradeNeedQianNeng = (long)(Math.Pow((this.Level - 60) * 2, 4.8) + this.Level) * 6 * 200;
            }

            // Level 1 needs (1+4)×13 = 65.
            this.UpgradeNeedDunWuDian = (this.Level + 4) * 13;

            this.LevelName = this.GetLevelName();

            LingShiText = LingShi.ToUnitString(Colors.Green, "", 2);
        }

        public List<XiuZhenTask> GetSweepTasks()
        {
            var result = new List<XiuZhenTask>();
            var sweepYaoYuItems = this.YaoYuItems.FindAll(d => d.SweepTask != null);
            foreach (var sweepYaoYuItem in sweepYaoYuItems)
            {
                result.Add(sweepYaoYuItem.SweepTask);
            }
            return result;
        }

        private string GetLevelName()
        {
            // Picks a location by tens of levels, offset by two: Levels 1–10 use index 2 and 11–20
            // index 3; the name loses its last character before use.
            var location = GameData.Instance.Locations[(Level - 1) / 10 + 2];
            string basicLevelName = location.Name;
            basicLevelName = basicLevelName.Remove(basicLevelName.Length - 1);

            int xiaoji = Helper.GetSubLevel(Level, 10);
            int colorId = xiaoji / 2 + 1;
            // Returned as is when the sub-level is 0; otherwise both parts are colored, the
            // sub-level part with color id sub-level/2+1.
            string levelText = "非驭兽师";
            if (xiaoji > 0)
            {
                levelText = Helper.GetColoredText("【" + Helper.GetLevelName(xiaoji, LevelType.Jie) + "】", colorId);
                levelText = Helper.GetColoredText(basicLevelName + "阶·驭兽师", location.ColorId) + "·" + levelText;
            }
            return levelText;
        }

        #endregion Methods
    }
}
