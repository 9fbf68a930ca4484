/*
 * Tests the inner-world screens by pushing server responses into a scripted client and reading
 * back labels, popups and the requests the client sends. Most tests go through Enter, which logs
 * in, pushes a UniverseInfo built by UniverseInfo, and opens UniverseUI. The world's fields arrive
 * as Base64-encoded JSON in the response's Message. Each timed action follows the same pattern: a
 * click sends a request, and a status push with a current timestamp starts a countdown. A repeat
 * click during the countdown is refused locally, and a push with an old timestamp makes the client
 * ask for the status again. Reward and status pushes then update the labels.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    public class UniverseTests
    {
        [Fact]
        public void CreatingAnInnerWorld()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonNeiShiJie");
                // OK with an empty name is refused locally with a popup, and the dialog stays
                // open.
                client.Run("click CreateDialogUI/ButtonOK");
                client.WaitForPopup("请输入界名");

                client.Run("type CreateDialogUI/InputField 青云界");
                client.Run("click CreateDialogUI/ButtonOK");
                client.Run("click NormalDialogUI/ButtonOK");
                // The typed name 青云界 is sent as 青云, without the final 界. Confirming the second
                // dialog closes the create dialog.
                Assert.Equal("青云", client.Request<CommonRequestModel>(RequestType.CreateUniverse).Name);
                Assert.False(client.Shows("CreateDialogUI"));

                // Once the info push sets UniverseName, the same button asks the server for
                // UniverseInfo instead of offering to create a world.
                client.Push(UniverseInfo("\"Level\":1"));
                Assert.Equal("青云", client.Player.UniverseName);
                client.Run("click MainUI/ButtonNeiShiJie");
                Assert.Equal("青云", client.Request<CommonRequestModel>(RequestType.UniverseInfo).Name);
                Assert.Contains("青云", client.Text("UniverseUI/TextName"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void TaXuAndYuJie()
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p => p["Materials"] = new JObject { ["HunYuanShi"] = 300 });
                Enter(client, "\"Level\":9,\"TotalCultivator\":3");
                Assert.Contains("凡人", client.Text("UniverseUI/TextJieLevel"));
                Assert.Equal("3/28", client.Text("UniverseUI/Cultivator/TextValue"));
                Assert.Equal("300", client.Text("UniverseUI/TextHunYuanShi"));
                client.AssertWhole();

                client.Run("click UniverseUI/ButtonTaXu");
                client.Request<CommonRequestModel>(RequestType.TaSuiXuKong);
                client.Push(new CommonResponseModel(ResponseType.TaSuiXuKongStatus) { Count = 1, ValueInt64 = Helper.GetTimestamp() });
                Assert.Equal("1/3", client.Text("UniverseUI/ButtonTaXu/TextCount"));
                Assert.Matches(@"^\d\d:\d\d$", client.Text("UniverseUI/ProgressBar/ImageBg/TextTime"));
                client.Run("click UniverseUI/ButtonTaXu");
                client.WaitForPopup("当前正在踏碎虚空，请结束后再尝试");
                Assert.Equal(1, client.Count(RequestType.TaSuiXuKong));

                // A start time of 1 lies far in the past, so the client treats the task as over
                // and sends a status request.
                client.Push(new CommonResponseModel(ResponseType.TaSuiXuKongStatus) { ValueInt64 = 1 });
                client.Request<CommonRequestModel>(RequestType.TaSuiXuKongStatus);
                // IsRewards makes the materials push open a rewards dialog. The 500 power is
                // applied to the world label after the dialog is confirmed.
                var rewards = new MaterialsResponseModel(ResponseType.UniverseMaterials) { IsRewards = true };
                rewards.AddResource(ResourceType.UniversePower, 500);
                client.Push(rewards);
                Assert.Contains("力量", client.Text("RewardsDialogUI/ShiDaoRewards"));
                client.Run("click RewardsDialogUI/ButtonYes");
                Assert.StartsWith("500/", client.Text("UniverseUI/Power/TextValue"));

                client.Run("click UniverseUI/ButtonYuJie");
                client.Request<CommonRequestModel>(RequestType.UpgradeUniverse);
                // The upgrade response's Count becomes the world level; 10 shows the top level
                // label.
                client.Push(new CommonResponseModel(ResponseType.UpgradeUniverse) { Count = 10 });
                Assert.Contains("大道圆满", client.Text("UniverseUI/TextJieLevel"));
                client.WaitForPopup("育界成功");
                client.AssertWhole();
            }
        }

        [Fact]
        public void ChuanDao()
        {
            using (var client = new TestClient())
            {
                Enter(client, "\"Level\":9,\"TotalCultivator\":3");
                client.Run("click UniverseUI/ButtonChuanDao");
                client.Run("type InviteDialogUI/InputField 道友甲");
                client.Run("click InviteDialogUI/ButtonOK");
                // A named invite sends that name. The accepted push's Count of 4 replaces the
                // cultivator total, shown as 4/28.
                Assert.Equal("道友甲", client.Request<CommonRequestModel>(RequestType.InviteRuJie).Name);
                client.Push(new CommonResponseModel(ResponseType.InviteRuJie) { Name = "道友甲", Count = 1, ValueInt64 = 1 });
                client.WaitForPopup("已向道友甲传道");
                client.Push(new CommonResponseModel(ResponseType.UniverseInviteAccepted) { Name = "道友甲", Count = 4, CountInt64 = 0 });
                Assert.Equal("4/28", client.Text("UniverseUI/Cultivator/TextValue"));

                client.Run("click UniverseUI/ButtonChuanDao");
                // OK with an empty field sends InviteCrews instead of a named invite. The reply's
                // ValueInt32 of 5 becomes the new total, and Count 3 records the uses.
                client.Run("click InviteDialogUI/ButtonOK");
                client.Request<CommonRequestModel>(RequestType.InviteCrews);
                client.Push(new CommonResponseModel(ResponseType.InviteCrews) { Count = 3, ValueInt32 = 5, ValueInt64 = 1 });
                client.WaitForPopup("成功传道给道侣");
                Assert.Equal("5/28", client.Text("UniverseUI/Cultivator/TextValue"));

                // With 3 uses recorded the client refuses locally, so InviteCrews is still counted
                // once.
                client.Run("click UniverseUI/ButtonChuanDao");
                client.Run("click InviteDialogUI/ButtonOK");
                client.WaitForPopup("每100年3次传道机会");
                Assert.Equal(1, client.Count(RequestType.InviteCrews));
                client.AssertWhole();
            }
        }

        [Fact]
        public void LianHuaJieLingAndAssigningAJieWei()
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p => p["Level"] = 881);
                Enter(client, "\"Level\":9,\"TotalJieLing\":100,\"jieWeiItems\":[{\"Id\":1,\"Level\":1,\"JieWeiName\":\"青龙\"}]");
                client.Run("click UniverseUI/ButtonJieWei");
                client.Request<CommonRequestModel>(RequestType.LianHuaJieLingStatus);
                // The world info lists one 界卫 of a cap of 3, and the row shows it as unassigned.
                Assert.Equal("1 / 3", client.Text("JieWeiUI/TextJieWei"));
                var row = "JieWeiUI/Viewport/Content/JieWeiItemUI";
                Assert.Equal("青龙(未任命)", client.Text(row + "/TextName"));

                client.Run("click " + row + "/ButtonAction");
                client.Run("click JieWeiDialogUI/ButtonOK");
                client.WaitForPopup("请输入修真者道号");
                client.Run("type JieWeiDialogUI/TextAndInputDaoHao/InputField 张三");
                client.Run("click JieWeiDialogUI/ButtonOK");
                var assign = client.Request<CommonRequestModel>(RequestType.AssignJieWei);
                Assert.Equal((1, "青龙", "张三"), (assign.Id, assign.Name, assign.Message));
                client.Push(new CommonResponseModel(ResponseType.AssignJieWei) { Id = 1, Name = "张三", Message = "青龙" });
                Assert.Equal("青龙·张三", client.Text(row + "/TextName"));
                Assert.Equal("卸任", client.Text(row + "/ButtonAction/Text"));

                client.Run("click JieWeiUI/ButtonLianHua");
                client.Request<CommonRequestModel>(RequestType.LianHuaJieLing);
                // A refining status with Count 1 shows 1/4 uses.
                client.Push(new CommonResponseModel(ResponseType.LianHuaJieLingStatus) { Count = 1, ValueInt64 = Helper.GetTimestamp() });
                Assert.Equal("1/4", client.Text("JieWeiUI/ButtonLianHua/TextSub"));
                // A UniverseJieWei push with Count 50 adds to the 100 界灵 held, giving 150. One
                // with a new Id adds a row, giving 2 / 3 and two children.
                client.Push(new CommonResponseModel(ResponseType.UniverseJieWei) { Count = 50 });
                Assert.Equal("150", client.Text("JieWeiUI/TextJieLing"));
                client.Push(new CommonResponseModel(ResponseType.UniverseJieWei) { Id = 2 });
                client.WaitForPopup("恭喜获得界卫");
                Assert.Equal("2 / 3", client.Text("JieWeiUI/TextJieWei"));
                Assert.Equal(2, client.Host.Find("JieWeiUI/Viewport/Content").childCount);
                client.AssertWhole();
            }
        }

        [Fact]
        public void LingWuAndAdjustingAFaZhe()
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p => p["Level"] = 881);
                Enter(client, "\"Level\":9,\"TotalCultivator\":3,\"TotalFaith\":100");
                client.Run("click UniverseUI/ButtonFaZhe");
                // The screen opens with 5 of 15 laws, and 0 of 3 cultivators assigned, with 28
                // shown in brackets.
                Assert.Equal("5/15", client.Text("JieFaZheUI/TextFaZhe"));
                Assert.Equal("0/3(28)", client.Text("JieFaZheUI/TextXiuZhenZhe"));
                var row = "JieFaZheUI/Viewport/Content/JieFaZheItemUI";
                Assert.Contains("信仰法则", client.Text(row + "/TextName"));
                Assert.Contains("100/∞", client.Text(row + "/TextMax"));

                client.Run("click JieFaZheUI/ButtonLingWu");
                client.Request<CommonRequestModel>(RequestType.LingWuFaZhe);
                client.Push(new CommonResponseModel(ResponseType.LingWuFaZheStatus) { Count = 1, ValueInt64 = Helper.GetTimestamp() });
                Assert.Equal("1/4", client.Text("JieFaZheUI/ButtonLingWu/TextSub"));
                client.Run("click JieFaZheUI/ButtonLingWu");
                client.WaitForPopup("正在领悟法则中");
                client.Push(new CommonResponseModel(ResponseType.LingWuFaZheStatus) { ValueInt64 = 1 });
                client.Request<CommonRequestModel>(RequestType.LingWuFaZheStatus);
                // Comprehending law 10 raises the law count to 6/15. Its row then names the new
                // law.
                client.Push(new CommonResponseModel(ResponseType.UniverseFaZhe) { Id = 10 });
                client.WaitForPopup("恭喜成功领悟法则");
                Assert.Equal("6/15", client.Text("JieFaZheUI/TextFaZhe"));
                Assert.Contains("空间法则", client.Text(row + "/TextName"));

                // Typing into the number selector sends AdjustFaZhe at once, with no button press,
                // carrying the law Id and the amount.
                client.Run("type " + row + "/NumberSelector/InputField 2");
                var adjust = client.Request<CommonRequestModel>(RequestType.AdjustFaZhe);
                Assert.Equal((10, 2), (adjust.Id, adjust.Count));
                client.Push(new CommonResponseModel(ResponseType.AdjustFaZhe) { Id = 10, Count = 2 });
                // After assigning 2 to law 10 the label reads 2/3, and the bracketed figure rises
                // from 28 to 30.
                Assert.Equal("2/3(30)", client.Text("JieFaZheUI/TextXiuZhenZhe"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void TheInnerWorldButtonShowsAndCreatesFromLevel801()
        {
            using (var client = new TestClient())
            {
                // Level 800 hides the inner-world button and 801 shows it, so 801 is the lowest
                // level that can create a world.
                client.EditPlayer(p => p["Level"] = 800);
                client.LogIn();
                Assert.False(client.Shows("MainUI/ButtonNeiShiJie"));
            }
            using (var client = new TestClient())
            {
                client.EditPlayer(p => p["Level"] = 801);
                client.LogIn();
                client.Run("click MainUI/ButtonNeiShiJie");
                Assert.True(client.Shows("CreateDialogUI"));
            }
        }

        [Theory]
        [InlineData("\"Level\":9", "ButtonJieWei", "当前境界不足")]
        [InlineData("\"Level\":9", "ButtonFaZhe", "当前境界不足")]
        [InlineData("\"Level\":9", "ButtonYuJie", "混元石不够，不能育界，需要270混元石")]
        [InlineData("\"Level\":9,\"OwnerUserName\":\"other\"", "ButtonTaXu", "不是当前世界造物主")]
        [InlineData("\"Level\":70", "ButtonZaoHua", "条件不足，暂未开放")]
        [InlineData("\"Level\":70", "ButtonYanJie", "条件不足，暂未开放")]
        [InlineData("\"Level\":70", "ButtonHeJie", "条件不足，暂未开放")]
        [InlineData("\"Level\":70", "ButtonMieShi", "条件不足，暂未开放")]
        [InlineData("\"Level\":70", "ButtonChuangShi", "条件不足，暂未开放")]
        [InlineData("\"Level\":70", "ButtonShiJie", "条件不足，暂未开放")]
        public void UniverseButtonsWarnWhereTheirCheckFails(string fields, string button, string warning)
        {
            using (var client = new TestClient())
            {
                Enter(client, fields);
                // HideItem shows only when OwnerUserName names someone other than qingyun, which
                // only the 踏虚 row does.
                Assert.Equal(fields.Contains("other"), client.Shows("UniverseUI/HideItem"));

                client.Run("click UniverseUI/" + button);

                client.WaitForPopup(warning);
                client.AssertWhole();
            }
        }

        [Theory]
        [InlineData(ResponseType.UniverseStatus, "内世界状态已更新")]
        [InlineData(ResponseType.UniverseOfflineReward, "内世界状态已根据离线时间更新")]
        public void StatusPushesUpdateTheWorld(ResponseType type, string message)
        {
            using (var client = new TestClient())
            {
                Enter(client, "\"Level\":9");
                var status = new CommonListsResponse(type);
                // The six values fill the labels in order: the leading 0 is not checked, then
                // faith 700, life 600, humans 500, power 400 and trade 300.
                status.Add(0, 700, 600, 500, 400, 300);

                client.Push(status);

                client.WaitForPopup(message);
                Assert.Equal("700", client.Text("UniverseUI/Faith/TextValue"));
                Assert.StartsWith("600/", client.Text("UniverseUI/Life/TextValue"));
                Assert.StartsWith("500/", client.Text("UniverseUI/Human/TextValue"));
                Assert.StartsWith("400/", client.Text("UniverseUI/Power/TextValue"));
                Assert.StartsWith("300(", client.Text("UniverseUI/Shang/TextValue"));
            }
        }

        [Fact]
        public void TradeBeyondTenThousandLowersTheShangBuff()
        {
            using (var client = new TestClient())
            {
                Enter(client, "\"Level\":9,\"TotalShang\":20000");

                // A trade total of 20000 shows a buff of 99.80% in the trade label's brackets.
                Assert.EndsWith("(99.80%)", client.Text("UniverseUI/Shang/TextValue"));
            }
        }

        [Fact]
        public void RemovingAndUpgradingAJieWei()
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p => p["Level"] = 881);
                // Because this 界卫 already has a cultivator, its action button removes it directly
                // with no dialog.
                Enter(client, "\"Level\":9,\"TotalFaith\":600,\"jieWeiItems\":[{\"Id\":1,\"Level\":1,\"JieWeiName\":\"青龙\",\"CultivatorName\":\"张三\"}]");
                client.Run("click UniverseUI/ButtonJieWei");
                var row = "JieWeiUI/Viewport/Content/JieWeiItemUI";

                client.Run("click " + row + "/ButtonAction");
                Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.RemoveJieWei).Id);
                client.Push(new CommonResponseModel(ResponseType.RemoveJieWei) { Id = 1 });
                client.WaitForPopup("成功卸任青龙界卫");
                Assert.Equal("青龙(未任命)", client.Text(row + "/TextName"));

                // No 界灵 is held, so upgrading needs 506 and is refused. Pushing 600 covers it, and
                // the reply's ValueInt32 of 2 becomes the level shown as 2/9.
                client.Run("click " + row + "/ButtonUpgrade");
                client.WaitForPopup("界灵不够，不能升级该界卫，需要506界灵");
                var jieLing = new MaterialsResponseModel(ResponseType.UniverseMaterials);
                jieLing.AddResource(ResourceType.UniverseJieLing, 600);
                client.Push(jieLing);
                client.Run("click " + row + "/ButtonUpgrade");
                Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.UpgradeUniverseJieWei).Id);
                client.Push(new CommonResponseModel(ResponseType.UpgradeJieWei) { Id = 1, ValueInt32 = 2 });
                client.WaitForPopup("恭喜升级界卫青龙成功");
                Assert.Equal("2/9", client.Text(row + "/TextCount"));
            }
        }

        [Fact]
        public void UpgradingAFaZheTakesTheWorldsPowerLifeAndHumans()
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p => p["Level"] = 881);
                Enter(client, "\"Level\":9");
                client.Run("click UniverseUI/ButtonFaZhe");
                var row = "JieFaZheUI/Viewport/Content/JieFaZheItemUI";
                // The first law row costs 392 power, 356 life and 332 humans.
                Assert.Matches("力量.*392.*生命.*356.*人口.*332", client.Text(row + "/TextCost"));

                client.Run("click " + row + "/ButtonAction");
                client.WaitForPopup("灵气不够，不能升级该法则，需要392灵气");
                // Setting life, humans and power to 1000 each covers every cost, so the click
                // sends an upgrade for law 11. The reply's ValueInt32 of 2 becomes the level
                // label.
                var status = new CommonListsResponse(ResponseType.UniverseStatus);
                status.Add(0, 0, 1000, 1000, 1000, 0);
                client.Push(status);
                client.Run("click " + row + "/ButtonAction");
                Assert.Equal(11, client.Request<CommonRequestModel>(RequestType.UpgradeUniverseFaZhe).Id);
                client.Push(new CommonResponseModel(ResponseType.UpgradeFaZhe) { Id = 11, ValueInt32 = 2, Count = 1 });
                client.WaitForPopup("成功升级");
                Assert.Equal("二级", client.Text(row + "/TextCount"));
            }
        }

        /// <summary>
        /// Builds the world info from the fixed name and owner plus the caller's fields. The JSON
        /// is encoded as UTF-8, then Base64, to fit the string Message.
        /// </summary>
        private static CommonResponseModel UniverseInfo(string fields)
        {
            // a later field of the same name wins, so fields may name another owner
            var json = "{\"Name\":\"青云\",\"OwnerUserName\":\"qingyun\"," + fields + "}";
            return new CommonResponseModel(ResponseType.UniverseInfo) { Name = "青云", Message = Convert.ToBase64String(Encoding.UTF8.GetBytes(json)) };
        }

        /// <summary>
        /// The info must be pushed before the click; otherwise the button opens the create dialog
        /// instead of UniverseUI.
        /// </summary>
        private static void Enter(TestClient client, string fields)
        {
            client.LogIn();
            client.Push(UniverseInfo(fields));
            client.Run("click MainUI/ButtonNeiShiJie");
        }
    }
}
