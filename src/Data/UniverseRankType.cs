/*
 * Universe ranking categories, numbered 0 (Total) through 4 (TianDao).
 */
namespace XiuZhen.Data
{
    public enum UniverseRankType
    {
        Total = 0,
        Level,
        XinYang,
        FaZhe,
        TianDao,
    }
}
