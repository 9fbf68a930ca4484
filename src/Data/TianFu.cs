/*
 * Builds and refreshes a race-specific talent set. Restore(int) fills Items from
 * GameData.Instance.TianFus for the given race the first time, restores each TianFuItem so its
 * Buff values match its saved Level, and looks up the display name of the active talent. The
 * parameterless Restore does nothing, so callers need the overload with a race id to get these
 * derived values.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
    [Serializable]
    public class TianFu : IRestorable
    {
        #region Fields

        public const int ActivedLevel = 401;
        public const int CostDaoXin = 7;
        /// <summary>
        /// 8 × 7 = 56.
        /// </summary>
        public const int CostDunWuDian = 8 * CostDaoXin;
        public const int LevelCount = 8;
        /// <summary>
        /// 9 × 8 = 72.
        /// </summary>
        public const int MaxLevel = 9 * LevelCount;

        [Savable]
        public List<TianFuItem> Items;
        [Savable]
        public int ActiveId;
        [Savable]
        public bool CanReset;
        [Savable]
        public int UsedTianFuDian;

        public string TianFuName;

        #endregion Fields

        #region Constructors

        public TianFu()
        {
            this.Items = new List<TianFuItem>();
        }

        #endregion Constructors

        #region Methods

        public void Restore()
        {
        }

        public void Restore(int zhongZuId)
        {
            // Seeds only when a race is set and the list is still empty, so saved items and their
            // levels are never replaced; a race change after seeding leaves the old items in
            // place.
            if (zhongZuId > 0 && this.Items.Count == 0)
            {
                foreach (ZhongZuTianFuData data in GameData.Instance.TianFus)
                {
                    if (data.ZhongZu == zhongZuId)
                    {
                        var tianFu = new TianFuItem(data.Id);
                        this.Items.Add(tianFu);
                    }
                }
            }
            foreach (var item in this.Items)
            {
                item.Restore();
            }
            // Only a positive ActiveId triggers the name lookup; otherwise TianFuName keeps its
            // current value.
            if (this.ActiveId > 0) this.TianFuName = GameData.Instance.TianFus.Find(t => t.Id == this.ActiveId).Name;
        }

        #endregion Methods
    }

    [Serializable]
    public class TianFuItem : IRestorable
    {
        #region Fields

        private const float addBuff = 2.2f;

        [Savable]
        public int Id;
        [Savable]
        public int Level;

        public float Buff;
        public float NextBuff;

        #endregion Fields

        #region Constructors

        public TianFuItem() : this(0)
        {
        }

        public TianFuItem(int id)
        {
            this.Id = id;
            this.Level = 0;
        }

        #endregion Constructors

        #region Methods

        public void Restore()
        {
            // Linear in level: Level 3 gives Buff 6.6 and NextBuff 8.8; Level 0 gives 0 and 2.2.
            this.Buff = this.Level * addBuff;
            this.NextBuff = (this.Level + 1) * addBuff;
        }

        #endregion Methods
    }
}
