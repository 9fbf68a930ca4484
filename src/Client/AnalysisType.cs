namespace XiuZhen.Client
{
    /// <summary>
    /// type 1:register 2:login 3:upgrade
    /// </summary>
    public enum AnalysisType
    {
        /// <summary>
        /// Later members count up implicitly, so Login is 2 and LunHui is 8.
        /// </summary>
        Register = 1,
        Login,
        Upgrade,
        XianYuan,
        WatchAd,
        ResetPassword,
        ChangeDaoHao,
        LunHui,
    }
}
