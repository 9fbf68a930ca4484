/*
 * Lists the player's message gifts. StartCore clears the content container and requests the
 * messages with RetreiveMessageGifts. UpdateCore rebuilds one MessageItemUI row per message,
 * skipping ServerGift and ShareLostSoulGift.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Client.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class MessageUI : BaseUI
    {
        private Transform content;

        protected override bool IsReturnable
        {
            get
            {
                return true;
            }
        }

        protected override void StartCore()
        {
            content = GetChildComponent<Transform>("Viewport/Content");
            UIManager.RemoveChildren(content);
            SendCommonRequest(RequestType.RetreiveMessageGifts);
        }

        protected override void UpdateCore()
        {
            // Old rows are removed first, so repeated updates do not stack duplicates.
            UIManager.RemoveChildren(content);

            foreach (var message in Player.MessageGifts)
            {
                if (message.MessageType != MessageType.ServerGift &&
                    message.MessageType != MessageType.ShareLostSoulGift)
                {
                    // Each row receives its MessageGift under the "message" key that
                    // MessageItemUI.StartCore reads.
                    CreateChildUIFromPrefab<MessageItemUI>(content, ui => { ui.Set("message", message); });
                }
            }

            NeedUpdate = false;
        }
    }
}
