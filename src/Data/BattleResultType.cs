namespace XiuZhen.Data
{
    /// <summary>
    /// 比试 
    /// 挑战
    /// </summary>
    public enum BattleResultType
    {
        /// <summary>
        /// Every value is explicit, and refusals (NoCount 1, NoZuZhang 6, NoWorldBossCount 8) share
        /// this sequence with battle kinds, so test for them first.
        /// </summary>
        None = 0,
        /// <summary>
        /// 没有战斗次数
        /// </summary>
        NoCount = 1,
        /// <summary>
        /// 普通比试
        /// </summary>
        BiShi = 2,
        TiaoZhanNormal = 3,
        TiaoZhanZuZhang = 4,
        TiaoZhanJinDi = 5,
        /// <summary>
        /// 没有族长战斗次数
        /// </summary>
        NoZuZhang = 6,
        TiaoZhanQiLing = 7,
        NoWorldBossCount = 8,
        WorldBoss = 9,
        /// <summary>
        /// 挑战妖育遗迹
        /// </summary>
        TiaoZhanYaoYu = 10,
        /// <summary>
        /// 攻击破界者
        /// </summary>
        AttackPoJieZhe = 11,
        TiaoZhanXinMo = 12
    }
}
