/*
 * Renders one MingGe item card: a title with the coloured location name, the activation state, the
 * CuiLian cost, buttons for activating, RongLian, ChongZhu and ShengJie, and one MingGeBuffItemUI
 * row per buff. StartCore finds the location and the owning main item by the item's LocationId and
 * starts the activation countdown. The "MingGeActivated" listener restarts that countdown, and
 * DestroyCore removes the listener. Actions are validated locally and sent through the base
 * request helpers, except RongLian, which only asks for confirmation.
 */
using XiuZhen.Data;
using UnityEngine.UI;
using UnityEngine.Events;

namespace XiuZhen.Client.UI
{
    public class MingGeItemUI : BaseUI
    {
        private Player player;
        private Text titleText;
        private Text statusText;
        private Button activateButton;
        private Text costText;
        private Button rongLianButton;
        private Button chongZhuButton;
        private Button shengJieButton;
        private MingGeItem mingGeItem;
        private LocationData locationData;
        private Text activateButtonText;

        protected override string ContentUpdateMessage => "MingGeChongZhu";

        protected override void StartCore()
        {
            player = Global.Player;
            Content = this.GetChildComponent<UnityEngine.Transform>("Viewport/Content");
            titleText = this.GetChildComponent<Text>("ContentItem/PanelTwoText/TextName");

            activateButton = this.GetChildComponent<Button>("ButtonUse");
            activateButton.onClick.AddListener(ActivateMingGe);
            activateButtonText = activateButton.GetChildComponent<Text>("Text");

            costText = this.GetChildComponent<Text>("TextCost");

            rongLianButton = this.GetChildComponent<Button>("ButtonRongLian");
            rongLianButton.onClick.AddListener(RongLianMingGe);

            chongZhuButton = this.GetChildComponent<Button>("ButtonChongZhu");
            chongZhuButton.onClick.AddListener(ChongZhuMingGe);

            shengJieButton = this.GetChildComponent<Button>("ButtonShengJie");
            shengJieButton.onClick.AddListener(ShengJieMingGe);

            statusText = this.GetChildComponent<Text>("TextStatus");
            mingGeItem = Get<MingGeItem>("mingGeItem");
            // Assumes a location with this LocationId exists; UpdateCore uses locationData without
            // a null check.
            locationData = GameData.Instance.Locations.Find((LocationData l) => l.Id == mingGeItem.LocationId);
            MingGeMainItem mainItem = player.MingGe.Items.Find((MingGeMainItem i) => i.Id == mingGeItem.LocationId);
            // The countdown lasts one day in milliseconds (86400 * 1000), counted from the main
            // item's ActivateTimestamp, which every item of that location shares.
            UpdateCountDownText(mainItem.ActivateTimestamp, 86400 * 1000, activateButtonText);
            MessageCenter.AddMsgListener("MingGeActivated", MingGeActivated);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("MingGeActivated", MingGeActivated);
        }

        private void MingGeActivated(object obj)
        {
            MingGeMainItem mainItem = player.MingGe.Items.Find((MingGeMainItem i) => i.Id == mingGeItem.LocationId);
            UpdateCountDownText(mainItem.ActivateTimestamp, 86400 * 1000, activateButtonText);
        }

        protected override void UpdateCore()
        {
            string locationName = Helper.GetColoredText(locationData.Name, locationData.ColorId);
            titleText.text = locationName + "·" + mingGeItem.FullName;
            // The activate button and the status text never show together; IsActive decides which
            // one is visible.
            activateButton.gameObject.SetActive(!mingGeItem.IsActive);
            statusText.gameObject.SetActive(mingGeItem.IsActive);

            // ShengJie is offered only below quality 9.
            shengJieButton.gameObject.SetActive((mingGeItem.Quality < 9));

            // The exp cost is a percentage of the upgrade experience: UpgradeExp 10000 at a rate
            // of 5 costs 500.
            Number expCost = player.Exp.UpgradeExp * mingGeItem.GetCuiLianExpCostRate() / 100;
            int dunWuDianCost = mingGeItem.GetCuiLianDunWuDianCost();

            var expColor = Colors.Green;
            var dunWuDianColor = Colors.Green;

            // Each cost turns red when it exceeds what the player holds and green otherwise. This
            // only colours the text; it does not block any button.
            if (expCost > player.Exp.CurrentExp)
            {
                expColor = Colors.Red;
            }
            if (dunWuDianCost > player.DunWuDian)
            {
                dunWuDianColor = Colors.Red;
            }

            var expStr = Global.GetExpDisplayString(expCost);
            costText.text = "淬炼消耗" + Helper.GetColoredText(expStr, expColor) + "修为，" + Helper.GetColoredText(dunWuDianCost, dunWuDianColor) + "顿悟点";
            NeedUpdate = false;
        }

        private void ActivateMingGe()
        {
            // The argument order here is item id, then location id. The buff row's request passes
            // the location id first.
            var validationResult = DataValidation.ValidateActiveMingGe(player, mingGeItem.Id, mingGeItem.LocationId, Helper.GetTimestamp());
            ProcessCommonRequest(validationResult, RequestType.ActiveMingGe, mingGeItem.Id, mingGeItem.LocationId);
        }

        private void RongLianMingGe()
        {
            // The request is sent only from the OK callback, and no local validation runs before
            // it.
            UIManager.ShowNormalDialog("是否熔炼？熔炼后该命格会转化为命魂，已消耗的顿悟点返回一半", DialogButtons.OkCancel, () =>
                {
                    SendCommonRequest(RequestType.RongLianMingGe, mingGeItem.Id, mingGeItem.LocationId);
                });
        }

        private void ChongZhuMingGe()
        {
            int cost = mingGeItem.GetChongZhuGongDeCost();
            var validationResult = DataValidation.ValidateChongZhuMingGe(player, mingGeItem.Id, mingGeItem.LocationId);
            string message = $"是否消耗{Helper.GetColoredText(cost, Colors.Green)}功德重铸？重铸后加成属性将随机改变";
            ProcessCommonRequest(validationResult, message, RequestType.ChongZhuMingGe, mingGeItem.Id, mingGeItem.LocationId);
        }

        private void ShengJieMingGe()
        {
            // The cost equals the current quality: quality 3 asks for 3 MingHun named by
            // MingHunItemUI.GetMingHunName(3).
            int cost = mingGeItem.Quality;
            string hunName = MingHunItemUI.GetMingHunName(cost);
            string message = $"是否消耗{cost}个{hunName}升阶当前命格？升阶后所有能力进度将减半";
            var validationResult = DataValidation.ValidateShengJieMingGe(player, mingGeItem.Id, mingGeItem.LocationId);
            ProcessCommonRequest(validationResult, message, RequestType.ShengJieMingGe, mingGeItem.Id, mingGeItem.LocationId);
        }

        protected override void FillContentCore()
        {
            foreach (var buffItem in mingGeItem.BuffItems)
            {
                // Each row gets both the buff and its parent item, because MingGeBuffItemUI needs
                // the item's ids for its request.
                CreateChildUIFromPrefab<MingGeBuffItemUI>(Content, ui =>
                {
                    ui.Set("buffItem", buffItem);
                    ui.Set("mingGeItem", mingGeItem);
                });
            }
        }
    }
}
