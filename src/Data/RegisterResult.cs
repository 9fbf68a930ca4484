namespace XiuZhen.Data
{
    /// <summary>
    /// 1 登录注册成功
    /// 2 账户已经注册
    /// 3 登录注册失败
    /// 4 玩家已经存在
    /// 5 名字无效
    /// </summary>
    public enum RegisterResult
    {
        /// <summary>
        /// Implicit values follow the summary: Succeeded 1 through SensitiveName 5.
        /// </summary>
        None = 0,
        Succeeded,
        UserExists,
        Failed,
        PlayerNameExists,
        SensitiveName
    }
}
