/*
 * Serializable record adding Level and an UpgradeExp Number to the base fields.
 */
using System;

namespace XiuZhen.Data {
    [Serializable]
    public class LevelData : BaseData {
        public int Level;
        public Number UpgradeExp;


    }

}
