/*
 * Challenge list screen. On start it clears its content, subscribes to "Ranking" and "BATTLE"
 * messages, and sends a GetPoJieZhe request. The ranking reply is stored, and UpdateCore rebuilds
 * one PoJieZheItemUI per record from it. A battle reply of type AttackPoJieZhe is shown in a
 * BattleRecordUI. DestroyCore removes both listeners.
 */
using UnityEngine;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class PoJieChengHaoUI : BaseUI
    {
        private Transform content;
        private RankingResponseModel response;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            this.content = this.GetChildComponent<Transform>("Viewport/Content");
            // The list stays empty from here until a ranking reply arrives.
            UIManager.RemoveChildren(this.content);

            MessageCenter.AddMsgListener("Ranking", this.RankingResponse);
            MessageCenter.AddMsgListener("BATTLE", this.BattleCallback);

            this.SendCommonRequest(RequestType.GetPoJieZhe);
        }

        protected override void UpdateCore()
        {
            if (this.response != null)
            {
                // The list is rebuilt from scratch on each flagged update. Because BattleCallback
                // also flags an update, the stored records are redrawn after a battle too.
                UIManager.RemoveChildren(this.content);

                foreach (var record in this.response.RankingRecords)
                {
                    this.CreateChildUIFromPrefab<PoJieZheItemUI>(this.content,
                        ui =>
                        {
                            ui.Set("record", record);
                        });
                }
            }

            this.NeedUpdate = false;
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("Ranking", this.RankingResponse);
            MessageCenter.RemoveMsgListener("BATTLE", this.BattleCallback);
        }

        private void RankingResponse(object obj)
        {
            this.response = (RankingResponseModel)obj;

            this.NeedUpdate = true;
        }

        private void BattleCallback(object obj)
        {
            var baseResponse = (BattleResponseModel)obj;

            // Only AttackPoJieZhe battles are handled. On success this screen is hidden first, and
            // then the record UI receives the response before Start is called and it is shown.
            var recordUI = UIManagerAdaptor.LoadUI<BattleRecordUI>();
            switch (baseResponse.BattleType)
            {
                case BattleResultType.AttackPoJieZhe:
                    if (baseResponse.IsScuessful)
                    {
                        UIManager.HideIUI(this);
                    }
                    recordUI.BattleResponseModel = baseResponse;
                    recordUI.Start();
                    UIManager.ShowIUI(recordUI);
                    break;
            }

            this.NeedUpdate = true;
        }

    }
}
