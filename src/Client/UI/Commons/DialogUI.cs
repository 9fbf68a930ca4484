/*
 * Base for dialogs shown in HideOtherBelow mode that hide themselves when their "ButtonMask" child
 * is clicked. A subclass that overrides StartCore must call it to keep that close behavior.
 */
using UnityEngine.UI;

namespace XiuZhen.Client.UI
{
    public abstract class DialogUI : BaseUI
    {
        private Button maskButton;

        public override UIShowMode GetShowMode()
        {
            return UIShowMode.HideOtherBelow;
        }

        protected override void StartCore()
        {
            this.maskButton = this.GetChildComponent<Button>("ButtonMask");
            this.maskButton.onClick.AddListener(() => UIManager.HideIUI(this));
        }
    }
}
