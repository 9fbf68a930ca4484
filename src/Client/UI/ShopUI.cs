/*
 * Builds a shop screen with two GongDe purchases, a name change and a ZhongZu change, each
 * validated by DataValidation and then passed to ProcessCommonRequest. StartCore caches the child
 * widgets by path, wires both buy buttons and the GongDe shop toggle, and hides the ZhongZu panel
 * for players without LunHui entries. UpdateCore then refreshes the balance, the two colour-coded
 * costs and the two owned counts. The toggle opens the GongDe panel through ShowShop, which hides
 * every shop panel first.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class ShopUI : BaseUI
    {
        private Toggle gongDeShopToggle;
        private Transform gongDeShop;
        private Text gongDeText;
        private Text changeNameCostText;
        private Text changeNameCountText;
        private Text changeZhongZuCostText;
        private Text changeZhongZuCountText;
        private Button changeNameButton;
        private Button changeZhongZuButton;

        private Player player;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            player = Global.Player;
            changeNameCostText = GetChildComponent<Text>("PanelChangeName/TextCost");
            changeNameCountText = GetChildComponent<Text>("PanelChangeName/TextCount");
            changeNameButton = GetChildComponent<Button>("PanelChangeName/ButtonBuyChangeName");
            changeNameButton.onClick.AddListener(() =>
            {
                BuyChangeName();
            });

            changeZhongZuCostText = GetChildComponent<Text>("PanelChangeZhongZu/TextCost");
            changeZhongZuCountText = GetChildComponent<Text>("PanelChangeZhongZu/TextCount");
            changeZhongZuButton = GetChildComponent<Button>("PanelChangeZhongZu/ButtonBuyChangeZhongZu");
            changeZhongZuButton.onClick.AddListener(() =>
            {
                BuyChangeZhongZu();
            });

            gongDeShop = GetChildComponent<Transform>("PanelGongDeShop");
            gongDeText = GetChildComponent<Text>("PanelGongDe/TextValue");

            gongDeShopToggle = GetChildComponent<Toggle>("ButtonGongDeShop");
            // Only the switch-on event acts; switching the toggle off is ignored here, so the
            // panel stays as it was.
            gongDeShopToggle.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    ShowShop((int)ShopType.Gongde);
                }
            });

            // This class never clears the flag, unlike the Universe screens, so the refresh is not
            // limited to a single pass.
            NeedUpdate = true;

            Transform changeZhongZu = GetChildComponent<Transform>("PanelChangeZhongZu");
            // Checked once at start: a player with no LunHui entries never sees the ZhongZu panel
            // until StartCore runs again.
            if (player.LunHui.LunHuis.Count == 0)
            {
                changeZhongZu.gameObject.SetActive(false);
            }
        }

        protected override void UpdateCore()
        {
            gongDeText.text = Global.Player.GongDe.ToString();

            // Green when affordable, red on a strict shortfall: with 40 GongDe against a cost of
            // 50 the text is red, and at exactly 50 it is green.
            string color = Colors.Green;
            if (player.GongDe < ShopConsts.GongDe.ChangeNameCost)
            {
                color = Colors.Red;
            }
            changeNameCostText.text = Helper.GetColoredText($"{ShopConsts.GongDe.ChangeNameCost}功德", color);

            color = Colors.Green;
            if (player.GongDe < ShopConsts.GongDe.ChangeZhongZuCost)
            {
                color = Colors.Red;
            }
            changeZhongZuCostText.text = Helper.GetColoredText($"{ShopConsts.GongDe.ChangeZhongZuCost}功德", color);

            changeNameCountText.text = player.ChangeNameCount.ToString();
            changeZhongZuCountText.text=player.ChangeZhongZuCount.ToString();
        }

        private void ShowShop(int type)
        {
            // Hiding all panels first keeps at most one shop visible, and a type with no case
            // leaves every panel hidden.
            HideShops();

            switch (type)
            {
                case (int)ShopType.Gongde:
                    gongDeShop.gameObject.SetActive(true);
                    break;
            }
        }

        private void HideShops()
        {
            gongDeShop.gameObject.SetActive(false);
        }

        private void BuyChangeName()
        {
            // The check runs against the player cached at start, and the result travels with the
            // request type into ProcessCommonRequest.
            ValidationResult result = DataValidation.ValidateGongDeBuyChangeName(player);
            ProcessCommonRequest(result, RequestType.GongDeBuyChangeName);
        }

        private void BuyChangeZhongZu()
        {
            ValidationResult result = DataValidation.ValidateGongDeBuyChangeZhongZu(player);
            ProcessCommonRequest(result, RequestType.GongDeBuyChangeZhongZu);
        }
    }
}
