/*
 * Tests the DaoGuo screen and the two lists it leads to. They are written as part of
 * FeaturesTests, so they share its client, its Open helper and its Dispose check. Each test shapes
 * the player data through Open's edit callback, clicks a button, reads the request the client
 * sent, then pushes a server response and checks the text and popups that follow. OpenFruits and
 * OpenDaoNians seed the fruit and DaoNian lists and leave the matching screen open. The JSON uses
 * single quotes, which Json.NET's JObject.Parse and JArray.Parse accept.
 */
using Newtonsoft.Json.Linq;
using Xunit;
using XiuZhen.Client;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    /// <summary>融合天道, 道果 and 道念.</summary>
    public partial class FeaturesTests
    {
        [Fact]
        public void RongHeTianDaoSendsTheRowAndTheFruitArrives()
        {
            Open("ButtonDaoGuo");
            // Opening the screen must have sent a DaoGuoStatus request, which this line reads.
            client.Request<CommonRequestModel>(RequestType.DaoGuoStatus);
            const string row = "DaoGuoUI/PanelContent/ScrollViewVertical/Viewport/Content/DaoYuItemUI/";
            Assert.Contains("凡人界大道", client.Text(row + "TextName"));
            Assert.Equal("0/204", client.Text(row + "TextCount"));
            // With no fruits yet, the auto button is hidden and the list button is refused with a
            // popup.
            Assert.False(client.Shows("DaoGuoUI/ButtonAutoStatus"));
            client.Run("click DaoGuoUI/ButtonDaoGuo");
            client.WaitForPopup("暂无道果，请先融合天道");

            client.Run("click " + row + "ButtonAction");
            Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.RongHeTianDao).Id);
            // The pushed status marks row 1 as running, started one hour (3600000 ms) before now.
            // A second action click is then refused, and the RongHeTianDao request count stays at
            // 1.
            client.Push(new CommonResponseModel(ResponseType.RongHeTianDaoStatus) { Id = 1, ValueInt32 = 1, ValueInt64 = Now() - 3600000 });
            client.Run("click " + row + "ButtonAction");
            client.WaitForPopup("正在融合天道！请结束后再尝试");
            Assert.Equal(1, client.Count(RequestType.RongHeTianDao));
            // By this point the client must also have sent an UpdateRongHeTianDao request.
            client.Request<CommonRequestModel>(RequestType.UpdateRongHeTianDao);

            // A DaoGuoResponseModel carrying one fruit as a JSON string opens the reward dialog
            // with that fruit's name.
            var fruit = new DaoGuoResponseModel();
            fruit.DaoGuos.Add("{\"Id\":7,\"Quality\":2,\"Type\":1,\"AttributeTypes\":[1]}");
            client.Push(fruit);
            Assert.Equal("获得奖励", client.Text("RewardsDialogUI/Header/TextName"));
            Assert.Contains("金之道果·二阶", client.Text("RewardsDialogUI/ShiDaoRewards"));
            client.Run("click RewardsDialogUI/ButtonYes");
            // Once the row update arrives, the row reads 1/204. The fruit count reads 【1/3】,
            // counting the fruit just received.
            client.Push(new CommonResponseModel(ResponseType.RongHeTianDaoUpdate) { Id = 1, ValueInt32 = 1 });
            Assert.Equal("1/204", client.Text(row + "TextCount"));
            Assert.Equal("【1/3】", client.Text("DaoGuoUI/TextDaoGuoCount"));
        }

        [Fact]
        public void AutoRongTianIsSwitchedByTheServerAndThenFusesSeveralTimes()
        {
            // Two DaoShuItems entries make the auto button show, and it starts in its off state.
            Open("ButtonDaoGuo", p => p["GongFa"]["DaoShuItems"] = JArray.Parse("[{'Key':1,'Value':3},{'Key':2,'Value':2}]"));
            const string row = "DaoGuoUI/PanelContent/ScrollViewVertical/Viewport/Content/DaoYuItemUI/";
            Assert.Equal("开启融天", client.Text("DaoGuoUI/ButtonAutoStatus/Text"));

            // Switching auto on asks first. Only the server's AutoRongHeStatus answer with Id 1
            // flips the label and turns the row button into the auto action.
            client.Run("click DaoGuoUI/ButtonAutoStatus");
            Assert.Equal("开启融天后，可以自动融合天道", client.Text("NormalDialogUI/TextMessage"));
            client.Run("click NormalDialogUI/ButtonOK");
            client.Request<CommonRequestModel>(RequestType.AutoRongHeStatus);
            client.Push(new CommonResponseModel(ResponseType.AutoRongHeStatus) { Id = 1 });
            Assert.Equal("关闭融天", client.Text("DaoGuoUI/ButtonAutoStatus/Text"));
            Assert.Equal("融天", client.Text(row + "ButtonAction/Text"));

            client.Run("click " + row + "ButtonAction");
            // With these DaoShuItems, the confirm dialog offers four automatic runs, and OK sends
            // AutoRongHeTianDao for row 1.
            Assert.Contains("自动融合天道<color=#66FF66>4</color>次", client.Text("NormalDialogUI/TextMessage"));
            client.Run("click NormalDialogUI/ButtonOK");
            Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.AutoRongHeTianDao).Id);
        }
        /// <summary>
        /// Two fruits: Id 7 with quality 5 and Type 1, and Id 8 with quality 2 and Type 11. The
        /// tests find each one under a different tab.
        /// </summary>
        private const string Fruits = "[{'Id':7,'Quality':5,'Type':1,'AttributeTypes':[1]},{'Id':8,'Quality':2,'Type':11,'AttributeTypes':[2]}]";

        private void OpenFruits(string daoLings = "{}")
        {
            // Assigning p["DaoGuo"] replaces the whole DaoGuo object, so only these fruits and
            // DaoLings exist. The default daoLings "{}" gives none.
            Open("ButtonDaoGuo", p =>
            {
                p["DaoGuo"] = JObject.Parse("{'Items':" + Fruits + ",'DaoLingItems':" + daoLings + "}");
                p["GongFa"]["DaoShuItems"] = JArray.Parse("[{'Key':1,'Value':3}]");
            });
            // Clicking the list button leaves DaoGuoListUI open for the test to use.
            client.Run("click DaoGuoUI/ButtonDaoGuo");
        }

        [Fact]
        public void FruitsAreUpgradedActivatedAndSwallowed()
        {
            OpenFruits();
            const string row = "DaoGuoListUI/ScrollViewVertical/Viewport/Content/DaoGuoItemUI/";
            // The default tab shows fruit 7. With two fruits held, the count reads 【2/3】.
            Assert.Contains("金之道果·五阶", client.Text(row + "TextName"));
            Assert.Equal("0/10", client.Text(row + "TextCount"));
            Assert.Equal("【2/3】", client.Text("DaoGuoListUI/TextDaoGuoCount"));
            // With no DaoLings, SuDao is refused by the client before any request is sent.
            client.Run("click " + row + "ButtonSuDao");
            client.WaitForPopup("塑道失败，缺少道灵，需要5个4阶道灵");

            client.Run("click " + row + "ButtonAction");
            Assert.Equal(7, client.Request<CommonRequestModel>(RequestType.UpgradeDaoGuo).Id);
            // An UpgradeDaoGuo answer with ValueInt32 1 moves the row from 0/10 to 1/10.
            client.Push(new CommonResponseModel(ResponseType.UpgradeDaoGuo) { Id = 7, ValueInt32 = 1 });
            Assert.Equal("1/10", client.Text(row + "TextCount"));
            client.Run("click " + row + "ButtonUse");
            Assert.Equal(7, client.Request<CommonRequestModel>(RequestType.JiHuoDaoGuo).Id);
            // Once the fruit is active, the use button reads Constant.Active and the sell button
            // is hidden.
            client.Push(new CommonResponseModel(ResponseType.JiHuoDaoGuoStatus) { Id = 7, ValueInt32 = 1 });
            Assert.Equal(Constant.Active, client.Text(row + "ButtonUse/Text"));
            Assert.False(client.Shows(row + "ButtonSell"));
            Assert.Contains("金", client.Text("DaoGuoListUI/TextDaoGuo"));

            // This tab shows fruit 8. Selling asks first, and the TunShiDaoGuo answer naming 8
            // removes its row and drops the count to 【1/3】.
            client.Run("toggle DaoGuoListUI/TabBarToggleGroupDaoGuo/GirdLayout/Viewport/Content/ButtonDaoGuoZhi on");
            Assert.Contains("木之道果·二阶", client.Text(row + "TextName"));
            client.Run("click " + row + "ButtonSell");
            client.Run("click NormalDialogUI/ButtonOK");
            Assert.Equal(8, client.Request<CommonRequestModel>(RequestType.SellDaoGuo).Id);
            client.Push(new CommonResponseModel(ResponseType.TunShiDaoGuo) { ValueInt32 = 8 });
            Assert.False(client.Shows(row + "TextName"));
            Assert.Equal("【1/3】", client.Text("DaoGuoListUI/TextDaoGuoCount"));
        }

        /// <summary>
        /// Each button confirms through NormalDialogUI before the request for fruit 7 is sent. The
        /// pushed answer then raises the expected popup.
        /// </summary>
        [Theory]
        [InlineData("ButtonHuaDao", RequestType.HuaDao, ResponseType.HuaDao, 1, null, "恭喜获得")]
        [InlineData("ButtonSuDao", RequestType.SuDao, ResponseType.DaoGuoChanged, 2, null, "塑道成功")]
        [InlineData("ButtonYuDao", RequestType.YuDao, ResponseType.DaoGuoChanged, null, "{'Id':7,'Quality':5,'Type':1,'AttributeTypes':[3]}", "育道成功")]
        public void HuaDaoSuDaoAndYuDaoAskFirstThenSendTheFruit(string button, short request, ResponseType answer, int? value, string message, string popup)
        {
            // Five DaoLings under key 4 are seeded, so SuDao passes the check that refused it in
            // the test above.
            OpenFruits("{'4':5}");
            client.Run("click DaoGuoListUI/ScrollViewVertical/Viewport/Content/DaoGuoItemUI/" + button);
            Assert.StartsWith("是否", client.Text("NormalDialogUI/TextMessage"));
            client.Run("click NormalDialogUI/ButtonOK");
            Assert.Equal(7, client.Request<CommonRequestModel>(request).Id);

            // Message is turned into double-quoted JSON before it is pushed. Only the YuDao case
            // carries a message, and that case leaves ValueInt32 null.
            client.Push(new CommonResponseModel(answer) { Id = 7, ValueInt32 = value, ValueInt64 = 5, Message = message?.Replace('\'', '"') });
            client.WaitForPopup(popup);
        }
        /// <summary>
        /// Path of the first DaoNian group row.
        /// </summary>
        private const string DaoNianGroup = "DaoNianUI/Viewport/Content/DaoNianGroupUI/";

        private void OpenDaoNians()
        {
            Open("ButtonDaoGuo", p =>
            {
                // Three DaoNian stacks at LocationId 2: 12 of quality 1, 4 of quality 2 and 2 of
                // quality 4.
                p["DaoGuo"] = JObject.Parse("{'DaoNianItems':[{'LocationId':2,'Quality':1,'Count':12},{'LocationId':2,'Quality':2,'Count':4},{'LocationId':2,'Quality':4,'Count':2}]}");
                p["GongFa"]["DaoShuItems"] = JArray.Parse("[{'Key':1,'Value':5}]");
            });
            client.Run("click DaoGuoUI/ButtonDaoNian");
        }

        [Fact]
        public void HeDaoChecksTheCountSendsItAndTheGroupRefills()
        {
            OpenDaoNians();
            // The header adds the stacks, 12 + 4 + 2 = 18, and the group shows the same total. The
            // first item shows its own 12.
            Assert.Equal("【道念】空间【18/25】", client.Text("DaoNianUI/TextName"));
            Assert.Contains("灵界大道", client.Text(DaoNianGroup + "TextName"));
            Assert.Equal("18", client.Text(DaoNianGroup + "TextCount"));
            Assert.Equal("(12)", client.Text(DaoNianGroup + "Content/DaoNianItemUI/TextCount"));

            client.Run("click " + DaoNianGroup + "Content/DaoNianItemUI");
            // The asserted counts fit five DaoNians of one quality per result. A count of 3 would
            // take 15 of the 12 and is refused; a count of 2 takes 10.
            client.Run("type DaoNianItemDialogUI/NumberSelector/InputField 3");
            client.Run("click DaoNianItemDialogUI/ButtonHeDao");
            client.WaitForPopup("合道失败，道念数量不足");
            client.Run("type DaoNianItemDialogUI/NumberSelector/InputField 2");
            client.Run("click DaoNianItemDialogUI/ButtonHeDao");
            var request = client.Request<CommonRequestModel>(RequestType.HeDao);
            // HeDao carries the location as Id, then the count and the source quality. The dialog
            // closes once the request is sent.
            Assert.Equal(new int?[] { 2, 2, 1 }, new[] { request.Id, request.Count, request.Quality });
            Assert.False(client.Shows("DaoNianItemDialogUI"));

            // After the answer, quality 1 falls from 12 to 2. The group total of 10 fits quality 2
            // rising from 4 to 6: 2 + 6 + 2 = 10.
            client.Push(new CommonResponseModel(ResponseType.HeDao) { Id = 2, ValueInt32 = 2, ValueInt64 = 1 });
            client.WaitForPopup("恭喜2个");
            Assert.Equal("10", client.Text(DaoNianGroup + "TextCount"));
            Assert.Equal("(2)", client.Text(DaoNianGroup + "Content/DaoNianItemUI/TextCount"));
        }

        /// <summary>
        /// Both actions ask first, then send one DaoNian of quality 1 from location 2.
        /// </summary>
        [Theory]
        [InlineData("ButtonNingDao", RequestType.NingDao, ResponseType.NingDao, "凝道成功")]
        [InlineData("ButtonHuaLing", RequestType.HuaLing, ResponseType.DaoLing, "并不获得道灵")]
        public void NingDaoAndHuaLingAskFirst(string button, short request, ResponseType answer, string popup)
        {
            OpenDaoNians();
            client.Run("click " + DaoNianGroup + "Content/DaoNianItemUI");
            client.Run("click DaoNianItemDialogUI/" + button);
            client.Run("click NormalDialogUI/ButtonOK");
            var sent = client.Request<CommonRequestModel>(request);
            Assert.Equal(new int?[] { 2, 1, 1 }, new[] { sent.Id, sent.Count, sent.Quality });

            client.Push(new CommonResponseModel(answer) { Id = 2, Count = 1, ValueInt32 = 1, ValueInt64 = 1 });
            client.WaitForPopup(popup);
            // The answer takes one from the quality 1 stack, which goes from 12 to 11.
            Assert.Equal("(11)", client.Text(DaoNianGroup + "Content/DaoNianItemUI/TextCount"));
        }

        [Fact]
        public void AutoHeDaoGoesOnWhileAQualityHasEnough()
        {
            OpenDaoNians();
            // The group's action button starts automatic HeDao after a confirm.
            client.Run("click " + DaoNianGroup + "ButtonAction");
            client.Run("click NormalDialogUI/ButtonOK");
            // The first round merges quality 1, where 12 DaoNians give Count 2.
            var first = client.Request<CommonRequestModel>(RequestType.HeDao);
            Assert.Equal(new int?[] { 2, 2, 1 }, new[] { first.Id, first.Count, first.Quality });

            client.Push(new CommonResponseModel(ResponseType.HeDao) { Id = 2, ValueInt32 = 2, ValueInt64 = 1 });
            // After the answer, the client sends a second HeDao by itself for quality 2. That
            // quality now holds 4 + 2 = 6, which gives Count 1.
            client.WaitFor(() => client.Count(RequestType.HeDao) == 2);
            var second = client.Request<CommonRequestModel>(RequestType.HeDao);
            Assert.Equal(new int?[] { 2, 1, 2 }, new[] { second.Id, second.Count, second.Quality });

            client.Push(new CommonResponseModel(ResponseType.HeDao) { Id = 2, ValueInt32 = 1, ValueInt64 = 2 });
            // After the second answer, quality 2 has 1 left, quality 3 has 1 and quality 4 has 2,
            // so no quality has enough. Five frames pass and no third request appears.
            client.Frames(5);
            Assert.Equal(2, client.Count(RequestType.HeDao));
        }
    }
}
