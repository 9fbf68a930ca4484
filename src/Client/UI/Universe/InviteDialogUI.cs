/*
 * Dialog for sending invitations for a universe. Its message shows Universe.MaxInviteTimes, and
 * the OK button validates the invite against the player and the universe. It then sends either a
 * general crew invite or a named invite, and closes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class InviteDialogUI : DialogUI
    {
        private Button chuanDaoButton;
        private Button closeButton;

        private Text messageText;
        private InputField inputField;

        public DaoNianItem Item;

        public override UIShowMode GetShowMode()
        {
            return UIShowMode.MultiFullScreen;
        }

        protected override void StartCore()
        {
            base.StartCore();

            chuanDaoButton = GetChildComponent<Button>("ButtonOK");
            closeButton = GetChildComponent<Button>("ButtonClose");

            inputField = GetChildComponent<InputField>("InputField");
            messageText = GetChildComponent<Text>("TextMessage");
            // The prefab message text serves as a format string whose {0} receives the invite
            // limit.
            messageText.text = string.Format(messageText.text, Universe.MaxInviteTimes);

            chuanDaoButton.onClick.AddListener(ChuanDaoButtonClick);
            closeButton.onClick.AddListener(CloseButtonClick);
        }

        private void CloseButtonClick()
        {
            UIManager.HideIUI(this);
        }

        private void ChuanDaoButtonClick()
        {
            ValidationResult result = DataValidation.ValidatUniverseInviteRuJie(Player, Universe);
            ProcessCommonRequest(result, string.Empty, () =>
            {
                // An empty field sends InviteCrews with no argument; otherwise the field text goes
                // with InviteRuJie. The same validation covers both branches.
                if(string.IsNullOrEmpty(inputField.text))
                {
                    SendCommonRequest(RequestType.InviteCrews);
                }
                else
                {
                    SendCommonRequest(RequestType.InviteRuJie, inputField.text);
                }
                UIManager.HideIUI(this);
            });
        }
    }
}
