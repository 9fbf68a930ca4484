/*
 * Tests the FeaturesUI hub and the screens its buttons open, as one partial class shared with the
 * DaoGuo tests. xUnit builds a new instance for each test, so each test gets its own TestClient
 * from the field; Dispose ends it and then calls AssertWhole. Open edits the player data, logs in,
 * opens the hub, clicks a button and lets two frames pass before the test's own checks. The tests
 * then read requests the client sent and push server responses, checking the text, visibility and
 * popups that follow. Now supplies the current timestamp for responses that carry a start time.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;
using XiuZhen.Client;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    /// <summary>The 修行 hub (FeaturesUI) and the screens it opens.</summary>
    public partial class FeaturesTests : IDisposable
    {
        /// <summary>
        /// A fresh client for every test instance. Dispose releases it.
        /// </summary>
        private readonly TestClient client = new TestClient();

        /// <summary>
        /// AssertWhole runs after Dispose as well as inside Open, so a screen broken by the test's
        /// later steps also fails it.
        /// </summary>
        public void Dispose()
        {
            client.Dispose();
            client.AssertWhole();
        }

        /// <summary>Logs in, opens the 修行 hub and clicks its button; the screen opens whole.</summary>
        private void Open(string button, Action<JObject> edit = null)
        {
            // Every test edits the player before LogIn; the edited data is what the screens show
            // after login.
            if (edit != null)
            {
                client.EditPlayer(edit);
            }
            client.LogIn();
            client.Run("click MainUI/ButtonFeatures");
            // A null button stops at the hub itself, which the overview test uses.
            if (button != null)
            {
                client.Run("click FeaturesUI/" + button);
            }
            // Two frames pass before AssertWhole and before the test's own checks.
            client.Frames(2);
            client.AssertWhole();
        }

        /// <summary>
        /// Millisecond timestamp from Helper, used as the start time of tasks in pushed responses.
        /// </summary>
        private static long Now()
        {
            return Helper.GetTimestamp();
        }

        [Fact]
        public void TheOverviewShowsThePlayerAndBadgesWhatIsLeftToDo()
        {
            Open(null);

            // The default player's values fill the hub's rows. DaoYuan and ButtonJieXin are
            // hidden, and a "！" marks the DaoFa and ShiDao buttons.
            Assert.Equal("人族", client.Text("FeaturesUI/ZhongZu/TextValue"));
            Assert.Contains("鸿蒙界", client.Text("FeaturesUI/WeiMian/TextValue"));
            Assert.Contains("一世轮回", client.Text("FeaturesUI/LunHui/TextValue"));
            Assert.Equal("鸿蒙界大道 3/9", client.Text("FeaturesUI/DaDao/TextValue"));
            Assert.Equal("1年135天", client.Text("FeaturesUI/DaoHang/TextValue"));
            Assert.Equal("3000", client.Text("FeaturesUI/XianYuan/TextValue"));
            Assert.Equal("2048", client.Text("FeaturesUI/DaoXin/TextValue"));
            Assert.False(client.Shows("FeaturesUI/DaoYuan"));
            Assert.False(client.Shows("FeaturesUI/ButtonJieXin"));
            Assert.Contains("！", client.Text("FeaturesUI/ButtonDaoFa/Text"));
            Assert.Contains("！", client.Text("FeaturesUI/ButtonShiDao/Text"));

            // XunDaoStatus with ValueInt32 2 uses both XunDao tries, which the DaoFa screen shows
            // as 0/2 by default. This clears the DaoFa badge.
            client.Push(new CommonResponseModel(ResponseType.XunDaoStatus) { ValueInt32 = 2, ValueInt64 = 0 });
            Assert.DoesNotContain("！", client.Text("FeaturesUI/ButtonDaoFa/Text"));
        }

        [Fact]
        public void DaoHangWuDaoSendsTheRowAndTimesAndShowsTheAnswers()
        {
            Open("ButtonDaoHang");
            client.Request<CommonRequestModel>(RequestType.DaoHangWuDaoStatus);
            const string row = "DaoHangUI/Viewport/Content/DaoHangItemUI/";
            Assert.Contains("凡人界大道", client.Text(row + "TextName"));
            Assert.Equal("0/2048", client.Text(row + "TextLevel"));

            // A count of 0 sends nothing, and a count of 3 sends row 1 with Count 3. The count
            // check proves only one request went out.
            client.Run("type " + row + "NumberSelector/InputField 0");
            client.Run("click " + row + "ButtonWuDao");
            client.Run("type " + row + "NumberSelector/InputField 3");
            client.Run("click " + row + "ButtonWuDao");
            var request = client.Request<CommonRequestModel>(RequestType.DaoHangWuDao);
            Assert.Equal(new int?[] { 1, 3 }, new[] { request.Id, request.Count });
            Assert.Equal(1, client.Count(RequestType.DaoHangWuDao));

            // The status answer starts the task now. The panel shows 1/1 and the button a time
            // with ':', and clicking again is refused without a request.
            client.Push(new CommonResponseModel(ResponseType.DaoHangStatus) { Id = 1, ValueInt32 = 3, ValueInt64 = Now() });
            client.Frames(2);
            Assert.StartsWith("1/1", client.Text("DaoHangUI/PanelWuDao/TextWuDao"));
            Assert.Contains(":", client.Text(row + "ButtonWuDao/Text"));
            client.Run("click " + row + "ButtonWuDao");
            client.WaitForPopup("正在悟道");
            Assert.Equal(1, client.Count(RequestType.DaoHangWuDao));

            // DaoHangItemStatus sets the row level to ValueInt32 (30 of 2048) and its count text
            // to ValueInt64 (+2).
            client.Push(new CommonResponseModel(ResponseType.DaoHangItemStatus) { Id = 1, ValueInt32 = 30, ValueInt64 = 2 });
            Assert.Equal("30/2048", client.Text(row + "TextLevel"));
            Assert.Equal("道心蒙尘+2", client.Text(row + "TextCount"));
        }
        [Fact]
        public void WenDaoAndQianNengSendTheirRequestsAndShowTheRunningTask()
        {
            // Item 7 gets 10 MadeItems and TotalDaoYin is 200. The screen then shows 248, with row
            // 7 at 0 of 4 times.
            Open("ButtonDaoYin", p =>
            {
                p["XianYuan"]["Items"] = JArray.Parse("[{'Id':7,'MadeItems':10}]");
                p["DaoYin"] = JObject.Parse("{'TotalDaoYin':200}");
            });
            client.Request<CommonRequestModel>(RequestType.WenDaoStatus);
            client.Request<CommonRequestModel>(RequestType.QianNengStatus);
            const string row = "DaoYinUI/Viewport/Content/DaoYinItemUI/";
            Assert.Equal("248", client.Text("DaoYinUI/TextDaoYin"));
            Assert.Equal("(0/1)", client.Text("DaoYinUI/TextCount"));
            Assert.Contains("混元界福地", client.Text(row + "TextName"));
            Assert.Equal("次数0/4", client.Text(row + "TextSwapTime"));

            // Typing 0 and clicking is refused with a popup. Two Increase clicks from 0 give 2,
            // sent as QianNeng with Id 7 and Count 2.
            client.Run("type " + row + "NumberSelector/InputField 0");
            client.Run("click " + row + "ButtonChuangDang");
            client.WaitForPopup("扫荡次数已满");
            client.Run("click " + row + "NumberSelector/ButtonIncrease");
            client.Run("click " + row + "NumberSelector/ButtonIncrease");
            client.Run("click " + row + "ButtonChuangDang");
            var qianNeng = client.Request<CommonRequestModel>(RequestType.QianNeng);
            Assert.Equal(new int?[] { 7, 2 }, new[] { qianNeng.Id, qianNeng.Count });
            // A running QianNeng task blocks WenDao. A status with ValueInt32 0 ends it; WenDao is
            // then sent, and its status shows 1/1 and the progress bar.
            client.Push(new CommonResponseModel(ResponseType.QianNengStatus) { Id = 7, ValueInt32 = 2, ValueInt64 = Now(), Count = 2 });
            client.Frames(2);
            Assert.Equal("次数2/4", client.Text(row + "TextSwapTime"));
            Assert.Contains(":", client.Text(row + "ButtonChuangDang/Text"));
            client.Run("click DaoYinUI/ButtonWenDao");
            client.WaitForPopup("正在闯荡当前位面！请稍后尝试");

            client.Push(new CommonResponseModel(ResponseType.QianNengStatus) { Id = 7, ValueInt32 = 0 });
            client.Run("click DaoYinUI/ButtonWenDao");
            client.Request<CommonRequestModel>(RequestType.WenDao);
            client.Push(new CommonResponseModel(ResponseType.WenDaoStatus) { ValueInt32 = 1, ValueInt64 = Now() });
            Assert.Equal("(1/1)", client.Text("DaoYinUI/TextCount"));
            Assert.True(client.Shows("DaoYinUI/ProgressBar"));
        }
        [Fact]
        public void XunDaoFindsADaoFaWhichIsThenUpgraded()
        {
            // Open is followed by a wait for two XunDaoStatus requests. The DaoFa total starts at
            // 0/20(0/300), with 0 of 2 XunDao tries used.
            Open("ButtonDaoFa", p => p["DaoYin"] = JObject.Parse("{'TotalDaoYin':100,'TotalQianNeng':100000}"));
            client.WaitFor(() => client.Count(RequestType.XunDaoStatus) == 2);
            Assert.Equal("0/20(0/300)", client.Text("DaoFaUI/TextDaoFa"));
            Assert.Equal("(0/2)", client.Text("DaoFaUI/ButtonXunDao/TextCount"));

            client.Run("click DaoFaUI/ButtonXunDao");
            client.Request<CommonRequestModel>(RequestType.XunDao);
            // One XunDao gets two DaoFa answers. The one with Count 50 gives points; the one with
            // Id 1 adds DaoFa 1, making the total 1/20(0/1200).
            client.Push(new CommonResponseModel(ResponseType.DaoFa) { Count = 50 });
            client.WaitForPopup("寻道成功，获得50点道法值");
            client.Push(new CommonResponseModel(ResponseType.DaoFa) { Id = 1, ValueInt32 = 1 });
            client.WaitForPopup("恭喜成功领悟道法");
            Assert.Equal("1/20(0/1200)", client.Text("DaoFaUI/TextDaoFa"));
            // Once the status marks a XunDao running from now, the count reads 1/2. Another click
            // is refused, and XunDao stays at one request.
            client.Push(new CommonResponseModel(ResponseType.XunDaoStatus) { ValueInt32 = 1, ValueInt64 = Now() });
            Assert.Equal("(1/2)", client.Text("DaoFaUI/ButtonXunDao/TextCount"));
            client.Run("click DaoFaUI/ButtonXunDao");
            client.WaitForPopup("正在寻道中！请稍后尝试");
            Assert.Equal(1, client.Count(RequestType.XunDao));

            const string row = "DaoFaUI/Viewport/Content/DaoFaItemUI/";
            Assert.Contains("道法一【一阶】", client.Text(row + "TextName"));
            Assert.Equal("0/10", client.Text(row + "TextCount"));
            // Upgrading DaoFa 1 sends its Id. The answer's ValueInt32 1 sets the row to 1/10.
            client.Run("click " + row + "ButtonAction");
            Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.UpgradeDaoFa).Id);
            client.Push(new CommonResponseModel(ResponseType.UpgradeDaoFa) { Id = 1, ValueInt32 = 1, ValueInt64 = 1 });
            client.WaitForPopup("恭喜升级道法");
            Assert.Equal("1/10", client.Text(row + "TextCount"));
        }

        [Fact]
        public void ChongXiuAsksFirstAndOnlyOncePerLunHui()
        {
            // One DaoFa at level 5 shows as 5/10. Resetting it after the confirm brings it to
            // 0/10, and a second reset is refused until a LunHui.
            Open("ButtonDaoFa", p => p["GongFa"]["DaoFaItems"] = JArray.Parse("[{'Id':1,'Level':5,'BigLevel':1,'OrderId':1}]"));
            const string row = "DaoFaUI/Viewport/Content/DaoFaItemUI/";
            Assert.Equal("5/10", client.Text(row + "TextCount"));

            client.Run("click DaoFaUI/ButtonChongxiu");
            Assert.StartsWith("重修将清除所有道法", client.Text("NormalDialogUI/TextMessage"));
            client.Run("click NormalDialogUI/ButtonOK");
            client.Request<CommonRequestModel>(RequestType.ResetDaoFa);
            client.Push(new CommonResponseModel(ResponseType.ResetDaoFa));
            Assert.Equal("0/10", client.Text(row + "TextCount"));

            client.Run("click DaoFaUI/ButtonChongxiu");
            client.WaitForPopup("当前不能重修，请轮回后再重修");
        }

        [Fact]
        public void ShengYanReordersAndActivatesDaoFa()
        {
            // Three DaoFa, ordered 1, 3, 4 by OrderId. ShengYan is refused until an UpgradeDaoShu
            // answer for Id 3 arrives.
            Open("ButtonDaoFa", p => p["GongFa"]["DaoFaItems"] = JArray.Parse(
                "[{'Id':1,'Level':5,'BigLevel':1,'OrderId':1},{'Id':3,'Level':3,'BigLevel':1,'OrderId':2},{'Id':4,'Level':1,'BigLevel':1,'OrderId':3}]"));
            client.Run("click DaoFaUI/ButtonShengYan");
            client.WaitForPopup("暂无圣言术，请先学习圣言术");
            client.Push(new CommonResponseModel(ResponseType.UpgradeDaoShu) { Id = 3, ValueInt32 = 10 });
            client.Run("click DaoFaUI/ButtonShengYan");
            const string row = "ShengYanUI/Viewport/Content/ShengYanItemUI/";
            Assert.Equal("0/20", client.Text("ShengYanUI/TextShengYan"));
            Assert.Contains("道法一", client.Text(row + "TextName"));
            Assert.False(client.Shows(row + "ButtonUp"));

            // The top row has no Up button. Down sends Id 1 with Count -1, and after the answer
            // DaoFa three is first.
            client.Run("click " + row + "ButtonDown");
            var move = client.Request<CommonRequestModel>(RequestType.MoveDaoFa);
            Assert.Equal(new int?[] { 1, -1 }, new[] { move.Id, move.Count });
            client.Push(new CommonResponseModel(ResponseType.MoveDaoFa) { Id = 1, ValueInt32 = -1 });
            Assert.Contains("道法三", client.Text(row + "TextName"));

            // A use count of 0 is refused by the client. A count of 5 sends JiHuoDaoFa for Id 3,
            // and the answer marks it active and fills 5 of the 20.
            client.Run("type " + row + "NumberSelector/InputField 0");
            client.Run("click " + row + "ButtonAction");
            client.WaitForPopup("使用道法次数小于1，不能激活");
            client.Run("type " + row + "NumberSelector/InputField 5");
            client.Run("click " + row + "ButtonAction");
            var jiHuo = client.Request<CommonRequestModel>(RequestType.JiHuoDaoFa);
            Assert.Equal(new int?[] { 3, 5 }, new[] { jiHuo.Id, jiHuo.Count });
            client.Push(new CommonResponseModel(ResponseType.JiHuoDaoFa) { Id = 3, ValueInt32 = 5, Count = 1 });
            client.WaitForPopup("消耗【5】圣言，激活道法");
            Assert.Equal(Constant.Active, client.Text(row + "ButtonAction/Text"));
            Assert.Equal("使用次数【5】", client.Text(row + "TextUsedCount"));
            Assert.Equal("5/20", client.Text("ShengYanUI/TextShengYan"));
        }
        [Fact]
        public void DaoShuUpgradesUntilTheDunWuDianRunsShort()
        {
            // With 150 DunWuDian, the first upgrade of row 1 goes through. The second is refused
            // before any request, leaving one UpgradeDaoShu.
            Open("ButtonDaoShu", p => p["DunWuDian"] = 150);
            const string row = "DaoShuUI/Viewport/Content/DaoShuItemUI/";
            Assert.Contains("空间一阶", client.Text(row + "TextName"));
            Assert.Equal("0/10", client.Text(row + "TextCount"));
            Assert.Equal("空间+0，下一级 空间+1", client.Text(row + "TextBuff"));

            client.Run("click " + row + "ButtonAction");
            Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.UpgradeDaoShu).Id);
            client.Push(new CommonResponseModel(ResponseType.UpgradeDaoShu) { Id = 1, ValueInt32 = 1 });
            client.WaitForPopup("空间升级成功");
            Assert.Equal("1/10", client.Text(row + "TextCount"));
            // At level 1 the buff text shows the current +1 and previews +4 for the next level.
            Assert.Equal("空间+1，下一级 空间+4", client.Text(row + "TextBuff"));

            client.Run("click " + row + "ButtonAction");
            client.WaitForPopup("顿悟点不足，请潜心修炼");
            Assert.Equal(1, client.Count(RequestType.UpgradeDaoShu));
        }

        [Fact]
        public void QiDaoAndLuDingAskFirstAndLevelUp()
        {
            Open("ButtonQiDao");
            // Neither the QiDao rank nor the LuDing has been gained yet.
            Assert.Equal("非炼器师", client.Text("QiDaoUI/TextLevel"));
            Assert.Equal("无炼器炉", client.Text("QiDaoUI/TextLuDing"));

            // XiuLian confirms and sends UpgardeQiDao. The UpgradeQiDao answer with 1 sets the
            // level text to its first rank.
            client.Run("click QiDaoUI/ButtonXiuLian");
            Assert.EndsWith("修炼器道?", client.Text("NormalDialogUI/TextMessage"));
            client.Run("click NormalDialogUI/ButtonOK");
            client.Request<CommonRequestModel>(RequestType.UpgardeQiDao);
            client.Push(new CommonResponseModel(ResponseType.UpgradeQiDao) { ValueInt32 = 1 });
            client.WaitForPopup("恭喜修炼器道成功");
            Assert.Contains("灵阶·炼器师", client.Text("QiDaoUI/TextLevel"));

            // The LuDing upgrade is refused until QiangHuaShi arrives. The materials response
            // carries 100 QiangHuaShi and 100 QiLing, and the count then shows 100.
            client.Run("click QiDaoUI/ButtonUpgradeLuDing");
            client.WaitForPopup("升级炼器炉失败，强化石不足");
            var materials = new MaterialsResponseModel(ResourceType.QiangHuaShi, 100);
            materials.Materials.Add(new ResourceRecord(ResourceType.QiLing, 100));
            client.Push(materials);
            Assert.Equal("100", client.Text("QiDaoUI/TextQiangHuaShi"));
            client.Run("click QiDaoUI/ButtonUpgradeLuDing");
            client.Run("click NormalDialogUI/ButtonOK");
            client.Request<CommonRequestModel>(RequestType.UpgardeLuDing);
            client.Push(new CommonResponseModel(ResponseType.UpgradeLuDing) { ValueInt32 = 1 });
            Assert.Contains("灵阶·炼器炉", client.Text("QiDaoUI/TextLuDing"));
        }

        [Fact]
        public void QiLingIsChallengedAndThenSwept()
        {
            // Item 2 with 10 MadeItems gives a QiLing row at 0/10, with its sweep button hidden.
            Open("ButtonQiDao", p => p["XianYuan"]["Items"] = JArray.Parse("[{'Id':2,'MadeItems':10}]"));
            const string row = "QiDaoUI/ScrollViewVertical/Viewport/Content/QiDaoItemUI/";
            Assert.Contains("灵界", client.Text(row + "TextName"));
            Assert.Equal("0/10", client.Text(row + "TextCount"));
            Assert.False(client.Shows(row + "ButtonSaoDang"));

            // One won challenge (1/10) brings the sweep button. A running sweep then refuses new
            // challenges.
            client.Run("click " + row + "ButtonTiaoZhan");
            Assert.Equal(2, client.Request<CommonRequestModel>(RequestType.TiaoZhanQiLing).Id);
            client.Push(new CommonResponseModel(ResponseType.TiaoZhanQiLing) { Id = 2, ValueInt32 = 1 });
            Assert.Equal("1/10", client.Text(row + "TextCount"));

            client.Run("click " + row + "ButtonSaoDang");
            Assert.Equal(2, client.Request<CommonRequestModel>(RequestType.GetQiLing).Id);
            client.Push(new CommonResponseModel(ResponseType.SaoDangQiLing) { Id = 2, ValueInt64 = Now() });
            client.WaitForPopup("开启扫荡");
            Assert.Contains("扫荡灵界中...", client.Text("QiDaoUI/TextSaoDang"));
            client.Run("click " + row + "ButtonTiaoZhan");
            client.WaitForPopup("正在进行扫荡器灵，请结束扫荡再尝试");
        }

        [Fact]
        public void ZhuangBeiIsMadeThenEnhanced()
        {
            // 100 QiLing and 100 QiangHuaShi are seeded for making and enhancing. Before an item
            // is made, enhancing it is refused.
            Open("ButtonQiDao", p => p["Materials"] = JObject.Parse("{'QiLing':100,'QiangHuaShi':100}"));
            client.Run("click QiDaoUI/ButtonZhuangBei");
            const string row = "ZhuangBeiUI/Viewport/Content/ZhuangBeiItemUI/";
            Assert.Equal("无装备", client.Text("ZhuangBeiUI/TextLevel"));
            Assert.Contains("灵阶", client.Text(row + "TextName"));
            Assert.Equal("炼制", client.Text(row + "ButtonUpgrade/Text"));
            client.Run("click " + row + "ButtonEnhance");
            client.WaitForPopup("尚未炼制该装备，无法强化，请先炼制该装备");

            client.Run("click " + row + "ButtonUpgrade");
            Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.UpgardeZhuangBei).Id);
            client.Push(new CommonResponseModel(ResponseType.UpgradeZhuangBei) { Id = 1, ValueInt32 = 1 });
            client.WaitForPopup("升级装备成功");
            Assert.Equal("升阶", client.Text(row + "ButtonUpgrade/Text"));
            Assert.Contains("【一阶】", client.Text("ZhuangBeiUI/TextLevel"));

            client.Run("click " + row + "ButtonEnhance");
            Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.EnhanceZhuangBei).Id);
            // An EnhanceZhuangBei answer with Id 0 is a failed attempt that keeps the level. An
            // answer with Id 1 and ValueInt32 1 shows +1.
            client.Push(new CommonResponseModel(ResponseType.EnhanceZhuangBei) { Id = 0 });
            client.WaitForPopup("装备强化失败，等级不变");
            client.Push(new CommonResponseModel(ResponseType.EnhanceZhuangBei) { Id = 1, ValueInt32 = 1 });
            client.WaitForPopup("装备强化成功，装备+1");
            Assert.Equal("+1", client.Text(row + "TextCount"));
        }

        [Fact]
        public void ASpeedItemPreviewsWhatItsNextLevelGives()
        {
            // Items 3 at level 1 and 5 at level 2 become rows 0 and 1. Row 0 previews speed +92
            // for its next level, which row 1 shows as its current value.
            Open("ButtonQiDao", p => p["ZhuangBei"] = JObject.Parse("{'Items':[{'Id':3,'Level':1},{'Id':5,'Level':2}]}"));
            client.Run("click QiDaoUI/ButtonZhuangBei");
            const string rows = "ZhuangBeiUI/Viewport/Content";
            Assert.Contains("下一级 速度+92 ", client.Text(client.Row(rows, 0), "TextBuff"));
            Assert.StartsWith("速度+92，", client.Text(client.Row(rows, 1), "TextBuff"));
        }
    }
}
