/*
 * Exercises the realm screen opened from MainUI/ButtonJieMian. TestClient clicks its buttons,
 * reads back the requests they send, and pushes server responses to check the texts and Player
 * fields those responses update. Population pushes fill the header and the list, and DaoZhong
 * pushes set the n/10 counter. A UniverseInfo push decides whether the header names the inner
 * world or the big realm. PoJie and joining an inner world are gated by client checks that raise
 * popups before any request is sent. LogInAt and OwnWorld build the player and server state the
 * tests share.
 */
using System;
using System.Text;
using Xunit;
using XiuZhen.Client;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    public class JieMianTests
    {
        /// <summary>
        /// Opening the screen sends UniverseInfo, LocationPopulations with Id 9, and DaoZhong. With
        /// no DaoZhong pushed yet, the counter reads 0/10.
        /// </summary>
        [Fact]
        public void TheRealmShowsItsPopulationsAndGanWuDaoZhongAsksForTheServersCount()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonJieMian");
                client.Request<CommonRequestModel>(RequestType.UniverseInfo);
                Assert.Equal(9, client.Request<CommonRequestModel>(RequestType.LocationPopulations).Id);
                client.Request<CommonRequestModel>(RequestType.DaoZhong);
                Assert.Equal("鸿蒙界大道 3/9", client.Text("JieMianUI/TextDaDao"));
                Assert.Equal("0/10", client.Text("JieMianUI/TextDaoZhong"));

                // The header shows the count for entry 9 (35). Entry 8, with 120, appears as a row
                // in the list, and the list's content then holds two children.
                var populations = new LocationPopulationResponseModel();
                populations.Populations.Add(8, 120);
                populations.Populations.Add(9, 35);
                client.Push(populations);
                Assert.Equal("<color=#FFD400>鸿蒙界</color>【35】", client.Text("JieMianUI/TextJieMian"));
                const string row = "JieMianUI/Viewport/Content/JieMianItemUI/";
                Assert.Equal("<color=#FFD400>太初界</color> <color=#66FF66>悟性+1</color>", client.Text(row + "TextName"));
                Assert.Equal("此界目前拥有修真者 120", client.Text(row + "TextBuff"));
                Assert.Equal("第八界", client.Text(row + "TextCost"));
                Assert.Equal(2, client.Host.Find("JieMianUI/Viewport/Content").childCount);

                // With no DaoZhong the button only warns. After a push of 6, the same click sends
                // GanWuDaoZhong.
                client.Run("click JieMianUI/ButtonDaoZhong");
                client.WaitForPopup("没有更多的道种可以感悟");
                client.Push(new CommonResponseModel(ResponseType.DaoZhong) { ValueInt32 = 6 });
                Assert.Equal("6/10", client.Text("JieMianUI/TextDaoZhong"));
                client.Run("click JieMianUI/ButtonDaoZhong");
                client.Request<CommonRequestModel>(RequestType.GanWuDaoZhong);

                // GetDaoZhong with 6 fills Player.DaoZhong with six entries, and the buffer text
                // shows 72%.
                client.Push(new CommonResponseModel(ResponseType.GetDaoZhong) { ValueInt32 = 6 });
                Assert.Equal(6, client.Player.DaoZhong.Count);
                Assert.Equal("<color=#66FF66>72%</color>", client.Text("JieMianUI/TextBuffer/TextBuffer"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void TheWorldThePlayerIsInNamesTheRealmUntilHeLeavesIt()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonJieMian");
                // While the player is in the pushed world, its TotalCultivator of 3 is shown
                // instead of the pushed population of 35.
                client.Push(OwnWorld());
                var populations = new LocationPopulationResponseModel();
                populations.Populations.Add(9, 35);
                client.Push(populations);
                Assert.Equal("<color=#66FF66>青云</color>【3】", client.Text("JieMianUI/TextJieMian"));

                // A UniverseInfo push that carries no world clears Global.Universe and pops the
                // leaving message. The same population push then shows 35 under the big realm
                // again.
                client.Push(new CommonResponseModel(ResponseType.UniverseInfo));
                client.WaitForPopup("已脱离内世界【青云】，进入大世界");
                Assert.Null(Global.Universe);
                client.Push(populations);
                Assert.Equal("<color=#FFD400>鸿蒙界</color>【35】", client.Text("JieMianUI/TextJieMian"));
                client.AssertWhole();
            }
        }

        /// <summary>The server's answer to UniverseInfo for the world the shipped account made.</summary>
        internal static CommonResponseModel OwnWorld()
        {
            // The JSON is written with single quotes, which are swapped for double quotes. It is
            // then UTF-8 encoded and Base64'd into Message, with Name repeating the world's name.
            // That is the shape TheWorldThePlayerIsInNamesTheRealmUntilHeLeavesIt pushes to enter
            // the world.
            var world = "{'Name':'青云','OwnerUserName':'qingyun','Level':15,'TotalCultivator':3}".Replace('\'', '"');
            return new CommonResponseModel(ResponseType.UniverseInfo) { Name = "青云", Message = Convert.ToBase64String(Encoding.UTF8.GetBytes(world)) };
        }

        /// <summary>
        /// Uses level 900 with MadeItems 9, and the PoJie text starts hidden. The first click warns
        /// that DaoZhong is short, and the screen explains the dao requirement. Once 10 DaoZhong
        /// are pushed, the click sends PoJie.
        /// </summary>
        [Fact]
        public void PoJieAsksTheServerOnceTheLevelTheDaoZhongAndTheDaDaoAreFull()
        {
            using (var client = new TestClient())
            {
                LogInAt(client, 900, 9);
                client.Run("click MainUI/ButtonJieMian");
                Assert.False(client.Shows("JieMianUI/TextPoJie"));

                client.Run("click JieMianUI/PanelDaDao/ButtonPoJie");
                client.WaitForPopup("当前界面道种不足");
                Assert.Contains("需感悟本界大道", client.Host.Screen());
                client.Push(new CommonResponseModel(ResponseType.DaoZhong) { ValueInt32 = 10 });
                client.Run("click JieMianUI/PanelDaDao/ButtonPoJie");
                client.Request<CommonRequestModel>(RequestType.PoJie);

                // The response value 9 lands in Player.PoJie; the PoJie text then shows and the
                // button hides.
                client.Push(new CommonResponseModel(ResponseType.PoJie) { ValueInt32 = 9 });
                Assert.Equal(9, client.Player.PoJie);
                Assert.True(client.Shows("JieMianUI/TextPoJie"));
                Assert.False(client.Shows("JieMianUI/PanelDaDao/ButtonPoJie"));
                client.AssertWhole();
            }
        }

        /// <summary>
        /// Every case pushes 10 DaoZhong, so only the level and MadeItems decide the outcome. At
        /// 889 the button is hidden. At 895 with 9 made, it warns about the level. At 900 with 8
        /// made, it warns about the dao. A shown button sends no PoJie in these cases.
        /// </summary>
        [Theory]
        [InlineData(889, 9, false, null)]
        [InlineData(895, 9, true, "境界还未圆满")]
        [InlineData(900, 8, true, "鸿蒙界大道尚未圆满")]
        public void PoJieShowsFromTheNinetiethLevelAndChecksTheLevelAndTheDaDao(int level, int made, bool shown, string warning)
        {
            using (var client = new TestClient())
            {
                LogInAt(client, level, made);
                client.Run("click MainUI/ButtonJieMian");
                client.Push(new CommonResponseModel(ResponseType.DaoZhong) { ValueInt32 = 10 });
                Assert.Equal(shown, client.Shows("JieMianUI/PanelDaDao/ButtonPoJie"));
                if (shown)
                {
                    client.Run("click JieMianUI/PanelDaDao/ButtonPoJie");
                    client.WaitForPopup(warning);
                    Assert.Equal(0, client.Count(RequestType.PoJie));
                }
            }
        }

        [Fact]
        public void ApplyingToJoinAnInnerWorldSendsItsNameAndWaitsForTheCreator()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonJieMian");
                client.Run("click JieMianUI/ButtonRuJie");
                // An empty name is refused with a popup before any confirmation dialog opens.
                client.Run("click RuJieDialogUI/ButtonOK");
                client.WaitForPopup("请输入界名");

                client.Run("type RuJieDialogUI/InputField 青云");
                client.Run("click RuJieDialogUI/ButtonOK");
                Assert.Equal("该修炼非常重要，请再次确认！", client.Text("NormalDialogUI/TextMessage"));
                // Confirming sends RequestRuJie carrying the typed name and closes the input
                // dialog.
                client.Run("click NormalDialogUI/ButtonOK");
                Assert.Equal("青云", client.Request<CommonRequestModel>(RequestType.RequestRuJie).Name);
                Assert.False(client.Shows("RuJieDialogUI"));

                // Once the server records the application, another click on ButtonRuJie warns
                // instead of reopening the input dialog.
                client.Push(new CommonResponseModel(ResponseType.RequestRuJie) { Name = "青云", ValueInt64 = Helper.GetTimestamp() });
                client.WaitForPopup("已申请加入青云，请耐心等待造物主同意");
                client.Run("click JieMianUI/ButtonRuJie");
                client.WaitForPopup("已经申请了其他界，请百年后尝试");
                Assert.False(client.Shows("RuJieDialogUI"));

                // Acceptance sets Player.UniverseName to the accepted world's name.
                client.Push(new CommonResponseModel(ResponseType.UniverseRequestAccepted) { Name = "青云" });
                Assert.Equal("青云", client.Player.UniverseName);
                client.WaitForPopup("青云造物主已经同意申请，你现已加入青云");
                client.AssertWhole();
            }
        }

        /// <summary>
        /// Name checks run before the confirm dialog. A five-character name or one containing a
        /// space only raises its popup, and NormalDialogUI never opens.
        /// </summary>
        [Theory]
        [InlineData("青云仙门宗", "界名限制在3个字符以内")]
        [InlineData("青 云", "界名不能包含空格")]
        public void TheRealmNameIsChecked(string name, string warning)
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonJieMian");
                client.Run("click JieMianUI/ButtonRuJie");
                client.Run("type RuJieDialogUI/InputField " + name);
                client.Run("click RuJieDialogUI/ButtonOK");
                client.WaitForPopup(warning);
                Assert.False(client.Shows("NormalDialogUI"));
            }
        }

        /// <summary>
        /// The realm screen opens in both cases, but ButtonRuJie stays hidden: at level 60 with no
        /// world, and at level 850 inside 青云.
        /// </summary>
        [Theory]
        [InlineData(60, null)]
        [InlineData(850, "青云")]
        public void TheButtonShowsFromLevel61OutsideAnInnerWorld(int level, string universe)
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p =>
                {
                    p["Level"] = level;
                    p["Exp"]["Level"] = level;
                    p["UniverseName"] = universe;
                });
                client.LogIn();
                client.Run("click MainUI/ButtonJieMian");
                Assert.True(client.Shows("JieMianUI"));
                Assert.False(client.Shows("JieMianUI/ButtonRuJie"));
            }
        }

        /// <summary>
        /// Sets Level and Exp.Level together, as the other tests do. It writes daDao (called made
        /// in the theory) into MadeItems of entry 8 of DaoXin.DaoXinItems, which the PoJie checks
        /// compare. The edit is made before LogIn, as everywhere in these tests.
        /// </summary>
        private static void LogInAt(TestClient client, int level, int daDao)
        {
            client.EditPlayer(p =>
            {
                p["Level"] = level;
                p["Exp"]["Level"] = level;
                p["DaoXin"]["DaoXinItems"][8]["MadeItems"] = daDao;
            });
            client.LogIn();
        }
    }
}
