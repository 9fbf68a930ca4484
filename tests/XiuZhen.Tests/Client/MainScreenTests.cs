/*
 * Checks the main screen after TestClient.LogIn. It covers the player texts and feature rows
 * shown, the screen each button opens, and how server pushes update the progress bar, totals,
 * popups and the upgrade flow. Some tests first change the account with EditPlayer, such as a low
 * level, or IsTestGroup to reveal a test panel whose inputs become request Id and Count. The last
 * test drops the server's connections and waits for a new Player object, showing the client logs
 * in again by itself.
 */
using System;
using Xunit;
using XiuZhen.Client;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    public class MainScreenTests
    {
        /// <summary>
        /// After two frames, the name, age, level and exp texts reflect the logged-in account.
        /// Every FeatureType has a row named after it except MingGe, which stays hidden, and the
        /// LianDan row lists an exp buff.
        /// </summary>
        [Fact]
        public void TheMainScreenShowsThePlayerAndABuffRowPerFeature()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Frames(2);

                Assert.Contains("太初界破界者", client.Text("MainUI/TextName"));
                Assert.Contains("人族", client.Text("MainUI/TextAge"));
                Assert.Contains("1234年", client.Text("MainUI/TextAge"));
                Assert.Contains("鸿蒙界", client.Text("MainUI/TextLevel"));
                Assert.Contains("五十层", client.Text("MainUI/TextLevel"));
                Assert.Contains("7225万", client.Text("MainUI/PanelExpNeeds/TextValue"));
                Assert.Contains("1亿", client.Text("MainUI/PanelTotalExp/TextValue"));
                Assert.Equal("渡劫", client.Text("MainUI/ButtonUpgrade/Text"));
                foreach (FeatureType type in Enum.GetValues(typeof(FeatureType)))
                {
                    var row = "MainUI/ScrollViewVertical/Viewport/Content/" + type;
                    Assert.Equal(type != FeatureType.MingGe, client.Shows(row));
                }
                Assert.Contains("修为+", client.Text("MainUI/ScrollViewVertical/Viewport/Content/LianDan/TextBuff"));
            }
        }

        /// <summary>
        /// The assert message prints the host's current screen, so a failing case shows what opened
        /// instead.
        /// </summary>
        [Theory]
        [InlineData("ButtonShare", "XianYuanUI")]
        [InlineData("ButtonPractice", "PracticeUI")]
        [InlineData("ButtonJieMian", "JieMianUI")]
        [InlineData("ButtonAd", "DaoXinUI")]
        [InlineData("ButtonFeatures", "FeaturesUI")]
        [InlineData("ButtonRanking", "RankingUI")]
        [InlineData("ButtonNeiShiJie", "CreateDialogUI")]
        public void EachButtonOpensItsScreen(string button, string screen)
        {
            using (var client = new TestClient())
            {
                client.LogIn();

                client.Run("click MainUI/" + button);

                Assert.True(client.Shows(screen), client.Host.Screen());
            }
        }

        [Fact]
        public void BelowItsLevelAButtonWarns()
        {
            using (var client = new TestClient())
            {
                // Only Level is lowered here, not Exp.Level. At level 3 the practice button pops a
                // level warning and PracticeUI stays closed.
                client.EditPlayer(p => p["Level"] = 3);
                client.LogIn();

                client.Run("click MainUI/ButtonPractice");

                client.WaitForPopup("当前境界不足，需");
                Assert.False(client.Shows("PracticeUI"));
            }
        }

        [Fact]
        public void PushesRestartTheBarAndPopUp()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                // After 100 frames the timer text starts with "5.". The push restarts the bar, so
                // the part before the slash exceeds 9, and its first Number, 2e8, appears as the
                // total "2亿".
                client.Frames(100);
                Assert.StartsWith("5.", client.Text("MainUI/ProgressBar/ImageBg/TextTime"));

                client.Push(new ExpResponseModel(new Number(2e8), new Number(1e8), "自动"));
                Assert.True(double.Parse(client.Text("MainUI/ProgressBar/ImageBg/TextTime").Split('/')[0]) > 9);
                Assert.Contains("2亿", client.Text("MainUI/PanelTotalExp/TextValue"));

                // ServerNotice popups get a prefix, while ServerMessage popups show the text as
                // sent.
                client.Push(new CommonResponseModel(ResponseType.ServerNotice) { Message = "天门大开" });
                client.WaitForPopup("【位面公告】天门大开");
                client.Push(new CommonResponseModel(ResponseType.ServerMessage) { Message = "道友请留步" });
                client.WaitForPopup("道友请留步");
            }
        }

        [Fact]
        public void TheOfflineRewardIsShownOnce()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                // The reward dialog opens with its offline text and lists the exp record. After
                // OK, a later exp push does not bring it back.
                var reward = new OfflineRewardResponseModel { Time = 3600000 };
                reward.Records.Add(new ResourceRecord(ResourceType.Exp, new Number(1e8)));
                client.Push(reward);
                Assert.StartsWith("离线了", client.Text("NormalDialogUI/TextMessage"));
                Assert.Contains("修为", client.Text("NormalDialogUI/TextMessage"));
                client.Run("click NormalDialogUI/ButtonOK");
                client.Push(new ExpResponseModel(new Number(2e8), new Number(1e8)));
                Assert.False(client.Shows("NormalDialogUI"));
            }
        }

        [Fact]
        public void BreakingThroughAsksTheServerWhenTheExpIsEnough()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                // With both exp values at 1, the click only warns and sends nothing. Once exp
                // rises to 1e8, the same click sends UpgradePlayer.
                client.Push(new ExpResponseModel(new Number(1), new Number(1)));
                client.Run("click MainUI/ButtonUpgrade");
                client.WaitForPopup("当前修为不足以抵挡天劫，需潜心修炼");
                Assert.Equal(0, client.Count(RequestType.UpgradePlayer));

                client.Push(new ExpResponseModel(new Number(1e8), new Number(1)));
                client.Run("click MainUI/ButtonUpgrade");
                client.Request<CommonRequestModel>(RequestType.UpgradePlayer);

                // A Succeeded result sets Player.Level to 851, updates the level text and pops a
                // congratulation.
                client.Push(new PlayerUpgradeResponseModel { Result = CharactorUpgradeResult.Succeeded, Level = 851 });
                Assert.Equal(851, client.Player.Level);
                Assert.Contains("五十一层", client.Text("MainUI/TextLevel"));
                client.WaitForPopup("恭喜升级");
            }
        }

        [Fact]
        public void TheTestGroupPanelSendsItsRequests()
        {
            // A default account keeps MainUI/TestFunction hidden. The second client sets
            // IsTestGroup so the panel's inputs can be used.
            using (var client = new TestClient())
            {
                client.LogIn();
                Assert.False(client.Shows("MainUI/TestFunction"));
            }
            using (var client = new TestClient())
            {
                client.EditPlayer(p => p["IsTestGroup"] = true);
                client.LogIn();

                client.Run("type MainUI/TestFunction/PanelExp/InputValue 500");
                client.Run("click MainUI/ButtonAddExp");
                // Each panel's first input becomes the request Id, and the second, where present,
                // its Count: 10 and 2 for AddLevel, 99 and 3 for AddResource.
                Assert.Equal(500, client.Request<CommonRequestModel>(RequestType.AddExp).Id);

                client.Run("type MainUI/TestFunction/PanelLevel/InputValueLevel 10");
                client.Run("type MainUI/TestFunction/PanelLevel/InputValueExpPower 2");
                client.Run("click MainUI/ButtonAddLevel");
                var addLevel = client.Request<CommonRequestModel>(RequestType.AddLevel);
                Assert.Equal(new int?[] { 10, 2 }, new[] { addLevel.Id, addLevel.Count });

                client.Run("type MainUI/TestFunction/PanelResource/InputValue 99");
                client.Run("type MainUI/TestFunction/PanelResource/InputValueResource 3");
                client.Run("click MainUI/ButtonAddResource");
                var addResource = client.Request<CommonRequestModel>(RequestType.AddResource);
                Assert.Equal(new int?[] { 99, 3 }, new[] { addResource.Id, addResource.Count });
            }
        }

        [Fact]
        public void ADroppedConnectionLogsInAgainSilently()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                var before = client.Player;

                // After the drop, the client authenticates again, giving two Authenticate requests
                // in all. It replaces Player with a new object while MainUI stays up and the name
                // is unchanged.
                client.Server.DropConnections();

                client.WaitFor(() => client.Player != before);
                Assert.Equal(2, client.Count(RequestType.Authenticate));
                Assert.True(client.Shows("MainUI"));
                Assert.Equal("青云子", client.Player.Name);
            }
        }
    }
}
