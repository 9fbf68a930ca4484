/*
 * Reads message, buttons and callback from the values ShowNormalDialog sets, so those must be set
 * before Start runs.
 */
using System;
using UnityEngine.UI;

namespace XiuZhen.Client.UI
{
    /// <summary>
    /// 提示框：消息、确定，两个按钮时还有取消；确定先执行回调再关闭
    /// </summary>
    public class NormalDialogUI : DialogUI
    {
        protected override void StartCore()
        {
            base.StartCore();
            this.GetChildComponent<Text>("TextMessage").text = this.Get<string>("message");
            this.GetChildComponent<Button>("ButtonOK").onClick.AddListener(this.ButtonOKClicked);
            var cancelButton = this.GetChildComponent<Button>("ButtonCancel");
            // The cancel button is hidden for DialogButtons.OK, and when shown it only closes the
            // dialog.
            cancelButton.gameObject.SetActive(this.Get<DialogButtons>("buttons") == DialogButtons.OkCancel);
            cancelButton.onClick.AddListener(() => UIManager.HideIUI(this));
        }

        private void ButtonOKClicked()
        {
            // A null callback is skipped, and the dialog closes either way.
            this.Get<Action>("callback")?.Invoke();
            UIManager.HideIUI(this);
        }
    }
}
