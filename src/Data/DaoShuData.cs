/*
 * Serializable record whose MatchZhongZus list has no initializer, so it stays null until
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data {
    [Serializable]
    public class DaoShuData : BaseData {
        public int Level;
        public List<int> MatchZhongZus;
        public string Effort;
        public int Buff;
    }
}
