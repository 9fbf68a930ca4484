/*
 * Shows the player ranking list, switched between seven ranking kinds by toggle tabs. Turning a
 * tab on sends a ranking request tagged with that tab's RankType and sets three display flags. The
 * server reply arrives through the "Ranking" message listener, which only stores the response and
 * sets NeedUpdate. UpdateCore then rebuilds the scroll content with one RankingItemUI per record,
 * handing each the current rank type and flags. The listener is added in StartCore before the
 * first request goes out, and it is removed in DestroyCore.
 */
using UnityEngine;
using UnityEngine.UI;

using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class RankingUI : BaseUI
    {
        private Player player;
        private ScrollRect scrollView;
        private RankingResponseModel response;
        private Text myRankText;
        private Text qqText;
        private Toggle sameAreaButton;
        private Toggle sameLevelButton;
        private Toggle daoHangButton;
        private Toggle shiDaoButton;
        private Toggle zhongZuButton;
        private Toggle jinDiButton;
        private Toggle chuDaoButton;
        /// <summary>
        /// The last requested RankType as an int. It is written inside SendRankingRequest's object
        /// initializer and read when UpdateCore builds the rows.
        /// </summary>
        private int rankType;
        /// <summary>
        /// Display flags passed to every row. Each tab handler sets all three, so no value is left
        /// over from the previous tab.
        /// </summary>
        private bool showXianYuan = false;
        private bool showDaoHang = false;
        private bool showJinDiLevel = false;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            this.player = Global.Player;
            this.scrollView = GetChildComponent<ScrollRect>("PanelContent/ScrollViewVertical");
            this.myRankText = GetChildComponent<Text>("MyRanking/TextRanking");
            this.qqText = GetChildComponent<Text>("MyRanking/TextWhite");
            this.sameLevelButton = GetChildComponent<Toggle>("ButtonRankingSameLevel");
            this.sameAreaButton = GetChildComponent<Toggle>("ButtonRankingSameArea");
            this.daoHangButton = GetChildComponent<Toggle>("ButtonRankingDaoHang");
            this.shiDaoButton = GetChildComponent<Toggle>("ButtonRankingShiDao");
            this.zhongZuButton = GetChildComponent<Toggle>("ButtonRankingZhongZu");
            this.jinDiButton = GetChildComponent<Toggle>("ButtonRankingJinDi");
            this.chuDaoButton = GetChildComponent<Toggle>("ButtonRankingChuDao");

            // The ZhongZu, JinDi and ChuDao tabs are shown only when the player has a non-zero
            // ZhongZu id, a JinDi total challenge count above zero, or a WorldBoss ChuDao above
            // zero, respectively.
            this.zhongZuButton.gameObject.SetActive(player.ZhongZu.Id != 0);
            this.jinDiButton.gameObject.SetActive(player.JinDi.TaotalTiaoZhanCount > 0);
            this.chuDaoButton.gameObject.SetActive(player.WorldBoss.ChuDao > 0);

            this.sameLevelButton.onValueChanged.AddListener(SameLevelClick);
            this.sameAreaButton.onValueChanged.AddListener(SameAreaClick);
            this.daoHangButton.onValueChanged.AddListener(DaoHangClick);
            this.shiDaoButton.onValueChanged.AddListener(ShiDaoClick);
            this.zhongZuButton.onValueChanged.AddListener(ZhongZuClick);
            this.jinDiButton.onValueChanged.AddListener(JinDiClick);
            this.chuDaoButton.onValueChanged.AddListener(ChuDaoClick);

            Transform content = scrollView.GetChildComponent<Transform>("Viewport/Content");
            // Empties the list before any data arrives, so prefab placeholder rows are never
            // shown.
            UIManager.RemoveChildren(content);

            MessageCenter.AddMsgListener("Ranking", RankingResponse);

            // Calling the handler directly loads the SameArea list on open without changing any
            // toggle's isOn state.
            SameAreaClick(true);

            // Picks a group number by level band: up to 400, 401 to 800, and above 800. For
            // example, level 650 falls in the second band.
            int level = player.Level;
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
            // Both conditions are needed. After the first reply, response stays non-null, so
            // NeedUpdate alone stops repeated rebuilds until the next reply.
            if (NeedUpdate && response != null)
            {
                UIManager.HideLoadingUI();

                Transform content = scrollView.GetChildComponent<Transform>("Viewport/Content");

                UIManager.RemoveChildren(content);

                // This is the fallback text. Any record whose Name equals the player's name
                // replaces it with that record's Id as the rank. If several records match, the
                // last one wins.
                myRankText.text = "我的排名 未上榜";
                foreach (var record in response.RankingRecords)
                {
                    if (record.Name == player.Name)
                    {
                        myRankText.text = "我的排名 " + record.Id;
                    }

                    CreateChildUIFromPrefab<RankingItemUI>(content, (ui) =>
                    {
                        ui.Set("record", record);
                        // rankType and the flags are read when the rows are built, not when the
                        // request was sent, so they reflect the most recently chosen tab.
                        ui.Set("rankType", this.rankType);
                        ui.Set("showXianYuan", showXianYuan);
                        ui.Set("showDaoHang", showDaoHang);
                        ui.Set("showJinDiLevel", showJinDiLevel);
                    });
                }

                // Cleared so the list is rebuilt only once per received reply.
                NeedUpdate = false;
            }
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("Ranking", RankingResponse);
        }

        /// <summary>
        /// Rendering is deferred to UpdateCore. The cast throws InvalidCastException if the message
        /// payload is any other type.
        /// </summary>
        private void RankingResponse(object obj)
        {
            NeedUpdate = true;
            response = (RankingResponseModel)obj;
        }

        /// <summary>
        /// onValueChanged fires both when a toggle turns on and when it turns off. Only the "on"
        /// call acts, so switching tabs sends just one request.
        /// </summary>
        private void SameAreaClick(bool isOn)
        {
            if (isOn)
            {
                SendRankingRequest(RankType.SameArea);
                // SameArea is the only tab here that turns on the XianYuan column.
                showXianYuan = true;
                showDaoHang = false;
                showJinDiLevel = false;
            }
        }

        private void SameLevelClick(bool isOn)
        {
            if (isOn)
            {
                SendRankingRequest(RankType.SameLevel);
                showXianYuan = false;
                showDaoHang = false;
                showJinDiLevel = false;
            }
        }

        private void DaoHangClick(bool isOn)
        {
            if (isOn)
            {
                SendRankingRequest(RankType.DaoHang);
                showXianYuan = false;
                showDaoHang = true;
                showJinDiLevel = false;
            }
        }

        private void ShiDaoClick(bool isOn)
        {
            if (isOn)
            {
                SendRankingRequest(RankType.ShiDao);
                showXianYuan = false;
                showDaoHang = false;
                showJinDiLevel = false;
            }
        }

        private void ZhongZuClick(bool isOn)
        {
            if (isOn)
            {
                SendRankingRequest(RankType.ZhongZu);
                showXianYuan = false;
                // ZhongZu uses the same row display as the DaoHang tab, with only showDaoHang set.
                showDaoHang = true;
                showJinDiLevel = false;
            }
        }

        private void JinDiClick(bool isOn)
        {
            if (isOn)
            {
                SendRankingRequest(RankType.JinDi);
                showXianYuan = false;
                showDaoHang = false;
                // JinDi is the only tab that turns on the JinDi level column.
                showJinDiLevel = true;
            }
        }

        private void ChuDaoClick(bool isOn)
        {
            if (isOn)
            {
                SendRankingRequest(RankType.ChuDao);
                showXianYuan = false;
                showDaoHang = false;
                showJinDiLevel = false;
            }
        }

        private void SendRankingRequest(RankType requestRankType)
        {
            // The loading overlay stays up until UpdateCore handles a reply.
            UIManager.ShowLoadingUI();
            // The chained assignment stores the rank type in the field and sends the same int as
            // the request Id.
            var requestModel = new CommonRequestModel(RequestType.Ranking)
            {
                Id = this.rankType = (int)requestRankType
            };
            NetworkManager.Send(requestModel);
        }
    }
}
