/*
 * Dialog that assigns a JieWei. The ChengHao field is pre-filled with the item's JieWeiName, and
 * the title is formatted with the universe's display name. OK validates both fields and sends
 * AssignJieWei with the item Id, ChengHao and DaoHao. JieWeiItemUI opens it after setting
 * "jieWeiItem", which StartCore needs.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class JieWeiDialogUI : DialogUI
    {
        private Button okButton;
        private Button closeButton;

        private InputField inputFieldChengHao;
        private InputField inputFieldDaoHao;

        private Text nameText;

        private JieWeiItem jieWeiItem;

        public override UIShowMode GetShowMode()
        {
            return UIShowMode.MultiFullScreen;
        }

        protected override void StartCore()
        {
            base.StartCore();

            // Read before any widget set-up, because the pre-fill below depends on it.
            jieWeiItem=Get<JieWeiItem>("jieWeiItem");

            okButton = GetChildComponent<Button>("ButtonOK");
            closeButton = GetChildComponent<Button>("ButtonClose");

            inputFieldChengHao = GetChildComponent<InputField>("TextAndInputChengHao/InputField");
            inputFieldDaoHao = GetChildComponent<InputField>("TextAndInputDaoHao/InputField");
            nameText = GetChildComponent<Text>("TextName");

            inputFieldChengHao.text = jieWeiItem.JieWeiName;

            okButton.onClick.AddListener(OkButtonClick);
            closeButton.onClick.AddListener(CloseButtonClick);

            // The prefab name text serves as a format string whose {0} receives
            // Universe.DisplayName.
            nameText.text = string.Format(nameText.text, Universe.DisplayName);
        }

        protected override void UpdateCore()
        {
            base.UpdateCore();

            // Cleared after the base update, so the dialog redraws once.
            NeedUpdate = false;
        }

        private void CloseButtonClick()
        {
            UIManager.HideIUI(this);
        }

        private void OkButtonClick()
        {
            string chengHao = inputFieldChengHao.text;
            string daoHao = inputFieldDaoHao.text;
            ValidationResult result = DataValidation.ValidateAssignJieWei(Player, jieWeiItem, chengHao, daoHao);
            ProcessCommonRequest(result, string.Empty, () =>
            {
                // Builds the model directly to carry three values: Name holds the ChengHao and
                // Message holds the DaoHao.
                CommonRequestModel model = new CommonRequestModel(RequestType.AssignJieWei);
                model.Id = jieWeiItem.Id;
                model.Name = chengHao;
                model.Message = daoHao;
                SendRequest(model);
                UIManager.HideIUI(this);
            });
        }
    }
}
