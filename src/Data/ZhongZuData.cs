/*
 * Serializable record whose BuffPropertyIds and HostileRaceIds lists have no initializer, so both
 * are null until assigned.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data {

    [Serializable]
    public class ZhongZuData : BaseData {
        public string Feature;
        public List<int> BuffPropertyIds;
        public List<int> HostileRaceIds;
        public int Buff;
    }
}
