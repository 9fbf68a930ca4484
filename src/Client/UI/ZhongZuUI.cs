/*
 * Shows the race panel: the player's race, the current race leader, a challenge button with a
 * cooldown, and one ZhongZuItemUI per race. StartCore subscribes to "LocationZhongZuStatus" and
 * "BATTLE", hides the leader widgets and sends a LocationZhongZuStatus request; DestroyCore
 * removes both listeners again. The status response fills in the leader, cooldown timestamp and
 * populations and rebuilds the list. The battle response updates the leader and challenge count.
 * Both raise NeedUpdate so UpdateCore redraws the header.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    /// <summary>
    /// 种族面板ui
    /// </summary>
    public class ZhongZuUI : BaseUI
    {       
        private Player player;
        private Text zhongZuText;
        private Text zuZhangText;
        private Button tiaoZhanButton;
        private Transform content;
        private string zuZhang;
        /// <summary>
        /// Start time of the last leader challenge, taken from the server or set locally after a
        /// challenge; both cooldown checks measure against it.
        /// </summary>
        private long tiaoZhanZuZhangTimestamp;
        private Dictionary<int, int> populations;

        /// <inheritdoc />
        protected override bool IsReturnable => true;

        protected override void StartCore() 
        {
            player = Global.Player;

            zhongZuText = GetChildComponent<Text>("PanelOptions/PanelQieHuan/TextBuffer");
            zuZhangText = GetChildComponent<Text>("PanelOptions/PanelZuZhang/TextZuZhang");
            tiaoZhanButton = GetChildComponent<Button>("PanelOptions/PanelZuZhang/ButtonTiaoZhan");
            content = GetChildComponent<Transform>("PanelContent/ScrollViewVertical/Viewport/Content");

            MessageCenter.AddMsgListener("LocationZhongZuStatus", LocationZhongZuStatus);
            MessageCenter.AddMsgListener("BATTLE", BattleCallback);

            zuZhangText.gameObject.SetActive(false);
            tiaoZhanButton.gameObject.SetActive(false);
            tiaoZhanButton.onClick.AddListener(TiaoZhanClick);

            SendCommonRequest(RequestType.LocationZhongZuStatus);
            UIManager.RemoveChildren(content);
            // UpdateCore waits for a response handler to raise the flag, since zuZhang is still
            // unset here.
            NeedUpdate = false;
        }

        protected override void UpdateCore()
        {
            zhongZuText.text = player.ZhongZu.ZhongZuName;
            // Requires a race, Level above 301 and not being the leader. The status handler shows
            // the button without the race check, and this pass then reapplies it.
            tiaoZhanButton.gameObject.SetActive(player.ZhongZu.Id > 0 && player.Level > 301 && !player.Name.Equals(zuZhang));

            if (string.IsNullOrEmpty(zuZhang))
            {
                // The placeholder is stored in zuZhang itself, so the name comparison above sees
                // it on later passes.
                zuZhang = "暂无族长";
            }

            zuZhangText.text = zuZhang;
            zuZhangText.gameObject.SetActive(true);

            NeedUpdate = false;
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("LocationZhongZuStatus", LocationZhongZuStatus);
            MessageCenter.RemoveMsgListener("BATTLE", BattleCallback);
        }
        
        private void BattleCallback(object obj)
        {
            var response = (BattleResponseModel)obj;
            switch (response.BattleType)
            {
                case BattleResultType.None:
                    PopupMessageManager.AddWarning("族长刚被挑战过，请稍后尝试挑战");
                    break;
                case BattleResultType.NoCount:
                    PopupMessageManager.AddWarning("当日挑战次数已用完，请道友百年后再来");
                    break;
                case BattleResultType.TiaoZhanZuZhang:
                    // After a new challenge, the countdown starts from now rather than from a
                    // server timestamp.
                    tiaoZhanZuZhangTimestamp = Helper.GetTimestamp();
                    var text = tiaoZhanButton.GetChildComponent<Text>("Text");
                    UpdateCountDownText(Helper.GetTimestamp(), GameData.Instance.CommonConfig.TiaoZhanZuZhangInterval, text);

                    // The local count rises for every challenge result, won or lost, and
                    // TiaoZhanClick compares it against 5.
                    player.ZhongZu.TiaoZhanCount++;
                    if (response.IsScuessful)
                    {
                        zuZhang = player.Name;
                    }

                    //显示战斗结果界面                    
                    var battleRecordUI = UIManagerAdaptor.LoadUI<BattleRecordUI>();
                    battleRecordUI.BattleResponseModel = response;
                    battleRecordUI.Start();
                    UIManager.ShowIUI(battleRecordUI);
                    break;
                case BattleResultType.NoZuZhang:
                    // Clearing the leader makes the next UpdateCore pass show the placeholder
                    // text.
                    zuZhang = string.Empty;
                    PopupMessageManager.AddWarning("族长已经飞升，请稍后再尝试挑战");
                    break;
                default:
                    break;
            }
            
            NeedUpdate = true;
        }

        private void LocationZhongZuStatus(object obj)
        {
            var response = (LocationZhongZuResponseModel)obj;
            zuZhang = response.ZuZhang;
            //只有到了元婴期显示挑战族长按钮
            tiaoZhanButton.gameObject.SetActive(player.Level > 301 && !player.Name.Equals(zuZhang));
            tiaoZhanZuZhangTimestamp = response.RequestTiaoZhanTimestamp;
            populations = response.Populations;

            //计算挑战族长冷却时间是否已到
            var interval = GameData.Instance.CommonConfig.TiaoZhanZuZhangInterval;
            var timestamp = Helper.GetTimestamp();
            var elapsed = timestamp - tiaoZhanZuZhangTimestamp;            
            // The countdown runs only while the interval exceeds the elapsed time: with an
            // interval of 600 and 200 elapsed it starts, with 700 elapsed it does not.
            if (interval > elapsed)
            {
                var text = tiaoZhanButton.GetChildComponent<Text>("Text");
                UpdateCountDownText(tiaoZhanZuZhangTimestamp, GameData.Instance.CommonConfig.TiaoZhanZuZhangInterval, text);
            }

            //分种族，更新界面   
            UpdateContent(populations);

            NeedUpdate = true;
        }

        private void TiaoZhanClick()
        {
            var interval = GameData.Instance.CommonConfig.TiaoZhanZuZhangInterval;
            var timestamp = Helper.GetTimestamp();
            // Positive while less than one interval has passed since the last challenge, so the
            // cooldown is checked before the daily count.
            var remainSeconds = (interval - (timestamp - tiaoZhanZuZhangTimestamp))/1000;
            if (remainSeconds > 0)
            {
                PopupMessageManager.AddWarning("族长刚被挑战过，稍后再来");
            }
            else if (player.ZhongZu.TiaoZhanCount >= 5 && !player.IsTestGroup)
            {
                PopupMessageManager.AddWarning("当日挑战机会已用完，道友请百年后继续");
            }
            else
            {                
                SendCommonRequest(RequestType.TiaoZhanZuZhang);
            }                        
        }

        private void UpdateContent(Dictionary<int, int> populations)
        {
            UIManager.RemoveChildren(content);
            var zhongZus = GameData.Instance.ZhongZus;
            // Built once per rebuild and shared by every row for hostile race names.
            var zhongZuNames = new Dictionary<int, string>();
            foreach (var zhongZu in zhongZus)
            {
                zhongZuNames[zhongZu.Id] = zhongZu.Name;
            }
            foreach (var item in zhongZus)
            {
                this.CreateChildUIFromPrefab<ZhongZuItemUI>(content, ui =>
                {
                    ui.Set("zhongZu", item);
                    ui.Set("zhongZuNames", zhongZuNames);
                    // A null populations gives every row 0; otherwise each race id must be a key
                    // in it.
                    ui.Set("population", populations != null ? populations[item.Id] : 0);
                });
            }
        }        
    }
}
