namespace XiuZhen.Data
{
    /// <summary>
    /// 1 失败
    /// 2 成功
    /// 3 道号重复
    /// 4 Sensitive name
    /// </summary>
    public enum ChangeDaoHaoResult
    {
        /// <summary>
        /// Implicit values follow the summary: Failed 1, Successded 2, PlayerNameExists 3,
        /// SensitiveName 4.
        /// </summary>
        None = 0,
        Failed,
        Successded,
        PlayerNameExists,
        SensitiveName
    }
}
