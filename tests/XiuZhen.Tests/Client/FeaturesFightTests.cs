using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    /// <summary>
    /// UI flows of the feature screens, each driven through a TestClient. Requests are checked as
    /// they are sent, and server answers are pushed by hand.
    /// </summary>
    public class FeaturesFightTests
    {
        [Fact]
        public void YaoYuChallengesAndSweepsItsGuards()
        {
            using (var client = new TestClient())
            {
                Open(client, "FeaturesUI/ButtonYuDao", "YuDaoUI/ButtonYaoYu");
                client.Request<CommonRequestModel>(RequestType.SweepYaoYuStatus);
                const string rows = "YaoYuUI/Viewport/Content";
                Assert.Equal(9, client.Host.Find(rows).childCount);
                Assert.Contains("凡人界-妖域", client.Text(client.Row(rows, 0), "TextName"));
                Assert.Equal("0/36", client.Text("YaoYuUI/PanelChongWu/TextYaoHun"));

                client.Click(client.Row(rows, 0), "ButtonSaoDang");
                // Sweeping is refused until the guard of that row has been challenged at least
                // once.
                client.WaitForPopup("请先挑战守卫");
                client.Click(client.Row(rows, 0), "ButtonTiaoZhan");
                Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.TiaoZhanYaoYu).Id);

                // The challenge answer arrives before the battle. The row count 1/10 only updates
                // after the battle is dismissed.
                client.Push(new CommonResponseModel(ResponseType.TiaoZhanYaoYu) { Id = 1, ValueInt32 = 1 });
                client.Push(Battle(BattleResultType.TiaoZhanYaoYu, "1:护卫:500:0:0:-1:10"));
                Assert.Contains("凡人阶护卫", client.Text("BattleRecordUI/ScrollViewDefender/Viewport/Content/BattleUnitRight/TextName"));
                EndBattle(client);
                Assert.Equal("1/10", client.Text(client.Row(rows, 0), "TextCount"));
                Assert.StartsWith("2分钟可以获得2妖魂，3内丹", client.Text(client.Row(rows, 0), "TextCost"));

                client.Click(client.Row(rows, 0), "ButtonSaoDang");
                Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.SweepYaoYu).Id);
                // A sweep start time of now makes the button show a running countdown under ten
                // minutes instead of its label.
                client.Push(new CommonResponseModel(ResponseType.SweepYaoYuStatus) { Id = 1, ValueInt32 = 2, ValueInt64 = Helper.GetTimestamp() });
                client.Frames(2);
                Assert.Matches(@"^00:0\d:\d\d$", client.Text(client.Row(rows, 0), "ButtonSaoDang/Text"));

                var pet = "{'Id':1,'LocationId':2,'Type':1,'Jie':1,'Level':1,'XiangXingId':1}";
                // The pet arrives with YaoHun and NeiDan. The rewards dialog must be confirmed
                // before the YaoHun counter changes.
                client.Push(new ChongWuResponseModel { ChongWuItemJson = pet, YaoHun = 2, NeiDan = 3 });
                Assert.Contains("灵界", client.Text("RewardsDialogUI/ShiDaoRewards"));
                client.Run("click RewardsDialogUI/ButtonYes");
                Assert.Equal("1/36", client.Text("YaoYuUI/PanelChongWu/TextYaoHun"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void XiangXingUpgradesAndResets()
        {
            using (var client = new TestClient())
            {
                // Item 1 at level 140 is full on the current plane (140/140), so upgrading it is
                // refused. Item 2 has no level and starts at 0.
                client.EditPlayer(p => p["XiangXing"] = JObject.Parse("{'CanReset':true,'Items':[{'Id':1,'Level':140},{'Id':2},{'Id':3},{'Id':4},{'Id':5}]}"));
                Open(client, "FeaturesUI/ButtonXiangXing");
                const string rows = "XiangXingUI/Viewport/Content";
                Assert.Equal(5, client.Host.Find(rows).childCount);
                Assert.Contains("金", client.Text("XiangXingUI/TextXiangXin"));
                Assert.Equal("140/140", client.Text(client.Row(rows, 0), "TextCount"));

                client.Click(client.Row(rows, 0), "ButtonAction");
                client.WaitForPopup("此相性在当前位面已满级");
                client.Click(client.Row(rows, 1), "ButtonAction");
                Assert.Equal(2, client.Request<CommonRequestModel>(RequestType.UpgradeXiangXing).Id);
                client.Push(new CommonResponseModel(ResponseType.UpgradeXiangXing) { Id = 2, ValueInt32 = 1 });
                client.WaitForPopup("消耗1相性点");
                Assert.Equal("1/140", client.Text(client.Row(rows, 1), "TextCount"));

                client.Run("click XiangXingUI/ButtonChongZhi");
                client.Run("click NormalDialogUI/ButtonOK");
                client.Request<CommonRequestModel>(RequestType.ResetXiangXing);
                // The reset answer carries 500 XianYuan, which appears in the rewards dialog. Once
                // it is confirmed the player's total is 3500, all levels return to 0 and the reset
                // button hides.
                client.Push(new CommonResponseModel(ResponseType.ResetXiangXing) { ValueInt32 = 141, ValueInt64 = 500 });
                Assert.Contains("仙缘500", client.Text("RewardsDialogUI/ShiDaoRewards"));
                client.Run("click RewardsDialogUI/ButtonYes");
                Assert.Equal(3500, client.Player.XianYuan.TotalCount);
                Assert.Equal("0/140", client.Text(client.Row(rows, 0), "TextCount"));
                Assert.Equal("尚未激活相性", client.Text("XiangXingUI/TextXiangXin"));
                Assert.False(client.Shows("XiangXingUI/ButtonChongZhi"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void TianFuUpgradesActivatesAndResets()
        {
            using (var client = new TestClient())
            {
                // CanReset has to be true for ButtonChongZhi to offer the reset. Level 40 shows as
                // full, 8/8, in the fifth tier.
                client.EditPlayer(p => p["TianFu"] = JObject.Parse("{'CanReset':true,'Items':[{'Id':1,'Level':40},{'Id':2}]}"));
                Open(client, "FeaturesUI/ButtonTianFu");
                const string rows = "TianFuUI/Viewport/Content";
                Assert.Equal(2, client.Host.Find(rows).childCount);
                Assert.Equal("44", client.Text("TianFuUI/TextBenYuan"));
                Assert.Contains("人族天赋一【五阶】", client.Text(client.Row(rows, 0), "TextName"));
                Assert.Equal("8/8", client.Text(client.Row(rows, 0), "TextCount"));
                Assert.Equal("提升攻击", client.Text(client.Row(rows, 0), "TextUse"));

                client.Click(client.Row(rows, 0), "ButtonAction");
                client.WaitForPopup("此天赋在当前位面已满级");
                client.Click(client.Row(rows, 0), "ButtonUse");
                Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.ActiveTianFu).Id);
                client.Push(new CommonResponseModel(ResponseType.ActiveTianFu) { Id = 1 });
                client.WaitForPopup("恭喜道友成功激活【人族天赋一】天赋");
                Assert.False(client.Row(rows, 0).Find("ButtonUse").gameObject.activeSelf);

                client.Click(client.Row(rows, 1), "ButtonAction");
                Assert.Equal(2, client.Request<CommonRequestModel>(RequestType.UpgradeTianFu).Id);
                client.Push(new CommonResponseModel(ResponseType.UpgradeTianFu) { Id = 2, ValueInt32 = 1 });
                // The point change comes as its own answer. It takes BenYuan from 44 to 43 after a
                // one-level upgrade.
                client.Push(new CommonResponseModel(ResponseType.TianFuDianChanged) { ValueInt32 = 1 });
                Assert.Equal("1/8", client.Text(client.Row(rows, 1), "TextCount"));
                Assert.Equal("43", client.Text("TianFuUI/TextBenYuan"));

                client.Run("click TianFuUI/ButtonChongZhi");
                client.Run("click NormalDialogUI/ButtonOK");
                client.Request<CommonRequestModel>(RequestType.ResetTianFu);
                // The refund of 100 DaoXin lands in the requested total (2100) only after the
                // dialog is confirmed. BenYuan returns to 44.
                client.Push(new CommonResponseModel(ResponseType.ResetTianFu) { ValueInt32 = 41, ValueInt64 = 100 });
                Assert.Equal("洗髓成功", client.Text("RewardsDialogUI/Header/TextName"));
                client.Run("click RewardsDialogUI/ButtonYes");
                Assert.Equal(2100, client.Player.DaoXin.TotalRequestedCount);
                Assert.Equal("0/8", client.Text(client.Row(rows, 0), "TextCount"));
                Assert.Equal("44", client.Text("TianFuUI/TextBenYuan"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void TheHubShowsTheTianFuJustActivated()
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p => p["TianFu"] = JObject.Parse("{'ActiveId':1,'Items':[{'Id':1,'Level':1},{'Id':2,'Level':1}]}"));
                Open(client, "FeaturesUI/ButtonTianFu");
                // Activating item 2 has to replace ActiveId 1 in what the hub shows on return.
                client.Click(client.Row("TianFuUI/Viewport/Content", 1), "ButtonUse");
                client.Push(new CommonResponseModel(ResponseType.ActiveTianFu) { Id = 2 });
                client.Run("click TianFuUI/ButtonReturn");
                Assert.Equal("人族天赋二", client.Text("FeaturesUI/TianFu/TextValue"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void ZhongZuChallengesTheChiefAndChangesRace()
        {
            using (var client = new TestClient())
            {
                Open(client, "FeaturesUI/ButtonZhongZu");
                client.Request<CommonRequestModel>(RequestType.LocationZhongZuStatus);
                var status = new LocationZhongZuResponseModel { ZuZhang = "玄冥子", RequestTiaoZhanTimestamp = Helper.GetTimestamp() };
                for (var id = 1; id <= 8; id++)
                {
                    // Race id n gets population n × 10, so row 1 (id 2) shows 20.
                    status.Populations[id] = id * 10;
                }
                client.Push(status);
                const string rows = "ZhongZuUI/PanelContent/ScrollViewVertical/Viewport/Content";
                Assert.Equal(8, client.Host.Find(rows).childCount);
                Assert.Equal("妖族", client.Text(client.Row(rows, 1), "PanelTwoTextAndButton/TextName"));
                Assert.Equal("20", client.Text(client.Row(rows, 1), "PanelTwoTextAndButton/TextCount"));
                Assert.Equal("玄冥子", client.Text("ZhongZuUI/PanelOptions/PanelZuZhang/TextZuZhang"));

                client.Run("click ZhongZuUI/PanelOptions/PanelZuZhang/ButtonTiaoZhan");
                client.WaitForPopup("族长刚被挑战过，稍后再来");
                // A zero challenge timestamp clears the cooldown that blocked the first click.
                // Pushing the same status object again re-sends it with only that field changed.
                status.RequestTiaoZhanTimestamp = 0;
                client.Push(status);
                client.Run("click ZhongZuUI/PanelOptions/PanelZuZhang/ButtonTiaoZhan");
                client.Request<CommonRequestModel>(RequestType.TiaoZhanZuZhang);
                client.Push(Battle(BattleResultType.TiaoZhanZuZhang, "1:玄冥子:500:2:2:1"));
                Assert.Equal("妖族·玄冥子", client.Text("BattleRecordUI/ScrollViewDefender/Viewport/Content/BattleUnitRight/TextName"));
                EndBattle(client);
                // After the win the chief is the player, named 青云子 in the Battle helper. The
                // challenge button hides and one challenge is counted.
                Assert.Equal("青云子", client.Text("ZhongZuUI/PanelOptions/PanelZuZhang/TextZuZhang"));
                Assert.False(client.Shows("ZhongZuUI/PanelOptions/PanelZuZhang/ButtonTiaoZhan"));
                Assert.Equal(1, client.Player.ZhongZu.TiaoZhanCount);

                Assert.False(client.Row(rows, 0).Find("PanelTwoTextAndButton/ButtonAction").gameObject.activeSelf);
                // Row 1 is race id 2. The change request carries that id, and ValueInt32 1 in the
                // answer is the race being left.
                client.Click(client.Row(rows, 1), "PanelTwoTextAndButton/ButtonAction");
                Assert.StartsWith("是否选择成为", client.Text("NormalDialogUI/TextMessage"));
                client.Run("click NormalDialogUI/ButtonOK");
                Assert.Equal(2, client.Request<CommonRequestModel>(RequestType.ChangeZhongZu).Id);
                client.Push(new CommonResponseModel(ResponseType.ChangeZhongZu) { Id = 2, ValueInt32 = 1 });
                Assert.Contains("恭喜道友顺利转生成为", client.Text("NormalDialogUI/TextMessage"));
                client.Run("click NormalDialogUI/ButtonOK");
                Assert.Equal("妖族", client.Text("ZhongZuUI/PanelOptions/PanelQieHuan/TextBuffer"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void MingGeIsForgedOnceOrAutomatically()
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p =>
                {
                    // XianYuan item 7 and the DaoShu entries unlock forging at location 7. Row 1
                    // stays blocked until its 福地 is explored.
                    p["XianYuan"]["Items"] = JArray.Parse("[{'Id':7,'MadeItems':10}]");
                    p["GongFa"]["DaoShuItems"] = JArray.Parse("[{'Key':1,'Value':3},{'Key':2,'Value':2}]");
                });
                Open(client, "FeaturesUI/ButtonMingGe");
                client.Request<CommonRequestModel>(RequestType.ZhuZaoMingGeStatus);
                const string rows = "MingGeUI/ScrollViewVertical/Viewport/Content";
                Assert.Equal(3, client.Host.Find(rows).childCount);
                Assert.Equal("混元界", client.Text(client.Row(rows, 0), "TextName"));
                Assert.Equal("0/204", client.Text(client.Row(rows, 0), "TextCount"));
                Assert.Contains("福地未探索完成", client.Text(client.Row(rows, 1), "TextBuff"));

                client.Click(client.Row(rows, 1), "ButtonAction");
                client.WaitForPopup("福地未探索完成");
                client.Click(client.Row(rows, 0), "ButtonAction");
                Assert.Equal(7, client.Request<CommonRequestModel>(RequestType.ZhuZaoMingGe).Id);
                // The status answer starts the timer and the update answer adds one to the count.
                // Both refer to location 7, the request id.
                client.Push(new CommonResponseModel(ResponseType.ZhuZaoMingGeStatus) { Id = 7, ValueInt32 = 1, ValueInt64 = Helper.GetTimestamp() });
                client.Push(new CommonResponseModel(ResponseType.ZhuZaoMingGeUpdate) { Id = 7, ValueInt32 = 1 });
                client.Frames(2);
                Assert.Matches(@"^00:0\d:\d\d$", client.Text(client.Row(rows, 0), "ButtonAction/Text"));
                Assert.Equal("1/204", client.Text(client.Row(rows, 0), "TextCount"));
                client.Run("click MingGeUI/ButtonAuto");
                // While a forge runs, switching on auto is refused.
                client.WaitForPopup("正在铸造命格！请稍后尝试");

                // ValueInt32 0 marks the forge as finished. Only then does the auto button lead to
                // the confirmation dialog.
                client.Push(new CommonResponseModel(ResponseType.ZhuZaoMingGeStatus) { Id = 7, ValueInt32 = 0 });
                client.Run("click MingGeUI/ButtonAuto");
                client.Run("click NormalDialogUI/ButtonOK");
                client.Request<CommonRequestModel>(RequestType.AutoZhuZaoMingGeStatus);
                client.Push(new CommonResponseModel(ResponseType.AutoZhuZaoStatus) { Id = 1 });
                Assert.Equal("关闭自动", client.Text("MingGeUI/ButtonAuto/Text"));
                // With auto on, a manual forge first asks whether to go on. It is still sent with
                // location 7.
                client.Click(client.Row(rows, 0), "ButtonAction");
                Assert.Contains("自动铸造命格", client.Text("NormalDialogUI/TextMessage"));
                client.Run("click NormalDialogUI/ButtonOK");
                Assert.Equal(7, client.Request<CommonRequestModel>(RequestType.AutoZhuZaoMingGe).Id);
                client.AssertWhole();
            }
        }

        [Fact]
        public void MingGeItemsAreActivatedRefinedRecastAndMelted()
        {
            using (var client = new TestClient())
            {
                // Item 2 at location 8 was activated just now, so it is in cooldown. Item 1 has no
                // timestamp and can be activated.
                client.EditPlayer(p => p["MingGe"] = JObject.Parse("{'Items':[{'Id':7,'Items':[{'Id':1,'LocationId':7,'Quality':2,'Type':1,'ChongZhuTimes':2,"
                    + "'BuffItems':[{'Id':1,'BuffType':1,'Progress':50}]}]},{'Id':8,'ActivateTimestamp':" + Helper.GetTimestamp()
                    + ",'Items':[{'Id':2,'LocationId':8,'Quality':1,'Type':2}]}],'MingHunItems':[{'LocationId':7,'Quality':2,'Count':2}]}"));
                Open(client, "FeaturesUI/ButtonMingGe", "MingGeUI/ButtonMingGe");
                const string rows = "MingGeContainerUI/Viewport/Content";
                Assert.Equal(2, client.Host.Find(rows).childCount);
                Assert.Contains("金之命格·二阶", client.Text(client.Row(rows, 0), "ContentItem/PanelTwoText/TextName"));
                Assert.EndsWith("72</color>顿悟点", client.Text(client.Row(rows, 0), "TextCost"));
                Assert.Equal("修为速度+2.6%", client.Text(client.Row(rows, 0), "Viewport/Content/MingGeBuffItemUI/TextName"));

                client.Click(client.Row(rows, 1), "ButtonUse");
                client.WaitForPopup("冷却中");
                client.Click(client.Row(rows, 0), "ButtonUse");
                var active = client.Request<CommonRequestModel>(RequestType.ActiveMingGe);
                // Activation sends the item id as Id and its location as Count.
                Assert.Equal(new int?[] { 1, 7 }, new[] { active.Id, active.Count });
                client.Push(new CommonResponseModel(ResponseType.ActiveMingGe) { Id = 1, Count = 7 });
                Assert.True(client.Row(rows, 0).Find("TextStatus").gameObject.activeSelf);
                Assert.False(client.Row(rows, 0).Find("ButtonUse").gameObject.activeSelf);

                client.Click(client.Row(rows, 0), "Viewport/Content/MingGeBuffItemUI/ButtonCuiLian");
                var cuiLian = client.Request<CommonRequestModel>(RequestType.CuiLianMingGeBuffItem);
                // Refining sends location, item id and buff id in Id, Count and Quality. The
                // answer's Message is the crit multiplier shown in the popup, and ValueInt64 the
                // new progress (50 to 80 of 100).
                Assert.Equal(new int?[] { 7, 1, 1 }, new[] { cuiLian.Id, cuiLian.Count, cuiLian.Quality });
                client.Push(new CommonResponseModel(ResponseType.CuiLianMingGeBuffItem) { Id = 7, Count = 1, ValueInt32 = 1, ValueInt64 = 80, Message = "2" });
                client.WaitForPopup("淬炼2倍暴击！");
                Assert.Equal("进度80/100", client.Text(client.Row(rows, 0), "Viewport/Content/MingGeBuffItemUI/TextCount"));

                client.Click(client.Row(rows, 0), "ButtonChongZhu");
                Assert.Contains("4</color>功德重铸", client.Text("NormalDialogUI/TextMessage"));
                client.Run("click NormalDialogUI/ButtonOK");
                Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.ChongZhuMingGe).Id);
                // The recast item replaces the old one in place, and its new buff type changes the
                // buff text.
                client.Push(new MingGeItemChongZhuResponse { MingGeItemJson = "{'Id':1,'LocationId':7,'Quality':2,'ChongZhuTimes':3,'BuffItems':[{'Id':1,'BuffType':2}]}" });
                Assert.StartsWith("道心+", client.Text(client.Row(rows, 0), "Viewport/Content/MingGeBuffItemUI/TextName"));

                client.Click(client.Row(rows, 0), "ButtonShengJie");
                client.Run("click NormalDialogUI/ButtonOK");
                // Raising the tier identifies the item by its location in Count.
                Assert.Equal(7, client.Request<CommonRequestModel>(RequestType.ShengJieMingGe).Count);
                client.Click(client.Row(rows, 0), "ButtonRongLian");
                client.Run("click NormalDialogUI/ButtonOK");
                Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.RongLianMingGe).Id);
                // Melting removes the row, so two items become one.
                client.Push(new CommonResponseModel(ResponseType.RongLianMingGe) { Id = 1, Count = 7 });
                Assert.Equal(1, client.Host.Find(rows).childCount);
                client.AssertWhole();
            }
        }

        [Fact]
        public void MingHunIsMergedByHandAndAutomaticallyAndCastIntoMingGe()
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p =>
                {
                    p["MingGe"] = JObject.Parse("{'Items':[{'Id':7}],'MingHunItems':[{'LocationId':7,'Quality':1,'Count':7}]}");
                    p["GongFa"]["DaoShuItems"] = JArray.Parse("[{'Key':1,'Value':3}]");
                });
                Open(client, "FeaturesUI/ButtonMingGe", "MingGeUI/ButtonMingHun");
                const string items = "MingHunUI/Viewport/Content/MingHunGroupUI/Viewport/Content";
                Assert.Equal("【命魂】空间【7/9】", client.Text("MingHunUI/TextName"));
                Assert.Contains("混元界", client.Text("MingHunUI/Viewport/Content/MingHunGroupUI/TextName"));
                Assert.Contains("一阶命魂", client.Text(client.Row(items, 0), "TextName"));
                Assert.Equal("(7)", client.Text(client.Row(items, 0), "TextCount"));

                client.Click(client.Row(items, 0), null);
                // A merge count of 0 is refused on the client, and no request is sent.
                client.Run("type MingHunItemDialogUI/NumberSelector/InputField 0");
                client.Run("click MingHunItemDialogUI/ButtonRongLian");
                client.WaitForPopup("熔炼失败，合成数量错误");
                client.Run("type MingHunItemDialogUI/NumberSelector/InputField 2");
                client.Run("click MingHunItemDialogUI/ButtonRongLian");
                var heHun = client.Request<CommonRequestModel>(RequestType.RongLianMingHun);
                // The dialog closes as soon as the merge is sent, without waiting for the answer.
                Assert.Equal(new int?[] { 7, 2, 1 }, new[] { heHun.Id, heHun.Count, heHun.Quality });
                Assert.False(client.Shows("MingHunItemDialogUI"));
                client.Push(MingHun(ResponseType.RongLianMingHun, 2, 1));
                client.WaitForPopup("恭喜2个");
                Assert.Equal("(3)", client.Text(client.Row(items, 0), "TextCount"));
                Assert.Equal("(2)", client.Text(client.Row(items, 1), "TextCount"));

                // Auto merge sends one request per answer. After the quality-1 answer it moves on
                // to quality 2. After the quality-2 answer no further request follows, so the
                // total stays at 3.
                client.Run("click MingHunUI/Viewport/Content/MingHunGroupUI/ButtonAction");
                client.Run("click NormalDialogUI/ButtonOK");
                client.WaitFor(() => client.Count(RequestType.RongLianMingHun) == 2);
                client.Push(MingHun(ResponseType.RongLianMingHun, 1, 1));
                client.WaitFor(() => client.Count(RequestType.RongLianMingHun) == 3);
                Assert.Equal(2, client.Request<CommonRequestModel>(RequestType.RongLianMingHun).Quality);
                client.Push(MingHun(ResponseType.RongLianMingHun, 1, 2));
                client.Frames(5);
                Assert.Equal(3, client.Count(RequestType.RongLianMingHun));
                Assert.Contains("三阶命魂", client.Text(client.Row(items, 1), "TextName"));

                client.Click(client.Row(items, 1), null);
                client.Run("type MingHunItemDialogUI/NumberSelector/InputField 1");
                client.Run("click MingHunItemDialogUI/ButtonRongZhu");
                client.Run("click NormalDialogUI/ButtonOK");
                // Casting sends location 7, count 1 and quality 3. The change answer removes that
                // row.
                var rongZhu = client.Request<CommonRequestModel>(RequestType.RongZhuMingHun);
                Assert.Equal(new int?[] { 7, 1, 3 }, new[] { rongZhu.Id, rongZhu.Count, rongZhu.Quality });
                client.Push(MingHun(ResponseType.MingHunChange, 1, 3));
                Assert.Equal(1, client.Host.Find(items).childCount);
                client.AssertWhole();
            }
        }

        [Fact]
        public void LunHuiStartsTheNextRebirthAndReturnsToTheMainScreen()
        {
            using (var client = new TestClient())
            {
                // The screen is opened, left and opened again. The single NormalDialogUI counted
                // below then shows that reopening the screen does not stack a second dialog when
                // the status answer arrives.
                Open(client, "FeaturesUI/ButtonLunHui", "LunHuiUI/ButtonReturn", "FeaturesUI/ButtonLunHui");
                const string rows = "LunHuiUI/Viewport/Content";
                Assert.Equal("1/5", client.Text("LunHuiUI/PanelLunHui/TextCount"));
                Assert.Equal(2, client.Host.Find(rows).childCount);
                Assert.Contains("四世轮回", client.Text(client.Row(rows, 0), "TextName"));
                Assert.Equal("0/1", client.Text(client.Row(rows, 0), "TextCount"));
                Assert.Contains("开启", client.Text(client.Row(rows, 1), "HideItem/TextNotice"));

                client.Click(client.Row(rows, 1), "ButtonAction");
                client.WaitForPopup("当前境界不足，需");
                client.Click(client.Row(rows, 0), "ButtonAction");
                Assert.StartsWith("渡过轮回劫", client.Text("NormalDialogUI/TextMessage"));
                client.Run("click NormalDialogUI/ButtonOK");
                Assert.Equal(4, client.Request<CommonRequestModel>(RequestType.LunHui).Id);

                client.Push(new CommonResponseModel(ResponseType.LunHuiStatus));
                var canvas = client.Host.Canvas.transform;
                // The canvas is counted directly because Text() would find the first dialog even
                // if a duplicate existed.
                Assert.Equal(1, Enumerable.Range(0, canvas.childCount).Count(i => canvas.GetChild(i).gameObject.name == "NormalDialogUI"));
                Assert.Equal("恭喜道友成功开启轮回，祝道友仙运隆昌", client.Text("NormalDialogUI/TextMessage"));
                client.Run("click NormalDialogUI/ButtonOK");
                Assert.True(client.Shows("MainUI"));
                Assert.False(client.Shows("LunHuiUI"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void MiJingMeditatesGainsInsightAndStartsMiXiu()
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p =>
                {
                    p["Level"] = 300;
                    p["Exp"]["Level"] = 300;
                });
                Open(client, "FeaturesUI/ButtonMiJing");
                client.Request<CommonRequestModel>(RequestType.GetMiJingStatus);
                Assert.Equal("0/4320 (00:00:00)", client.Text("MiJingUI/TextTime"));
                Assert.Equal("5000", client.Text("MiJingUI/TextDunWu"));

                client.Run("type MiJingUI/NumberSelector/InputField 0");
                client.Run("click MiJingUI/ButtonGanWu");
                client.WaitForPopup("顿悟点不足，无法感悟");
                // A count of 0 is refused as lacking points. 100 goes out as the request count.
                client.Run("type MiJingUI/NumberSelector/InputField 100");
                client.Run("click MiJingUI/ButtonGanWu");
                Assert.Equal(100, client.Request<CommonRequestModel>(RequestType.GanWu).Count);

                client.Run("click MiJingUI/ButtonBiGuan");
                client.Request<CommonRequestModel>(RequestType.StartMiJing);
                // The retreat status carries its start time. After two frames the elapsed display
                // has begun counting.
                client.Push(new CommonResponseModel(ResponseType.MiJingStatus) { ValueInt64 = Helper.GetTimestamp(), ValueInt32 = 36000 });
                client.Frames(2);
                Assert.StartsWith("3/4320 (00:00:3", client.Text("MiJingUI/TextTime"));
                Assert.Equal("中止", client.Text("MiJingUI/ButtonBiGuan/Text"));
                client.Run("click MiJingUI/ButtonBiGuan");
                client.Request<CommonRequestModel>(RequestType.StopMiJing);

                client.Run("click MiJingUI/ButtonMiXiu");
                // Id 20 is sent as the request id for 秘修.
                Assert.Equal(20, client.Request<CommonRequestModel>(RequestType.AutoPractice).Id);
                client.Push(new CommonResponseModel(ResponseType.AutoPractice) { ValueInt64 = Helper.GetTimestamp() });
                client.WaitForPopup("成功开启秘修，正在秘修状态中");
                client.Frames(2);
                Assert.StartsWith("00:59:5", client.Text("MiJingUI/ButtonMiXiu/Text"));
                // While 秘修 runs, a second click only warns with the remaining time. Exactly one
                // AutoPractice request is ever sent.
                client.Run("click MiJingUI/ButtonMiXiu");
                client.WaitForPopup("正在秘修中，请00:59:5");
                Assert.Equal(1, client.Count(RequestType.AutoPractice));
                client.AssertWhole();
            }
        }

        [Fact]
        public void JinDiIsGuardedAndChallengedLayerByLayer()
        {
            using (var client = new TestClient())
            {
                Open(client, "FeaturesUI/ButtonMiJing", "MiJingUI/ButtonJinDi");
                client.Request<CommonRequestModel>(RequestType.GetShouHuJinDiStatus);
                const string row = "JinDiUI/ScrollViewVertical/Viewport/Content/JinDiItemUI/";
                Assert.EndsWith("友善</color>(3000)", client.Text("JinDiUI/TextBuff"));
                Assert.Equal("人族禁地", client.Text(row + "TextName"));
                Assert.Equal("0/10", client.Text(row + "TextCount"));

                client.Run("click JinDiUI/ButtonShouHu");
                client.WaitForPopup("今日已守护禁地，请明日再进行尝试");
                // The reputation answer adds 60 to the 3000 shown, giving 3060.
                client.Push(new CommonResponseModel(ResponseType.ShengWang) { Id = 1, ValueInt32 = 1, ValueInt64 = 60 });
                client.WaitForPopup("获得人族60声望");
                Assert.EndsWith("(3060)", client.Text("JinDiUI/TextBuff"));
                client.Run("click JinDiUI/ButtonShouHu");
                Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.ShouHuJinDi).Id);
                // A start time of now makes the guard button show its countdown. Clicking it again
                // only warns.
                client.Push(new CommonResponseModel(ResponseType.ShouHuJinDiStatus) { Id = 1, ValueInt32 = 3, ValueInt64 = Helper.GetTimestamp() });
                client.Frames(2);
                Assert.StartsWith("00:00:", client.Text("JinDiUI/ButtonShouHu/Text"));
                client.Run("click JinDiUI/ButtonShouHu");
                client.WaitForPopup("正在守护禁地");

                client.Run("click " + row + "ButtonBoss");
                Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.TiaoZhanJinDi).Id);
                client.Push(new CommonResponseModel(ResponseType.TiaoZhanJinDi) { Id = 1, ValueInt32 = 1 });
                // JinDiItemId ties the battle to layer 1. ButtonNext then has to send the next
                // challenge request.
                var battle = Battle(BattleResultType.TiaoZhanJinDi, "1:禁地守卫:500:1:0:-1:5");
                battle.JinDiItemId = 1;
                client.Push(battle);
                Assert.Contains("人族·禁地守卫【使者】", client.Text("BattleRecordUI/ScrollViewDefender/Viewport/Content/BattleUnitRight/TextName"));
                EndBattle(client, "ButtonNext");
                client.WaitFor(() => client.Count(RequestType.TiaoZhanJinDi) == 2);
                Assert.Equal("1/10", client.Text(row + "TextCount"));

                client.Run("click JinDiUI/ButtonReturn");
                // The layer count and the buff text carry over to MiJing on return.
                Assert.Equal("1/10", client.Text("MiJingUI/Viewport/Content/MiJingItemUI/TextCount"));
                Assert.Equal("时间-0.01% | 幸运+0.1%", client.Text("MiJingUI/TextJinDi"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void ShiDaoDuelsChallengesByNameAndTakesTheAdBuff()
        {
            using (var client = new TestClient())
            {
                Open(client, "FeaturesUI/ButtonShiDao");
                Assert.Equal("0/0【0.00%】【0/5】", client.Text("ShiDaoUI/PanelSuiJiShiDao/TextCount"));
                Assert.Equal("0/1 无增益", client.Text("ShiDaoUI/PanelShiDaoAd/TextDescription"));

                client.Run("click ShiDaoUI/PanelSuiJiShiDao/ButtonSuiJi");
                client.Request<CommonRequestModel>(RequestType.BiShi);
                var entry = "{'Age':0,'Times':5,'Level':850,'EnemeyLevel':849,'EnemeyName':'玄冥子','Rewards':10,'RewardsType':5,'IsWinner':true}";
                // Five duels used out of five: a further random duel is refused, and only one
                // BiShi request is ever sent.
                client.Push(new ShiDaoStatusResponseModel { ShiDaoCount = 5, Rewards = "ShiDaoJiFen:10", Logs = { entry } });
                Assert.Equal("10", client.Text("ShiDaoUI/PanelGuDingShiDao/TextTianDao"));
                Assert.EndsWith("【5/5】", client.Text("ShiDaoUI/PanelSuiJiShiDao/TextCount"));
                Assert.Contains("第5次试道，经过一番战斗，轻易战胜了", client.Text("ShiDaoUI/TextShiDaoLog"));
                client.Run("click ShiDaoUI/PanelSuiJiShiDao/ButtonSuiJi");
                client.WaitForPopup("当日比试机会已用完");
                Assert.Equal(1, client.Count(RequestType.BiShi));

                client.Run("type ShiDaoUI/InputFieldUserName 玄冥子");
                client.Run("click ShiDaoUI/ButtonTiaoZhang");
                Assert.Equal("玄冥子", client.Request<CommonRequestModel>(RequestType.ShiDaoTiaoZhan).Name);

                client.Run("click ShiDaoUI/PanelShiDaoAd/ButtonAd");
                // The next ad is set to reward before the confirm click, so the buff request
                // follows.
                Ad.RewardNextAd();
                client.Run("click NormalDialogUI/ButtonOK");
                client.Request<CommonRequestModel>(RequestType.AddShiDaoBuff);
                // The buff answer fills the one daily use, and a second ad click is refused.
                client.Push(new CommonResponseModel(ResponseType.ShiDaoBuff) { Id = 1, ValueInt32 = 10, ValueInt64 = Helper.GetTimestamp() });
                Assert.Equal("1/1 所有属性增加10%", client.Text("ShiDaoUI/PanelShiDaoAd/TextDescription"));
                client.Run("click ShiDaoUI/PanelShiDaoAd/ButtonAd");
                client.WaitForPopup("当前增益机会已用完，请百年后再来");
                client.AssertWhole();
            }
        }

        [Fact]
        public void MoYuFightsTheBossAndXinMoAndClaimsJiYuan()
        {
            using (var client = new TestClient())
            {
                Open(client, "FeaturesUI/ButtonMoYu");
                // Opening MoYu asks for boss info with Id 9 and for the logs.
                Assert.Equal(9, client.Request<CommonRequestModel>(RequestType.GetWorldBossInfo).Id);
                client.Request<CommonRequestModel>(RequestType.WorldBossLogs);
                client.Push(new CommonResponseModel(ResponseType.WorldBossInfo) { Count = 2, Message = "血量80%" });
                var logs = new WorldBossLogResponseModel();
                logs.Records.Add(new WorldBossLogRecord { Years = 100, PlayerName = "玄冥子", BossName = "魔尊", Stage = 1 });
                client.Push(logs);
                Assert.Contains("魔帝</color>·", client.Text("MoYuUI/TextBossName"));
                Assert.EndsWith("(血量80%)(0/0|0/3)", client.Text("MoYuUI/TextBossName"));
                Assert.Contains("第<color=#66FF66>100</color>年,<color=#66FF66>玄冥子</color>经过苦苦战斗", client.Text("MoYuUI/TextBossLog"));
                client.Run("click MoYuUI/ButtonJiYuan");
                client.WaitForPopup("道友暂无机缘，请进行伏魔");

                client.Run("click MoYuUI/ButtonZhanDou");
                client.Request<CommonRequestModel>(RequestType.AttackWorldBoss);
                // AttackCount 3 uses every daily attack, and ChuDao 20 raises the shown total to
                // 1520.
                var rewards = new WorldBossStatusResponseModel { AttackCount = 3, JieYuan = 10, ChuDao = 20 };
                rewards.JiYuanItems.Add(new JiYuanItem { LocationId = 9, Level = 1, Count = 2 });
                client.Push(rewards);
                client.Push(Battle(BattleResultType.WorldBoss, "1:魔帝:500:0:0:-1:0:2"));
                Assert.Contains("魔帝·二阶", client.Text("BattleRecordUI/ScrollViewDefender/Viewport/Content/BattleUnitRight/TextName"));
                // After the fight, info and logs are asked for again, each a second time.
                client.WaitFor(() => client.Count(RequestType.GetWorldBossInfo) == 2 && client.Count(RequestType.WorldBossLogs) == 2);
                client.WaitFor(() => client.Shows("RewardsDialogUI"));
                Assert.Equal("成功伏魔奖励", client.Text("RewardsDialogUI/Header/TextName"));
                Assert.Contains("机缘<color=#66FF66> +2</color>", client.Text("RewardsDialogUI/ShiDaoRewards"));
                EndBattle(client);
                Assert.Equal("1520", client.Text("MoYuUI/TextChuDao"));
                client.Run("click MoYuUI/ButtonZhanDou");
                client.WaitForPopup("当日挑战机会已用完，请道友百年后再来");

                client.Run("click MoYuUI/ButtonTiaoZhanXinMo");
                client.Request<CommonRequestModel>(RequestType.AttackXinMo);
                // The XinMo answer's ValueInt32 sets the tier shown in its name.
                client.Push(new CommonResponseModel(ResponseType.TiaoZhanXinMo) { ValueInt32 = 2, Count = 1, ValueInt64 = Helper.GetTimestamp() });
                Assert.Equal("鸿蒙界·魔域心魔·二阶", client.Text("MoYuUI/TextXinMoName"));

                client.Run("click MoYuUI/ButtonJiYuan");
                const string row = "JiYuanUI/Viewport/Content/JiYuanItemUI/";
                Assert.EndsWith("【2】", client.Text(row + "TextName"));
                client.Run("click " + row + "ButtonAction");
                var jiYuan = client.Request<CommonRequestModel>(RequestType.GetJiYuan);
                // Claiming sends the entry's location and level. The reward, then the consumption
                // answer, add 100 DunWuDian (5000 to 5100) and clear the 【2】 count.
                Assert.Equal(new int?[] { 9, 1 }, new[] { jiYuan.Id, jiYuan.Count });
                client.Push(new CommonResponseModel(ResponseType.GetJiYuan) { Message = "DunWuDian:100" });
                client.Push(new CommonResponseModel(ResponseType.JiYuanConsumed) { Id = 9, Count = 1 });
                client.Run("click RewardsDialogUI/ButtonYes");
                Assert.Equal(5100, client.Player.DunWuDian);
                Assert.DoesNotContain("【", client.Text(row + "TextName"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void TheReplayPlaysTheRoundsThenShowsTheResult()
        {
            using (var client = new TestClient())
            {
                Open(client, "FeaturesUI/ButtonShiDao");
                client.Run("click ShiDaoUI/PanelSuiJiShiDao/ButtonSuiJi");
                var battle = Battle(BattleResultType.BiShi, "1:玄冥子:300:3:2:2");
                battle.Rewards = "ShiDaoJiFen:10|DunWuDian:5";
                client.Push(battle);
                const string left = "BattleRecordUI/ScrollViewAttacker/Viewport/Content/BattleUnitLeft/";
                const string right = "BattleRecordUI/ScrollViewDefender/Viewport/Content/BattleUnitRight/";
                Assert.Equal("人族·青云子", client.Text(left + "TextName"));
                Assert.Equal("<color=#FFD400>金</color>·<color=#00CCFF>【无】</color>", client.Text(left + "TextEffect"));
                Assert.Equal("魔族·玄冥子", client.Text(right + "TextName"));
                Assert.Contains("【境】", client.Text(right + "TextEffect"));
                Assert.Equal("【100%】300/300", client.Text(right + "PanelHP/ImageBg/TextPH"));
                Assert.Equal("退出(4s)", client.Text("BattleRecordUI/ButtonClose/Text"));
                // Duel and win counts are already updated once the battle answer arrives, before a
                // single round has played.
                Assert.Equal((1, 1), (client.Player.ShiDao.ShiDaoCount, client.Player.ShiDao.TotalShiDaoWinCount));

                // Closing mid-replay is refused, and the replay goes on to the end.
                client.Run("click BattleRecordUI/ButtonClose");
                client.WaitForPopup("战斗尚未结束，不能逃离战斗，请继续战斗");
                // Twenty frames cover the rival's crit: 1000 − 100 leaves the player at 900 (90%).
                client.Frames(20);
                Assert.Contains("暴击</color>，造成了<color=#FF0000>100</color>点伤害", client.Text("BattleRecordUI/LogView/Image/TextBattleLog"));
                Assert.Equal("【90%】900/1000", client.Text(left + "PanelHP/ImageBg/TextPH"));
                // Another twenty cover the player's 300 hit, which leaves the rival at 0 and shows
                // TextDie.
                client.Frames(20);
                Assert.Equal("【0%】0/300", client.Text(right + "PanelHP/ImageBg/TextPH"));
                Assert.True(client.Shows(right + "TextDie"));
                client.WaitFor(() => client.Shows("RewardsDialogUI"));
                Assert.Equal("战斗胜利", client.Text("RewardsDialogUI/Header/TextName"));
                Assert.Contains("+10点", client.Text("RewardsDialogUI/ShiDaoRewards"));
                EndBattle(client);
                Assert.True(client.Shows("ShiDaoUI"));
                Assert.False(client.Shows("BattleRecordUI"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void AReplayWithAZhangAiDaoFaPlaysToItsEndAndCloses()
        {
            using (var client = new TestClient())
            {
                Open(client, "FeaturesUI/ButtonShiDao");
                var battle = Battle(BattleResultType.TiaoZhanNormal, "1:玄冥子:300:0:0:-1");
                // A DaoFa record with a BuffItem is placed in front of the default rounds. The
                // replay must log the weakened attack and still play through to the close.
                battle.Records.Insert(0, new BattleRecord { AttackerId = 1, DamageType = DamageType.DaoFa, DaoFaId = 11, DaoFaRound = 2, DaoFaBigLevel = 1 });
                battle.Records[0].BuffItems.Add(new BuffItemRecord { DaoFaId = 11, DaoFaRound = 2, DaoFaBigLevel = 1, DaoFaDamage = 10 });
                client.Push(battle);
                client.Frames(20);
                Assert.Contains("攻击被削弱", client.Text("BattleRecordUI/LogView/Image/TextBattleLog"));
                EndBattle(client);
                Assert.False(client.Shows("BattleRecordUI"));
                client.AssertWhole();
            }
        }

        [Theory]
        [InlineData("FeaturesUI/ButtonZhongZu", BattleResultType.None, "族长刚被挑战过，请稍后尝试挑战")]
        [InlineData("FeaturesUI/ButtonZhongZu", BattleResultType.NoCount, "当日挑战次数已用完，请道友百年后再来")]
        [InlineData("FeaturesUI/ButtonZhongZu", BattleResultType.NoZuZhang, "族长已经飞升，请稍后再尝试挑战")]
        [InlineData("FeaturesUI/ButtonShiDao", BattleResultType.None, "对手不存在或者已经不在当前界面，请道友飞升后再尝试")]
        [InlineData("FeaturesUI/ButtonShiDao", BattleResultType.NoCount, "当日试道次数已用完，请道友百年后再来")]
        [InlineData("FeaturesUI/ButtonMoYu", BattleResultType.NoWorldBossCount, "当日伏魔次数已用完，请道友百年后再来")]
        public void ABattleAnswerWithoutAFightWarns(string button, BattleResultType type, string warning)
        {
            using (var client = new TestClient())
            {
                // A single button is enough here, because the battle answer is pushed without any
                // request being made.
                Open(client, button);
                // These battle types carry no rounds. The client must warn and never open the
                // replay window, even though two members are present.
                client.Push(new BattleResponseModel { BattleType = type, Members = { "0:a:1:0:0:0", "1:b:1:0:0:0" } });
                client.WaitForPopup(warning);
                Assert.False(client.Shows("BattleRecordUI"));
                client.AssertWhole();
            }
        }

        /// <summary>
        /// Both cases go through the same expiry path. request is a short so that the RequestType
        /// value can be passed as inline data.
        /// </summary>
        [Theory]
        [InlineData(ResponseType.SweepYaoYuStatus, RequestType.SweepYaoYuStatus, "FeaturesUI/ButtonYuDao", "YuDaoUI/ButtonYaoYu")]
        [InlineData(ResponseType.ZhuZaoMingGeStatus, RequestType.ZhuZaoMingGeStatus, "FeaturesUI/ButtonMingGe")]
        public void ATaskThatHasRunOutAsksForItsStatusAgain(ResponseType status, short request, params string[] path)
        {
            using (var client = new TestClient())
            {
                Open(client, path);
                client.Request<CommonRequestModel>(request);
                // The start time is pushed a day's worth of timestamp units into the past, so the
                // task has already run out when it arrives. The client must then ask for the
                // status again, which brings the request count to 2.
                client.Push(new CommonResponseModel(status) { Id = 7, ValueInt32 = 1, ValueInt64 = Helper.GetTimestamp() - 86400000 });
                client.WaitFor(() => client.Count(request) == 2);
                client.AssertWhole();
            }
        }

        [Theory]
        [InlineData(0, 1, "恭喜道友选择成为", "人族天赋一")]
        [InlineData(1, 2, "恭喜道友顺利转生成为", "妖族天赋一")]
        public void AChosenRaceBringsItsOwnTalents(int from, int to, string congratulation, string talent)
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p => p["ZhongZu"]["Id"] = from);
                Open(client, "FeaturesUI/ButtonZhongZu");
                var answer = new LocationZhongZuResponseModel();
                // Only race id 1 has population (12). Row 1 (race id 2) must therefore show 0. Row
                // index is to − 1 because race ids start at 1.
                Enumerable.Range(1, 8).ToList().ForEach(i => answer.Populations[i] = i == 1 ? 12 : 0);
                client.Push(answer);
                const string rows = "ZhongZuUI/PanelContent/ScrollViewVertical/Viewport/Content";
                Assert.Equal(8, client.Host.Find(rows).childCount);
                Assert.Equal("0", client.Text(client.Row(rows, 1), "PanelTwoTextAndButton/TextCount"));
                client.Click(client.Row(rows, to - 1), "PanelTwoTextAndButton/ButtonAction");
                client.Run("click NormalDialogUI/ButtonOK");
                Assert.Equal(to, client.Request<CommonRequestModel>(RequestType.ChangeZhongZu).Id);
                // ValueInt32 carries the previous race. From 0 the text says "选择成为"; from a set
                // race it says "转生成为".
                client.Push(new CommonResponseModel(ResponseType.ChangeZhongZu) { Id = to, ValueInt32 = from });
                Assert.StartsWith(congratulation, client.Text("NormalDialogUI/TextMessage"));
                client.Run("click NormalDialogUI/ButtonOK");
                client.Run("click ZhongZuUI/ButtonReturn");
                // The talent list shown after the change has to belong to the new race.
                client.Run("click FeaturesUI/ButtonTianFu");
                Assert.Contains(talent, client.Text(client.Row("TianFuUI/Viewport/Content", 0), "TextName"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void ABattleLongerThanTenSecondsCanBeSkipped()
        {
            using (var client = new TestClient())
            {
                Open(client, "FeaturesUI/ButtonShiDao");
                // won is false, so skipping ends in the timeout loss header rather than a victory.
                var battle = Battle(BattleResultType.TiaoZhanNormal, "1:玄冥子:5000:0:0:-1", false);
                // Twelve dodge records are placed ahead of the two default ones. This makes the
                // replay long enough that, after 220 frames, no result is shown and the close
                // button offers "跳过" instead of a countdown.
                for (var i = 0; i < 12; i++)
                {
                    battle.Records.Insert(0, new BattleRecord { AttackerId = 1, DamageType = DamageType.Dodge });
                }
                client.Push(battle);
                client.Frames(220);
                Assert.False(client.Shows("RewardsDialogUI"));
                Assert.Equal("跳过", client.Text("BattleRecordUI/ButtonClose/Text"));
                client.Run("click BattleRecordUI/ButtonClose");
                Assert.Equal("战斗失败【超时】", client.Text("RewardsDialogUI/Header/TextName"));
                Assert.Contains("挑战失败，请稍后尝试挑战", client.Text("RewardsDialogUI/ShiDaoRewards"));
                Assert.False(client.Shows("BattleRecordUI"));
                // The skipped fight still counts as one challenge used.
                Assert.Equal(1, client.Player.ShiDao.TiaoZhanCount);
                client.AssertWhole();
            }
        }

        /// <summary>
        /// Each screen in the list is opened in the given order, starting from the features hub.
        /// The two frames let the last screen finish its first layout before any text is read.
        /// AssertWhole fails the test if the path itself left anything amiss.
        /// </summary>
        private void Open(TestClient client, params string[] buttons)
        {
            client.LogIn();
            client.Run("click MainUI/ButtonFeatures");
            foreach (var button in buttons)
            {
                client.Run("click " + button);
            }
            client.Frames(2);
            client.AssertWhole();
        }

        /// <summary>
        /// The rewards dialog shows while the replay window is still open, so it has to be
        /// confirmed first. The 50 frames let the replay reach its end. Clicking close before then
        /// only gives the "战斗尚未结束" warning. JinDi passes "ButtonNext", which goes on to the next
        /// layer instead of closing.
        /// </summary>
        private static void EndBattle(TestClient client, string button = "ButtonClose")
        {
            client.WaitFor(() => client.Shows("RewardsDialogUI"));
            client.Run("click RewardsDialogUI/ButtonYes");
            client.Frames(50);
            client.Run("click BattleRecordUI/" + button);
        }

        /// <summary>
        /// Id 7 is the location every MingHun fixture uses. Count travels in ValueInt32 and quality
        /// in ValueInt64, which is the reverse of what their types suggest.
        /// </summary>
        private static CommonResponseModel MingHun(ResponseType type, int count, int quality)
        {
            return new CommonResponseModel(type) { Id = 7, ValueInt32 = count, ValueInt64 = quality };
        }

        /// <summary>
        /// Builds a two-member fight: member 0 is always the player, 青云子 with 1000 HP, and the
        /// rival string comes second. The two default records have the rival crit for 100, then the
        /// player hit for 300 with Killed = 1. Against a 300 HP rival, the player ends at 900/1000
        /// (90%) and the rival at 0/300. Tests that insert records at index 0 make them play before
        /// these two, so the fight still ends in the kill.
        /// </summary>
        private static BattleResponseModel Battle(BattleResultType type, string rival, bool won = true)
        {
            var battle = new BattleResponseModel { BattleType = type, IsScuessful = won };
            battle.Members.Add("0:青云子:1000:1:1:0");
            battle.Members.Add(rival);
            battle.Records.Add(new BattleRecord { AttackerId = 1, Damage = 100, DamageType = DamageType.Crit });
            battle.Records.Add(new BattleRecord { AttackerId = 0, Damage = 300, DamageType = DamageType.Normal, Killed = 1 });
            return battle;
        }
    }
}
