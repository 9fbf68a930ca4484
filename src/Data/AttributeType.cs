namespace XiuZhen.Data
{
    /// <summary>
    /// 1 攻击
    /// 2 防御
    /// 3 生命
    /// 4 暴击
    /// 5 闪避
    /// 6 速度
    /// 7 全部
    /// </summary>
    public enum AttributeType
    {
        None = 0,
        Attack = 1,
        Defense = 2,
        HP = 3,
        Crit = 4,
        Dodge = 5,
        Speed = 6,
        /// <summary>
        /// All is a value of its own; 1 to 6 are not bit flags to combine.
        /// </summary>
        All = 7
    }
}
