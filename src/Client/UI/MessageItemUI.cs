/*
 * Renders one MessageGift row. StartCore reads the message its parent stored under "message",
 * finds the labels and buttons, and shows only the buttons that fit the type: No and Yes for
 * universe invites and requests, Action for server and universe gifts, Confirm for server
 * messages. UpdateCore fills the title and body, plus either a colored reward line for gifts or
 * the message details. No, Action and Confirm all consume the message through a validated request,
 * and Yes sends an accept request keyed by the message Ident.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Client.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class MessageItemUI : BaseUI
    {
        private Text titleText;
        private Text descriptionText;
        private Text rewardText;
        private Button noButton;
        private Button yesButton;
        private Button actionButton;
        private Button confirmButton;

        /// <summary>
        /// Must be set with Set("message", ...) before StartCore runs, as MessageUI does when it
        /// creates the row.
        /// </summary>
        private MessageGift message;
        protected override void StartCore()
        {
            message = Get<MessageGift>("message");

            titleText = GetChildComponent<Text>("TextName");
            noButton = GetChildComponent<Button>("ButtonNo");
            yesButton = GetChildComponent<Button>("ButtonYes");
            actionButton = GetChildComponent<Button>("ButtonAction");
            confirmButton = GetChildComponent<Button>("ButtonConfirm");
            descriptionText = GetChildComponent<Text>("TextMessage");
            rewardText = GetChildComponent<Text>("TextReward");

            noButton.gameObject.SetActive(message.MessageType == MessageType.UniverseInviteMessage ||
                                          message.MessageType == MessageType.UniversRequestMessage);
            yesButton.gameObject.SetActive(message.MessageType == MessageType.UniverseInviteMessage ||
                                           message.MessageType == MessageType.UniversRequestMessage);
            actionButton.gameObject.SetActive(message.MessageType == MessageType.ServerGift ||
                                              message.MessageType == MessageType.UniverseGift);
            confirmButton.gameObject.SetActive(message.MessageType == MessageType.ServerMessage);

            // No shares the consume handler with Action and Confirm, so declining an invite sends
            // the same ConsumMessageGift request as collecting a gift.
            noButton.onClick.AddListener(ConsumMessageGift);
            yesButton.onClick.AddListener(YesButtonClick);
            actionButton.onClick.AddListener(ConsumMessageGift);
            confirmButton.onClick.AddListener(ConsumMessageGift);
        }

        protected override void UpdateCore()
        {
            titleText.text = message.Title;
            descriptionText.text = message.Message;
            // Gift rewards show resource name, count and a unit suffix. Exp gets a minutes suffix,
            // DaoHang a years suffix, and other types none. For example, 30 Exp reads as name*30
            // followed by the minutes unit.
            if (message.MessageType == MessageType.ServerGift ||
                message.MessageType == MessageType.UniverseGift)
            {
                var suffix = string.Empty;
                if (message.ResourceType == ResourceType.Exp)
                {
                    suffix = "分钟";
                }

                if (message.ResourceType == ResourceType.DaoHang)
                {
                    suffix = "年";
                }

                rewardText.text = "获得机缘 " + Helper.GetColoredText(string.Format("{0}*{1}{2}", Constant.GetResourceName(message.ResourceType), message.Count, suffix), Colors.Green);
            }
            else
            {
                rewardText.text = message.Detials;
            }

            NeedUpdate = false;
        }

        /// <summary>
        /// Yes is shown only for invites and requests. Null and UniverseGift are rejected with a
        /// warning, and any other type matches no case and sends nothing.
        /// </summary>
        private void YesButtonClick()
        {
            if (message == null || message.MessageType == MessageType.UniverseGift)
            {
                PopupMessageManager.AddWarning("该界信不存在");
                return;
            }

            switch (message.MessageType)
            {
                case MessageType.UniverseInviteMessage:
                    SendCommonRequest(RequestType.AcceptUniverseInvite, message.Ident);
                    break;
                case MessageType.UniversRequestMessage:
                    SendCommonRequest(RequestType.AcceptUniverseRequest, message.Ident);
                    break;
            }
        }

        /// <summary>
        /// The validation result is handed to ProcessCommonRequest together with the request type
        /// and the message Ident.
        /// </summary>
        void ConsumMessageGift()
        {
            var result = DataValidation.ValidatConsumUniverseGift(Player, message.Ident);
            ProcessCommonRequest(result, RequestType.ConsumMessageGift, message.Ident);
        }
    }
}
