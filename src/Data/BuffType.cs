namespace XiuZhen.Data
{
    /// <summary>
    /// 1 修为
    /// 2 道心
    /// 3 仙缘
    /// 4 时间
    /// 5 五行
    /// 6 道引
    /// </summary>
    public enum BuffType
    {
        /// <summary>
        /// No member is 0, so a default BuffType matches no named buff.
        /// </summary>
        Exp = 1,
        DaoXin = 2,
        XianYuan = 3,
        Time = 4,
        WuXing = 5,
        DaoYin = 6,
    }
}
