namespace XiuZhen.Data
{
    /// <summary>
    /// Jie is 0 and the default; later members run implicitly to Ci = 5.
    /// </summary>
    public enum LevelType
    {
        /// <summary>
        /// 劫
        /// </summary>
        Jie = 0,
        /// <summary>
        /// 纪
        /// </summary>
        Ji,
        /// <summary>
        /// 品
        /// </summary>
        Pin,
        /// <summary>
        /// 星
        /// </summary>
        Xing,
        /// <summary>
        /// 重
        /// </summary>
        Chong,
        /// <summary>
        /// 次
        /// </summary>
        Ci
    }
}
