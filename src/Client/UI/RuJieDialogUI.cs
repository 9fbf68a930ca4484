/*
 * Dialog that reads a name, validates it against the player and, after the common request
 * handling, sends the RuJie request. While it is shown it hides other UI.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class RuJieDialogUI : DialogUI
    {
        private Button ruJieButton;
        private Button closeButton;
        private InputField jieNameField;

        public override UIShowMode GetShowMode()
        {
            return UIShowMode.HideOther;
        }

        protected override void StartCore()
        {
            // DialogUI's own StartCore runs before the child widgets are bound.
            base.StartCore();
            ruJieButton = this.GetChildComponent<Button>("ButtonOK");
            closeButton = this.GetChildComponent<Button>("ButtonClose");
            jieNameField = this.GetChildComponent<InputField>("InputField");
            ruJieButton.onClick.AddListener(RequestButtonClick);
            closeButton.onClick.AddListener(CloseButtonClick);
        }

        private void CloseButtonClick()
        {
            UIManager.HideIUI(this);
        }

        private void RequestButtonClick()
        {
            // The text is captured once, so the callback sends exactly the string that was
            // validated.
            string name = jieNameField.text;
            var result = DataValidation.ValidatRequestRuJie(Player, name);
            // The lambda is handed to ProcessCommonRequest together with the validation result and
            // a prompt text. It is the only place the RuJie request is sent and the dialog closed.
            ProcessCommonRequest(result, "该修炼非常重要，请再次确认！", () =>
            {
                SendCommonRequest(RequestType.RequestRuJie, name);
                UIManager.HideIUI(this);
            });
        }
    }
}
