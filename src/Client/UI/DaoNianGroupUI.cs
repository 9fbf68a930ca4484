/*
 * Shows one location's DaoNian items, read from the "locationId" and "daoNianItems" values, and
 * can merge them automatically. FillContentCore creates a DaoNianItemUI for each quality from 1 to
 * 10 that has a positive count, and totals those counts. After confirmation, the auto button
 * subscribes DaoNianChanged and runs AutoHeDao once. Each later "DaoNianChanged" message runs the
 * next merge step. When no quality has enough items, the listener removes itself.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using XiuZhen.Data;
using UnityEngine;

namespace XiuZhen.Client.UI
{
    public class DaoNianGroupUI : BaseUI
    {
        private Text textName;
        private Text textCount;
        private Button autoHeDaoButton;
        private int locationId;
        private List<DaoNianItem> daoNianItems;

        protected override string ContentUpdateMessage { get => "DaoNianChanged"; }

        protected override void StartCore()
        {
            locationId = Get<int>("locationId");
            daoNianItems = Get<List<DaoNianItem>>("daoNianItems");
            Content = GetChildComponent<Transform>("Content");
            textName = GetChildComponent<Text>("TextName");
            textCount = GetChildComponent<Text>("TextCount");
            autoHeDaoButton = GetChildComponent<Button>("ButtonAction");
            autoHeDaoButton.onClick.AddListener(AutoHeDaoClick);
            textName.text = GetTianDaoName(locationId);
        }

        private void AutoHeDaoClick()
        {
            UIManager.ShowNormalDialog("将自动消耗低阶道念合成高级道念，是否开启？", DialogButtons.OkCancel, () =>
            {
                // Removing before adding keeps repeated confirms from registering the handler
                // twice.
                MessageCenter.RemoveMsgListener("DaoNianChanged", DaoNianChanged);
                MessageCenter.AddMsgListener("DaoNianChanged", DaoNianChanged);
                AutoHeDao();
            });
        }

        void DaoNianChanged(object obj)
        {
            AutoHeDao();
        }

        void AutoHeDao()
        {
            // Reads the player's current list, not the daoNianItems snapshot, so each step sees
            // the counts left by the previous merge.
            var daoNians = Player.DaoGuo.DaoNianItems.FindAll(item => item.LocationId == locationId);

            // Only qualities 1 to 8 are merged; a quality needs HeDaoBaseCout + quality items. For
            // example, with a base of 3, quality 2 needs 5, and a count of 12 sends exchangeCount
            // 12 / 5 = 2 and leaves 2 behind.
            for (int i = 1; i <= 8; i++)
            {
                var daoNian = daoNians.Find(item => item.Quality == i);
                if (daoNian != null)
                {
                    var heDaoCount = DaoNianItem.HeDaoBaseCout + i;

                    if (daoNian.Count >= heDaoCount)
                    {
                        var exchangeCount = daoNian.Count / heDaoCount;
                        SendCommonRequest(RequestType.HeDao, locationId, exchangeCount, i);
                        // Sends one request per call, for the lowest quality that qualifies; the
                        // next step waits for the following DaoNianChanged message.
                        return;
                    }
                }
            }

            // Reached only when no quality from 1 to 8 has enough items, which ends the automatic
            // chain.
            MessageCenter.RemoveMsgListener("DaoNianChanged", DaoNianChanged);
        }

        private string GetTianDaoName(int locationId)
        {
            var daoXinData = GameData.Instance.DaoXins.Find(d => d.Id == locationId);
            var locationData = GameData.Instance.Locations.Find(d => d.Id == locationId);

            var locationName = Helper.GetColoredText(locationData.Name, locationData.ColorId);
            var daoXinName = Helper.GetColoredText(daoXinData.Name, daoXinData.ColorId);

            return locationName + "·" + daoXinName;
        }

        protected override void FillContentCore()
        {
            var totalCount = 0;
            // Find takes the first item per quality, and qualities with a zero count get no row
            // and add nothing to the total.
            for (int i = 1; i <= 10; i++)
            {
                var item = daoNianItems.Find(d => d.Quality == i);
                if (item != null && item.Count > 0)
                {
                    totalCount += item.Count;

                    CreateChildUIFromPrefab<DaoNianItemUI>(Content, ui => ui.Set("daoNianItem", item));
                }
            }

            textCount.text = totalCount.ToString();
        }
    }
}
