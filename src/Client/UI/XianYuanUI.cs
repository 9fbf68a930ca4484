/*
 * Builds the XianYuan screen: the player's XianYuan total, one list entry per unlocked XianYuan, a
 * get button with a daily limit, explore progress, sweep status and a reward button that shows a
 * gift count. StartCore looks up child components by path, subscribes to "EXPLOREFUDI" and asks
 * for the fudi and sweep status. DestroyCore removes that subscription. UpdateCore rewrites every
 * label from Global.Player and then clears NeedUpdate. ExploreFudi sets NeedUpdate again, and
 * ExploreFinished asks for the fudi status again when the progress bar completes.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;
using System;

namespace XiuZhen.Client.UI
{
    public class XianYuanUI : BaseUI
    {
        private Player player;
        private Button getXianYuanButton;
        private Text xianYuanText;
        private Text progressText;
        private Text buttonText;
        private ProgressBarUI progressBar;
        private Text exploreDescriptionText;
        private Text descriptionText;
        private Button rewardButton;
        private bool showFailedMessage;
        private Text rewardButtonText;
        private Text sweepStatusText;
        private string rewardButtonTextValue;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            player = Global.Player;
            Content = this.GetChildComponent<Transform>("Viewport/Content");
            getXianYuanButton = this.GetChildComponent<Button>("ButtonXianYuan");
            getXianYuanButton.onClick.AddListener(GetXianYuan);

            rewardButton = this.GetChildComponent<Button>("ButtonReward");
            rewardButtonText = rewardButton.GetChildComponent<Text>("Text");
            // Keeps the label as first loaded, so each refresh appends the gift count to the base
            // text and the suffixes never pile up.
            rewardButtonTextValue = rewardButtonText.text;
            rewardButton.onClick.AddListener(RewardButtonClick);

            xianYuanText = this.GetChildComponent<Text>("TextXianYuan");
            progressText = this.GetChildComponent<Text>("TextPlace");
            buttonText = this.GetChildComponent<Text>("ButtonXianYuan/TextCount");
            exploreDescriptionText = this.GetChildComponent<Text>("PanelPlace/TextDescription");
            descriptionText = this.GetChildComponent<Text>("TextDescription");
            sweepStatusText = this.GetChildComponent<Text>("TextSweepStatus");

            // Fills the template's placeholder with a green min-max range, and adds the XianYuan
            // buff to both bounds; for example, Min 2, Max 5 and buff 1 give "3-6".
            descriptionText.text = string.Format(descriptionText.text,
                Helper.GetColoredText($"{ player.XianYuan.Min + BuffHelper.GetXianYuanBuff(Universe)}-{player.XianYuan.Max + BuffHelper.GetXianYuanBuff(Universe)}", Colors.Green));

            progressBar = AttachUIToChild<ProgressBarUI>("ProgressBar");
            MessageCenter.AddMsgListener("EXPLOREFUDI", ExploreFudi);
            SendCommonRequest(RequestType.FudiStatus);
            SendCommonRequest(RequestType.SweepFudiStatus);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("EXPLOREFUDI", ExploreFudi);
        }

        protected override void FillContentCore()
        {
            // Adds each entry whose required level is met, plus the first locked one found; later
            // locked entries are skipped. For example, at level 10 with required levels 5, 10, 15
            // and 20, it shows 5, 10 and 15.
            bool xianYuanLocked = false;
            foreach (var item in GameData.Instance.XianYuans)
            {
                if (item.RequiredLevel <= player.Level || !xianYuanLocked)
                {
                    CreateChildUIFromPrefab<XianYuanItemUI>(Content, (ui) =>
                    {
                        ui.Set("xianYuanData", item);
                    });

                    if (item.RequiredLevel > player.Level)
                    {
                        xianYuanLocked = true;
                    }
                }
            }
        }

        protected override void UpdateCore()
        {

            // Turns the button back on after GetXianYuan disabled it on a click.
            getXianYuanButton.enabled = true;
            xianYuanText.text = player.XianYuan.Total.ToString();

            // Only ServerGift and None messages count toward the number on the reward button.
            var giftCount = player.MessageGifts.FindAll(f => f.MessageType == MessageType.ServerGift || f.MessageType == MessageType.None).Count;
            if (giftCount > 0)
            {
                rewardButtonText.text = string.Format("{0}({1})", rewardButtonTextValue, giftCount);
            }
            else
            {
                rewardButtonText.text = rewardButtonTextValue;
            }


            // The failed-explore note stays visible for a single refresh; the flag is cleared, so
            // the next update hides it.
            if (showFailedMessage)
            {
                exploreDescriptionText.gameObject.SetActive(true);
                showFailedMessage = false;
            }
            else
            {
                exploreDescriptionText.gameObject.SetActive(false);
            }

            var xiuZhenTask = player.XianYuan.ExploreTask;
            if (xiuZhenTask != null)
            {
                var xianyuanData = GameData.Instance.XianYuans.Find(d => d.Id == player.XianYuan.ExploreTask.Id);
                // Turns explore hours into milliseconds, so 2 hours is 7,200,000, and scales that
                // by the time ratio before it drives the bar.
                var milliseconds = GetMillisecondsByTimeRatio(xianyuanData.ExploreHours * 3600 * 1000);
                UpdateProgressBar(progressBar, player.XianYuan.ExploreTask, milliseconds, ExploreFinished);
            }

            progressText.text = string.Format("{0}/{1}", player.XianYuan.XianYuanItemsMadeCount, player.XianYuan.XianYuanItemsTotal);
            buttonText.text = string.Format("({0}/{1})", player.XianYuan.Count, GameData.Instance.CommonConfig.DailyXianYuanCount);
            // Shows the ShenHun count within a cycle of six; for example, 14 is shown as "(2/6)".
            var shenHunCount = player.ShenHun.Count % 6;
            sweepStatusText.text = $"{ player.XianYuan.GetSweepTasks().Count}/{ player.ShenHun.TaskCountConfig.SweepFuDi} ({ shenHunCount}/{ 6})";
            NeedUpdate = false;
        }

        private void GetXianYuan()
        {

            // Stays disabled until the next UpdateCore, so repeated clicks send no extra requests.
            getXianYuanButton.enabled = false;
            // Test-group players skip the daily limit.
            if (player.XianYuan.Count < GameData.Instance.CommonConfig.DailyXianYuanCount ||
                player.IsTestGroup)
            {
                SendCommonRequest(RequestType.GetXianYuan);
            }
            else
            {
                PopupMessageManager.AddWarning("没有获得任何仙缘，每百年增加1次机缘");
            }
        }

        private void ExploreFudi(object obj)
        {
            // The payload must be a boxed int id; the note is flagged only when that item was
            // already explored at least once.
            var id = (int)obj;
            var item = player.XianYuan.Items.Find(d => d.Id == id);
            if (item != null && item.ExploredTimes > 0)
            {
                showFailedMessage = true;
            }

            NeedUpdate = true;
        }

        private void ExploreFinished()
        {
            SendCommonRequest(RequestType.FudiStatus);
        }

        private void RewardButtonClick()
        {
            UIManagerAdaptor.ShowUI<RewardUI>();
        }
    }
}
