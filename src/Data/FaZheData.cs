/*
 * Serializable record adding Type, a double Buff and CostFaith to the base fields.
 */
using System;

namespace XiuZhen.Data {
    [Serializable]
    public class FaZheData : BaseData {
        public int Type;
        public double Buff;
        public int CostFaith;

    }

}
