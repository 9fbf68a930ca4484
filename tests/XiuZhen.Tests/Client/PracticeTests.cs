/*
 * Drives the practice hub and the screens under it, checking labels, popups and the requests each
 * action sends. Most tests log in, sometimes after editing the player's JSON, then open the
 * practice hub from MainUI and a feature button from there. SelectTab switches a screen's location
 * tab and returns the path of its first row. Texts joins several labels of one row so a single
 * string comparison covers them. Guarded actions are checked twice: first a popup with
 * client.Count showing no request sent, then the request once the condition is met by pushing exp,
 * materials or player edits. The server answers pushed afterwards update both Player and the
 * labels.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using Xunit;
using XiuZhen.Client;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    public class PracticeTests
    {
        /// <summary>
        /// Tabs and Rows are appended to a screen name, as in LianDanUI + Rows, because every
        /// feature screen shares this layout below its root.
        /// </summary>
        private const string Tabs = "/TabBarToggleGroupWeiMian/GirdLayout/Viewport/Content";
        private const string Rows = "/PanelContent/ScrollViewVertical/Content";
        /// <summary>
        /// Label paths read from each title row, in the order they appear in the expected strings:
        /// name, buff, the activate button's text, then the description.
        /// </summary>
        private static readonly string[] TitleRow = { "TextName", "TextBuff", "ButtonActive/Text", "TextDescription" };

        [Fact]
        public void TheHubMarksWhatCanBeUpgradedAndShowsTheLog()
        {
            using (var client = new TestClient())
            {
                // DanYao items 1 to 4 get 10 each. The LianDan button then shows its plain label,
                // while LianQi, left unedited, shows the coloured label with the exclamation mark.
                client.EditPlayer(p => p["DanYao"]["MadeItems"] = JArray.FromObject(
                    Enumerable.Range(1, 4).Select(i => new { Key = i, Value = 10 })));
                client.LogIn();
                // Two log events are pushed: a default one, and one with Age 12340000 and Level
                // 84. The log lists the later one first, showing Age 12340000 as year 1234, and
                // the default one second as year 0.
                client.Push(new LogEventsResponseModel { LogEvents = { new LogEventRecord(), new LogEventRecord { Age = 12340000, Level = 84 } } });

                client.Run("click MainUI/ButtonPractice");

                Assert.Equal("炼丹", client.Text("PracticeUI/ButtonLianDan/Text"));
                Assert.Equal("<color=#00CCFF>炼器！</color>", client.Text("PracticeUI/ButtonLianQi/Text"));
                Assert.True(client.Shows("PracticeUI/ButtonPlayerTitle"));
                var lines = client.Text("PracticeUI/TextXiuZhenLog").Split(Environment.NewLine);
                Assert.Equal("第<color=#66FF66>1234</color>年,<color=#66FF66>青云子</color>历经千辛万苦，突破至<color=#66FF66>"
                    + "<color=#FFD400>鸿蒙界</color>·<color=#CC66FF>四十一层</color></color>境界", lines[0]);
                Assert.Equal("第<color=#66FF66>0</color>年,<color=#66FF66>青云子</color>开始修真之旅", lines[1]);
                client.AssertWhole();
            }
        }

        /// <summary>
        /// Each case gives the hub button, the screen it opens, its FeatureType, text found in the
        /// first row of the fourth location, and the TextCount label expected once item 4 reaches
        /// 1.
        /// </summary>
        [Theory]
        [InlineData("ButtonLianDan", "LianDanUI", FeatureType.LianDan, "丹四", "1/10")]
        [InlineData("ButtonLianQi", "LianQiUI", FeatureType.LianQi, "器四", "<color=#66FF66>武器</color>")]
        [InlineData("ButtonZiZhi", "ZiZhiUI", FeatureType.ZiZhi, "资四", "一阶")]
        [InlineData("ButtonRouTi", "BodyUI", FeatureType.Body, "体四", "一阶")]
        [InlineData("ButtonLingHun", "SoulUI", FeatureType.Soul, "魂四", "一重")]
        [InlineData("ButtonGongFa", "GongFaUI", FeatureType.GongFa, "功四", "一级")]
        [InlineData("ButtonBenMing", "BenMingUI", FeatureType.BenMing, "剑四", "一品")]
        [InlineData("ButtonZhenFa", "ZhenFaUI", FeatureType.ZhenFa, "阵四", "一星")]
        [InlineData("ButtonZhiFu", "FuZhouUI", FeatureType.FuZhou, "符四", "一星符文")]
        [InlineData("ButtonKuiLei", "KuiLeiUI", FeatureType.KuiLei, "傀四", "<color=#66FF66>躯干</color>")]
        [InlineData("ButtonChongWu", "ChongWuUI", FeatureType.ChongWu, "四阶灵宠·兽", "一阶")]
        [InlineData("ButtonLiLian", "LiLianUI", FeatureType.LiLian, "历四", "10%")]
        [InlineData("ButtonZongMen", "ZongMenUI", FeatureType.ZongMen, "宗四", "<color=#66FF66>外门弟子</color>")]
        [InlineData("ButtonDaoTu", "DaoTuUI", FeatureType.DaoTu, "图四", "一阶")]
        [InlineData("ButtonDaoLv", "DaoLvUI", FeatureType.DaoLv, "侣四·道侣四", "一次")]
        [InlineData("ButtonZhuanSheng", "ZhuanShengUI", FeatureType.ZhuanSheng, "转四", "10%")]
        public void EachFeatureScreenUpgradesAnItemOfTheSelectedLocation(string button, string screen, FeatureType type, string name, string count)
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonPractice");
                client.Run("click PracticeUI/" + button);
                var tabs = client.Host.Find(screen + Tabs);
                // Every feature screen has the same four location tabs, read here in child order.
                Assert.Equal("凡人界 灵界 神界 鸿蒙界", string.Join(" ", Enumerable.Range(0, 4).Select(i => Texts(tabs.GetChild(i), "Text"))));

                var row = SelectTab(client, screen, 3);
                Assert.Contains(name, client.Text(row + "TextName"));
                Assert.Equal("暂无加成", client.Text(row + "TextBuff"));
                // While exp is low, the action only shows the ExpNotEnough popup and sends
                // nothing. After exp of 1e8 is pushed, the same click sends UpgradePractice.
                client.Push(new ExpResponseModel(new Number(1), new Number(1)));
                client.Run("click " + row + "ButtonAction");
                client.WaitForPopup(Constant.ExpNotEnough);
                Assert.Equal(0, client.Count(RequestType.UpgradePractice));

                client.Push(new ExpResponseModel(new Number(1e8), new Number(1)));
                client.Run("click " + row + "ButtonAction");
                var request = client.Request<CommonRequestModel>(RequestType.UpgradePractice);
                // The request carries item key 4 in Id and the feature's FeatureType value in
                // Count; the answer returns the same pair.
                Assert.Equal(new int?[] { 4, (int)type }, new[] { request.Id, request.Count });

                client.Push(new CommonResponseModel(ResponseType.UpgradePractice) { Id = 4, Count = (int)type, ValueInt32 = 1 });
                // The answer's ValueInt32 1 becomes MadeItems entry 4 for that feature. The row's
                // buff then leaves 暂无加成, matches the screen's overall PanelBuff, and the action
                // button stays enabled.
                Assert.Equal(1, Helper.GetBaseFeature(client.Player, type).MadeItems.Get(4).Value);
                Assert.Equal(count, client.Text(row + "TextCount"));
                Assert.NotEqual("暂无加成", client.Text(row + "TextBuff"));
                Assert.Equal(client.Text(row + "TextBuff"), client.Text(screen + "/PanelBuff/TextBuff"));
                Assert.True(client.Host.Find(row + "ButtonAction").GetComponent<Button>().enabled);
                client.AssertWhole();
            }
        }

        [Fact]
        public void HidingCompletedItemsHidesTheirLocationsAndIsRemembered()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonPractice");
                client.Run("click PracticeUI/ButtonLianDan");
                // With the option off, the first tab lists the first DanYao item.
                Assert.Contains("丹一", client.Text(SelectTab(client, "LianDanUI", 0) + "TextName"));

                // Turning the option on hides the first two location tabs, and the list moves to
                // the third location's item 丹三.
                client.Run("toggle LianDanUI/PanelItemTitle/ToggleOption on");
                var tabs = client.Host.Find("LianDanUI" + Tabs);
                Assert.Equal(new[] { false, false, true, true }, Enumerable.Range(0, 4).Select(i => tabs.GetChild(i).gameObject.activeSelf));
                Assert.Contains("丹三", client.Text("LianDanUI" + Rows + "/DanYaoItemUI/TextName"));

                // After leaving and reopening LianDanUI, and one frame to rebuild, the toggle is
                // still on and the list is still filtered.
                client.Run("click LianDanUI/ButtonReturn");
                client.Run("click PracticeUI/ButtonLianDan");
                client.Frames();
                Assert.Contains("LianDanUI/PanelItemTitle/ToggleOption [toggle] on", client.Host.Screen());
                Assert.Contains("丹三", client.Text("LianDanUI" + Rows + "/DanYaoItemUI/TextName"));

                // Turning the option off brings back all four tabs.
                client.Run("toggle LianDanUI/PanelItemTitle/ToggleOption off");
                tabs = client.Host.Find("LianDanUI" + Tabs);
                Assert.All(Enumerable.Range(0, 4), i => Assert.True(tabs.GetChild(i).gameObject.activeSelf));
            }
        }

        [Fact]
        public void AnItemAboveThePlayersLevelWarns()
        {
            using (var client = new TestClient())
            {
                // Level and Exp.Level are both 803, and DanYao item 4 is at 5; for this player,
                // item 4's button reads LevelNotEnough.
                client.EditPlayer(p =>
                {
                    p["Level"] = 803;
                    p["Exp"]["Level"] = 803;
                    ((JArray)p["DanYao"]["MadeItems"]).Add(JObject.FromObject(new { Key = 4, Value = 5 }));
                });
                client.LogIn();
                client.Run("click MainUI/ButtonPractice");
                client.Run("click PracticeUI/ButtonLianDan");
                var row = SelectTab(client, "LianDanUI", 3);
                Assert.Equal(Constant.LevelNotEnough, client.Text(row + "ButtonAction/Text"));

                client.Run("click " + row + "ButtonAction");

                // The popup starts with the level warning, and no UpgradePractice request is sent.
                client.WaitForPopup("当前境界不足，需");
                Assert.Equal(0, client.Count(RequestType.UpgradePractice));
            }
        }

        [Fact]
        public void GanWuSpendsDunWuDianForExp()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonPractice");
                client.Run("click PracticeUI/ButtonGongFa");
                Assert.Equal("5000", client.Text("GongFaUI/TextDunWu"));

                // An amount of 0 is refused with a popup before any request; an amount of 30 is
                // sent as the request's Count.
                client.Run("type GongFaUI/NumberSelector/InputField 0");
                client.Run("click GongFaUI/ButtonGanWu");
                client.WaitForPopup("顿悟点不足，无法感悟");
                Assert.Equal(0, client.Count(RequestType.GanWu));

                client.Run("type GongFaUI/NumberSelector/InputField 30");
                client.Run("click GongFaUI/ButtonGanWu");
                Assert.Equal(30, client.Request<CommonRequestModel>(RequestType.GanWu).Count);

                // The answers are pushed as the server would send them: DunWuDian falls to 4970
                // (5000 minus 30), and exp of 3e8 is shown as 3亿.
                client.Push(new MaterialsResponseModel { Materials = { new ResourceRecord(ResourceType.DunWuDian, 4970L) } });
                client.Push(new ExpResponseModel(new Number(3e8), new Number(2e8)));
                Assert.Equal("4970", client.Text("GongFaUI/TextDunWu"));
                Assert.Equal("<color=#66FF66>3亿</color>", client.Text("GongFaUI/PanelExp/TextExp"));

                // The 30 typed on GongFaUI appears in LianDanUI's selector too, so both screens'
                // number selectors read the same value.
                client.Run("click GongFaUI/ButtonReturn");
                client.Run("click PracticeUI/ButtonLianDan");
                Assert.Contains("LianDanUI/NumberSelector/InputField [input] 30", client.Host.Screen());
                client.AssertWhole();
            }
        }

        [Fact]
        public void ActivatingATitleChangesTheExpBuff()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonPractice");
                client.Run("click PracticeUI/ButtonPlayerTitle");
                var rows = client.Host.Find("ChengHaoUI/Viewport/Content");
                // Row 0 is the active title at 20% and row 1 an inactive title at 60%; the buffer
                // panel shows the active 20%.
                Assert.Equal("<color=#00CCFF>太初界破界者</color> 获得修为增加20% 已激活 修为加成20%，太初界称号", Texts(rows.GetChild(0), TitleRow));
                Assert.Equal("<color=#FFD400>天骄</color> 获得修为增加60% 激活 修为加成60%", Texts(rows.GetChild(1), TitleRow));
                Assert.StartsWith("<color=#66FF66>20%</color>", client.Text("ChengHaoUI/PanelOptions/PanelBuffer/TextBuffer"));

                // Row 1's button is pressed by invoking its onClick. The request then carries
                // title Id 6 and Count 0.
                rows.GetChild(1).Find("ButtonActive").GetComponent<Button>().onClick.Invoke();
                var request = client.Request<CommonRequestModel>(RequestType.ActiveChengHao);
                Assert.Equal(new int?[] { 6, 0 }, new[] { request.Id, request.Count });

                // ChengHaoChanged with Id 6 makes that title the active one. Its 60% becomes a
                // Buff of 1.6, checked to six decimals, and the two rows swap their 激活 and 已激活
                // labels.
                client.Push(new CommonResponseModel(ResponseType.ChengHaoChanged) { Id = 6, ValueInt32 = 0 });
                Assert.Equal(1.6, client.Player.ChengHao.Buff, 6);
                Assert.Contains(" 激活 ", Texts(rows.GetChild(0), TitleRow));
                Assert.Contains(" 已激活 ", Texts(rows.GetChild(1), TitleRow));
                Assert.StartsWith("<color=#66FF66>60%</color>", client.Text("ChengHaoUI/PanelOptions/PanelBuffer/TextBuffer"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void APoJieZheFightIsReplayedAndCountsTowardsTheDailyLimit()
        {
            using (var client = new TestClient())
            {
                // AttackPoJieZhe starts at 4. The single fight below raises it to 5, after which
                // the next attempt is refused.
                client.EditPlayer(p => p["ChengHao"]["AttackPoJieZhe"] = 4);
                client.LogIn();
                client.Run("click MainUI/ButtonPractice");
                client.Run("click PracticeUI/ButtonPlayerTitle");
                client.Run("click ChengHaoUI/ButtonPoJieZhe");
                client.Request<CommonRequestModel>(RequestType.GetPoJieZhe);
                var ranking = new RankingResponseModel();
                // ChengHaoId 2 with count 9 produces the title line and Level 899 the red level
                // text read below.
                ranking.RankingRecords.Add(new RankingRecord { Name = "玄冥", Level = 899, ChengHaoId = 2, ChengHaoCount = 9 });
                client.Push(ranking);
                const string Row = "PoJieChengHaoUI/Viewport/Content/PoJieZheItemUI/";
                Assert.Equal("<color=#00CCFF>鸿蒙界破界者</color>" + Helper.NewLine + "玄冥", client.Text(Row + "TextName"));
                Assert.Equal("<color=#FF0000>九十九层</color>", client.Text(Row + "TextLevel"));

                // The attack request names the ranked player. The battle answer lists both members
                // as colon-separated strings and holds one crit record.
                client.Run("click " + Row + "ButtonActive");
                Assert.Equal("玄冥", client.Request<CommonRequestModel>(RequestType.AttackPoJieZhe).Name);
                var battle = new BattleResponseModel { BattleType = BattleResultType.AttackPoJieZhe, Members = { "1:青云子:1000:1:0:-1", "2:玄冥:2000:2:0:-1" } };
                battle.Records.Add(new BattleRecord { AttackerId = 1, Damage = 1000, DamageType = DamageType.Crit, Killed = 1 });
                client.Push(battle);
                // The battle answer itself raises AttackPoJieZhe to 5. The result dialog reads
                // 战斗失败, and once it is dismissed the log contains the crit text.
                Assert.Equal(5, client.Player.ChengHao.AttackPoJieZhe);
                Assert.Equal("妖族·玄冥", client.Text("BattleRecordUI/ScrollViewDefender/Viewport/Content/BattleUnitRight/TextName"));
                client.WaitFor(() => client.Shows("RewardsDialogUI"));
                Assert.Equal("战斗失败", client.Text("RewardsDialogUI/Header/TextName"));
                client.Run("click RewardsDialogUI/ButtonYes");
                Assert.Contains("暴击", client.Text("BattleRecordUI/LogView/Image/TextBattleLog"));
                // Thirty frames let the replay run before the record screen is closed.
                client.Frames(30);
                client.Run("click BattleRecordUI/ButtonClose");

                // The second attack is refused with a popup, so only one AttackPoJieZhe request is
                // counted.
                client.Run("click " + Row + "ButtonActive");
                client.WaitForPopup("挑战次数已经用完，请明日再试");
                Assert.Equal(1, client.Count(RequestType.AttackPoJieZhe));
                client.AssertWhole();
            }
        }

        [Fact]
        public void TheHolderOfThisLocationsTitleCannotFightForIt()
        {
            using (var client = new TestClient())
            {
                // Adding the title pair [9, 3] makes the button show a popup, and PoJieChengHaoUI
                // never opens.
                client.EditPlayer(p => ((JArray)p["ChengHao"]["ChengHaos"]).Add(new JArray(9, 3)));
                client.LogIn();
                client.Run("click MainUI/ButtonPractice");
                client.Run("click PracticeUI/ButtonPlayerTitle");

                client.Run("click ChengHaoUI/ButtonPoJieZhe");

                client.WaitForPopup("已有此界破界者称号");
                Assert.False(client.Shows("PoJieChengHaoUI"));
            }
        }

        [Fact]
        public void YuanLiAndShuXingStayClosed()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonPractice");
                client.Run("click PracticeUI/ButtonPlayerTitle");
                // YuanLi only shows the not-open popup; ZiZhiUI opens but keeps its second
                // function button hidden.
                client.Run("click ChengHaoUI/ButtonYuanLi");
                client.WaitForPopup("该功能暂未开放");
                Assert.False(client.Shows("YuanLiUI"));

                client.Run("click ChengHaoUI/ButtonReturn");
                client.Run("click PracticeUI/ButtonZiZhi");
                Assert.True(client.Shows("ZiZhiUI"));
                Assert.False(client.Shows("ZiZhiUI/ButtonFunction2"));
            }
        }

        /// <summary>Switches the location tab on as the user does; returns the path of the list's first row.</summary>
        private static string SelectTab(TestClient client, string screen, int index)
        {
            // Setting isOn from code runs the toggle's listeners as a click would, and one frame
            // lets the list rebuild before its first child is read.
            client.Host.Find(screen + Tabs).GetChild(index).GetComponent<Toggle>().isOn = true;
            client.Frames();
            // The first row's own object name goes into the path, so it matches whatever row
            // object that screen builds.
            return screen + Rows + "/" + client.Host.Find(screen + Rows).GetChild(0).gameObject.name + "/";
        }

        private static string Texts(UnityEngine.Transform row, params string[] paths)
        {
            // Reads each path's Text under the row and joins the results with single spaces.
            return string.Join(" ", paths.Select(p => row.Find(p).GetComponent<Text>().text));
        }
    }
}
