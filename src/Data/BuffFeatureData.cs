/*
 * Serializable record whose Buffs and UpgradeExp lists start empty, so entries can be added
 * without a null check; GameData holds sixteen lists of it.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data {
    [Serializable]
    public class BuffFeatureData : BaseData {
        public int RequiredLevel;
        public int MaxCount;
        public int CostExpPercentage;
        public List<KVBuffTypeNumber> Buffs = new List<KVBuffTypeNumber>();
        public List<Number> UpgradeExp = new List<Number>();
        public int ColorId;
        public int LevelStep;
        
    }

}
