namespace XiuZhen.Data
{
    /// <summary>
    /// 金
    /// === HP_FACTORXIANGXING
    /// 木
    /// === CRIT_RATEXIANGXING
    /// 水
    /// === ATTACK_FACTORXIANGXING
    /// 火
    /// === DODGE_RATEXIANGXING
    /// 土
    /// === DEFENSE_FACTORXIANGXING
    /// </summary>
    public enum XiangXingType
    {
        /// <summary>
        /// None and NoResult share the value 0. Jin to Tu are 1 to 5, the ids that
        /// XiangXingItem.Restore casts to this type.
        /// </summary>
        None = 0,
        NoResult = None,
        Jin = 1,
        Mu,
        Shui,
        Huo,
        Tu
    }
}
