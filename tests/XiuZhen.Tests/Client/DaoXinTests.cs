/*
 * Tests the DaoXin screen opened from the main screen's ad button. It covers the ad-backed DaoXin
 * request with its five-per-period count and cooldown, the WuDao task that adds a TianDao to a
 * row, and the GongDe shop with its visibility rules. Each test owns a client, edits player data
 * before LogIn where needed, and answers the client's requests by pushing responses.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using XiuZhen.Client;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    public class DaoXinTests
    {
        [Fact]
        public void AWatchedAdAsksForDaoXinAndStartsTheCooldown()
        {
            using (var client = new TestClient())
            {
                // RequestedCount 3 shows as (3/5). AdDelay gives the cooldown that blocks the
                // final click of the test.
                client.EditPlayer(p =>
                {
                    p["DaoXin"]["RequestedCount"] = 3;
                    p["AdDelay"] = 600000;
                });
                client.LogIn();
                client.Run("click MainUI/ButtonAd");
                Assert.Equal("2048", client.Text("DaoXinUI/TextDaoXin"));
                Assert.Equal("(3/5)", client.Text("DaoXinUI/ButtonDaoXin/TextCount"));

                // The request goes out in steps: a confirm, a PrepareAd request and its answer,
                // then ViewAd. At count 3 the ViewAd request carries Id 0, while the next test's
                // default player sends Id 1.
                client.Run("click DaoXinUI/ButtonDaoXin");
                Assert.StartsWith("即将观看广告，确定继续？", client.Text("NormalDialogUI/TextMessage"));
                client.Run("click NormalDialogUI/ButtonOK");
                client.Request<CommonRequestModel>(RequestType.PrepareAd);

                Ad.RewardNextAd();
                client.Push(new CommonResponseModel(ResponseType.PrepareAd));
                Assert.Equal(0, client.Request<CommonRequestModel>(RequestType.ViewAd).Id);

                // The DaoXin answer with Id 4 moves the count to (4/5). The shown value goes from
                // 2048 to 2148, the gain of 100 named in the popup.
                client.Push(new CommonResponseModel(ResponseType.DaoXin) { Id = 4, ValueInt32 = 2100 });
                client.WaitForPopup("获得 100【道心】");
                Assert.Equal("2148", client.Text("DaoXinUI/TextDaoXin"));
                Assert.Equal("(4/5)", client.Text("DaoXinUI/ButtonDaoXin/TextCount"));
                // A digit on the button marks the running cooldown. A click during the cooldown is
                // refused, and PrepareAd stays at one request.
                Assert.Matches(@"\d", client.Text("DaoXinUI/ButtonDaoXin/Text"));
                client.Run("click DaoXinUI/ButtonDaoXin");
                client.WaitForPopup("道友请稍后再尝试淬炼道心");
                Assert.Equal(1, client.Count(RequestType.PrepareAd));
                client.AssertWhole();
            }
        }

        [Fact]
        public void TheFirstAdsNeedNoAdAndTheLastOneWarns()
        {
            using (var client = new TestClient())
            {
                // With default data there is no confirm dialog: the click leads straight to the
                // PrepareAd request.
                client.LogIn();
                client.Run("click MainUI/ButtonAd");
                client.Run("click DaoXinUI/ButtonDaoXin");
                client.Request<CommonRequestModel>(RequestType.PrepareAd);
                client.Push(new CommonResponseModel(ResponseType.PrepareAd));
                Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.ViewAd).Id);

                // Id 5 uses the last of the five. The next click is refused with a popup, and no
                // second PrepareAd is sent.
                client.Push(new CommonResponseModel(ResponseType.DaoXin) { Id = 5, ValueInt32 = 2100 });
                client.Run("click DaoXinUI/ButtonDaoXin");
                client.WaitForPopup("淬炼道心失败，请百年后再尝试，每百年增加5次机会");
                Assert.Equal(1, client.Count(RequestType.PrepareAd));
            }
        }

        [Fact]
        public void WuDaoRunsATaskThenAddsATianDao()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonAd");
                // The test waits until two WuDaoStatus requests have gone out before reading the
                // rows.
                client.WaitFor(() => client.Count(RequestType.WuDaoStatus) == 2);
                // Row 8 of the content list is the one under test. Text and Click take that row
                // plus a path relative to it.
                var row = client.Host.Find("DaoXinUI/Viewport/Content").GetChild(8);
                Assert.Equal("<color=#FFD400>鸿蒙界大道</color>", client.Text(row, "TextName"));
                Assert.Equal("<color=#FFD400>金之道·木之道·水之道</color>", client.Text(row, "TextBuff"));
                Assert.Equal("75/108", client.Text("DaoXinUI/TextTianDao"));

                client.Click(row, "PanelTwoTextAndButton/ButtonAction");
                Assert.Equal(9, client.Request<CommonRequestModel>(RequestType.WuDao).Id);
                // hour is one hour of task time passed through BuffHelper.GetTimeBuff. A start
                // time of now minus hour plus 1000 ms leaves about a second to run.
                var hour = BuffHelper.GetTimeBuff(client.Player, null, 3600 * 1000);
                client.Push(new CommonResponseModel(ResponseType.WuDaoStatus) { Id = 9, ValueInt64 = Helper.GetTimestamp() - hour + 1000 });
                // While the task runs, the progress bar shows and another WuDao click is refused.
                Assert.True(client.Shows("DaoXinUI/ProgressBar/ImageBg"));
                client.Click(row, "PanelTwoTextAndButton/ButtonAction");
                client.WaitForPopup("正在感悟");
                Assert.Equal(1, client.Count(RequestType.WuDao));
                // The test then waits for a third WuDaoStatus request, to come after that last
                // second runs out.
                client.WaitFor(() => client.Count(RequestType.WuDaoStatus) == 3);

                // WuDaoUpdate with ValueInt32 4 adds a fourth TianDao line to the row and raises
                // the total from 75 to 76. The empty status clears LearningTask.
                client.Push(new CommonResponseModel(ResponseType.WuDaoUpdate) { Id = 9, ValueInt32 = 4 });
                client.Push(new CommonResponseModel(ResponseType.WuDaoStatus));
                Assert.Null(client.Player.DaoXin.LearningTask);
                Assert.Equal("<color=#FFD400>金之道·木之道·水之道" + Helper.NewLine + "火之道</color>", client.Text(row, "TextBuff"));
                Assert.Equal("76/108", client.Text("DaoXinUI/TextTianDao"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void TheGongDeShopSellsARenameAndARaceChange()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonAd");
                client.Run("click DaoXinUI/ButtonShop");
                // The shop starts at 500 GongDe with one of each item. Each purchase's answer
                // raises the shown count: 1 to 2, and 1 to 3.
                Assert.Equal("500", client.Text("ShopUI/PanelGongDe/TextValue"));
                Assert.Equal("<color=#66FF66>200功德</color>", client.Text("ShopUI/PanelChangeName/TextCost"));
                Assert.Equal("1", client.Text("ShopUI/PanelChangeName/TextCount"));
                Assert.Equal("1", client.Text("ShopUI/PanelChangeZhongZu/TextCount"));

                client.Run("click ShopUI/PanelChangeName/ButtonBuyChangeName");
                client.Request<CommonRequestModel>(RequestType.GongDeBuyChangeName);
                client.Push(new CommonResponseModel(ResponseType.GongDeChangeName) { ValueInt32 = 1 });
                Assert.Equal("2", client.Text("ShopUI/PanelChangeName/TextCount"));

                client.Run("click ShopUI/PanelChangeZhongZu/ButtonBuyChangeZhongZu");
                client.Request<CommonRequestModel>(RequestType.GongDeBuyChangeZhongZu);
                client.Push(new CommonResponseModel(ResponseType.GongDeChangeZhongZu) { ValueInt32 = 2 });
                Assert.Equal("3", client.Text("ShopUI/PanelChangeZhongZu/TextCount"));
                client.AssertWhole();
            }
        }

        /// <summary>
        /// With 200 GongDe the shop button is hidden. The race-change panel shows only when LunHuis
        /// has at least one entry.
        /// </summary>
        [Theory]
        [InlineData(500, "[1]", true, true)]
        [InlineData(500, "[]", true, false)]
        [InlineData(200, "[1]", false, false)]
        public void TheShopShowsAbove200GongDeAndItsRaceChangeAfterALunHui(int gongDe, string lunHuis, bool shop, bool zhongZu)
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p =>
                {
                    p["GongDe"] = gongDe;
                    p["LunHui"]["LunHuis"] = JArray.Parse(lunHuis);
                });
                client.LogIn();
                client.Run("click MainUI/ButtonAd");
                Assert.Equal(shop, client.Shows("DaoXinUI/ButtonShop"));
                if (shop)
                {
                    client.Run("click DaoXinUI/ButtonShop");
                    Assert.Equal(zhongZu, client.Shows("ShopUI/PanelChangeZhongZu"));
                }
            }
        }
    }
}
