/*
 * Tests for the YuDao screen and the pet detail screens. Pet builds one pet's JSON and OpenPets
 * joins several pets into the player's YuDao data, so each test starts from a chosen DunWuDian
 * balance and a chosen pet list. The tests then click through confirm dialogs, read the request
 * each confirmed action sends, and push the server's answer to check the labels it changes. A
 * shortage of DunWuDian, LingShi or player level is checked first through its popup. The shortage
 * is then lifted by pushing materials or setting Player.Level, so the same click goes through.
 */
using Newtonsoft.Json.Linq;
using Xunit;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    /// <summary>驭道 and the pets.</summary>
    public partial class FeaturesTests
    {
        /// <summary>
        /// The path has no index, so it reaches the first pet row, which holds the pet passed first
        /// to OpenPets.
        /// </summary>
        private const string PetRow = "YuDaoUI/PanelContent/ScrollViewVertical/Viewport/Content/YuDaoChongWuItemUI/";

        /// <summary>
        /// Spreads grow over the six attribute types so that their CurrentGrow values add up to
        /// grow. For example, 30 gives 5 to each type; 140 gives 24 to types 1 and 2 and 23 to
        /// types 3 to 6 (48 + 92 = 140).
        /// </summary>
        private static string Pet(int id, int level, int grow, bool active)
        {
            var attributes = new JArray();
            for (var type = 1; type <= 6; type++)
            {
                attributes.Add(new JObject { ["Type"] = type, ["CurrentGrow"] = grow / 6 + (type <= grow % 6 ? 1 : 0) });
            }
            // Only Id, Level, Active and the attribute values differ between pets; LocationId is
            // fixed at 2, and Type, Jie and XiangXingId at 1.
            return new JObject
            {
                ["Id"] = id, ["LocationId"] = 2, ["Type"] = 1, ["Level"] = level, ["Jie"] = 1, ["XiangXingId"] = 1,
                ["Active"] = active, ["Attributes"] = attributes,
            }.ToString();
        }

        private void OpenPets(int dunWuDian, params string[] pets)
        {
            Open("ButtonYuDao", p =>
            {
                p["DunWuDian"] = dunWuDian;
                // Each Pet string is JSON object text, so joining them with commas inside the
                // brackets gives a valid ChongWus array. YaoHun and NeiDan both start at 1000.
                p["YuDao"] = JObject.Parse("{'Level':1,'YaoHun':1000,'NeiDan':1000,'ChongWus':[" + string.Join(",", pets) + "]}");
            });
        }

        [Fact]
        public void YuDaoIsPractisedAndAPetReleased()
        {
            // Pet 1 is inactive and pet 2 is active; with only 100 DunWuDian, the second XiuLian
            // below is refused.
            OpenPets(100, Pet(1, 50, 30, false), Pet(2, 60, 30, true));
            Assert.Contains("【一阶】", client.Text("YuDaoUI/PanelYuDaoLevel/TextLevel"));
            // The pet-count label reads 2 for the two pets and drops to 1 after the release.
            Assert.Equal("2", client.Text("YuDaoUI/PanelChongWuLevel/TextLevel"));
            Assert.Contains("灵界", client.Text(PetRow + "PanelTwoTextAndButton/TextName"));
            Assert.Equal("放生获得24妖魂，36内丹", client.Text(PetRow + "PaneChongWu/TextCost"));

            client.Run("click YuDaoUI/ButtonXiuLian");
            Assert.EndsWith("修炼驭道?", client.Text("NormalDialogUI/TextMessage"));
            client.Run("click NormalDialogUI/ButtonOK");
            client.Request<CommonRequestModel>(RequestType.UpgradeYuDao);
            // The YuDao answer sets the level to 10, which the level label then shows. The next
            // XiuLian only raises a popup and sends no second UpgradeYuDao.
            client.Push(new CommonResponseModel(ResponseType.YuDao) { ValueInt32 = 10 });
            Assert.Contains("【十阶】", client.Text("YuDaoUI/PanelYuDaoLevel/TextLevel"));
            client.Run("click YuDaoUI/ButtonXiuLian");
            client.WaitForPopup("顿悟点不足，请潜心修炼");
            Assert.Equal(1, client.Count(RequestType.UpgradeYuDao));

            // Release goes through a confirm dialog and then sends ReleasePet with the first row's
            // pet Id.
            client.Run("click " + PetRow + "ButtonFangSheng");
            client.Run("click NormalDialogUI/ButtonOK");
            Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.ReleasePet).Id);
            client.Push(new CommonResponseModel(ResponseType.ReleasePet) { Id = 1 });
            Assert.Equal("1", client.Text("YuDaoUI/PanelChongWuLevel/TextLevel"));
            // The row that is left belongs to pet 2, which was built active, and it shows no
            // release button.
            Assert.False(client.Shows(PetRow + "ButtonFangSheng"));
        }

        [Fact]
        public void ThePetDetailSignsEnhancesAndPractises()
        {
            OpenPets(5000, Pet(1, 50, 30, false));
            client.Run("click " + PetRow + "ButtonTongLing");
            const string panel = "ChongWuDetailUI/PanelBase/PanelBase/Content/GirdLayout/Viewport/Content/";
            Assert.Contains("灵界", client.Text("ChongWuDetailUI/Header/TextName"));
            // 30/140 is the summed CurrentGrow of 30 against a limit of 140.
            Assert.Equal("30/140", client.Text(panel + "ChengZhang/TextValue"));
            Assert.Equal("契约·合", client.Text("ChongWuDetailUI/ButtonQiYue/Text"));

            client.Run("click ChongWuDetailUI/ButtonQiYue");
            Assert.Equal("确认与该宠物签订契约？", client.Text("NormalDialogUI/TextMessage"));
            client.Run("click NormalDialogUI/ButtonOK");
            Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.QiYueChongWu).Id);
            // ValueInt32 1 in the QiYue answer flips the button label from 契约·合 to 契约·解.
            client.Push(new CommonResponseModel(ResponseType.QiYueChongWu) { Id = 1, ValueInt32 = 1 });
            Assert.Equal("契约·解", client.Text("ChongWuDetailUI/ButtonQiYue/Text"));

            client.Run("click ChongWuDetailUI/ButtonQiangHua");
            client.Run("click NormalDialogUI/ButtonOK");
            Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.EnhanceChongWu).Id);
            // Six attributes of 6 each add up to 36, so the growth value rises from 30 to 36.
            client.Push(new ChongWuAttributeResponseModel { Id = 1, Attr1 = 6, Attr2 = 6, Attr3 = 6, Attr4 = 6, Attr5 = 6, Attr6 = 6 });
            Assert.Equal("36/140", client.Text(panel + "ChengZhang/TextValue"));

            client.Run("click ChongWuDetailUI/ButtonXiuLian");
            // With no LingShi the first XiuLian only shows a popup. After 1e9 LingShi is pushed,
            // the second click sends PracticeChongWu.
            client.WaitForPopup("灵识不足");
            client.Push(new MaterialsResponseModel(ResourceType.LingShi, new Number(1e9)));
            client.Run("click ChongWuDetailUI/ButtonXiuLian");
            Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.PracticeChongWu).Id);
            // ValueInt32 51 in the upgrade answer becomes the level shown in the DengJi value.
            client.Push(new CommonResponseModel(ResponseType.UpgradeChongWu) { Id = 1, ValueInt32 = 51 });
            Assert.Contains("五十一层", client.Text(panel + "DengJi/TextValue"));
        }

        [Fact]
        public void AtTheTopOfItsWorldThePetAscends()
        {
            // With the pet at level 200 and 1e12 LingShi pushed, XiuLian opens an ascension
            // confirm, and confirming it sends FeiShengChongWu.
            OpenPets(5000, Pet(1, 200, 30, false));
            client.Push(new MaterialsResponseModel(ResourceType.LingShi, new Number(1e12)));
            client.Run("click " + PetRow + "ButtonTongLing");
            client.Run("click ChongWuDetailUI/ButtonXiuLian");
            Assert.Contains("飞升需要消耗", client.Text("NormalDialogUI/TextMessage"));
            client.Run("click NormalDialogUI/ButtonOK");
            Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.FeiShengChongWu).Id);

            // Count 1 in the answer appears as the +1 after the world name in the WeiMian value.
            client.Push(new CommonResponseModel(ResponseType.FeiShengChongWu) { Id = 1, Count = 1 });
            Assert.Equal("灵界飞升+1", client.Text("ChongWuDetailUI/PanelBase/PanelBase/Content/GirdLayout/Viewport/Content/WeiMian/TextValue"));
        }

        [Fact]
        public void ChuanChengOpensFromLevel2000WithARowForEachPet()
        {
            OpenPets(5000, Pet(1, 50, 140, false), Pet(2, 60, 30, true));
            client.Run("click " + PetRow + "ButtonTongLing");
            client.Run("click ChongWuDetailUI/ButtonChuanCheng");
            // At the default player level the button only shows a popup. Setting Player.Level to
            // 2000 lets the next click open the screen, and two frames run before the list is
            // read.
            client.WaitForPopup("宠物传承暂未开启");

            client.Player.Level = 2000;
            client.Run("click ChongWuDetailUI/ButtonChuanCheng");
            client.Frames(2);
            var rows = client.Host.Find("ChongWuChuanChengUI/Viewport/Content");
            // There is one row per pet, in list order: the level 50 pet first and the level 60 pet
            // second.
            Assert.Equal(2, rows.childCount);
            Assert.Contains("五十层", rows.GetChild(0).Find("PanelTwoTextAndButton/TextCount").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Contains("六十层", rows.GetChild(1).Find("PanelTwoTextAndButton/TextCount").GetComponent<UnityEngine.UI.Text>().text);

            // The unindexed path clicks the first row. LingShi is short on the first click; after
            // 1e12 LingShi is pushed, the second click asks for confirmation and then sends
            // ChuanChengChongWu for pet 1.
            client.Run("click ChongWuChuanChengUI/Viewport/Content/ChongWuChuanChengItemUI/ButtonChuanCheng");
            client.WaitForPopup("灵识不足");
            client.Push(new MaterialsResponseModel(ResourceType.LingShi, new Number(1e12)));
            client.Run("click ChongWuChuanChengUI/Viewport/Content/ChongWuChuanChengItemUI/ButtonChuanCheng");
            Assert.Contains("传承后当前宠物消失", client.Text("NormalDialogUI/TextMessage"));
            client.Run("click NormalDialogUI/ButtonOK");
            Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.ChuanChengChongWu).Id);
        }
    }
}
