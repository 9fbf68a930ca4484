/*
 * Serializable record adding ZhongZu and Property integer codes to the base fields.
 */
using System;

namespace XiuZhen.Data {
    [Serializable]
    public class ZhongZuTianFuData : BaseData {
        public int ZhongZu;
        public int Property;

    }
}
