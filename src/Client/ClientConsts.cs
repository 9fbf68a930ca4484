/*
 * Gives the client names for universe values. The FaZhe enum and the upgrade and creation
 * constants all take their numbers from Universe in the data layer, so the client and the data
 * share one definition. The Gongde shop type and the Resource FaZhe type are fixed here.
 */
using XiuZhen.Data;

namespace XiuZhen.Client
{
    public static class UniverseConsts
    {
        public enum FaZhe
        {
            /// <summary>
            /// Each member's value is the Universe constant, so casts between this enum and plain
            /// ints stay in step with the data layer.
            /// </summary>
            Faith = Universe.FatihFaZhe,
            Life = Universe.LifeFaZhe,
            Human = Universe.HumanFaZhe,
            Power = Universe.PowerFaZhe,
            Shang = Universe.ShangFaZhe
        }

        public static class UpgradeRequire
        {
            /// <summary>炼化界灵所需的内世界等级</summary>
            public const int LianHuaJieLingLevel = Universe.JeiWeiActiveLevel;

            /// <summary>每多少内世界等级可多一位界卫</summary>
            public const int MaxJieWeiCountLevelRatio = 3;
        }
    }

    /// <summary>
    /// 造界条件
    /// </summary>
    public static class UniverseCreateConditions
    {
        public static class DaoNian
        {
            public const long ChuDao = Universe.CreateNeedChuDao;
            public const long JieYuan = Universe.CreateNeedJieYuan;
            public const long DaoXin = Universe.CreateNeedDaoXin;
            public const long XianYuan = Universe.CreateNeedXianYuan;
        }
    }

    public enum ShopType
    {
        Gongde = 1
    }

    public enum FaZheType
    {
        /// <summary>资源法则，造界时即有</summary>
        Resource = 0
    }
}
