/*
 * Shows a non-returnable confirmation popup. Both the background mask and the yes button run the
 * caller's OnConfirmed callback, if one is set, and then hide the popup.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class XiangXingInfoUI : BaseUI
    {
        private Button maskButton;
        private Button yesButton;
        /// <summary>
        /// Optional and assigned by the caller. When it is null the popup just closes.
        /// </summary>
        public UnityAction OnConfirmed;

        protected override bool IsReturnable => false;
        protected override void StartCore()
        {
            maskButton = this.GetChildComponent<Button>("ButtonMask");
            maskButton.onClick.AddListener(ButtonYesClicked);
            yesButton = this.GetChildComponent<Button>("ButtonYes");
            yesButton.onClick.AddListener(ButtonYesClicked);
        }

        private void ButtonYesClicked()
        {
            OnConfirmed?.Invoke();
            UIManager.HideIUI(this);
        }
    }
}
