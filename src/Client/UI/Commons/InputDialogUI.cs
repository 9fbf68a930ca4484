/*
 * Text-input dialog that shows the "title" value and closes on either button. On Yes it first
 * hands the typed text to OnConfirmed.
 */
using UnityEngine.Events;
using UnityEngine.UI;

namespace XiuZhen.Client.UI
{
    public class InputDialogUI : BaseUI
    {
        /// <summary>
        /// This is read at click time and may be null, in which case Yes only closes the dialog.
        /// </summary>
        public UnityAction<string> OnConfirmed;
        private InputField inputField;
        private Text titleText;
        private Button yesButton;
        private Button noButton;
        
        protected override void StartCore()
        {
            this.inputField = this.GetChildComponent<InputField>("InputField");
            this.titleText = this.GetChildComponent<Text>("TextMessage");
            this.yesButton = this.GetChildComponent<Button>("ButtonYes");
            this.noButton = this.GetChildComponent<Button>("ButtonNo");
            this.yesButton.onClick.AddListener(this.ButtonYesClicked);
            this.noButton.onClick.AddListener(this.ButtonNoClicked);

            this.titleText.text = this.Get<string>("title");

            this.NeedUpdate = false;
        }
      
        private void ButtonYesClicked()
        {
            this.OnConfirmed?.Invoke(this.inputField.text);
            UIManager.HideIUI(this);
        }

        private void ButtonNoClicked()
        {
            UIManager.HideIUI(this);
        }
    }
}
