/*
 * Displays one DaoGuoItem, passed in under the "daoGuo" key, and sends requests that act on it.
 * StartCore finds the child widgets and wires six buttons. It also caches the player's DaoYuanBuff
 * and the DaoGuoData row whose Id equals the item's Quality, then fills the use-text template.
 * UpdateCore redraws the name, active state, button visibility, level, buff and cost texts, then
 * clears NeedUpdate. Most button handlers run a DataValidation check and pass its result with the
 * item's Id to ProcessCommonRequest; sell sends its request directly after a confirm dialog.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using XiuZhen.Data;
using System.Text;
using UnityEngine;

namespace XiuZhen.Client.UI
{
    public class DaoGuoItemUI : BaseUI
    {
        private Player player;
        private Text nameText;
        private Text countText;
        private Button upgradeButton;
        private Text useText;
        private Text typeText;
        private Text buffText;
        private Text costText;
        private Button sellButton;
        private Button huaDaoButton;
        private Button suDaoButton;
        private Button yuDaoButton;
        private Button jiHuoButton;
        private Text jiHuoButtonText;

        private DaoGuoItem daoGuo;
        /// <summary>
        /// Read once in StartCore and not reread in UpdateCore, so the buff text keeps the value
        /// from when this row started.
        /// </summary>
        private int daoYuanBuff;
        private DaoGuoData daoGuoData;
        private string upgradeCostText;

        protected override void StartCore()
        {
            player = Global.Player;
            daoGuo = Get<DaoGuoItem>("daoGuo");
            daoGuo.Restore();
            nameText = GetChildComponent<Text>("TextName");
            countText = GetChildComponent<Text>("TextCount");
            upgradeButton = GetChildComponent<Button>("ButtonAction");
            useText = GetChildComponent<Text>("TextUse");
            typeText = GetChildComponent<Text>("TextType");
            buffText = GetChildComponent<Text>("TextBuff");
            costText = GetChildComponent<Text>("TextCost");
            sellButton = GetChildComponent<Button>("ButtonSell");
            huaDaoButton = GetChildComponent<Button>("ButtonHuaDao");
            suDaoButton = GetChildComponent<Button>("ButtonSuDao");
            yuDaoButton = GetChildComponent<Button>("ButtonYuDao");
            jiHuoButton = GetChildComponent<Button>("ButtonUse");
            jiHuoButtonText = GetChildComponent<Text>("ButtonUse/Text");

            upgradeButton.onClick.AddListener(UpgradeButtonClick);
            sellButton.onClick.AddListener(SellButtonClick);
            huaDaoButton.onClick.AddListener(HuaDaoButtonClick);
            suDaoButton.onClick.AddListener(SuDaoButtonClick);
            yuDaoButton.onClick.AddListener(YuDaoButtonClick);
            jiHuoButton.onClick.AddListener(JiHuoDaoGuoButtonClick);

            daoYuanBuff = player.DaoGuo.DaoYuanBuff;
            // The data row is matched on Quality, not on the item's Id. If no row matches,
            // UpdateCore skips the count, type, buff and cost texts, and the use text keeps its
            // unformatted template.
            daoGuoData = GameData.Instance.DaoGuos.Find(d => d.Id == daoGuo.Quality);

            if (daoGuoData != null)
            {                
                var locationData = GameData.Instance.Locations.Find(d => d.Id == daoGuo.LocationId);
                var locationName = Helper.GetColoredText(locationData.Name, locationData.ColorId);
                // The scene text is used as a format template with a {0} slot for the colored
                // location name. It is formatted only here, because formatting replaces the slot.
                useText.text = string.Format(useText.text, locationName);
            }
        }

        protected override void UpdateCore()
        {
            nameText.text = daoGuo.FullName;

            // An active item hides sell and all three conversion buttons, since each of those
            // checks !daoGuo.IsActive.
            jiHuoButtonText.text = daoGuo.IsActive ? Constant.Active : Constant.Inactive;
            sellButton.gameObject.SetActive(!daoGuo.IsActive);

            huaDaoButton.gameObject.SetActive(
                !daoGuo.IsActive &&
                player.GetLevelOrLunHuiLevel() >= DaoGuo.DaoNianActivedLevel);

            // Su and Yu share one rule: the item is inactive, the level gate is met and Quality is
            // strictly above HuaLingLevel. GetCostMessage reads the data row for Quality − 1.
            suDaoButton.gameObject.SetActive(!daoGuo.IsActive &&
                player.GetLevelOrLunHuiLevel() >= DaoGuo.DaoNianActivedLevel &&
                daoGuo.Quality > DaoGuo.HuaLingLevel);

            yuDaoButton.gameObject.SetActive(!daoGuo.IsActive &&
                player.GetLevelOrLunHuiLevel() >= DaoGuo.DaoNianActivedLevel &&
                daoGuo.Quality > DaoGuo.HuaLingLevel);

            if (daoGuoData != null)
            {
                countText.text = string.Format("{0}/{1}", daoGuo.Level, daoGuoData.MaxLevel);
                typeText.text = "道源【" + daoGuo.DaoYuan + "】，克制【" + daoGuo.RestrainedDaoYuan + "】";
                buffText.text = GetDaoGuoBuffText(daoGuo.AttributeTypes);

                // The exp cost is a percentage of the player's UpgradeExp that grows with level:
                // (UpgradeExpConsume + DaoGuoCost × Level) / 100. For example, 20 + 5 × 2 = 30
                // gives 30% of UpgradeExp. Dividing by 100d makes the result a double.
                var exp = player.Exp.UpgradeExp * (daoGuoData.UpgradeExpConsume + GameData.Instance.CommonConfig.DaoGuoCost * daoGuo.Level) / 100d;
                upgradeCostText = "升级消耗\r\n" + Global.GetExpDisplayString(exp, Colors.Green) + "\r\n顿悟点 " + Helper.GetColoredText(daoGuoData.UpgradeDunWuConsume.ToString(), Colors.Green);
                // The refund line is shown only once the item has levels, because at Level 0 it
                // would be zero.
                if (daoGuo.Level > 0)
                {
                    // The refund is UpgradeDunWuConsume × Level / 2. For example, 10 × 3 / 2 = 15.
                    upgradeCostText += "\r\n吞噬获得\r\n顿悟点 " + Helper.GetColoredText((daoGuoData.UpgradeDunWuConsume * daoGuo.Level / 2).ToString(), Colors.Green);
                }
                costText.text = upgradeCostText;
                // At MaxLevel the upgrade button is hidden, so no further upgrade request can
                // start from this row.
                upgradeButton.gameObject.SetActive(daoGuo.Level < daoGuoData.MaxLevel);
            }

            // Cleared so UpdateCore runs again only when something sets NeedUpdate.
            NeedUpdate = false;
        }

        void JiHuoDaoGuoButtonClick()
        {
            var verificationResult = DataValidation.ValidateJiHuoDaoGuo(player, daoGuo.Id);
            ProcessCommonRequest(verificationResult, RequestType.JiHuoDaoGuo, daoGuo.Id);
        }

        void SellButtonClick()
        {
            // The prompt reuses nameText.text, which is set in UpdateCore. This handler runs no
            // DataValidation check before sending.
            UIManager.ShowNormalDialog("是否吞噬" + nameText.text + "?", DialogButtons.OkCancel, () =>
            {
                SendCommonRequest(RequestType.SellDaoGuo, daoGuo.Id);
            });
        }

        void HuaDaoButtonClick()
        {
            var verificationResult = DataValidation.ValidateHuaDao(player, daoGuo.Id);
            ProcessCommonRequest(verificationResult, $"是否把{nameText.text}转换为道念？转化后道果消失！顿悟点不返回！道念不能直接转化为道果！", RequestType.HuaDao, daoGuo.Id);
        }

        void SuDaoButtonClick()
        {
            var verificationResult = DataValidation.ValidateSuDao(player, daoGuo.Id);
            // true selects the DaoXin cost line; YuDaoButtonClick passes false for XianYuan.
            var costMessage = GetCostMessage(true);
            ProcessCommonRequest(verificationResult, $"是否消耗{costMessage}重塑{nameText.text}道源？重塑后道源随机生成", RequestType.SuDao, daoGuo.Id);
        }

        void YuDaoButtonClick()
        {
            var verificationResult = DataValidation.ValidateYuDao(player, daoGuo.Id);
            var costMessage = GetCostMessage(false);
            ProcessCommonRequest(verificationResult, $"是否消耗{costMessage}育道{nameText.text}属性？育道后属性随机生成", RequestType.YuDao, daoGuo.Id);
        }

        void UpgradeButtonClick()
        {
            var verificationResult = DataValidation.ValidateUpgradeDaoGuo(player, daoGuo.Id);
            ProcessCommonRequest(verificationResult, RequestType.UpgradeDaoGuo, daoGuo.Id);
        }

        /// <summary>
        /// Produces one line per attribute type, all with the same percentage. That percentage is
        /// the DaoXin row's DaoGuoBuff (the row whose Id equals the item's LocationId) plus the
        /// DaoGuo data Buff × Level; for example, 10 + 2 × 3 = 16%. An empty list yields an empty
        /// string.
        /// </summary>
        string GetDaoGuoBuffText(List<int> attributeTypes)
        {
            var builder = new StringBuilder();
            var daoXinData = GameData.Instance.DaoXins.Find(d => d.Id == daoGuo.LocationId);
            var buff = daoXinData.DaoGuoBuff + daoGuoData.Buff * daoGuo.Level;

            foreach (var attributeType in attributeTypes)
            {
                string attrName = Constant.GetAttrName(attributeType);
                builder.Append(string.Format("{0} {1}%", attrName, buff));
                // The DaoYuan bonus is appended only when positive, so zero hides the bracket.
                if (daoYuanBuff > 0)
                    builder.Append(string.Format(" (道源 +{0}%)", daoYuanBuff));
                builder.AppendLine();
            }
            return builder.ToString();
        }

        /// <summary>
        /// Each cost is Quality × (LocationId + a fixed DaoNianItem constant). For example, Quality
        /// 3, LocationId 2 and a constant of 5 give 21. The message starts with Quality items of
        /// the next-lower grade, then adds either DaoXin (Su) or XianYuan (Yu), and always
        /// DunWuDian.
        /// </summary>
        string GetCostMessage(bool isSuDao)
        {
            StringBuilder builder = new StringBuilder();
            var daoXinCost = daoGuo.Quality * (daoGuo.LocationId + DaoNianItem.NingDaoNeedDaoXin);
            var xianYuanCost = daoGuo.Quality * (daoGuo.LocationId + DaoNianItem.NingDaoNeedXianYuan);
            var dunWuDianCost = daoGuo.Quality * (daoGuo.LocationId + DaoNianItem.NingDaoNeedDunWuDian);

            // The color and level name come from the data row one grade below the item's Quality.
            var daoLingColorId = GameData.Instance.DaoGuos.Find(q => q.Id == (daoGuo.Quality - 1)).ColorId;
            var colorName = Helper.GetColoredText(GetLevelName(daoGuo.Quality - 1, LevelType.Jie) + "道灵", daoLingColorId);
            builder.Append(Helper.GetColoredText(daoGuo.Quality.ToString(), Colors.Green) + colorName);

            if (isSuDao)
                builder.Append(Helper.GetColoredText(daoXinCost.ToString(), Colors.Green) + Constant.GetResourceName(ResourceType.DaoXin));
            else
                builder.Append(Helper.GetColoredText(xianYuanCost.ToString(), Colors.Green) + Constant.GetResourceName(ResourceType.XianYuan));

            builder.Append(Helper.GetColoredText(dunWuDianCost.ToString(), Colors.Green) + Constant.GetResourceName(ResourceType.DunWuDian));

            return builder.ToString();
        }
    }
}
