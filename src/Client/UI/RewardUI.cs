/*
 * Lists the player's claimable gifts as RewardItemUI rows. Start clears the container and asks the
 * server for the gifts. Each UpdateCore clears and rebuilds every row from Player.MessageGifts.
 */
using UnityEngine;
using XiuZhen.Data;
using XiuZhen;
using UnityEngine.UI;

namespace XiuZhen.Client.UI
{
    public class RewardUI : BaseUI
    {
        private Transform content;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            content = this.GetChildComponent<Transform>("Viewport/Content");
            UIManager.RemoveChildren(content);
            SendCommonRequest(RequestType.RetreiveMessageGifts);
        }

        protected override void UpdateCore()
        {
            UIManager.RemoveChildren(content);
            foreach (var gift in Player.MessageGifts)
            {
                // Only ServerGift messages and messages with type None get a row. Other message
                // types are skipped.
                if (gift.MessageType == MessageType.ServerGift || gift.MessageType == MessageType.None)
                {
                    CreateChildUIFromPrefab<RewardItemUI>(content, (ui) =>
                    {
                        // Each row gets its gift through the "gift" key, which RewardItemUI reads
                        // in both UpdateCore and GetGift.
                        ui.Set("gift", gift);
                    });
                }
            }
            NeedUpdate = false;
        }


    }
}
