using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    public class FeaturesFightTests : IDisposable
    {
        private readonly StringWriter log = new StringWriter();
        private readonly TextWriter console = Console.Out;

        public FeaturesFightTests()
        {
            Console.SetOut(log);
        }

        public void Dispose()
        {
            Console.SetOut(console);
        }

        [Fact]
        public void J47_YaoYuChallengesAndSweepsItsGuards()
        {
            using (var client = new TestClient())
            {
                Open(client, "FeaturesUI/ButtonYuDao", "YuDaoUI/ButtonYaoYu");
                client.Request<CommonRequestModel>(RequestType.SweepYaoYuStatus);
                const string rows = "YaoYuUI/Viewport/Content";
                Assert.Equal(9, client.Host.Find(rows).childCount);
                Assert.Contains("凡人界-妖域", Text(client, rows, 0, "TextName"));
                Assert.Equal("0/36", client.Text("YaoYuUI/PanelChongWu/TextYaoHun"));

                Click(client, rows, 0, "ButtonSaoDang");
                client.WaitForPopup("请先挑战守卫");
                Click(client, rows, 0, "ButtonTiaoZhan");
                Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.TiaoZhanYaoYu).Id);

                client.Push(new CommonResponseModel(ResponseType.TiaoZhanYaoYu) { Id = 1, ValueInt32 = 1 });
                client.Push(Battle(BattleResultType.TiaoZhanYaoYu, "1:护卫:500:0:0:-1:10"));
                Assert.Contains("凡人阶护卫", client.Text("BattleRecordUI/ScrollViewDefender/Viewport/Content/BattleUnitRight/TextName"));
                EndBattle(client);
                Assert.Equal("1/10", Text(client, rows, 0, "TextCount"));
                Assert.StartsWith("2分钟可以获得2妖魂，3内丹", Text(client, rows, 0, "TextCost"));

                Click(client, rows, 0, "ButtonSaoDang");
                Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.SweepYaoYu).Id);
                client.Push(new CommonResponseModel(ResponseType.SweepYaoYuStatus) { Id = 1, ValueInt32 = 2, ValueInt64 = Helper.GetTimestamp() });
                client.Frames(2);
                Assert.Matches(@"^00:0\d:\d\d$", Text(client, rows, 0, "ButtonSaoDang/Text"));

                var pet = "{\"Id\":1,\"LocationId\":2,\"Type\":1,\"Jie\":1,\"Level\":1,\"XiangXingId\":1}";
                client.Push(new ChongWuResponseModel { ChongWuItemJson = pet, YaoHun = 2, NeiDan = 3 });
                Assert.Contains("灵界", client.Text("RewardsDialogUI/ShiDaoRewards"));
                client.Run("click RewardsDialogUI/ButtonYes");
                Assert.Equal("1/36", client.Text("YaoYuUI/PanelChongWu/TextYaoHun"));
                Whole();
            }
        }

        [Fact]
        public void J48_XiangXingUpgradesAndResets()
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p => p["XiangXing"] = JObject.Parse("{'CanReset':true,'Items':[{'Id':1,'Level':140},{'Id':2},{'Id':3},{'Id':4},{'Id':5}]}"));
                Open(client, "FeaturesUI/ButtonXiangXing");
                const string rows = "XiangXingUI/Viewport/Content";
                Assert.Equal(5, client.Host.Find(rows).childCount);
                Assert.Contains("金", client.Text("XiangXingUI/TextXiangXin"));
                Assert.Equal("140/140", Text(client, rows, 0, "TextCount"));

                Click(client, rows, 0, "ButtonAction");
                client.WaitForPopup("此相性在当前位面已满级");
                Click(client, rows, 1, "ButtonAction");
                Assert.Equal(2, client.Request<CommonRequestModel>(RequestType.UpgradeXiangXing).Id);
                client.Push(new CommonResponseModel(ResponseType.UpgradeXiangXing) { Id = 2, ValueInt32 = 1 });
                client.WaitForPopup("消耗1相性点");
                Assert.Equal("1/140", Text(client, rows, 1, "TextCount"));

                client.Run("click XiangXingUI/ButtonChongZhi");
                client.Run("click NormalDialogUI/ButtonOK");
                client.Request<CommonRequestModel>(RequestType.ResetXiangXing);
                client.Push(new CommonResponseModel(ResponseType.ResetXiangXing) { ValueInt32 = 141, ValueInt64 = 500 });
                Assert.Contains("仙缘500", client.Text("RewardsDialogUI/ShiDaoRewards"));
                client.Run("click RewardsDialogUI/ButtonYes");
                Assert.Equal(3500, client.Player.XianYuan.TotalCount);
                Assert.Equal("0/140", Text(client, rows, 0, "TextCount"));
                Assert.Equal("尚未激活相性", client.Text("XiangXingUI/TextXiangXin"));
                Assert.False(client.Shows("XiangXingUI/ButtonChongZhi"));
                Whole();
            }
        }

        [Fact]
        public void J49_TianFuUpgradesActivatesAndResets()
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p => p["TianFu"] = JObject.Parse("{'CanReset':true,'Items':[{'Id':1,'Level':40},{'Id':2}]}"));
                Open(client, "FeaturesUI/ButtonTianFu");
                const string rows = "TianFuUI/Viewport/Content";
                Assert.Equal(2, client.Host.Find(rows).childCount);
                Assert.Equal("44", client.Text("TianFuUI/TextBenYuan"));
                Assert.Contains("人族天赋一【五阶】", Text(client, rows, 0, "TextName"));
                Assert.Equal("8/8", Text(client, rows, 0, "TextCount"));

                Click(client, rows, 0, "ButtonAction");
                client.WaitForPopup("此天赋在当前位面已满级");
                Click(client, rows, 0, "ButtonUse");
                Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.ActiveTianFu).Id);
                client.Push(new CommonResponseModel(ResponseType.ActiveTianFu) { Id = 1 });
                client.WaitForPopup("恭喜道友成功激活【人族天赋一】天赋");
                Assert.False(Row(client, rows, 0).Find("ButtonUse").gameObject.activeSelf);

                Click(client, rows, 1, "ButtonAction");
                Assert.Equal(2, client.Request<CommonRequestModel>(RequestType.UpgradeTianFu).Id);
                client.Push(new CommonResponseModel(ResponseType.UpgradeTianFu) { Id = 2, ValueInt32 = 1 });
                client.Push(new CommonResponseModel(ResponseType.TianFuDianChanged) { ValueInt32 = 1 });
                Assert.Equal("1/8", Text(client, rows, 1, "TextCount"));
                Assert.Equal("43", client.Text("TianFuUI/TextBenYuan"));

                client.Run("click TianFuUI/ButtonChongZhi");
                client.Run("click NormalDialogUI/ButtonOK");
                client.Request<CommonRequestModel>(RequestType.ResetTianFu);
                client.Push(new CommonResponseModel(ResponseType.ResetTianFu) { ValueInt32 = 41, ValueInt64 = 100 });
                Assert.Equal("洗髓成功", client.Text("RewardsDialogUI/Header/TextName"));
                client.Run("click RewardsDialogUI/ButtonYes");
                Assert.Equal(2100, client.Player.DaoXin.TotalRequestedCount);
                Assert.Equal("0/8", Text(client, rows, 0, "TextCount"));
                Assert.Equal("44", client.Text("TianFuUI/TextBenYuan"));
                Whole();
            }
        }

        private void Open(TestClient client, params string[] buttons)
        {
            client.LogIn();
            client.Run("click MainUI/ButtonFeatures");
            foreach (var button in buttons)
            {
                client.Run("click " + button);
            }
            client.Frames(2);
            Whole();
        }

        private void Whole()
        {
            Assert.DoesNotMatch(@"\.(start|update|destroy)\(\) ", log.ToString());
        }

        private static Transform Row(TestClient client, string rows, int i)
        {
            return client.Host.Find(rows).GetChild(i);
        }

        private static string Text(TestClient client, string rows, int i, string path)
        {
            return Row(client, rows, i).Find(path).GetComponent<Text>().text;
        }

        private static void Click(TestClient client, string rows, int i, string button)
        {
            Row(client, rows, i).Find(button).GetComponent<Button>().onClick.Invoke();
            client.Frames();
        }

        private static void EndBattle(TestClient client)
        {
            client.Frames(80);
            client.Run("click RewardsDialogUI/ButtonYes");
            client.Frames(30);
            client.Run("click BattleRecordUI/ButtonClose");
        }

        private static BattleResponseModel Battle(BattleResultType type, string rival, bool won = true)
        {
            var battle = new BattleResponseModel { BattleType = type, IsScuessful = won };
            battle.Members.Add("0:青云子:1000:1:1:0");
            battle.Members.Add(rival);
            battle.Records.Add(new BattleRecord { AttackerId = 0, Damage = 300, DamageType = DamageType.Normal });
            battle.Records.Add(new BattleRecord { AttackerId = 1, Damage = 100, DamageType = DamageType.Crit, Killed = won ? 0 : 1 });
            return battle;
        }
    }
}
