/*
 * Serializable record adding ColorId and a double Buff to the base fields.
 */
using System;

namespace XiuZhen.Data {
    [Serializable]
    public class ChengHaoData : BaseData {
        public int ColorId;
        public double Buff;

    }

}
