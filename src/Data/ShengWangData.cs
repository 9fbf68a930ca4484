/*
 * Serializable record adding ColorId and NeedShengWang to the base fields.
 */
using System;

namespace XiuZhen.Data {
    [Serializable]
    public class ShengWangData : BaseData {
        public int ColorId;
        public int NeedShengWang;

    }

}
