/*
 * Shows the universe (inner world) ranking list with five toggle tabs. Turning a tab on sends a
 * UniverseRanking request tagged with that tab's UniverseRankType and sets three display flags.
 * The reply arrives through the "UniverseRanking" listener, which stores the response and sets
 * NeedUpdate. UpdateCore rebuilds the list with one UniverseRankingItemUI per record and marks the
 * player's own universe rank. The listener is added in StartCore before the first request and
 * removed in DestroyCore.
 */
using UnityEngine;

using UnityEngine.UI;

using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class UniverseRankingUI : BaseUI
    {
        private bool showXianYuan = false;
        private bool showDaoHang = false;
        private bool showJinDiLevel = false;
        private UniverseRankingResponseModel response;
        private Transform content;
        private Text myRankText;
        private Text qqText;
        private Toggle jieMianAgeButton;
        private Toggle kaiTianLevelButton;
        private Toggle xinYangButton;
        private Toggle faZheButton;
        private Toggle tianDaoButton;
        /// <summary>
        /// The last requested UniverseRankType as an int. It is set inside SendRankingRequest and
        /// passed to each row.
        /// </summary>
        private int rankType;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            myRankText = GetChildComponent<Text>("TextRanking");
            qqText = GetChildComponent<Text>("TextWhite");
            jieMianAgeButton = GetChildComponent<Toggle>("ButtonRankingJieMian");
            kaiTianLevelButton = GetChildComponent<Toggle>("ButtonRankingKaiTian");
            xinYangButton = GetChildComponent<Toggle>("ButtonRankingXinYang");
            faZheButton = GetChildComponent<Toggle>("ButtonRankingFaZhe");
            tianDaoButton = GetChildComponent<Toggle>("ButtonRankingTianDao");
            // The content transform is looked up once here and reused by every rebuild.
            content = GetChildComponent<Transform>("ScrollViewVertical/Viewport/Content");

            jieMianAgeButton.onValueChanged.AddListener(JieMianAgeButtonClick);
            kaiTianLevelButton.onValueChanged.AddListener(KaiTianLevelClick);
            xinYangButton.onValueChanged.AddListener(XinYangButtonClick);
            faZheButton.onValueChanged.AddListener(FaZheButtonClick);
            tianDaoButton.onValueChanged.AddListener(TianDaoButtonClick);

            // Registered before the first request, and stale children are cleared so only reply
            // rows are ever shown.
            MessageCenter.AddMsgListener("UniverseRanking", RankingResponse);
            UIManager.RemoveChildren(content);

            // Loads the age ranking on open without changing any toggle's state.
            JieMianAgeButtonClick(true);

            // Uses the same level bands as the player ranking: up to 400, 401 to 800, and above.
            int level = Player.Level;
            if (level <= 400)
            {
                qqText.text = "QQ群：10000001";
            }
            else if (level <= 800)
            {
                qqText.text = "QQ群：10000002";
            }
            else
            {
                qqText.text = "QQ群：10000003";
            }
        }

        protected override void UpdateCore()
        {
            // This rebuild is gated only on having a response, not on NeedUpdate. Once set, the
            // response is never cleared.
            if (response != null)
            {
                UIManager.HideLoadingUI();

                UIManager.RemoveChildren(content);

                // An empty list shows the message that the player has joined no inner world, and
                // no rows are created.
                if (response.RankingRecords.Count == 0)
                {
                    myRankText.text = "未加入任何内世界";
                }
                else
                {
                    myRankText.text = "我界排名 未上榜";
                    foreach (var record in response.RankingRecords)
                    {
                        // A row counts as the player's own when its Name equals
                        // Player.UniverseName. The last matching record's Id is shown as the rank.
                        if (record.Name == Player.UniverseName)
                        {
                            myRankText.text = "我界排名 " + record.Id;
                        }

                        CreateChildUIFromPrefab<UniverseRankingItemUI>(content, (ui) =>
                        {
                            ui.Set("record", record);
                            ui.Set("rankType", rankType);
                            ui.Set("showXianYuan", showXianYuan);
                            ui.Set("showDaoHang", showDaoHang);
                            ui.Set("showJinDiLevel", showJinDiLevel);
                        });
                    }
                }

                NeedUpdate = false;
            }
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("UniverseRanking", RankingResponse);
        }

        private void RankingResponse(object obj)
        {
            NeedUpdate = true;
            response = (UniverseRankingResponseModel)obj;
        }

        private void JieMianAgeButtonClick(bool isOn)
        {
            // As in the other tabs, only the "on" change acts, so one request goes out per tab
            // switch.
            if (isOn)
            {
                SendRankingRequest(UniverseRankType.Total);
                showXianYuan = false;
                showDaoHang = false;
                showJinDiLevel = false;
            }
        }

        private void KaiTianLevelClick(bool isOn)
        {
            if (isOn)
            {
                SendRankingRequest(UniverseRankType.Level);
                // Level is the only tab here that turns on the XianYuan flag. XinYang and TianDao
                // set showDaoHang instead.
                showXianYuan = true;
                showDaoHang = false;
                showJinDiLevel = false;
            }
        }

        private void XinYangButtonClick(bool isOn)
        {
            if (isOn)
            {
                SendRankingRequest(UniverseRankType.XinYang);
                showXianYuan = false;
                showDaoHang = true;
                showJinDiLevel = false;
            }
        }

        private void FaZheButtonClick(bool isOn)
        {
            if (isOn)
            {
                SendRankingRequest(UniverseRankType.FaZhe);
                showXianYuan = false;
                showDaoHang = false;
                showJinDiLevel = false;
            }
        }

        private void TianDaoButtonClick(bool isOn)
        {
            if (isOn)
            {
                SendRankingRequest(UniverseRankType.TianDao);
                showXianYuan = false;
                showDaoHang = true;
                showJinDiLevel = false;
            }
        }

        private void SendRankingRequest(UniverseRankType requestRankType)
        {
            // The loading overlay is hidden in UpdateCore once a response is present. The chained
            // assignment stores the rank type and sends it as the request Id.
            UIManager.ShowLoadingUI();
            var requestModel = new CommonRequestModel(RequestType.UniverseRanking)
            {
                Id = this.rankType = (int)requestRankType
            };
            NetworkManager.Send(requestModel);
        }
    }
}
