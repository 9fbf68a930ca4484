/*
 * Payment periods from Normal (0) through Year (3), sequentially numbered.
 */
namespace XiuZhen.Data
{
    /// <summary>
    /// 付费类型
    /// </summary>
    public enum PayType
    {
        Normal = 0,
        Month,
        Season,
        Year
    }
}
