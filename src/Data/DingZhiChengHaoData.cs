/*
 * Serializable record adding RequiredYuanLi, ColorId and an integer Buff to the base fields.
 */
using System;

namespace XiuZhen.Data {
    [Serializable]
    public class DingZhiChengHaoData : BaseData {
        public int RequiredYuanLi;
        public int ColorId;
        public int Buff;

    }

}
