/*
 * Screen for DaoXin showing header totals, a list of DaoXin rows, a WuDao progress bar and an ad
 * button. The ad path has two steps: AdClick sends PrepareAd, and when the "AdPrepared" message
 * arrives, AdPrepared either sends ViewAd at once or shows an ad and sends ViewAd from the
 * rewarded callback. The test group, free attempts below Config.FreeAdCount, and a consumable VIP
 * all skip the ad itself. The cap on RequestedCount comes from BuffHelper.GetTianDaoBuff. Both
 * message listeners added in StartCore are removed in DestroyCore.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class DaoXinUI : BaseUI
    {
        Player player;
        Text adText;
        Text daoXinText;
        Text gongDeText;
        Text progressText;
        Text adButtonText;
        Button adButton;
        Button shopButton;
        ProgressBarUI progressBar;
        Transform content;
        /// <summary>
        /// Holds the ad button's designer caption. While a countdown is shown the caption differs
        /// from it, and AdClick uses that difference to refuse clicks.
        /// </summary>
        string originalAdText;

        protected override bool IsReturnable { get { return true; } }

        protected override void StartCore()
        {
            player = Global.Player;
            daoXinText = this.GetChildComponent<Text>("TextDaoXin");
            gongDeText = this.GetChildComponent<Text>("TextGongDe");
            adButton = this.GetChildComponent<Button>("ButtonDaoXin");
            progressText = this.GetChildComponent<Text>("TextTianDao");
            adText = this.GetChildComponent<Text>("ButtonDaoXin/TextCount");
            adButtonText = this.GetChildComponent<Text>("ButtonDaoXin/Text");
            progressBar = this.AttachUIToChild<ProgressBarUI>("ProgressBar");
            content = this.GetChildComponent<Transform>("Viewport/Content");
            shopButton = this.GetChildComponent<Button>("ButtonShop");
            originalAdText = adButtonText.text;
            adButton.onClick.AddListener(AdClick);
            // The shop button is shown only above 200 GongDe, and this is checked once at start.
            shopButton.gameObject.SetActive(Player.GongDe > 200);
            shopButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<ShopUI>());
            AddDaDaoItems();
            SendCommonRequest(RequestType.WuDaoStatus);
            MessageCenter.AddMsgListener("DaoXin", UpdateAdStatus);
            MessageCenter.AddMsgListener("AdPrepared", AdPrepared);
            SendCommonRequest(RequestType.WuDaoStatus);
            // Called directly once so the caption is right before any "DaoXin" message arrives.
            UpdateAdStatus(null);
        }

        protected override void UpdateCore()
        {
            // Re-enables the ad button that AdClick disables, on every refresh.
            adButton.enabled = true;
            daoXinText.text = player.DaoXin.TotalCount.ToString();
            gongDeText.text = player.GongDe.ToString();
            progressText.text = player.DaoXin.DaDaoProgress;
            // The denominator is the GetTianDaoBuff allowance, the same cap that AdClick and
            // AdPrepared compare RequestedCount against.
            adText.text = string.Format("({0}/{1})", player.DaoXin.RequestedCount, BuffHelper.GetTianDaoBuff(Player, Universe));
            UpdateProgressBar();
            NeedUpdate = false;
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("DaoXin", UpdateAdStatus);
            MessageCenter.RemoveMsgListener("AdPrepared", AdPrepared);
        }

        void UpdateProgressBar()
        {
            // With no LearningTask the bar is hidden. Otherwise, its span is the matching
            // DaoXinData's CostHours in milliseconds; for example, 2 hours gives 7,200,000.
            XiuZhenTask item = player.DaoXin.LearningTask;
            if (item != null)
            {
                DaoXinData dao = GameData.Instance.DaoXins.Find(d => d.Id == item.Id);
                int cost = dao.CostHours * 3600 * 1000;

                UpdateProgressBar(progressBar, item.StartTime, cost, WuDaoFinished);
            }
            else
                progressBar.SetActive(false);
        }

        void WuDaoFinished()
        {
            SendCommonRequest(RequestType.WuDaoStatus);
        }

        void RequestAd()
        {
            CommonRequestModel model = new CommonRequestModel(RequestType.ViewAd);
            // Id is 1 while RequestedCount is under Config.FreeAdCount, otherwise 0. For example,
            // with 3 free attempts and 2 used, it sends 1.
            model.Id = player.DaoXin.RequestedCount < Config.FreeAdCount ? 1 : 0;
            NetworkManager.Send(model);
        }

        void AdPrepared(object obj)
        {
            // The test group and free attempts request immediately. Within the cap, VIP players
            // also skip the ad; others get RequestAd deferred to the rewarded callback. Past the
            // cap, nothing is sent.
            if (player.IsTestGroup || player.DaoXin.RequestedCount < Config.FreeAdCount)
                RequestAd();
            else if (player.DaoXin.RequestedCount < BuffHelper.GetTianDaoBuff(Player, Universe))
            {
                long timeStamp = Global.GetRealTimestamp(player.OfflineTimestamp);
                bool hasVip = player.HasConsumableVip(timeStamp);
                if (hasVip)
                    RequestAd();
                else
                {
                    // The callback is assigned before ShowAd so the reward triggers RequestAd.
                    AdAdaptor.OnRewarded = RequestAd;
                    AdAdaptor.ShowAd();
                }
            }
        }

        void PrepareAd()
        {
            CommonRequestModel model = new CommonRequestModel(RequestType.PrepareAd);
            NetworkManager.Send(model);
        }

        void AdClick()
        {
            // Disabled against repeat clicks; UpdateCore turns it back on.
            adButton.enabled = false;
            if (player.IsTestGroup || player.DaoXin.RequestedCount < Config.FreeAdCount)
                PrepareAd();
            else
            {
                // A caption that differs from the original means a countdown is running, so the
                // click only warns.
                if (adButtonText.text != originalAdText)
                {
                    PopupMessageManager.AddWarning("道友请稍后再尝试淬炼道心");
                    return;
                }
                // Within the cap, VIP players prepare directly, while others must confirm a dialog
                // whose OK action prepares the ad. Past the cap, a warning states the allowance.
                if (player.DaoXin.RequestedCount < BuffHelper.GetTianDaoBuff(Player, Universe))
                {
                    long timeStamp = Global.GetRealTimestamp(player.OfflineTimestamp);
                    bool hasVip = player.HasConsumableVip(timeStamp);
                    if (hasVip)
                        PrepareAd();
                    else
                        UIManager.ShowNormalDialog("即将观看广告，确定继续？" + Helper.GetColoredText("跳过将无法获得奖励！", Colors.Red), DialogButtons.OkCancel,
                            () =>
                            {
                                PrepareAd();
                            });
                }
                else
                    PopupMessageManager.AddWarning(string.Format("淬炼道心失败，请百年后再尝试，每百年增加{0}次机会", BuffHelper.GetTianDaoBuff(Player, Universe)));
            }
        }

        /// <summary>
        /// Adds rows in game-data order for every entry the player's level meets, plus the first
        /// entry above it as one preview. Later entries above the level are skipped. For example,
        /// levels 1, 5 and 10 with player level 4 give rows for 1 and 5.
        /// </summary>
        void AddDaDaoItems()
        {
            // Clears existing rows first, so calling this again rebuilds the list instead of
            // duplicating it.
            UIManager.RemoveChildren(content);
            bool locked = false;
            foreach (DaoXinData item in GameData.Instance.DaoXins)
            {
                if (item.RequiredLevel <= player.Level || !locked)
                {
                    this.CreateChildUIFromPrefab<DaoXinItemUI>(content,
                        ui =>
                        {
                            ui.Set("daoXinData", item);
                        });
                    if (item.RequiredLevel > player.Level)
                        locked = true;
                }
            }
        }

        void UpdateAdStatus(object obj)
        {
            // Compares the time elapsed since the last ad request against AdDelay. VIP, or a
            // RequestedCount up to FreeAdCount, restores the caption at once; otherwise a
            // countdown is shown.
            long duration = Helper.GetTimestamp() - player.DaoXin.RequestAdTimestamp;
            long timeStamp = Global.GetRealTimestamp(player.OfflineTimestamp);
            bool hasVip = player.HasConsumableVip(timeStamp) || player.DaoXin.RequestedCount <= Config.FreeAdCount;
            if (duration >= player.AdDelay || hasVip)
                adButtonText.text = originalAdText;
            else
                UpdateCountDownText(player.DaoXin.RequestAdTimestamp, player.AdDelay, adButtonText);
            // Flags a refresh so the ad button is re-enabled with the new state.
            NeedUpdate = true;
        }
    }
}
