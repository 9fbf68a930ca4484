/*
 * Drives the login screen through TestClient text commands and checks what the screen shows and
 * which requests go out. It covers logging in, a refused password, the privacy agreement gate,
 * registering and its refusals, a password reset and the privacy screen. Each test creates its own
 * client in a using block and disposes it at the end.
 */
using Xunit;
using XiuZhen.Client;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    public class AccountTests
    {
        [Fact]
        public void LogInWithTheRightPasswordShowsTheMainScreen()
        {
            using (var client = new TestClient())
            {
                client.LogIn();

                // After LogIn the login screen is gone and the main screen shows the player name.
                // The Authenticate request the client sent must carry the test account's user
                // name.
                Assert.False(client.Shows("LoginUI"));
                Assert.Contains("青云子", client.Text("MainUI/TextName"));
                Assert.Equal(TestClient.UserName, client.Request<AuthenticateRequestModel>(RequestType.Authenticate).UserName);
            }
        }

        [Fact]
        public void AWrongPasswordIsRefused()
        {
            using (var client = new TestClient())
            {
                // ToggleOption is switched on before the login click. The privacy test below shows
                // that without it the click stops at a dialog and no Authenticate request goes
                // out.
                client.Run("toggle LoginUI/ToggleOption on");
                client.Run("type LoginUI/LoginPanel/PanelUserName/InputFieldUserName qingyun");
                client.Run("type LoginUI/LoginPanel/PanelPassowrd/InputFieldPassword wrong");
                client.Run("click LoginUI/ButtonLogin");

                // A refused password leaves the login screen up and the main screen closed.
                client.WaitForPopup("账号或密码错误");
                Assert.True(client.Shows("LoginUI"));
                Assert.False(client.Shows("MainUI"));
            }
        }

        [Fact]
        public void WithoutThePrivacyAgreementTheDialogAsksForIt()
        {
            using (var client = new TestClient())
            {
                // No toggle has been set, so the click meets the agreement check and no request is
                // sent.
                client.Run("click LoginUI/ButtonLogin");

                Assert.Equal("请阅读并同意《隐私政策》", client.Text("NormalDialogUI/TextMessage"));
                Assert.Equal(0, client.Count(RequestType.Authenticate));

                // Confirming the dialog turns the toggle on and stores "1" under the agreement key
                // in the player config, which is read back through Game.
                client.Run("click NormalDialogUI/ButtonOK");
                Assert.False(client.Shows("NormalDialogUI"));
                Assert.Contains("LoginUI/ToggleOption [toggle] on", client.Host.Screen());
                Assert.Equal("1", Game.GetPlayerConfigItem(Global.PrivacyAgreementStatus)[Global.PrivacyAgreementStatus]);
            }
        }

        [Fact]
        public void ANewAccountRegistersAndLogsIn()
        {
            using (var client = new TestClient())
            {
                // The register panel's fields are filled here. After registering succeeds, the
                // client switches to the login tab with the new user name already filled in, so
                // only the toggle and the login click remain.
                client.Run("type LoginUI/RegisterPanel/PanelUserName/InputFieldUserName newcomer");
                client.Run("type LoginUI/RegisterPanel/PanelPassowrd/InputFieldPassword secret");
                client.Run("type LoginUI/InputFieldPassword2 secret");
                client.Run("type LoginUI/InputFieldPlayerName 小道士");
                client.Run("click LoginUI/ButtonRegister");

                client.WaitFor(() => client.Host.Screen().Contains("LoginUI/ButtonTabLogin [toggle] on"));
                Assert.Contains("LoginUI/LoginPanel/PanelUserName/InputFieldUserName [input] newcomer", client.Host.Screen());
                client.Run("toggle LoginUI/ToggleOption on");
                client.Run("click LoginUI/ButtonLogin");
                client.WaitFor(() => client.Shows("MainUI"));
                Assert.Contains("小道士", client.Text("MainUI/TextName"));
                // A newly registered player starts at level 1.
                Assert.Equal(1, client.Player.Level);
            }
        }

        /// <summary>
        /// Each case breaks one rule: the passwords differ, the name is empty, the user name is the
        /// test account's own, or the name is the one its player already uses.
        /// </summary>
        [Theory]
        [InlineData("newcomer", "secret", "other", "小道士", "两次密码输入不一致，请确认密码")]
        [InlineData("newcomer", "secret", "secret", "", "请输入道号")]
        [InlineData("qingyun", "secret", "secret", "小道士", "账号已存在")]
        [InlineData("newcomer", "secret", "secret", "青云子", "道号已存在")]
        public void RegisteringIsRefusedWithItsReason(string user, string password, string password2, string name, string message)
        {
            using (var client = new TestClient())
            {
                client.Run("type LoginUI/RegisterPanel/PanelUserName/InputFieldUserName " + user);
                client.Run("type LoginUI/RegisterPanel/PanelPassowrd/InputFieldPassword " + password);
                client.Run("type LoginUI/InputFieldPassword2 " + password2);
                // Writing the InputField's text directly lets the second case set an empty name.
                client.Host.Find("LoginUI/InputFieldPlayerName").GetComponent<UnityEngine.UI.InputField>().text = name;
                client.Run("click LoginUI/ButtonRegister");

                client.WaitForPopup(message);
            }
        }

        [Fact]
        public void TheSecondPasswordResetsThePassword()
        {
            using (var client = new TestClient())
            {
                // With empty fields, the reset button only asks for input and sends nothing.
                client.Run("click LoginUI/ButtonReset");
                client.WaitForPopup("请输入信息");

                client.Run("type LoginUI/ResetPwdPanel/PanelUserName/InputFieldUserName qingyun");
                // The first attempt, with a wrong second password, fails. The second attempt, with
                // 654321, resets the password to 123456, which the closing LogIn then uses.
                client.Run("type LoginUI/ResetPwdPanel/PanelPassowrd/InputFieldPassword wrong");
                client.Run("click LoginUI/ButtonReset");
                client.WaitFor(() => client.Shows("NormalDialogUI"));
                Assert.Equal("重置失败，请联系管理员", client.Text("NormalDialogUI/TextMessage"));
                client.Run("click NormalDialogUI/ButtonOK");

                client.Run("type LoginUI/ResetPwdPanel/PanelPassowrd/InputFieldPassword 654321");
                client.Run("click LoginUI/ButtonReset");
                client.WaitFor(() => client.Shows("NormalDialogUI"));
                Assert.Equal("密码已重置为123456", client.Text("NormalDialogUI/TextMessage"));
                client.Run("click NormalDialogUI/ButtonOK");

                client.LogIn(TestClient.UserName, "123456");
            }
        }

        [Fact]
        public void ThePrivacyScreenOpensAndReturns()
        {
            using (var client = new TestClient())
            {
                // The privacy screen replaces the login screen, and its return button swaps them
                // back.
                client.Run("click LoginUI/ButtonPrivacy");
                Assert.True(client.Shows("PrivacyUI"));
                Assert.False(client.Shows("LoginUI"));

                client.Run("click PrivacyUI/ButtonReturn");
                Assert.False(client.Shows("PrivacyUI"));
                Assert.True(client.Shows("LoginUI"));
            }
        }
    }
}
