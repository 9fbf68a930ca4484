/*
 * Dialog that takes a name and sends a CreateUniverse request after validation and a confirmation
 * prompt. At start it fills its message text, used as a format string, with four condition
 * messages. Each message compares one of the player's current values with its threshold from
 * UniverseCreateConditions.DaoNian.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class CreateDialogUI : DialogUI
    {
        private Button zaoJieButton;
        private Button closeButton;

        private InputField zaoJieNameField;

        private Text messageText;

        public override UIShowMode GetShowMode()
        {
            return UIShowMode.MultiFullScreen;
        }

        protected override void StartCore()
        {
            base.StartCore();

            zaoJieButton = GetChildComponent<Button>("ButtonOK");
            closeButton = GetChildComponent<Button>("ButtonClose");

            zaoJieNameField = GetChildComponent<InputField>("InputField");
            messageText = GetChildComponent<Text>("TextMessage");

            zaoJieButton.onClick.AddListener(ZaoJieButtonClick);
            closeButton.onClick.AddListener(CloseButtonClick);

            // The prefab text must hold placeholders {0} to {3}. string.Format throws if it refers
            // to a higher index.
            messageText.text = GetDaoNianMessage(messageText.text);
        }

        private string GetDaoNianMessage(string formart)
        {
            string worldBoss = GetValidateMessage(Player.WorldBoss.ChuDao, UniverseCreateConditions.DaoNian.ChuDao);
            string jieYuan = GetValidateMessage(Player.WorldBoss.JieYuan, UniverseCreateConditions.DaoNian.JieYuan);
            string daoXin = GetValidateMessage(Player.DaoXin.TotalCount, UniverseCreateConditions.DaoNian.DaoXin);
            string xianYuan = GetValidateMessage(Player.XianYuan.TotalCount, UniverseCreateConditions.DaoNian.XianYuan);
            return string.Format(formart, worldBoss, jieYuan, daoXin, xianYuan);
        }

        private void CloseButtonClick()
        {
            UIManager.HideIUI(this);
        }

        private void ZaoJieButtonClick()
        {
            string name = zaoJieNameField.text;
            // Strips one trailing 界, so "Abc界" and "Abc" send the same name. "Abc界界" keeps one 界.
            if (name.EndsWith("界"))
            {
                name = name.Substring(0, name.Length - 1);
            }

            var result = DataValidation.ValidateCreateUniverse(Player, name);
            // The request is sent and the dialog is hidden only inside the callback, after
            // validation and the confirmation prompt.
            ProcessCommonRequest(result, "该修炼非常重要，请再次确认！", () =>
            {
                SendCommonRequest(RequestType.CreateUniverse, name);

                UIManager.HideIUI(this);
            });
        }
    }
}
