/*
 * Hub screen for DaoGuo: it shows the summary texts, one DaoYuItemUI per full DaoXin item, and
 * buttons to the DaoNian and DaoGuo list screens plus an auto toggle. StartCore sets which buttons
 * are visible, fills the description template and sends a DaoGuoStatus request. UpdateCore
 * refreshes the texts and the auto button label from AutoRongHeStatus. The navigation handlers
 * warn instead of opening a screen when its list would be empty.
 */
using UnityEngine.UI;
using XiuZhen.Data;
using System.Linq;

namespace XiuZhen.Client.UI
{
    public class DaoGuoUI : BaseUI
    {
        private Text daoGuoText;
        private Text daoGuoCountText;
        private Text daoYuanText;
        private Text daoLingText;
        private Text descriptionText;
        private Button daoNianButton;
        private Button daoGuoButton;
        private Button autoStatusButton;

        protected override bool IsReturnable { get { return true; } }

        protected override void StartCore()
        {
            daoGuoCountText = GetChildComponent<Text>("TextDaoGuoCount");
            daoGuoText = GetChildComponent<Text>("TextDaoGuo");
            daoYuanText = GetChildComponent<Text>("TextDaoYuan");
            daoLingText = GetChildComponent<Text>("TextDaoLing");
            daoNianButton = GetChildComponent<Button>("ButtonDaoNian");
            daoGuoButton = GetChildComponent<Button>("ButtonDaoGuo");
            autoStatusButton = GetChildComponent<Button>("ButtonAutoStatus");
            descriptionText = GetChildComponent<Text>("TextDescription");
            Content = GetChildComponent<UnityEngine.Transform>("PanelContent/ScrollViewVertical/Viewport/Content");

            // Find returns null when the player has no RongTian entry. The button appears only for
            // an entry whose Value is above 0, and this is checked once at start.
            var status = Player.GongFa.DaoShuItems.Find(i => i.Key == GongFa.RongTian);
            autoStatusButton.gameObject.SetActive(status != null && status.Value > 0);
            daoNianButton.gameObject.SetActive(Player.GetLevelOrLunHuiLevel() >= DaoGuo.DaoNianActivedLevel);
            daoNianButton.onClick.AddListener(DaoNianButtonClick);
            daoGuoButton.onClick.AddListener(DaoGuoButtonClick);
            autoStatusButton.onClick.AddListener(AutoStatusClick);

            var locationData = GameData.Instance.Locations.Find(l => l.Id == Player.GetLunHuiLocation());
            descriptionText.text = string.Format(descriptionText.text, locationData.HasDaoGuoCount, locationData.ActiveDaoGuoCount);

            // Sent with no arguments each time this screen starts.
            SendCommonRequest(RequestType.DaoGuoStatus);
        }

        protected override void UpdateCore()
        {
            daoGuoText.text = Player.DaoGuo.DaoGuoSummary;
            daoYuanText.text = Player.DaoGuo.DaoYuanSummary;

            var locationData = GameData.Instance.Locations.Find(l => l.Id == Player.GetLunHuiLocation());
            daoGuoCountText.text = string.Format("【{0}/{1}】", Player.DaoGuo.DaoGuoCount, locationData.HasDaoGuoCount);

            daoLingText.text = Player.DaoGuo.DaoLingSummary;

            // The label shows the action a click would take, chosen from the current status.
            autoStatusButton.GetChildComponent<Text>("Text").text = Player.DaoXin.AutoRongHeStatus ? "关闭融天" : "开启融天";           
            NeedUpdate = false;
        }

        void AutoStatusClick()
        {
            var verificationResult = DataValidation.ValidateAutoRongHeStatus(Player);
            // The prompt is picked from the status before the request, so it describes the state
            // being switched to.
            var message = Player.DaoXin.AutoRongHeStatus ? "关闭融天后，可以使用单次融合天道" : "开启融天后，可以自动融合天道";
            ProcessCommonRequest(verificationResult, message, RequestType.AutoRongHeStatus);
        }

        void DaoNianButtonClick()
        {
            // The checks run in order: the level gate first, even though the button is hidden
            // below it; then an empty DaoNian list warns; otherwise DaoNianUI opens.
            if (Player.GetLevelOrLunHuiLevel() < DaoGuo.DaoNianActivedLevel)
                PopupMessageManager.AddWarning(Constant.GetLevelNotEnough(DaoGuo.DaoNianActivedLevel));
            else if (Global.Player.DaoGuo.DaoNianItems.Count <= 0)
                PopupMessageManager.AddWarning("暂无道念，请化道获得道念");
            else
                UIManagerAdaptor.ShowUI<DaoNianUI>();
        }

        void DaoGuoButtonClick()
        {
            if (Global.Player.DaoGuo.Items.Count <= 0)
                PopupMessageManager.AddWarning("暂无道果，请先融合天道");
            else
                UIManagerAdaptor.ShowUI<DaoGuoListUI>();
        }

        protected override void FillContentCore()
        {
            // Only DaoXin items with IsFull get a row; null entries are skipped.
            foreach (var item in Player.DaoXin.DaoXinItems.FindAll(d => d.IsFull))
            {
                if (item != null)
                {
                    CreateChildUIFromPrefab<DaoYuItemUI>(Content, ui => ui.Set("daoXinItem", item));
                }
            }
        }
    }
}
