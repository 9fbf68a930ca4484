/*
 * Serializable holder for game-wide scalar settings, with no base fields. Every value is zero
 * until filled, since no field has an initializer, and GameData creates one empty instance of it.
 */
using System;

namespace XiuZhen.Data {
    [Serializable]
    public class CommonConfig {
        public long UniverseTuXuInterval;
        public int ExpInterval;
        public int YearScale;
        public int DailyAdCount;
        public int DailyXianYuanCount;
        public double MiJingMaxHours;
        public int DailyShiDaoCount;
        public double DaoGuoCost;
        public long TiaoZhanZuZhangInterval;
        public long ChangeTianFuInterval;
        public long DaoHangRatio;
        public long AutoUpgradeTime;
        public int DailyWorldBossCount;
        public int DailyXinMoCount;

    }

}
