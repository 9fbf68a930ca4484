/*
 * Tracks JinDi entries and ShouHu state, and derives two ratios from how far the entries have been
 * challenged. The Restore overload that takes a ShengWang does all the work; the parameterless one
 * does nothing. That overload reads each ShengWangItem's ShengWangValue, which
 * ShengWang.Restore(int) computes, so ShengWang must be restored first. Each JinDiItem turns
 * reputation into an explored layer count, and JinDi sums min(TiaoZhanLevel, ExploredLevel) into
 * the total that both ratios use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace XiuZhen.Data
{
    [Serializable]
    public class JinDi : IRestorable
    {
        public const int ActivedLevel = 301;
        [SavableAttribute]
        public List<JinDiItem> Items;
        [SavableAttribute]
        public long ShouHuTimestamp;
        [SavableAttribute]
        public int ShouHuTimes;
        [SavableAttribute]
        public XiuZhenTask ShouHuTask;
        /// <summary>
        /// Unsaved total that Restore(int, ShengWang) rebuilds; both ratio methods read it.
        /// </summary>
        public int TaotalTiaoZhanCount;
        public JinDi()
        {
            this.Items = new List<JinDiItem>();
        }

        public void Restore()
        {

        }

        public void Restore(int playerZhongZuId, ShengWang shengWang)
        {
            // Rebuilds the list so that only the first entry for each Id is kept and later
            // duplicates are dropped, in the original order.
            var oldItems = Items.ToArray();
            Items.Clear();

            foreach (var i in oldItems)
            {
                if (Items.Find(item => item.Id == i.Id) == null)
                {
                    Items.Add(i);
                }
            }

            TaotalTiaoZhanCount = 0;
            foreach (var item in Items)
            {
                // Uses the stored reputation for the entry's ZhongZu if there is one; otherwise it
                // falls back to the default for the player's race.
                var shengWangData = shengWang.Items.Find(s => s.ZhongZu == item.ZhongZuId);
                int shengWangValue;
                if (shengWangData != null)
                {
                    shengWangValue = shengWangData.ShengWangValue;
                }
                else
                {
                    shengWangValue = Helper.GetDefaultShengWang(item.ZhongZuId, playerZhongZuId);
                }
                item.Restore(shengWangValue);

                // Only layers that are both challenged and explored count; TiaoZhan 8 with
                // Explored 5 adds 5.
                if (item.TiaoZhanLevel > item.ExploredLevel)
                {
                    TaotalTiaoZhanCount += item.ExploredLevel;
                }
                else
                {
                    TaotalTiaoZhanCount += item.TiaoZhanLevel;
                }
            }
        }

        /// <summary>
        /// 每次减去0.0001倍
        /// </summary>
        /// <returns></returns>
        public double GetTimeRatio()
        {
            // With a total of 100 this gives 0.99, and it keeps falling linearly as the total
            // grows.
            return 1 - TaotalTiaoZhanCount * 0.0001;
        }
        /// <summary>
        /// 每次倍率加上 0.001，以1开始
        /// </summary>
        /// <returns></returns>
        public double GetDaoGuoRatio()
        {
            // With a total of 100 this gives 1.1.
            return 1 + TaotalTiaoZhanCount * 0.001;
        }
    }

    [Serializable]
    public class JinDiItem : IRestorable
    {
        /// <summary>
        /// Reputation needed for each layer; both the unlock threshold and the explored layer count
        /// are measured in these steps.
        /// </summary>
        const int shengWangInterval = 30;
        public JinDiItem()
        {
        }

        [SavableAttribute]
        public int Id;
        [SavableAttribute]
        public int ZhongZuId;
        public int ExploredLevel;
        [SavableAttribute]
        public int TiaoZhanLevel;
        public int RequireShengWang;
        public int RequiredLevel;

        public void Restore()
        {

        }
        /// <summary>
        /// The threshold comes from the entry's position after the first config entry of its
        /// ZhongZu, found as the first match in GameData.Instance.JinDis, and that entry's
        /// LayersCount is used for every position.
        /// </summary>
        public void Restore(int zhongZuShengWang)
        {
            var firstData = GameData.Instance.JinDis.Find(j => j.Id == this.Id);
            var zhongZuFirstData = GameData.Instance.JinDis.Find(j => j.ZhongZu == this.ZhongZuId);
            int totalLayer = zhongZuFirstData.LayersCount;
            int currentFirstId = zhongZuFirstData.Id;
            // With 10 layers and an Id two past the first, this needs 2 * 10 * 30 = 600 reputation
            // and level 2 * 10 + 301 = 321.
            RequireShengWang = (this.Id - currentFirstId) * totalLayer * shengWangInterval;
            RequiredLevel = (this.Id - currentFirstId) * totalLayer + JinDi.ActivedLevel;
            if (zhongZuShengWang < RequireShengWang)
            {
                ExploredLevel = 0;
            }
            else
            {
                // With a 600 threshold, 750 reputation explores (150) / 30 = 5 layers, and 1000
                // reputation gives 13, which is capped to 10 layers.
                int exploredLayers = (zhongZuShengWang - RequireShengWang)  / shengWangInterval;
                ExploredLevel = exploredLayers >= totalLayer? totalLayer: exploredLayers;
            }
        }
    }
}
