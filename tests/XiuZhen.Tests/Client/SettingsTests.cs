/*
 * Drives the settings screen through a scripted test client and checks what it sends to the test
 * server and what it shows. Each test starts from OpenSettings, which logs in and clicks through
 * the main and practice screens. The UI is then worked with "type" and "click" commands. Checks
 * are of three kinds: request counts, which show whether a check ran locally or reached the
 * server; the captured request bodies; and popup and label text. The last test starts a separate
 * player process to see which login fields persist after a restart.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;
using XiuZhen.Client;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    public class SettingsTests
    {
        /// <summary>
        /// Both prefixes end in a slash so child paths are appended directly. The child names,
        /// including the PanelPassowrd spelling, must match the scene objects exactly or the
        /// commands find nothing.
        /// </summary>
        private const string PasswordPanel = "SettingUI/PanelChangePassword/";
        private const string Password2Panel = "SettingUI/PanelChangePassword2/";

        [Fact]
        public void ChangingThePasswordLogsOutAndTheNewOneLogsIn()
        {
            using (var client = OpenSettings())
            {
                // The client rejects the wrong old password itself, so a count of zero proves no
                // ResetPassword request was sent.
                ChangePassword(client, "wrong", "secret", "secret");
                client.WaitForPopup("旧密码错误");
                Assert.Equal(0, client.Count(RequestType.ResetPassword));

                ChangePassword(client, "123456", "secret", "secret");
                // The request carries the old password in Value1 and the new one in Value2, in
                // that order.
                var request = client.Request<InputValuesRequestModel>(RequestType.ResetPassword);
                Assert.Equal(new[] { "123456", "secret" }, new[] { request.Value1, request.Value2 });
                client.WaitFor(() => client.Shows("NormalDialogUI"));
                Assert.Equal("修改密码成功，请重新登录游戏", client.Text("NormalDialogUI/TextMessage"));
                // Confirming the success dialog forces a logout: the login screen shows and
                // settings is closed.
                client.Run("click NormalDialogUI/ButtonOK");
                Assert.True(client.Shows("LoginUI"));
                Assert.False(client.Shows("SettingUI"));

                // Logging in again with "secret" proves the test server now holds the new
                // password.
                client.LogIn(TestClient.UserName, "secret");
                client.AssertWhole();
            }
        }

        [Theory]
        [InlineData("123456", "123456", "123456", "新旧密码重复")]
        [InlineData("123456", "secret", "other", "密码不一致")]
        public void ThePasswordChecksWarnBeforeAsking(string old, string password, string confirmed, string warning)
        {
            using (var client = OpenSettings())
            {
                // Each InlineData row trips one local check, either an unchanged password or a
                // confirmation mismatch, so the warning appears and no ResetPassword request is
                // made.
                ChangePassword(client, old, password, confirmed);

                client.WaitForPopup(warning);
                Assert.Equal(0, client.Count(RequestType.ResetPassword));
            }
        }

        [Fact]
        public void TheSecondPasswordIsSetOnce()
        {
            using (var client = OpenSettings())
            {
                Assert.False(client.Shows(Password2Panel + "HideItem"));
                // Entering 111 and 222 fails the local match check, so no SetPassword2 request is
                // sent yet.
                client.Run("type " + Password2Panel + "PanelPassowrd/InputFieldPassword 111");
                client.Run("type " + Password2Panel + "PanelPassowrd2/InputFieldPassword2 222");
                client.Run("click " + Password2Panel + "ButtonUpdatePassword");
                client.WaitForPopup("密码不一致");

                // Only the confirmation is retyped; the first field still holds 111 from before.
                client.Run("type " + Password2Panel + "PanelPassowrd2/InputFieldPassword2 111");
                client.Run("click " + Password2Panel + "ButtonUpdatePassword");
                // The second password travels in the request's Name field.
                Assert.Equal("111", client.Request<CommonRequestModel>(RequestType.SetPassword2).Name);
                client.WaitForPopup("二级密码设置成功");
                Assert.Equal(1, client.Player.SetPassword2Count);
                Assert.True(client.Shows(Password2Panel + "HideItem"));

                // With SetPassword2Count at 1 the client refuses a second set locally, so the
                // request count stays 1.
                client.Run("click " + Password2Panel + "ButtonUpdatePassword");
                client.WaitForPopup("无设置二级密码次数");
                Assert.Equal(1, client.Count(RequestType.SetPassword2));
                client.AssertWhole();
            }
        }

        [Fact]
        public void TheDaoHaoIsChangedWhileARenameIsLeft()
        {
            using (var client = OpenSettings())
            {
                Assert.Equal("修改道号（1）:", client.Text("SettingUI/PanelChangeUserName/PanelUserName/TextWhite"));
                // Seven characters exceed the six-character limit, which is checked locally, so no
                // request goes out.
                client.Run("type SettingUI/InputFieldUserName 青云子啊啊啊啊");
                client.Run("click SettingUI/ButtonUpdateUserName");
                client.WaitForPopup("道号限制在六个字符以内");

                client.Run("type SettingUI/InputFieldUserName 青云子");
                client.Run("click SettingUI/ButtonUpdateUserName");
                client.WaitForPopup("道号已存在");

                client.Run("type SettingUI/InputFieldUserName 紫霄");
                client.Run("click SettingUI/ButtonUpdateUserName");
                // Two requests, from the taken name and from 紫霄, show that the over-long name
                // never left the client.
                client.WaitFor(() => client.Count(RequestType.ChangeDaoHao) == 2);
                Assert.Equal("紫霄", client.Request<CommonRequestModel>(RequestType.ChangeDaoHao).Name);
                client.WaitForPopup("道号更新成功");
                Assert.Equal("紫霄", client.Player.Name);
                Assert.Equal("修改道号（0）:", client.Text("SettingUI/PanelChangeUserName/PanelUserName/TextWhite"));
                Assert.True(client.Shows("SettingUI/PanelChangeUserName/HideItem"));

                // Leaving both screens back to MainUI checks that the main screen's name label
                // also picked up the rename.
                client.Run("click SettingUI/ButtonReturn");
                client.Run("click PracticeUI/ButtonReturn");
                Assert.Contains("紫霄", client.Text("MainUI/TextName"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void LoggingOutShowsTheLogInScreen()
        {
            using (var client = OpenSettings())
            {
                // Logging out swaps SettingUI for LoginUI without closing the client.
                client.Run("click SettingUI/ButtonLogout");

                Assert.True(client.Shows("LoginUI"));
                Assert.False(client.Shows("SettingUI"));
                // A wrong password is sent to the server, unlike the local checks above, and main
                // stays hidden.
                client.Run("type LoginUI/LoginPanel/PanelPassowrd/InputFieldPassword wrong");
                client.Run("click LoginUI/ButtonLogin");
                client.WaitForPopup("账号或密码错误");
                Assert.False(client.Shows("MainUI"));
                client.LogIn();
                // Three Authenticate requests are expected: the login in OpenSettings, the
                // rejected attempt, and this final login.
                Assert.Equal(3, client.Count(RequestType.Authenticate));
            }
        }

        [Fact]
        public void DeletingTheAccountNeedsTheSecondPasswordThenQuits()
        {
            using (var client = OpenSettings())
            {
                // Deleting takes two dialogs: a confirmation, then an input dialog asking for the
                // second password.
                client.Run("click SettingUI/ButtonDelete");
                Assert.Equal("确认删除账号？删除后将无法恢复！", client.Text("NormalDialogUI/TextMessage"));
                client.Run("click NormalDialogUI/ButtonOK");
                Assert.Equal("请输入二级密码以删除账号", client.Text("InputDialogUI/TextMessage"));
                // 000000 is checked by the server, so it counts as the first DeleteAccount
                // request.
                client.Run("type InputDialogUI/InputField 000000");
                client.Run("click InputDialogUI/ButtonYes");
                client.WaitForPopup("二级密码错误，无法删除账号");

                client.Run("click SettingUI/ButtonDelete");
                client.Run("click NormalDialogUI/ButtonOK");
                client.Run("type InputDialogUI/InputField 654321");
                client.Run("click InputDialogUI/ButtonYes");

                // After the second, correct attempt the count reaches 2, and the application quits
                // rather than returning to login.
                client.WaitFor(() => client.Count(RequestType.DeleteAccount) == 2);
                Assert.Equal("654321", client.Request<CommonRequestModel>(RequestType.DeleteAccount).Name);
                client.WaitFor(() => Application.isQuitting);
            }
        }

        [Fact]
        public void TheZoomScalesTheCanvasWithinItsRange()
        {
            using (var client = OpenSettings())
            {
                // One minus click lowers the zoom from 100% to 99% and scales the canvas x and y
                // to 0.99, leaving z at 1.
                client.Run("click SettingUI/ButtonMinus");
                Assert.Equal("99%", client.Text("SettingUI/TextValue"));
                Assert.Equal(new Vector3(0.99f, 0.99f, 1), client.Host.Canvas.transform.localScale);

                // Two plus clicks from 99% stop at 100%, not 101%, so 100 is the upper bound. The
                // stored config value and the canvas y scale follow the capped value.
                client.Run("click SettingUI/ButtonPlus");
                client.Run("click SettingUI/ButtonPlus");
                Assert.Equal("100%", client.Text("SettingUI/TextValue"));
                Assert.Equal("100", Game.GetPlayerConfigItem(Global.Settings)[Constant.UIZoom]);
                Assert.Equal(1, client.Host.Canvas.transform.localScale.y);
            }
        }

        [Fact]
        public void TheRememberedUserAndTheAgreementSurviveARestartButNotThePassword()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                // A separate player process is started on the built XiuZhen.Player.dll so that
                // only persisted state can reach it. Its stdin and stdout are redirected to script
                // it and read its screen.
                var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "XiuZhen.Player.dll"))
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true
                };
                using (var player = Process.Start(start))
                {
                    player.StandardInput.WriteLine("wait x");
                    player.StandardInput.WriteLine("screen");
                    // ReadToEnd returns only once the player closes its output, so stdin is closed
                    // first to end the command stream.
                    player.StandardInput.Close();
                    var screen = player.StandardOutput.ReadToEnd();
                    // The remembered user name and the agreement toggle are restored from the
                    // earlier login, while the password must not appear anywhere in the dump.
                    Assert.Contains("LoginUI/LoginPanel/PanelUserName/InputFieldUserName [input] qingyun", screen);
                    Assert.Contains("LoginUI/ToggleOption [toggle] on", screen);
                    Assert.Contains("usage: wait SECONDS", screen);
                    Assert.DoesNotContain(TestClient.Password, screen);
                }
            }
        }

        /// <summary>
        /// Leaves the client logged in with SettingUI open. The caller disposes it through its
        /// using block.
        /// </summary>
        private static TestClient OpenSettings()
        {
            var client = new TestClient();
            client.LogIn();
            client.Run("click MainUI/ButtonPractice");
            client.Run("click PracticeUI/ButtonSetting");
            return client;
        }

        /// <summary>
        /// Fills the old, new and confirmation fields in that order, then submits. Callers check
        /// popups and request counts afterwards.
        /// </summary>
        private static void ChangePassword(TestClient client, string old, string password, string confirmed)
        {
            client.Run("type " + PasswordPanel + "PanelPassowrdOld/InputFieldPasswordOld " + old);
            client.Run("type " + PasswordPanel + "PanelPassowrd/InputFieldPassword " + password);
            client.Run("type " + PasswordPanel + "PanelPassowrd2/InputFieldPassword2 " + confirmed);
            client.Run("click " + PasswordPanel + "ButtonUpdatePassword");
        }
    }
}
