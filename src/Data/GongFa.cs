/*
 * Holds the saved DaoShu levels and DaoFa entries together with XunDao progress, and derives
 * buffs, timers and caps from them. Restore must run after loading: it replaces null lists and
 * rebuilds the three unsaved ShengYan counters from DaoFaItems. The buff methods read static
 * DaoShu config from GameData.Instance, and the XunDao methods scale with how many DaoFa entries
 * are owned.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
    [Serializable]
    public class GongFa : BaseFeature
    {
        public static int DaoShuActivedLevel = 601;
        public static int DaoShuXiuWeiCost = 20;
        public static int DaoShuDunWuDianCost = 90;
        public static int DaoShuMaxLevelRatio = 10;
        public static int ShenHunCostRatio = 3;

        /// <summary>
        /// DaoShu ids that GetDaoShuBuff and GetDaoShuNextBuff compare against to pick a formula;
        /// any other id uses the squared-level formula.
        /// </summary>
        public static int KongJian = 1;
        public static int RongTian = 2;
        public static int ShengYan = 3;
        public static int ShiJian = 4;
        public static int ShenHun = 5;

        public static int DaoFaActivedLevel = 701;
        [SavableAttribute]
        public int XunDaoRequestedCount;//已完成的寻道
        [SavableAttribute]
        public int XunDaoPoints;
        [SavableAttribute]
        public List<KVIntInt> DaoShuItems;
        [SavableAttribute]
        public List<DaoFaItem> DaoFaItems;
        [SavableAttribute]
        public long XunDaoTimestamp;
        [SavableAttribute]
        public int ResetCount;

        /// <summary>
        /// These three fields are not saved and are recomputed from DaoFaItems on each Restore.
        /// </summary>
        public int UsedShengYanCount;
        public int MaxShengYanOrder;
        public int CostShengYanCount;

        public override FeatureType FeatureType => FeatureType.GongFa;


        public GongFa()
        {
            DaoShuItems = new List<KVIntInt>();
            DaoFaItems = new List<DaoFaItem>();
        }

        public override void Restore()
        {
            base.Restore();
            if (DaoShuItems == null)
            {
                DaoShuItems = new List<KVIntInt>();
            }
            if (DaoFaItems == null)
            {
                DaoFaItems = new List<DaoFaItem>();
            }
            // The counters are reset before summing, so repeated Restore calls do not add up
            // twice; with no DaoFa entries all three stay 0.
            CostShengYanCount = 0;
            UsedShengYanCount = 0;
            MaxShengYanOrder = 0;

            foreach (var item in this.DaoFaItems)
            {
                item.Restore();
                CostShengYanCount += item.ShengYanCount;
                // UsedShengYanCount weights each entry's count by its per-id cost, while
                // CostShengYanCount is the raw count; for example, 3 uses at cost 4 add 3 and 12
                // respectively.
                int cost = Helper.GetShengYanCost(item.Id);
                UsedShengYanCount += item.ShengYanCount * cost;

                if (item.OrderId > this.MaxShengYanOrder)
                {
                    MaxShengYanOrder = item.OrderId;
                }
            }
        }


        /// <summary>
        /// Each owned DaoFa adds five minutes; with 2 entries this is 3 * 300000 = 900000 ms.
        /// </summary>
        public int GetXunDaoMilliSeconds()
        {
            int daoFaCount = DaoFaItems.Count;
            return (daoFaCount + 1) * 5 * 60 * 1000;
        }
        /// <summary>
        /// The cap grows with the square of owned entries plus one; 2 entries give 9 * 300 = 2700.
        /// </summary>
        public int GetMaxDaoFaPoints()
        {
            int daoFaCount = DaoFaItems.Count;
            return (int)Math.Pow(daoFaCount + 1, 2) * 300;
        }
        /// <summary>
        /// Formats as owned/total(points/cap), for example "2/10(500/2700)".
        /// </summary>
        public string GetDaoFaSummary()
        {
            return $"{DaoFaItems.Count}/{GameData.Instance.DaoFas.Count}({XunDaoPoints}/{GetMaxDaoFaPoints()})";
        }
        /// <summary>
        /// The level is the Value of the DaoShuItems entry with this Key, or 0 if there is none, so
        /// unlearned DaoShu give 0 except for ShiJian, which gives its base Buff.
        /// </summary>
        public int GetDaoShuBuff(int id)
        {
            var item = DaoShuItems.Find(i => i.Key == id);
            int level = item == null ? 0 : item.Value;

            if (id == GongFa.ShengYan)
            {
                return level * 2;
            }
            else if (id == GongFa.ShiJian)
            {
                var shiJianData = GameData.Instance.DaoShus.Find(d => d.Id == GongFa.ShiJian);
                // Compounds 5% per level on the configured base; level 10 with Buff 100 gives
                // 1.05^10 * 100 = 162 after truncation.
                return (int)(Math.Pow(1.05, level) * shiJianData.Buff);
            }
            else if (id == GongFa.ShenHun)
            {
                return level;
            }
            else
            {
                var daoshu = GameData.Instance.DaoShus.Find(d => d.Id == id);
                // The squared level is truncated to int before it is multiplied; level 3 with Buff
                // 5 gives 9 * 5 = 45.
                return (int)Math.Pow(level, 2) * (daoshu.Buff);
            }
        }

        /// <summary>
        /// Mirrors GetDaoShuBuff with level + 1, giving the value one level higher for preview.
        /// </summary>
        public int GetDaoShuNextBuff(int id)
        {
            var item = DaoShuItems.Find(i => i.Key == id);
            int level = item == null ? 0 : item.Value;
            if (id == GongFa.ShengYan)
            {
                return (level + 1) * 2;
            }
            else if (id == GongFa.ShiJian)
            {
                var shiJianData = GameData.Instance.DaoShus.Find(d => d.Id == GongFa.ShiJian);
                return (int)(Math.Pow(1.05, level + 1) * shiJianData.Buff);
            }
            else if (id == GongFa.ShenHun)
            {
                return level + 1;
            }
            else
            {
                var daoshu = GameData.Instance.DaoShus.Find(d => d.Id == id);
                return (int)Math.Pow(level + 1, 2) * (daoshu.Buff);
            }
        }
    }
}
