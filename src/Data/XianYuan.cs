/*
 * Computes progress figures for the XianYuan exploration feature from saved counts and
 * GameData.Instance.XianYuans. XianYuan.Restore sums how many sub-items exist across all data
 * entries and how many the player has made, restoring each XianYuanItem first so its own display
 * values are refreshed. XianYuanItem.Restore looks up its data entry by Id and derives name, level
 * text, explore duration, next cost and a two-row text of made sub-items. GetSweepTasks gathers
 * the sweep tasks still attached to items.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
    [Serializable]
    public class XianYuan : IRestorable
    {
        #region Fields

        [Savable]
        public int Count;
        [Savable]
        public int TotalCount;
        [Savable]
        public long Timestamp;
        [Savable]
        public List<XianYuanItem> Items;
        [Savable]
        public long SweepTimestamp;
        [Savable]
        public XiuZhenTask ExploreTask;

        /// <summary>
        /// Not saved; BuffCount is added into Total on Restore, so it has to be set before that
        /// call to be counted.
        /// </summary>
        public int BuffCount;
        public int Total;
        public int XianYuanItemsTotal;
        public int XianYuanItemsMadeCount;
        public int Min;
        public int Max;

        #endregion Fields

        #region Constructors

        public XianYuan()
        {
            this.Items = new List<XianYuanItem>();
        }

        #endregion Constructors

        #region Methods

        public List<XiuZhenTask> GetSweepTasks()
        {
            var result = new List<XiuZhenTask>();
            // Items without a SweepTask are skipped, so an empty result means no item holds a
            // sweep task.
            var sweepXianYuanItems = this.Items.FindAll(d => d.SweepTask != null);
            foreach (var sweepXianYuanItem in sweepXianYuanItems)
            {
                result.Add(sweepXianYuanItem.SweepTask);
            }
            return result;
        }

        public void Restore()
        {
            this.Total = this.TotalCount + this.BuffCount;
            // Both totals are reset before summing so repeated Restore calls do not accumulate.
            this.XianYuanItemsTotal = 0;
            foreach (var item in GameData.Instance.XianYuans)
            {
                this.XianYuanItemsTotal += item.SubItems.Count;
            }
            this.XianYuanItemsMadeCount = 0;
            foreach (var item in this.Items)
            {
                item.Restore();
                this.XianYuanItemsMadeCount += item.MadeItems;
            }
        }

        #endregion Methods
    }

    [Serializable]
    public class XianYuanItem : IRestorable
    {
        #region Fields

        [Savable]
        public int Id;
        [Savable]
        public int MadeItems;
        [Savable]
        public int ExploredTimes;
        [Savable]
        public int SweepedTimes;
        [Savable]
        public int QianNengTimes;
        [Savable]
        public XiuZhenTask SweepTask;

        public string Name;
        public int RequiredLevel;
        public string RequiredLevelName;
        public long ExploreTotalMilliseconds;
        public int RequiredXianYuans;
        public bool IsFull;
        public string SubItems;

        #endregion Fields

        #region Methods

        public void Restore()
        {
            var d = GameData.Instance.XianYuans.Find(x => x.Id == this.Id);

            this.Name = d.Name;
            this.RequiredLevel = d.RequiredLevel;
            this.RequiredLevelName = Helper.GetPlayerLevelName(this.RequiredLevel);

            // Hours to milliseconds: 1.5 hours gives 5,400,000.
            this.ExploreTotalMilliseconds = (long)(d.ExploreHours * 3600 * 1000);

            // Full once every sub-item in the data entry is made; the next cost is read at index
            // MadeItems only when not full, and RequiredXianYuans keeps its old value otherwise.
            this.IsFull = this.MadeItems == d.SubItems.Count;
            if (!this.IsFull)
            {
                this.RequiredXianYuans = d.RequiredXianYuans[this.MadeItems];
            }

            var subItems = new List<string>();
            int count = this.MadeItems;
            // Shows at most two rows of five made sub-items: with MadeItems 7 the first row joins
            // entries 0–4, count drops to 2, and the second row joins entries 5 and 6; entries
            // past the tenth never appear.
            for (int i = 0; i < 2; i++)
            {
                if (count > 0)
                {
                    var sub = new List<string>();
                    for (int j = 0; j < Math.Min(count, 5); j++)
                    {
                        sub.Add(d.SubItems[j + i * 5]);
                    }
                    subItems.Add(string.Join(Helper.DotSplitter, sub));
                    count -= 5;
                }
            }

            this.SubItems = string.Join(Helper.NewLine, subItems);
        }

        #endregion Methods
    }
}
