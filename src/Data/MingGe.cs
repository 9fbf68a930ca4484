/*
 * Aggregates MingGe main slots and MingHun stacks. Restore first regroups MingHun stacks by
 * location and totals their counts. It then restores each main slot and sums what each slot
 * reports per BuffType into TotalBuffs and a display string. Each main slot contributes only its
 * active child item. MingHunCount, MingHunLocations and the totals are unsaved and are rebuilt
 * only by Restore.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
    [Serializable]
    public class MingGe : IRestorable
    {

        public static readonly int MaxMingGe = 3;

        [SavableAttribute]
        public List<MingGeMainItem> Items;

        [SavableAttribute]
        public List<MingHunItem> MingHunItems;

        [SavableAttribute]
        public bool AutoZhuZaoStatus;
        [SavableAttribute]
        public long RequestZhuZaoTimestamp;

        public string TotalBuffStrings;
        public List<KVBuffTypeNumber> TotalBuffs;
        public int MingHunCount;
        public Dictionary<int, List<MingHunItem>> MingHunLocations;

        public MingGe()
        {
            Items = new List<MingGeMainItem>();
            MingHunItems = new List<MingHunItem>();
            MingHunLocations = new Dictionary<int, List<MingHunItem>>();
            TotalBuffs = new List<KVBuffTypeNumber>();
        }

        public void Restore()
        {
            RestoreMingHunItem();

            // The list is replaced rather than appended to, so repeated Restore calls do not stack
            // entries.
            TotalBuffs = new List<KVBuffTypeNumber>();
            double expRatio = 0;
            double daoXinValue = 0;
            double xianYuanValue = 0;
            double daoYinValue = 0;
            double wuXingValue = 0;
            double timeRatio = 0;
            foreach (var item in Items)
            {
                item.Restore();
                expRatio += item.GetBuff(BuffType.Exp);

                // Each slot's flat value is truncated before it is summed, so 2.7 and 3.9 total 5,
                // not 6.
                daoXinValue += (int)item.GetBuff(BuffType.DaoXin);
                xianYuanValue += (int)item.GetBuff(BuffType.XianYuan);
                daoYinValue += (int)item.GetBuff(BuffType.DaoYin);
                wuXingValue += (int)item.GetBuff(BuffType.WuXing);

                timeRatio += item.GetBuff(BuffType.Time);
            }
            // Exp and Time are percentages turned into multipliers; a sum of 4.5 gives 1.045.
            TotalBuffs.Add(new KVBuffTypeNumber(BuffType.Exp, new Number(1 + expRatio / 100)));
            TotalBuffs.Add(new KVBuffTypeNumber(BuffType.DaoXin, new Number(daoXinValue)));
            TotalBuffs.Add(new KVBuffTypeNumber(BuffType.XianYuan, new Number(xianYuanValue)));
            TotalBuffs.Add(new KVBuffTypeNumber(BuffType.DaoYin, new Number(daoYinValue)));
            TotalBuffs.Add(new KVBuffTypeNumber(BuffType.WuXing, new Number(wuXingValue)));

            TotalBuffs.Add(new KVBuffTypeNumber(BuffType.Time, new Number(1 + timeRatio / 100)));
            TotalBuffStrings = Helper.GetBuffAndString(TotalBuffs, true).BuffString;

        }

        /// <summary>
        /// Collects the ZhuZao tasks of main slots that have one, in slot order; the result is
        /// empty if none do.
        /// </summary>
        public List<XiuZhenTask> GetZhuZaoTasks()
        {
            var tasks = new List<XiuZhenTask>();
            var zhuZaoItems = Items.FindAll(d => d.ZhuZaoTask != null);
            foreach (var zhuZaoItem in zhuZaoItems)
            {
                tasks.Add(zhuZaoItem.ZhuZaoTask);
            }
            return tasks;
        }

        /// <summary>
        /// Merges into the stack with the same location and quality, or starts a new one;
        /// MingHunCount and MingHunLocations only reflect the change after the next Restore.
        /// </summary>
        public void AddMingHun(int loction, int quality, int count)
        {
            var hun = MingHunItems.Find(d => d.LocationId == loction && d.Quality == quality);
            if (hun == null)
            {
                hun = new MingHunItem(loction, quality, count);
                MingHunItems.Add(hun);
            }
            else
            {
                hun.Count += count;
            }
        }
        void RestoreMingHunItem()
        {
            this.MingHunCount = 0;
            // Cleared first so that rebuilding does not list a stack twice.
            this.MingHunLocations.Clear();
            foreach (var item in MingHunItems)
            {
                item.Restore();
                MingHunCount += item.Count;
                if (!this.MingHunLocations.ContainsKey(item.LocationId))
                {
                    MingHunLocations[item.LocationId] = new List<MingHunItem>();
                }
                MingHunLocations[item.LocationId].Add(item);
            }
        }
    }
}
