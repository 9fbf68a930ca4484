/*
 * Serializable record of requirement, explore and sweep settings. RequiredXianYuans and SubItems
 * start as empty lists, while the numbers stay zero until filled.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data {
    [Serializable]
    public class XianYuanData : BaseData {
        public List<int> RequiredXianYuans = new List<int>();
        public int RequiredLevel;
        public double ExploreHours;
        public int SweepInSecond;
        public int SweepCost;
        public List<string> SubItems = new List<string>();
        public double GainExpPercentage;
        public int ColorId;

    }

}
