/*
 * Settings screen covering UI zoom, password change, secondary password setup, renaming the dao
 * hao, logout and account deletion. The zoom value is kept as a string under Constant.UIZoom in
 * the player's Settings config and is applied immediately on each step. Account actions are sent
 * as requests. Their replies come back through three MessageCenter listeners, each of which only
 * records a result and sets NeedUpdate. UpdateCore then shows the matching message and resets the
 * result to None, so each reply is reported once. The listeners are added at the end of StartCore
 * and removed in DestroyCore.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class SettingUI : BaseUI
    {
        /// <summary>
        /// Zoom limits in percent, inclusive. The buttons move the value by 1 within 60 to 100.
        /// </summary>
        private readonly int minZoomValue = 60;
        private readonly int maxZoomValue = 100;
        /// <summary>
        /// A value of None means no reply is waiting. The callbacks set these fields, and
        /// UpdateCore consumes them and resets them.
        /// </summary>
        private ResetPasswordResult resetPasswordResult = ResetPasswordResult.None;
        private ChangeDaoHaoResult changeDaoHaoResult = ChangeDaoHaoResult.None;
        private SetPassword2Result setPassword2Result = SetPassword2Result.None;


        private Player player;
        private Button minusButton;
        private Button plusButton;
        private Text valueText;

        private InputField oldPasswordText;
        private InputField newPasswordText;
        private InputField confirmedPasswordText;
        private Button updatePasswordButton;
        private InputField password2Text;
        private InputField confirmPassword2Text;
        private Button updatePassword2Button;
        private Text changeDaoHaoLabelText;
        private UIBehaviour changeDaoHaoHideItem;
        private UIBehaviour setPassword2HideItem;

        private InputField changeDaoHaoText;
        private Button changeDaoHaoButton;
        private Button logoutButton;
        private Button deleteButton;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            player = Global.Player;

            this.minusButton = GetChildComponent<Button>("ButtonMinus");
            this.minusButton.onClick.AddListener(MinusButtonClick);
            this.plusButton = GetChildComponent<Button>("ButtonPlus");
            this.plusButton.onClick.AddListener(PlusButtonClick);
            this.valueText = GetChildComponent<Text>("TextValue");

            this.oldPasswordText = GetChildComponent<InputField>("PanelChangePassword/PanelPassowrdOld/InputFieldPasswordOld");
            this.newPasswordText = GetChildComponent<InputField>("PanelChangePassword/PanelPassowrd/InputFieldPassword");
            this.confirmedPasswordText = GetChildComponent<InputField>("PanelChangePassword/PanelPassowrd2/InputFieldPassword2");
            this.updatePasswordButton = GetChildComponent<Button>("PanelChangePassword/ButtonUpdatePassword");
            this.updatePasswordButton.onClick.AddListener(UpdatePasswordButtonClick);
            this.password2Text = GetChildComponent<InputField>("PanelChangePassword2/PanelPassowrd/InputFieldPassword");
            this.confirmPassword2Text = GetChildComponent<InputField>("PanelChangePassword2/PanelPassowrd2/InputFieldPassword2");
            this.updatePassword2Button = GetChildComponent<Button>("PanelChangePassword2/ButtonUpdatePassword");
            this.setPassword2HideItem = GetChildComponent<UIBehaviour>("PanelChangePassword2/HideItem");
            this.updatePassword2Button.onClick.AddListener(UpdatePassword2ButtonClick);

            this.changeDaoHaoHideItem = GetChildComponent<UIBehaviour>("PanelChangeUserName/HideItem");
            this.changeDaoHaoLabelText = GetChildComponent<Text>("PanelChangeUserName/PanelUserName/TextWhite");
            this.changeDaoHaoText = GetChildComponent<InputField>("InputFieldUserName");
            this.changeDaoHaoButton = GetChildComponent<Button>("ButtonUpdateUserName");
            this.changeDaoHaoButton.onClick.AddListener(ChangeDaoHaoButtonClick);

            this.logoutButton = GetChildComponent<Button>("ButtonLogout");
            this.logoutButton.onClick.AddListener(LogoutButtonClick);
            this.deleteButton = GetChildComponent<Button>("ButtonDelete");
            this.deleteButton.onClick.AddListener(DeleteButtonClick);

            // If Settings has no entry yet, one is created with zoom "100". Otherwise the stored
            // zoom is shown with a percent sign, so "85" becomes "85%".
            Dictionary<string, string> entry = Game.GetPlayerConfigItem(Global.Settings);
            if (entry == null)
            {
                Game.UpdatePlayerConfig(Global.Settings, Constant.UIZoom, "100");
            }
            else
            {
                if (entry.ContainsKey(Constant.UIZoom))
                {
                    valueText.text = entry[Constant.UIZoom] + "%";
                }
            }

            // The label shows the player's remaining rename count.
            this.changeDaoHaoLabelText.text = string.Format("修改道号（{0}）:", player.ChangeNameCount);
            MessageCenter.AddMsgListener("ResetPassword", ResetPasswordCallback);
            MessageCenter.AddMsgListener("ChangeUsername", ChangeDaoHaoCallback);
            MessageCenter.AddMsgListener("SetPassword2", SetPassword2Callback);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("ResetPassword", ResetPasswordCallback);
            MessageCenter.RemoveMsgListener("ChangeUsername", ChangeDaoHaoCallback);
            MessageCenter.RemoveMsgListener("SetPassword2", SetPassword2Callback);
        }

        protected override void UpdateCore()
        {
            NeedUpdate = false;

            // The rename overlay is active once the rename count reaches zero or below. The
            // secondary password overlay is active once the secondary password has been set at
            // least once.
            this.changeDaoHaoHideItem.gameObject.SetActive(player.ChangeNameCount <= 0);

            this.setPassword2HideItem.gameObject.SetActive(player.SetPassword2Count > 0);

            if (resetPasswordResult != ResetPasswordResult.None)
            {
                if (resetPasswordResult == ResetPasswordResult.Succeeded)
                {
                    // On success, the OK button runs the same teardown as logout: close this
                    // screen, disconnect, stop the relogin timer, then open LoginUI.
                    UIManager.ShowNormalDialog("修改密码成功，请重新登录游戏", DialogButtons.OK, () =>
                    {
                        UIManager.HideIUI(this);
                        NetworkManager.Disconnect();
                        NetworkManager.StopReloginTimer();
                        UIManagerAdaptor.ShowUI<LoginUI>();
                    });
                }
                else if (resetPasswordResult == ResetPasswordResult.Failed)
                {
                    PopupMessageManager.AddWarning("修改密码失败");
                }
                else if (resetPasswordResult == ResetPasswordResult.UserNoExists)
                {
                    PopupMessageManager.AddWarning("用户不存在");
                }
                else if (resetPasswordResult == ResetPasswordResult.DuplicatePassword)
                {
                    PopupMessageManager.AddWarning("新旧密码重复");
                }

                // Reset so the same reply is not reported again on the next update.
                resetPasswordResult = ResetPasswordResult.None;
            }

            if (changeDaoHaoResult != ChangeDaoHaoResult.None)
            {
                if (changeDaoHaoResult == ChangeDaoHaoResult.Successded)
                {
                    PopupMessageManager.AddWarning("道号更新成功");
                    // The new name is taken from the input field's current text, and the field is
                    // then cleared.
                    player.Name = changeDaoHaoText.text;
                    changeDaoHaoText.text = string.Empty;
                    // A rename first uses up an unused LunHui entry, and only then GongDe renames.
                    // For example, with 2 LunHuis and 1 used, UsedLunHuiCount becomes 2. With both
                    // already used, GongDeChangeNameCount drops by 1.
                    if (player.LunHui.UsedLunHuiCount < player.LunHui.LunHuis.Count)
                    {
                        player.LunHui.UsedLunHuiCount += 1;
                    }
                    else
                    {
                        player.GongDeChangeNameCount -= 1;
                    }
                    player.RestoreShopItems();
                    // The label and overlay are refreshed from ChangeNameCount after the counters
                    // change.
                    this.changeDaoHaoLabelText.text = string.Format("修改道号（{0}）:", player.ChangeNameCount);
                    this.changeDaoHaoHideItem.gameObject.SetActive(player.ChangeNameCount <= 0);

                }
                else if (changeDaoHaoResult == ChangeDaoHaoResult.PlayerNameExists)
                {
                    PopupMessageManager.AddWarning("道号已存在");
                }
                else if (changeDaoHaoResult == ChangeDaoHaoResult.SensitiveName)
                {
                    PopupMessageManager.AddWarning("道号包含敏感字符");
                }
                else if (changeDaoHaoResult == ChangeDaoHaoResult.Failed)
                {
                    PopupMessageManager.AddWarning("道号更新失败");
                }

                changeDaoHaoResult = ChangeDaoHaoResult.None;
            }

            // The secondary password result is handled without a None check because both branches
            // match explicit values. It is reset to None on every update.
            if (setPassword2Result == SetPassword2Result.Succeeded)
            {
                PopupMessageManager.AddWarning("二级密码设置成功");
                this.setPassword2HideItem.gameObject.SetActive(this.player.SetPassword2Count > 0);
            }
            else if (setPassword2Result == SetPassword2Result.Failed)
            {
                PopupMessageManager.AddWarning("二级密码设置失败");
            }

            setPassword2Result = SetPassword2Result.None;
        }

        /// <summary>
        /// Reads the stored zoom and lowers it by 1 unless it is already at the minimum. For
        /// example, 75 becomes 74: the label shows "74%", the config stores "74", and the zoom is
        /// applied. At 60 nothing happens. int.Parse throws if the stored text is not a number.
        /// </summary>
        private void MinusButtonClick()
        {
            Dictionary<string, string> zoom = Game.GetPlayerConfigItem(Global.Settings);
            int zoomValue = int.Parse(zoom[Constant.UIZoom]);
            if (zoomValue > minZoomValue)
            {
                zoomValue -= 1;
                this.valueText.text = zoomValue + "%";
                Game.UpdatePlayerConfig(Global.Settings, Constant.UIZoom, zoomValue.ToString());
                UIManagerAdaptor.ChangeUIZoom(zoomValue);
            }
        }

        /// <summary>
        /// The mirror of MinusButtonClick. For example, 99 becomes 100, and at 100 nothing happens.
        /// </summary>
        private void PlusButtonClick()
        {
            Dictionary<string, string> zoom = Game.GetPlayerConfigItem(Global.Settings);
            int zoomValue = int.Parse(zoom[Constant.UIZoom]);
            if (zoomValue < maxZoomValue)
            {
                zoomValue += 1;
                this.valueText.text = zoomValue + "%";
                Game.UpdatePlayerConfig(Global.Settings, Constant.UIZoom, zoomValue.ToString());
                UIManagerAdaptor.ChangeUIZoom(zoomValue);
            }
        }

        private void UpdatePassword2ButtonClick()
        {
            // The two entries must match exactly before validation runs. The validation result,
            // the request type and the text all go to ProcessCommonRequest.
            if (!password2Text.text.Equals(confirmPassword2Text.text))
            {
                PopupMessageManager.AddWarning("密码不一致");
            }
            else
            {
                ValidationResult validationResult = DataValidation.ValidateSetPassword2(this.player, this.password2Text.text);
                ProcessCommonRequest(validationResult, RequestType.SetPassword2, this.password2Text.text);
            }
        }

        private void UpdatePasswordButtonClick()
        {
            // The checks run in order, and the first failure shows a warning and sends nothing.
            // The old entry must equal Game.Password, the new entry must differ from the old, and
            // the confirmation must equal the new. For example, if the old password is correct,
            // the new is "abc" and the confirmation is "abd", the warning is the mismatch message.
            if (!oldPasswordText.text.Equals(Game.Password))
            {
                PopupMessageManager.AddWarning("旧密码错误");
            }
            else if (oldPasswordText.text.Equals(newPasswordText.text))
            {
                PopupMessageManager.AddWarning("新旧密码重复");
            }
            else if (!newPasswordText.text.Equals(confirmedPasswordText.text))
            {
                PopupMessageManager.AddWarning("密码不一致");
            }
            else
            {
                InputValuesRequestModel requestModel = new InputValuesRequestModel(RequestType.ResetPassword, oldPasswordText.text, newPasswordText.text);
                SendRequest(requestModel);
            }
        }

        private void ResetPasswordCallback(object obj)
        {
            // The payload is cast straight to ResetPasswordResult. Display waits for UpdateCore.
            resetPasswordResult = (ResetPasswordResult)obj;
            NeedUpdate = true;
        }

        private void SetPassword2Callback(object obj)
        {
            // The payload must be a boxed int, or the unboxing cast throws. The value 1 means
            // success and any other value means failure.
            if ((int)obj == 1)
            {
                this.setPassword2Result = SetPassword2Result.Succeeded;
            }
            else
            {
                this.setPassword2Result = SetPassword2Result.Failed;
            }
            NeedUpdate = true;
        }

        private void LogoutButtonClick()
        {
            // The screen is hidden before the connection is dropped, and LoginUI is opened last.
            UIManager.HideIUI(this);
            NetworkManager.Disconnect();
            NetworkManager.StopReloginTimer();
            UIManagerAdaptor.ShowUI<LoginUI>();
        }

        private void DeleteButtonClick()
        {
            // Deletion takes two steps: an OK/Cancel confirmation, then an input dialog. The
            // entered secondary password is sent in the request's Name field.
            UIManager.ShowNormalDialog("确认删除账号？删除后将无法恢复！", DialogButtons.OkCancel, () =>
            {
                UIManagerAdaptor.ShowInputDialog("请输入二级密码以删除账号", (string password2) =>
                {
                    CommonRequestModel requestModel = new CommonRequestModel(RequestType.DeleteAccount);
                    requestModel.Name = password2;
                    SendRequest(requestModel);
                });
            });
        }

        private void ChangeDaoHaoButtonClick()
        {
            // The name is validated first. The result and the raw text are passed to
            // ProcessCommonRequest with the ChangeDaoHao request type.
            ValidationResult validationResult = DataValidation.ValidateUserName(this.changeDaoHaoText.text);
            ProcessCommonRequest(validationResult, RequestType.ChangeDaoHao, this.changeDaoHaoText.text);
        }

        private void ChangeDaoHaoCallback(object obj)
        {
            changeDaoHaoResult = (ChangeDaoHaoResult)obj;
            NeedUpdate = true;
        }
    }
}
