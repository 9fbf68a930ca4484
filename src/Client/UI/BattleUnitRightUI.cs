/*
 * Right battle-unit panel; its empty StartCore adds nothing to BaseUI.
 */
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    class BattleUnitRightUI:BaseUI
    {
        protected override void StartCore()
        {
        }
    }
}
