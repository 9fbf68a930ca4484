/*
 * Damage kinds, Dodge through DaoFa, numbered 1 to 4.
 */
namespace XiuZhen.Data
{
    public enum DamageType
    {
        None = 0,
        Dodge = 1,
        Normal = 2,
        Crit = 3,
        DaoFa = 4
    }
}
