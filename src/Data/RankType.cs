namespace XiuZhen.Data
{
    /// <summary>
    /// 修心排名
    /// 0 总
    /// 1 同等级
    /// 2 同地域
    /// 3 道痕
    /// 4 师道
    /// 5 种族魂
    /// 6 镇守（玩家）金地
    /// 7 处道
    /// </summary>
    public enum RankType
    {
        /// <summary>
        /// Implicit from Total = 0, matching the summary's 0 to 7 numbering.
        /// </summary>
        Total = 0,
        SameLevel,
        SameArea,
        DaoHang,
        ShiDao,
        ZhongZu,
        JinDi,
        ChuDao
    }
}
