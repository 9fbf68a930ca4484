/*
 * Serializable record adding ZhongZu, LayersCount and an Output string.
 */
using System;

namespace XiuZhen.Data {
    [Serializable]
    public class JinDiData : BaseData {
        public int ZhongZu;
        public int LayersCount;
        public string Output;

    }

}
