/*
 * Serializable record with requirement, cost and mix settings. Its RequiredDaoXins and SubItems
 * lists start empty, while every number stays zero until filled.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data {
    [Serializable]
    public class DaoXinData : BaseData {
        public int RequiredLevel;
        public List<int> RequiredDaoXins  = new List<int>();
        public int CostHours;
        public List<string> SubItems = new List<string>();
        public int ColorId;
        public int LevelStep;
        public int DaoGuoBuff;
        public int MixTianDao;
        public int MixTianDaoTime;
 
    }

}
