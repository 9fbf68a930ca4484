namespace XiuZhen.Data
{
    /// <summary>
    /// 1 失败
    /// 2 成功
    /// 3 用户不存在
    /// 4 不能使用旧密码
    /// </summary>
    public enum ResetPasswordResult
    {
        None = 0,
        Failed,
        Succeeded,
        UserNoExists,
        DuplicatePassword,
        /// <summary>
        /// Password2Incorrect is 5, after the four outcomes the summary lists.
        /// </summary>
        Password2Incorrect
    }
}
