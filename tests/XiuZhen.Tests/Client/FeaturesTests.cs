using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    /// <summary>The 修行 hub (FeaturesUI) and the screens it opens, J34-J46.</summary>
    public partial class FeaturesTests : IDisposable
    {
        private readonly TestClient client = new TestClient();
        private readonly StringWriter log = new StringWriter();
        private readonly TextWriter console = Console.Out;

        public FeaturesTests()
        {
            Console.SetOut(log);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            client.Dispose();
            Assert.DoesNotMatch(@"\.(start|update|destroy)\(\) ", log.ToString());
        }

        /// <summary>Logs in, opens the 修行 hub and clicks its button; the screen opens whole.</summary>
        private void Open(string button, Action<JObject> edit = null)
        {
            if (edit != null)
            {
                client.EditPlayer(edit);
            }
            client.LogIn();
            client.Run("click MainUI/ButtonFeatures");
            if (button != null)
            {
                client.Run("click FeaturesUI/" + button);
            }
            client.Frames(2);
            Assert.DoesNotMatch(@"\.(start|update)\(\) ", log.ToString());
        }

        private static long Now()
        {
            return Helper.GetTimestamp();
        }

        [Fact]
        public void J34_TheOverviewShowsThePlayerAndBadgesWhatIsLeftToDo()
        {
            Open(null);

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

            client.Push(new CommonResponseModel(ResponseType.XunDaoStatus) { ValueInt32 = 2, ValueInt64 = 0 });
            Assert.DoesNotContain("！", client.Text("FeaturesUI/ButtonDaoFa/Text"));
        }

        [Fact]
        public void J35_DaoHangWuDaoSendsTheRowAndTimesAndShowsTheAnswers()
        {
            Open("ButtonDaoHang");
            client.Request<CommonRequestModel>(RequestType.DaoHangWuDaoStatus);
            const string row = "DaoHangUI/Viewport/Content/DaoHangItemUI/";
            Assert.Contains("凡人界大道", client.Text(row + "TextName"));
            Assert.Equal("0/2048", client.Text(row + "TextLevel"));

            client.Run("type " + row + "InputField 0");
            client.Run("click " + row + "ButtonWuDao");
            client.Run("type " + row + "InputField 3");
            client.Run("click " + row + "ButtonWuDao");
            var request = client.Request<CommonRequestModel>(RequestType.DaoHangWuDao);
            Assert.Equal(new int?[] { 1, 3 }, new[] { request.Id, request.Count });
            Assert.Equal(1, client.Count(RequestType.DaoHangWuDao));

            client.Push(new CommonResponseModel(ResponseType.DaoHangStatus) { Id = 1, ValueInt32 = 3, ValueInt64 = Now() });
            client.Frames(2);
            Assert.StartsWith("1/1", client.Text("DaoHangUI/PanelWuDao/TextWuDao"));
            Assert.Contains(":", client.Text(row + "ButtonWuDao/Text"));
            client.Run("click " + row + "ButtonWuDao");
            client.WaitForPopup("正在悟道");
            Assert.Equal(1, client.Count(RequestType.DaoHangWuDao));

            client.Push(new CommonResponseModel(ResponseType.DaoHangItemStatus) { Id = 1, ValueInt32 = 30, ValueInt64 = 2 });
            Assert.Equal("30/2048", client.Text(row + "TextLevel"));
            Assert.Equal("道心蒙尘+2", client.Text(row + "TextCount"));
        }
        [Fact]
        public void J36_RongHeTianDaoSendsTheRowAndTheFruitArrives()
        {
            Open("ButtonDaoGuo");
            client.Request<CommonRequestModel>(RequestType.DaoGuoStatus);
            const string row = "DaoGuoUI/PanelContent/ScrollViewVertical/Viewport/Content/DaoYuItemUI/";
            Assert.Contains("凡人界大道", client.Text(row + "TextName"));
            Assert.Equal("0/204", client.Text(row + "TextCount"));
            Assert.False(client.Shows("DaoGuoUI/ButtonAutoStatus"));
            client.Run("click DaoGuoUI/ButtonDaoGuo");
            client.WaitForPopup("暂无道果，请先融合天道");

            client.Run("click " + row + "ButtonAction");
            Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.RongHeTianDao).Id);
            client.Push(new CommonResponseModel(ResponseType.RongHeTianDaoStatus) { Id = 1, ValueInt32 = 1, ValueInt64 = Now() });
            client.Frames(2);
            Assert.Contains(":", client.Text(row + "ButtonAction/Text"));
            client.Run("click " + row + "ButtonAction");
            client.WaitForPopup("正在融合天道！请结束后再尝试");
            Assert.Equal(1, client.Count(RequestType.RongHeTianDao));

            var fruit = new DaoGuoResponseModel();
            fruit.DaoGuos.Add("{\"Id\":7,\"Quality\":2,\"Type\":1,\"AttributeTypes\":[1]}");
            client.Push(fruit);
            Assert.Equal("获得奖励", client.Text("RewardsDialogUI/Header/TextName"));
            Assert.Contains("金之道果·二阶", client.Text("RewardsDialogUI/ShiDaoRewards"));
            client.Run("click RewardsDialogUI/ButtonYes");
            client.Push(new CommonResponseModel(ResponseType.RongHeTianDaoUpdate) { Id = 1, ValueInt32 = 1 });
            Assert.Equal("1/204", client.Text(row + "TextCount"));
            Assert.Equal("【1/3】", client.Text("DaoGuoUI/TextDaoGuoCount"));
        }

        [Fact]
        public void J36_AutoRongTianIsSwitchedByTheServerAndThenFusesSeveralTimes()
        {
            Open("ButtonDaoGuo", p => p["GongFa"]["DaoShuItems"] = JArray.Parse("[{'Key':1,'Value':3},{'Key':2,'Value':2}]"));
            const string row = "DaoGuoUI/PanelContent/ScrollViewVertical/Viewport/Content/DaoYuItemUI/";
            Assert.Equal("开启融天", client.Text("DaoGuoUI/ButtonAutoStatus/Text"));

            client.Run("click DaoGuoUI/ButtonAutoStatus");
            Assert.Equal("开启融天后，可以自动融合天道", client.Text("NormalDialogUI/TextMessage"));
            client.Run("click NormalDialogUI/ButtonOK");
            client.Request<CommonRequestModel>(RequestType.AutoRongHeStatus);
            client.Push(new CommonResponseModel(ResponseType.AutoRongHeStatus) { Id = 1 });
            Assert.Equal("关闭融天", client.Text("DaoGuoUI/ButtonAutoStatus/Text"));
            Assert.Equal("融天", client.Text(row + "ButtonAction/Text"));

            client.Run("click " + row + "ButtonAction");
            Assert.Contains("自动融合天道<color=#66FF66>4</color>次", client.Text("NormalDialogUI/TextMessage"));
            client.Run("click NormalDialogUI/ButtonOK");
            Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.AutoRongHeTianDao).Id);
        }
    }
}
