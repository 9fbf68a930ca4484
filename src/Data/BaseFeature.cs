/*
 * Base for each cultivation feature the player keeps: it stores how many times each configured
 * item has been trained, and Restore rebuilds the buff totals and display strings from those
 * counts and the game's feature table. For each trained item Restore finds its config by id, turns
 * the per-use buffs into totals with GetBuffs, and collects them per item, per location and
 * overall. Only MadeItems carries [Savable]; the other fields are filled in by Restore.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
    /// <summary>
    /// 修炼功能（炼丹、炼器……转生）：已修炼的项目及其加成
    /// </summary>
    [Serializable]
    public abstract class BaseFeature : IRestorable
    {
        /// <summary>
        /// Key：项目Id，Value：已修炼次数
        /// </summary>
        [Savable]
        public List<KVIntInt> MadeItems;

        public List<KVBuffTypeNumber> TotalBuffs;

        public string TotalBuffStrings;

        public Dictionary<int, string> SingleBuffString;

        public Dictionary<int, string> LocationsBuffString;

        public abstract FeatureType FeatureType { get; }

        protected BaseFeature()
        {
            MadeItems = new List<KVIntInt>();
            TotalBuffs = new List<KVBuffTypeNumber>();
            TotalBuffStrings = string.Empty;
            SingleBuffString = new Dictionary<int, string>();
            LocationsBuffString = new Dictionary<int, string>();
        }

        public virtual void Restore()
        {
            var features = Helper.GetBuffFeatures(FeatureType);
            var allBuffs = new List<KVBuffTypeNumber>();
            var locationBuffs = new Dictionary<int, List<KVBuffTypeNumber>>();
            SingleBuffString = new Dictionary<int, string>();

            foreach (var item in MadeItems)
            {
                // An id in MadeItems with no config entry leaves data null, and GetBuffs then
                // throws a NullReferenceException.
                var data = features.Find(d => d.Id == item.Key);
                var buffs = GetBuffs(data, item.Value);
                SingleBuffString[item.Key] = Helper.GetBuffAndString(buffs, true).BuffString;

                // Locations span 100 levels, so an item needing level 150 is grouped under
                // location 2.
                var locationId = Helper.GetLocationId(data.RequiredLevel);
                if (!locationBuffs.ContainsKey(locationId))
                {
                    locationBuffs[locationId] = new List<KVBuffTypeNumber>();
                }
                locationBuffs[locationId].AddRange(buffs);
                allBuffs.AddRange(buffs);
            }

            LocationsBuffString = new Dictionary<int, string>();
            foreach (var kv in locationBuffs)
            {
                LocationsBuffString[kv.Key] = Helper.GetBuffAndString(kv.Value, true).BuffString;
            }

            // Passing true drops types with no effect from the text, yet BuffValues still holds an
            // entry for every BuffType.
            var total = Helper.GetBuffAndString(allBuffs, true);
            TotalBuffs = total.BuffValues;
            TotalBuffStrings = total.BuffString;
        }

        /// <summary>
        /// 修为、时光按每次的百分比成倍率，其余按每次的数值累加
        /// </summary>
        private static List<KVBuffTypeNumber> GetBuffs(BuffFeatureData data, int count)
        {
            var buffs = new List<KVBuffTypeNumber>();
            foreach (var buff in data.Buffs)
            {
                // With a per-use Exp value of 5 trained 3 times the factor is 5*3/100+1 = 1.15, so
                // GetBuffAndString can multiply it; other types multiply by the count, so a
                // per-use 5 gives 15.
                var value = buff.Key == BuffType.Exp || buff.Key == BuffType.Time
                    ? buff.Value * count / 100d + 1
                    : buff.Value * count;
                buffs.Add(new KVBuffTypeNumber(buff.Key, value));
            }
            return buffs;
        }
    }
}
