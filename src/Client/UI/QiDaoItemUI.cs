/*
 * Shows one XianYuan entry of the QiDao list: its QiLing challenge progress, details of the next
 * challenge and the state of a running SaoDang. StartCore reads the XianYuanItem stored under
 * "xianYuanItem" and looks up its XianYuanData by Id. It also keeps the original texts of the cost
 * label and the SaoDang button. UpdateCore rebuilds progress from player.Equipment.QiDaoItems. It
 * starts a repeating UpdateTime timer while this item is the one being swept, and otherwise
 * restores the saved texts.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class QiDaoItemUI : LockableItemUI
    {
        private Player player;

        private Text nameText;
        private Text countText;
        private Text bossText;
        private Text costText;

        private Button tiaoZhanButton;
        private Button getQiLingButton;
        private Text saoDangButtonText;
        /// <summary>
        /// Holds the cost label's format template, with {0} for the QiLing count and {1} for the
        /// QiangHuaShi count, each taken per round.
        /// </summary>
        private string originalCostText;
        private string originalButtonValue;

        private XianYuanData xianYuanData;
        private XianYuanItem xianYuanItem;


        protected override void StartCore()
        {
            player = Global.Player;

            xianYuanItem = this.Get<XianYuanItem>("xianYuanItem");
            // Find returns null when no XianYuanData has a matching Id.
            xianYuanData = GameData.Instance.XianYuans.Find(d => d.Id == xianYuanItem.Id);

            nameText = this.GetChildComponent<Text>("TextName");
            countText = this.GetChildComponent<Text>("TextCount");
            bossText = this.GetChildComponent<Text>("TextBoss");
            costText = this.GetChildComponent<Text>("TextCost");
            tiaoZhanButton = this.GetChildComponent<Button>("ButtonTiaoZhan");
            getQiLingButton = this.GetChildComponent<Button>("ButtonSaoDang");
            saoDangButtonText = getQiLingButton.GetChildComponent<Text>("Text");
            originalButtonValue = saoDangButtonText.text;
            nameText.text = Helper.GetColoredText(xianYuanData.Name, xianYuanData.ColorId);
            originalCostText = costText.text;
            tiaoZhanButton.onClick.AddListener(TiaoZhanButtonClick);
            getQiLingButton.onClick.AddListener(GetQiLingButtonClick);
        }

        protected override void UpdateCore()
        {
            // Locations is indexed by Id - 1, so Id 1 maps to the first location.
            var ld = GameData.Instance.Locations[xianYuanItem.Id - 1];
            nameText.text = Helper.GetColoredText(ld.Name, ld.ColorId);

            // With no QiDaoItems entry for this Id, progress counts as zero.
            var currentQiLing = 0;
            var kv = player.Equipment.QiDaoItems.Find(a => a.Key == xianYuanItem.Id);
            if (kv != null)
            {
                currentQiLing = kv.Value;
            }

            // With 10 SubItems and 3 cleared, the label reads "3/10", both buttons show, and the
            // boss info describes level 4.
            tiaoZhanButton.gameObject.SetActive(currentQiLing < xianYuanData.SubItems.Count);
            getQiLingButton.gameObject.SetActive(currentQiLing > 0);

            countText.text = $"{currentQiLing}/{xianYuanData.SubItems.Count}";
            bossText.text = this.GetBossInfo(currentQiLing + 1);
            // The timer runs only for the item whose Id equals SaoDangId. Every other item shows
            // the static per-round cost.
            if (player.Equipment.SaoDangTimestamp > 0 && player.Equipment.SaoDangId == xianYuanItem.Id)
            {
                this.Set("startTime", player.Equipment.SaoDangTimestamp);
                // UpdateTime reads back the start time stored under "startTime".
                AddRepeat("updateTime", this.UpdateTime, 1);
            }
            else
            {
                RemoveRepeat("updateTime");
                saoDangButtonText.text = originalButtonValue;

                var qiLingCount = player.Equipment.GetQiLingCount(xianYuanItem.Id);
                var qiangHuaShiCount = player.Equipment.GetQiangHuaShiCount(xianYuanItem.Id);
                var coloredQiLing = Helper.GetColoredText(qiLingCount.ToString(), Colors.Green);
                var coloredQiangHuaShi = Helper.GetColoredText(qiangHuaShiCount.ToString(), Colors.Green);
                costText.text = string.Format(originalCostText, coloredQiLing, coloredQiangHuaShi);
            }

            NeedUpdate = false;
        }

        private void UpdateTime()
        {
            var startTime = this.Get<long>("startTime");
            var now = Helper.GetTimestamp();
            // The timestamps are divided by 1000, so they are in milliseconds.
            long seconds = (now - startTime) / 1000;
            if (player.Equipment.SaoDangTimestamp == 0) RemoveRepeat("updateTime");

            // One round lasts 60 whole seconds. After 150 seconds there are 2 rounds, so 3 QiLing
            // per round shows 6.
            var cycle = seconds / 60;
            var qiLingCount = player.Equipment.GetQiLingCount(this.xianYuanItem.Id);
            var qiangHuaShiCount = player.Equipment.GetQiangHuaShiCount(this.xianYuanItem.Id);

            saoDangButtonText.text = Helper.GetTimeFormat(seconds);
            costText.text = $"已完成扫荡{cycle}轮，可得{qiLingCount * cycle}器灵,{qiangHuaShiCount * cycle}强化石";
        }

        private string GetBossInfo(int nextLevel)
        {
            var sb = new StringBuilder();
            // Once nextLevel passes 10, meaning all challenges are done, only the completion
            // message is built.
            if (nextLevel > 10)
            {
                sb.Append("当前位面器灵全部挑战完毕");
            }
            else
            {
                var ld = GameData.Instance.Locations[xianYuanItem.Id - 1];
                var locationName = ld.Name;
                // The last character of the location name is dropped before "阶" is appended.
                locationName = locationName.Remove(locationName.Length - 1);
                // The color id grows every two levels: level 4 gives 3 and level 5 gives 3.
                var daoColor = (nextLevel / 2) + 1;
                var levelValue = $"【{GetLevelName(nextLevel, LevelType.Jie)}】";
                var coloredLevelValue = Helper.GetColoredText(levelValue, daoColor);
                var upgrade = Helper.GetColoredText($"{locationName}阶", ld.ColorId) + coloredLevelValue;
                // Locations with Id 6 or below give zero or less, so "无" is shown. Id 8 gives 4.
                var qiDaoLevel = ((ld.Id - 6) * 2);
                var levelBuff = "无";
                if (qiDaoLevel > 0)
                {
                    levelBuff = qiDaoLevel.ToString();
                }
                sb.Append("福地：" + xianYuanData.SubItems[nextLevel - 1]);
                sb.AppendLine();
                // The base DaoHang input is (Id - 1) * 100 + nextLevel * 10. Id 3 and level 4 give
                // 240.
                sb.Append("器灵：" + upgrade + ",道行：" + Helper.GetColoredText(Helper.GetBaseDaoHang(((ld.Id - 1) * 100) + (nextLevel * 10), true).ToString(), Colors.Green) + "年,道法：" + Helper.GetColoredText(levelBuff, Colors.Green));
            }
            return sb.ToString();
        }

        private void TiaoZhanButtonClick()
        {
            var validationResult = DataValidation.ValidateTiaoZhanQiLing(player, xianYuanItem.Id, player.ZhuangBei);
            ProcessCommonRequest(validationResult, RequestType.TiaoZhanQiLing, xianYuanItem.Id);
        }

        private void GetQiLingButtonClick()
        {
            var validationResult = DataValidation.ValidateGetQiLing(player, xianYuanItem.Id);
            ProcessCommonRequest(validationResult, RequestType.GetQiLing, xianYuanItem.Id);
        }
    }
}
