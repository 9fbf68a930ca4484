/*
 * Contract for types that can be returned to a prior state.
 */
namespace XiuZhen.Data
{
    interface IRestorable
    {
        void Restore();
    }
}
