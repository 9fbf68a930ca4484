/*
 * Describes one MingGe item: its saved location, quality, type and buff list, the costs of
 * refining and recasting it, and its display names. Restore passes the item's location and quality
 * down to each buff and builds the names from GameData.Instance.
 */
using System;
using System.Collections.Generic;
namespace XiuZhen.Data
{
    [Serializable]
    public class MingGeItem : IRestorable
    {
        public static readonly int CuiLianExpCostBase = 15;
        public static readonly int CuiLianDunWuDianCostBase = 50;
        public static readonly int ChongZhuGongDeBase = 3;

        public static readonly int FreeChongZhuCouunt = 2;

        [SavableAttribute]
        public int Id;
        [SavableAttribute]
        public int LocationId;
        [SavableAttribute]
        public int Quality;
        [SavableAttribute]
        public int Type;
        [SavableAttribute]
        public List<MingGeBuffItem> BuffItems;

        [SavableAttribute]
        public bool IsActive;
        [SavableAttribute]
        public long ChongZhuTimestamp;

        [SavableAttribute]
        public int ChongZhuTimes;
        [SavableAttribute]
        public int SpentDunWuDian;
        
        public string FullName;
        public string SummaryName;

        public MingGeItem()
        {
            BuffItems = new List<MingGeBuffItem>();
        }

        public int GetCuiLianExpCostRate()
        {
            // Location 9, quality 2 gives 15 + 4 + 6 = 25.
            return MingGeItem.CuiLianExpCostBase + 2 * (LocationId - 7) +  Quality * 3;
        }

        public int GetCuiLianDunWuDianCost()
        {
            // Location 9, quality 2 gives 50 + 16 + 22 = 88.
            return CuiLianDunWuDianCostBase + 8 * (LocationId - 7) + Quality * 11;
        }

        public int GetChongZhuGongDeCost()
        {
            // The first two recasts, at ChongZhuTimes 0 and 1, cost nothing; after that, location
            // 9 at quality 2 costs 3 + 2 + 1 = 6.
            if (this.ChongZhuTimes < FreeChongZhuCouunt)
            {
                return 0;
            }
            return ChongZhuGongDeBase + LocationId - 7 + Quality - 1;
        }

        public void Restore()
        {
            foreach (var buff in BuffItems)
            {
                buff.Restore(LocationId, Quality);
            }

            var location = GameData.Instance.Locations.Find(l => l.Id == LocationId);
            var qualityName = $"{Helper.GetLevelNumber(Quality)}阶";
            // The color comes from the DaoGuo entry whose Id equals Quality.
            var colorId = GameData.Instance.DaoGuos.Find(d => d.Id == Quality).ColorId;

            var daoXinData = GameData.Instance.DaoXins.Find(d => d.Id == this.LocationId);
            // Type is 1-based into the DaoXin entry's SubItems, and the last two characters of
            // that name are dropped.
            var name = daoXinData.SubItems[this.Type - 1];
            name = name.Substring(0, name.Length - 2);

            FullName = Helper.GetColoredText(name + "之命格·" + qualityName, colorId);
            SummaryName = Helper.GetColoredText($"{name}·{Quality}", colorId);
        }

        /// <summary>
        /// Adds up every buff entry of the given type, and gives 0 when there is none.
        /// </summary>
        public double GetBuff(BuffType buffType)
        {
            var buffs = BuffItems.FindAll(b => b.BuffType == buffType);
            double sum = 0;
            foreach (var b in buffs)
            {
                sum += b.Buff;
            }
            return sum;
        }
    }
}
