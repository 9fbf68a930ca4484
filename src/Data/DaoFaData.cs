/*
 * Serializable record adding two integer type codes to the base fields.
 */
using System;

namespace XiuZhen.Data {

    [Serializable]
    public class DaoFaData : BaseData {
        public int Type;
        public int XiangXingType;
    }
}
