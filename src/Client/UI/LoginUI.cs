/*
 * Account screen with login, registration and password-reset panels. StartCore resolves the
 * widgets by hierarchy path, prefills the login fields from the saved Game credentials, wires the
 * buttons and privacy toggle, and subscribes to the reset-password message, which DestroyCore
 * removes. Each of the three actions reads its input on the main thread, shows the loading UI,
 * then opens the socket and sends a request model on a worker task. Results arrive indirectly:
 * UpdateCore checks Game.Login, and the reset reply comes in as a message that requests a refresh
 * through NeedUpdate.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class LoginUI : BaseUI
    {
    
        InputField loginUserNameText;
        InputField loginPasswordText;
        InputField userNameText;
        InputField passwordText;
        InputField passwordConfirmText;
        InputField charactorNameText;
        InputField resetUserNameText;
        InputField password2Text;
        Toggle maleToggle;

        Toggle loginTabToggle;
        Toggle secretToggle;
        Button registerButton;
        Button loginButton;
        Button resetButton;
        Button privacyButton;
        Toggle privacyToggle;
        public override UIShowMode GetShowMode()
        {
            return UIShowMode.Single;
        }

        protected override void StartCore()
        {
            loginUserNameText = GetChildComponent<InputField>("LoginPanel/PanelUserName/InputFieldUserName");
            loginPasswordText = GetChildComponent<InputField>("LoginPanel/PanelPassowrd/InputFieldPassword");
            loginButton = GetChildComponent<Button>("ButtonLogin");
            userNameText = GetChildComponent<InputField>("RegisterPanel/PanelUserName/InputFieldUserName");
            passwordText = GetChildComponent<InputField>("RegisterPanel/PanelPassowrd/InputFieldPassword");
            passwordConfirmText = GetChildComponent<InputField>("InputFieldPassword2");
            charactorNameText = GetChildComponent<InputField>("InputFieldPlayerName");
            maleToggle = GetChildComponent<Toggle>("ToggleMale");
            secretToggle = GetChildComponent<Toggle>("ToggleUnknown");
            registerButton = GetChildComponent<Button>("ButtonRegister");

            resetUserNameText = GetChildComponent<InputField>("ResetPwdPanel/PanelUserName/InputFieldUserName");
            password2Text = GetChildComponent<InputField>("ResetPwdPanel/PanelPassowrd/InputFieldPassword");
            resetButton = GetChildComponent<Button>("ButtonReset");
            privacyButton = GetChildComponent<Button>("ButtonPrivacy");
            privacyToggle = GetChildComponent<Toggle>("ToggleOption");
            // The listener is attached before ApplyPrivacyAgreementStatus runs. So if the restored
            // value differs from the prefab default, PrivacyToggleChanged fires and writes the
            // same value back.
            privacyToggle.onValueChanged.AddListener(PrivacyToggleChanged);
            loginTabToggle = GetChildComponent<Toggle>("ButtonTabLogin");
            loginUserNameText.text = Game.Username;
            loginPasswordText.text = Game.Password;
            registerButton.onClick.AddListener(() => { ButtonRegisterClick(); });
            loginButton.onClick.AddListener(() => { ButtonLoginClick(); });
            resetButton.onClick.AddListener(ButtonResetClick);
            privacyButton.onClick.AddListener(ButtonPrivacyClick);
            ApplyPrivacyAgreementStatus();
            MessageCenter.AddMsgListener("ResetPasswordByPwd2", ResetPasswordByPwd2);
            // Cleared so no refresh is pending after setup; ResetPasswordByPwd2 sets it again to
            // request one.
            NeedUpdate = false;
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("ResetPasswordByPwd2", ResetPasswordByPwd2);
        }

        protected override void UpdateCore()
        {
            // Once Game.Login reports a session, this screen hides itself and the main screen is
            // shown.
            if (Game.Login)
            {
                UIManager.HideIUI(this);
                UIManagerAdaptor.ShowUI<MainUI>();
            }
            else
            {
                // Otherwise the login tab is selected and the registration username and password
                // are copied into the login fields, so a new account can log in without retyping.
                loginTabToggle.isOn = true;
                loginUserNameText.text = userNameText.text;
                loginPasswordText.text = passwordText.text;
            }

            NeedUpdate = false;
        }

        void ButtonResetClick() {
            var userName = resetUserNameText.text;
            var password2 = password2Text.text;
            // Trimming is used only for the emptiness check. Whitespace-only input is rejected,
            // but the untrimmed texts are the ones sent.
            if (string.IsNullOrEmpty(userName.Trim()) || string.IsNullOrEmpty(password2.Trim()))
            {
                PopupMessageManager.AddWarning("请输入信息");
                return;
            }

            UIManager.ShowLoadingUI();
            // The field values are captured as strings before Task.Run because Unity UI objects
            // may only be touched on the main thread; the socket is initialized on the worker
            // before each request.
            Task.Run(() =>
            {
                NetworkManager.InitializeSocket();
                var model = new InputValuesRequestModel(RequestType.ResetPasswordByPwd2, userName, password2);
                SendRequest(model);
            });
        }

        void ButtonLoginClick()
        {
            // Login only proceeds once the privacy agreement is ticked, and the credentials are
            // saved before the request is sent, whatever its outcome.
            if (privacyToggle.isOn)
            {
                var userName = loginUserNameText.text;
                var password = loginPasswordText.text;
                Game.SaveUser(userName, password);
                UIManager.ShowLoadingUI();
                Task.Run(() =>
                {
                    NetworkManager.InitializeSocket();
                    var model = new AuthenticateRequestModel(userName, password, Config.Platform);
                    SendRequest(model);
                });
            }
            else
            {
                // Confirming the dialog ticks the toggle and stores '1' explicitly, but it does
                // not start the login; the button must be pressed again.
                UIManager.ShowNormalDialog("请阅读并同意《隐私政策》", DialogButtons.OK, () =>
                {
                    privacyToggle.isOn = true;
                    Game.UpdatePlayerConfig(Global.PrivacyAgreementStatus, Global.PrivacyAgreementStatus, "1");
                });
            }
        }

        void ButtonPrivacyClick() {
            UIManagerAdaptor.ShowUI<PrivacyUI>();
        }

        void PrivacyToggleChanged(bool isOn) {
            Game.UpdatePlayerConfig(Global.PrivacyAgreementStatus, Global.PrivacyAgreementStatus, isOn ? "1" : "0");
        }

        void ApplyPrivacyAgreementStatus() {
            var dict = Game.GetPlayerConfigItem(Global.PrivacyAgreementStatus);
            // When no stored status exists, '0' is written so later reads find a value, and the
            // toggle keeps its prefab state.
            if (dict != null && dict.ContainsKey(Global.PrivacyAgreementStatus))
            {
                privacyToggle.isOn = dict[Global.PrivacyAgreementStatus] == "1";
            }
            else {
                Game.UpdatePlayerConfig(Global.PrivacyAgreementStatus, Global.PrivacyAgreementStatus, "0");
            }
        }

        /// <summary>
        /// Reply handler for the reset request. After the dialog is confirmed, it requests a
        /// refresh, and UpdateCore then switches to the login tab.
        /// </summary>
        void ResetPasswordByPwd2(object obj)
        {
            UIManager.ShowNormalDialog("密码已重置为123456", DialogButtons.OK, () =>
            {
                NeedUpdate = true;
            });
        }

        void ButtonRegisterClick()
        {
            var userName = userNameText.text.Trim();
            var password = passwordText.text;
            var password2 = passwordConfirmText.text;
            var name = charactorNameText.text.Trim();
            // Gender codes: 2 when the undisclosed toggle is on (this takes precedence over the
            // male toggle), 1 for male, 0 otherwise.
            var gender = 0;
            if (secretToggle.isOn) {
                gender = 2;
            }
            else {
                gender = maleToggle.isOn ? 1 : 0;
            }
            
            // The confirmation is checked before the general validation, and the passwords are
            // compared untrimmed, unlike the username and character name.
            if (password != password2)
            {
                PopupMessageManager.AddWarning("两次密码输入不一致，请确认密码");
                return;
            }
           
            var validationResult = DataValidation.ValidateUserAndName(userName, password, name);
            if (validationResult.IsValidated)
            {
                UIManager.ShowLoadingUI();
                Task.Run(() =>
                {
                    NetworkManager.InitializeSocket();
                    var model = new RegisterRequestModel(userName, password, name, gender);
                    SendRequest(model);
                    // Global.Player is replaced on the worker thread right after the request is
                    // sent, holding only the username and gender.
                    Global.Player = new Data.Player(userName, gender);
                });
            }
            else
            {
                PopupMessageManager.AddWarning(validationResult.Message);
                return;
            }
           
        }
    }
}
