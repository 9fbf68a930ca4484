/*
 * Upgrade outcomes, including several po jie states beyond success/failure.
 */
namespace XiuZhen.Data
{
    public enum CharactorUpgradeResult
    {
        None = 0,
        Succeeded,
        Failed,
        HasPoJie,
        HasNotPoJie,
        CanNotPoJie,
        DidNotPoJie
    }
}
