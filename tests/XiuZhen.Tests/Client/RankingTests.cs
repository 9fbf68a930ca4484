/*
 * Checks the inner-world and player ranking screens. Each tab sends a ranking request with its
 * type in Id, and the pushed records become rows whose labels combine name, title, level and a
 * value that depends on the tab. The tests read the request sent on opening, toggle a tab and wait
 * until a second request is counted before reading it, then push a response and compare labels. In
 * the shown cases, a record's Id is what the screen displays as its rank.
 */
using Newtonsoft.Json.Linq;
using Xunit;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    public class RankingTests
    {
        /// <summary>
        /// The path has no index, so it reaches the first RankingItemUI; each test pushes a single
        /// record.
        /// </summary>
        private const string Row = "RankingUI/PanelContent/ScrollViewVertical/Viewport/Content/RankingItemUI/";

        [Fact]
        public void TheInnerWorldRankingListsTheWorldsOfATab()
        {
            using (var client = new TestClient())
            {
                // UniverseName 青云 ties the player to the world named 青云 in the pushed record.
                client.EditPlayer(p => p["UniverseName"] = "青云");
                client.LogIn();
                client.Run("click MainUI/ButtonJieMian");
                client.Run("click JieMianUI/ButtonJieMianRanking");
                Assert.Equal((int)UniverseRankType.Total, client.Request<CommonRequestModel>(RequestType.UniverseRanking).Id);
                Assert.Equal("QQ群：10000003", client.Text("UniverseRankingUI/TextWhite"));

                client.Run("toggle UniverseRankingUI/ButtonRankingXinYang on");
                // Toggling XinYang sends a second UniverseRanking request, and the wait lets
                // Request read that one rather than the first.
                client.WaitFor(() => client.Count(RequestType.UniverseRanking) == 2);
                Assert.Equal((int)UniverseRankType.XinYang, client.Request<CommonRequestModel>(RequestType.UniverseRanking).Id);
                var ranking = new UniverseRankingResponseModel();
                // Id 2 is shown as this world's rank. Level 15 and Shang 7 build the level line,
                // and XinYang 300 is the value shown on this tab.
                ranking.RankingRecords.Add(new UniverseRankingRecord { Id = 2, Name = "青云", OnwerName = "青云子", Level = 15, XinYang = 300, Shang = 7 });
                client.Push(ranking);
                const string row = "UniverseRankingUI/ScrollViewVertical/Viewport/Content/UniverseRankingItemUI/";
                Assert.Equal("我界排名 2", client.Text("UniverseRankingUI/TextRanking"));
                Assert.Equal("青云子\n<color=#66FF66>青云</color>", client.Text(row + "TextName"));
                Assert.Equal("<color=#66FF66>灵</color>·五阶·7", client.Text(row + "TextLevel"));
                Assert.Equal("300信仰", client.Text(row + "TextAge"));

                // The same model is pushed again under another name, so no record matches the
                // player's world and the rank reads 未上榜. An empty model then shows 未加入任何内世界 and no
                // rows.
                ranking.RankingRecords[0].Name = "玄冥";
                client.Push(ranking);
                Assert.Equal("我界排名 未上榜", client.Text("UniverseRankingUI/TextRanking"));

                client.Push(new UniverseRankingResponseModel());
                Assert.Equal("未加入任何内世界", client.Text("UniverseRankingUI/TextRanking"));
                Assert.False(client.Shows(row));
                client.AssertWhole();
            }
        }

        [Fact]
        public void TheInnerWorldRankingShowsATopLevelWorld()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonJieMian");
                client.Run("click JieMianUI/ButtonJieMianRanking");
                var ranking = new UniverseRankingResponseModel();
                // At Level 120 the world name turns #FFD400, instead of the #66FF66 shown for
                // Level 15.
                ranking.RankingRecords.Add(new UniverseRankingRecord { Id = 1, Name = "青云", OnwerName = "青云子", Level = 120, Shang = 1 });
                client.Push(ranking);
                const string row = "UniverseRankingUI/ScrollViewVertical/Viewport/Content/UniverseRankingItemUI/";
                Assert.Equal("青云子\n<color=#FFD400>青云</color>", client.Text(row + "TextName"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void ThePlayerRankingShowsTitlesLunHuiLevelAndRace()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonRanking");
                // Opening the ranking sends SameArea first, and the JinDi tab stays hidden for
                // this unedited player.
                Assert.Equal((int)RankType.SameArea, client.Request<CommonRequestModel>(RequestType.Ranking).Id);
                Assert.False(client.Shows("RankingUI/ButtonRankingJinDi"));

                var ranking = new RankingResponseModel();
                // Id 3 becomes both my rank and the row index. ChengHaoId 2 with count 8, LunHui
                // "[1]", XianYuan 3000, ZhongZuId 1 and IsZuZhang 1 feed the title, level and race
                // lines below.
                ranking.RankingRecords.Add(new RankingRecord
                {
                    Id = 3, Name = "青云子", Level = 850, Age = (long)client.Player.Age, ChengHaoId = 2, ChengHaoCount = 8,
                    XianYuan = 3000, LunHui = "[1]", ZhongZuId = 1, IsZuZhang = 1
                });
                client.Push(ranking);
                Assert.Equal("我的排名 3", client.Text("RankingUI/MyRanking/TextRanking"));
                Assert.Equal("3", client.Text(Row + "TextIndex"));
                Assert.Equal("<color=#00CCFF>太初界破界者</color>\n青云子", client.Text(Row + "TextName"));
                Assert.Equal("<color=#CC66FF>一世轮回</color>\n<color=#CC66FF>五十层</color>·<color=#66FF66>3000</color>", client.Text(Row + "TextLevel"));
                Assert.Equal("<color=#66FF66>人族·族长</color>\n1234年", client.Text(Row + "TextAge"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void ThePlayerRankingShowsATopLevelPlayer()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonRanking");
                var ranking = new RankingResponseModel();
                // Level 1000 makes the level line start with the red 圆满 text.
                ranking.RankingRecords.Add(new RankingRecord { Id = 1, Name = "道友", Level = 1000, LunHui = "[]" });
                client.Push(ranking);
                Assert.StartsWith("<color=#FF0000>圆满</color>", client.Text(Row + "TextLevel"));
                client.AssertWhole();
            }
        }

        /// <summary>
        /// Each case gives the tab to toggle, the RankType it must request, and the TextAge text
        /// the same record shows on that tab.
        /// </summary>
        [Theory]
        [InlineData("ButtonRankingSameLevel", RankType.SameLevel, "1234年")]
        [InlineData("ButtonRankingSameArea", RankType.SameArea, "1234年")]
        [InlineData("ButtonRankingDaoHang", RankType.DaoHang, "1年135天")]
        [InlineData("ButtonRankingShiDao", RankType.ShiDao, "88")]
        [InlineData("ButtonRankingZhongZu", RankType.ZhongZu, "1234年")]
        [InlineData("ButtonRankingJinDi", RankType.JinDi, "12 层")]
        [InlineData("ButtonRankingChuDao", RankType.ChuDao, "1500")]
        public void EachTabAsksForItsRankingAndShowsItsValue(string tab, RankType type, string value)
        {
            using (var client = new TestClient())
            {
                // One JinDi item is added so that the JinDi tab, hidden for an unedited player,
                // can be toggled.
                client.EditPlayer(p => p["JinDi"] = JObject.Parse("{'Items':[{'Id':1,'ZhongZuId':1,'ExploredLevel':3,'TiaoZhanLevel':3}]}"));
                client.LogIn();
                client.Run("click MainUI/ButtonRanking");
                client.Run("toggle RankingUI/" + tab + " on");
                client.WaitFor(() => client.Count(RequestType.Ranking) == 2);
                Assert.Equal((int)type, client.Request<CommonRequestModel>(RequestType.Ranking).Id);

                var ranking = new RankingResponseModel();
                // One record holds every tab's value, and each tab shows its own field: Age for
                // the year tabs, DaoHang 100000 as 1年135天, ShiDaoJiFen 88, JinDiLevel 12 and
                // ChuDao 1500.
                ranking.RankingRecords.Add(new RankingRecord
                {
                    Id = 1, Name = "道友", Level = 850, Age = (long)client.Player.Age, LunHui = "[]", XianYuan = 3000,
                    DaoHang = 100000, ShiDaoJiFen = 88, JinDiLevel = 12, ChuDao = 1500
                });
                client.Push(ranking);
                Assert.Equal(value, client.Text(Row + "TextAge"));
                // Only the SameArea tab ends its level line with the XianYuan value 3000.
                Assert.Equal(type == RankType.SameArea, client.Text(Row + "TextLevel").EndsWith("3000</color>"));
                client.AssertWhole();
            }
        }
    }
}
