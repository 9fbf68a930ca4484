namespace XiuZhen.Data
{
    /// <summary>
    /// 1 伤害
    /// 2 被动
    /// 3 障碍
    /// 4 辅助
    /// </summary>
    public enum DaoFaType
    {
        /// <summary>
        /// No member is 0, so a default DaoFaType matches no named kind.
        /// </summary>
        ShangHai = 1,
        BeiDong = 2,
        ZhangAi = 3,
        FuZhu = 4
    }
}
