/*
 * Displays one gift from the player's message gifts and lets the player claim it. StartCore binds
 * the child widgets and hooks the button. UpdateCore reads the gift stored under the "gift" key,
 * which RewardUI sets when it creates the row, and fills in the texts. Claiming sends the gift's
 * Ident to the server.
 */
using UnityEngine;
using XiuZhen.Data;
using XiuZhen;
using UnityEngine.UI;

namespace XiuZhen.Client.UI
{
    public class RewardItemUI : BaseUI
    {
        private Text titleText;
        private Text descriptionText;
        private Text rewardText;
        private Button actionButton;

        protected override void StartCore()
        {
            titleText = this.GetChildComponent<Text>("TextName");
            actionButton = this.GetChildComponent<Button>("ButtonAction");
            descriptionText = this.GetChildComponent<Text>("TextDescription");
            rewardText = this.GetChildComponent<Text>("TextReward");
            actionButton.onClick.AddListener(GetGift);
        }

        protected override void UpdateCore()
        {
            var gift = Get<MessageGift>("gift");
            titleText.text = gift.Title;
            // Only the Exp and DaoHang resource types get a unit suffix after the count. Every
            // other type prints the bare count.
            string suffix = string.Empty;
            if (gift.ResourceType == ResourceType.Exp)
            {
                suffix = "分钟";
            }
            if (gift.ResourceType == ResourceType.DaoHang)
            {
                suffix = "年";
            }
            descriptionText.text = gift.Message;
            // The green part is formatted as name*count followed by the suffix. For example, an
            // Exp gift with Count 30 gives the Exp resource name, "*30" and the Exp suffix.
            rewardText.text = "获得机缘 " + Helper.GetColoredText(string.Format("{0}*{1}{2}", Constant.GetResourceName(gift.ResourceType), gift.Count, suffix), Colors.Green);
            NeedUpdate = false;
        }

        private void GetGift()
        {
            var gift = Get<MessageGift>("gift");
            // A null gift sends no request and only posts a warning.
            if (gift != null)
            {
                SendCommonRequest(RequestType.ConsumMessageGift, gift.Ident);
            }
            else
            {
                PopupMessageManager.AddWarning("奖励不存在");
            }
        }

    }
}
