/*
 * Renders one entry of the player's world-boss reward list: a colored title built from a location
 * and a level, the reward ranges for that pair, and a button that submits a claim. StartCore reads
 * the entry stored under "item", wires the button and subscribes to "JiYuanConsumed"; DestroyCore
 * removes that subscription. When a consumption message matches this entry's location and level,
 * NeedUpdate is set, and UpdateCore rebuilds both texts and clears the flag. The claim goes
 * through client-side validation before the common request helper sends it.
 */
namespace XiuZhen.Client.UI
{
    using XiuZhen.Data;
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;
    using System.Text;

    public class JiYuanItemUI : BaseUI
    {
        private Text titleText;
        private Text rewardText;
        private Button actionButton;

        private JiYuanItem jiYuanItem;
        private Player player;

        protected override void StartCore()
        {
            // The entry is supplied by the parent list through Set("item", ...) before this runs.
            this.jiYuanItem = this.Get<JiYuanItem>("item");
            this.player = Global.Player;
            this.titleText = this.GetChildComponent<Text>("TextName");
            this.actionButton = this.GetChildComponent<Button>("ButtonAction");
            this.rewardText = this.GetChildComponent<Text>("TextReward");

            this.actionButton.onClick.AddListener(this.GetJiYuan);
            // Must be paired with the removal in DestroyCore, or the message center would keep
            // calling this handler after the element is gone.
            MessageCenter.AddMsgListener("JiYuanConsumed", this.JiYuanConsumed);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("JiYuanConsumed", this.JiYuanConsumed);
        }

        protected override void UpdateCore()
        {
            // Both texts are rebuilt together, so the count suffix in the title and the reward
            // lines stay consistent after a consumption.
            this.titleText.text = this.GetJiYuanTitle(this.jiYuanItem);
            this.rewardText.text = this.GetJiYuanItemInfo(this.jiYuanItem);
            this.NeedUpdate = false;
        }

        /// <summary>
        /// Builds one line per reward type in the form "name low-high suffix", where high is always
        /// twice low. The suffix is "点" by default, with separate suffixes for Exp and DaoHang.
        /// </summary>
        private string GetJiYuanItemInfo(JiYuanItem jiYuanItem)
        {
            var resourceTypes = jiYuanItem.GetRewardTypes();
            var result = new StringBuilder();
            foreach (var type in resourceTypes)
            {
                var resourceName = Constant.GetResourceName(type);
                var value = jiYuanItem.GetRewardBaseValue(type, jiYuanItem.LocationId, jiYuanItem.Level);
                var end = "点";

                if (type == ResourceType.Exp)
                {
                    end = "分钟";
                }
                else if (type == ResourceType.DaoHang)
                {
                    end = "年";
                    // DaoHang is shown in a scaled unit, truncated toward zero: a base value of
                    // 146000 becomes 2, so the line reads "2-4" with the DaoHang suffix.
                    value = (int)(value / 73000d);
                }

                result.AppendLine(string.Format("{0} {1}-{2}{3}", resourceName, value, value * 2, end));
            }

            // AppendLine leaves a trailing newline; this strips exactly one, so the text has no
            // blank last line. With no reward types the builder stays empty and an empty string is
            // returned.
            if (result.Length > 0)
            {
                result.Remove(result.Length - System.Environment.NewLine.Length, System.Environment.NewLine.Length);
            }
            return result.ToString();
        }

        /// <summary>
        /// The title has the form location · shortened sub-item name · level name, with the last
        /// two parts colored by level and the location colored by its own color id.
        /// </summary>
        private string GetJiYuanTitle(JiYuanItem jiYuanItem)
        {
            var locationId = jiYuanItem.LocationId;
            var level = jiYuanItem.Level;
            // Clamps the boss index to the list size: level 7 with 5 bosses reads Bosses[4], while
            // level 3 reads Bosses[2]. Level 0 or an empty boss list would index out of range.
            var maxIndex = level > this.player.LunHuiLocation.Bosses.Count ? this.player.LunHuiLocation.Bosses.Count : level;
            var boss = this.player.LunHuiLocation.Bosses[maxIndex - 1];
            var dao = GameData.Instance.DaoXins.Find(dd => dd.Id == locationId);
            // Sub-item names are indexed by level minus one, and the last two characters are
            // dropped; names shorter than two characters would throw.
            var subItemName = dao.SubItems[level - 1];
            subItemName = subItemName.Substring(0, subItemName.Length - 2);
            var title = subItemName + Constant.Piont + GetLevelName(level, LevelType.Jie);

            title = Helper.GetColoredText(title, level);

            var locationData = GameData.Instance.Locations.Find(dd => dd.Id == locationId);
            var locationName = Helper.GetColoredText(locationData.Name, locationData.ColorId);
            title = locationName + Constant.Piont + title;

            // A stacked entry shows its count in brackets, for example a count of 3 appends "【3】";
            // a single entry shows no count.
            if (jiYuanItem.Count > 1)
            {
                title = string.Format("{0}【{1}】", title, jiYuanItem.Count);
            }

            return title;
        }

        private void JiYuanConsumed(object obj)
        {
            var response = (CommonResponseModel)obj;
            // The response reuses Id for the location and Count for the level, so only the element
            // for that exact pair refreshes.
            if (this.jiYuanItem.LocationId == response.Id && this.jiYuanItem.Level == response.Count)
            {
                this.NeedUpdate = true;
            }
        }

        private void GetJiYuan()
        {
            var result = DataValidation.ValidateGetJiYuan(this.player, this.jiYuanItem.LocationId, this.jiYuanItem.Level);
            this.ProcessCommonRequest(result, RequestType.GetJiYuan, this.jiYuanItem.LocationId, this.jiYuanItem.Level);
        }
    }

}
