/*
 * Shows the player's current location and its progress towards PoJie. StartCore finds the widgets,
 * wires four buttons, clears the row container and sends UniverseInfo, DaoZhong and
 * LocationPopulations requests. FillContentCore later turns Global.Populations into one
 * JieMianItemUI row per entry and raises NeedUpdate, and UpdateCore refreshes the buff, DaoZhong
 * and DaDao progress texts. Before sending a request, the click handlers check the same conditions
 * on the client and show a warning if one fails.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    /// <summary>
    /// 界面
    /// </summary>
    public class JieMianUI : BaseUI
    {
        private Text daoZhongText;
        private Text daDaoText;
        private Text poJieText;
        private Text buffText;
        private Text jieMianText;
        private Button pojieButton;
        private Button getDaoZhongButton;
        private Button ruJieButton;
        private Button jieMianRankingButton;

        /// <inheritdoc />
        protected override bool IsReturnable => true;

        protected override string ContentUpdateMessage => "LOCATIONPOPULATIONS";

        protected override void StartCore()
        {
            buffText = GetChildComponent<Text>("TextBuffer/TextBuffer");
            daoZhongText = GetChildComponent<Text>("TextDaoZhong");
            daDaoText = GetChildComponent<Text>("TextDaDao");
            jieMianText = GetChildComponent<Text>("TextJieMian");
            poJieText = GetChildComponent<Text>("TextPoJie");
            pojieButton = GetChildComponent <Button>("PanelDaDao/ButtonPoJie");
            ruJieButton = GetChildComponent<Button>("ButtonRuJie");
            getDaoZhongButton = GetChildComponent<Button>("ButtonDaoZhong");
            jieMianRankingButton = GetChildComponent<Button>("ButtonJieMianRanking");
            Content = GetChildComponent<Transform>("Viewport/Content");

            // Shown only when the level has reached Universe.RuJieLevel and the player belongs to
            // no universe; RuJieButtonClick repeats the universe check and adds the
            // pending-request check.
            ruJieButton.gameObject.SetActive(Player.Level >= Universe.RuJieLevel && string.IsNullOrEmpty(Player.UniverseName));
            jieMianText.text = Helper.GetColoredText(Player.Location.Name, Player.Location.ColorId) ?? "";
            ruJieButton.onClick.AddListener(RuJieButtonClick);
            pojieButton.onClick.AddListener(PoJieClick);
            jieMianRankingButton.onClick.AddListener(JieMianRankingButtonClick);
            getDaoZhongButton.onClick.AddListener(GetDaoZhongClick);

            SendCommonRequest(RequestType.UniverseInfo);
            SendCommonRequest(RequestType.DaoZhong);
            SendCommonRequest(RequestType.LocationPopulations, Player.GetLocationId());            

            UIManager.RemoveChildren(Content);            
        }

        protected override void UpdateCore()
        {
            buffText.text = new Number(Player.DaoZhong.Buff).ToUnitString(Colors.Green, "%", 2);
            // Once the current location id equals Player.PoJie, the PoJie label replaces the
            // button.
            var isFinish = Player.Location.Id == Player.PoJie;
            poJieText.gameObject.SetActive(isFinish);
            // The button shows only for levels whose (Level - 1) % 100 is at least 90. Level 91
            // gives 90 and Level 100 gives 99, so both show it, while Level 101 gives 0 and hides
            // it. PoJieClick still demands Level % 100 == 0, so levels 91 to 99 see the button but
            // get a warning.
            pojieButton.gameObject.SetActive(!isFinish && !((Player.Level - 1)%100 < 90));            
            daoZhongText.text = $"{Global.ServerDaoZhong}/{Player.Location.NeedDaoZhong}";
            var dao = GameData.Instance.DaoXins.Find(d => d.Id == Player.Location.NeedDaDao);
            // dao?.Id keeps this lookup from throwing when no DaoXin matches NeedDaDao; made then
            // stays 0 and the text below is blank. Example: a DaoXin with 4 sub-items and
            // MadeItems 3 shows "Name 3/4".
            var item = Player.DaoXin.DaoXinItems.Find(d => d.Id == dao?.Id);
            var made = 0;
            if (item != null)
            {                
                made = item.MadeItems;
            }
            daDaoText.text = dao == null ? "" : $"{dao.Name} {made}/{dao.SubItems.Count}";
            NeedUpdate = false;
        }

        private void RuJieButtonClick()
        {
            if (Player.RequestRuJieTimestamp > 0)
            {
                PopupMessageManager.AddWarning("已经申请了其他界，请百年后尝试");
            }
            else if (!string.IsNullOrEmpty(Player.UniverseName))
            {
                PopupMessageManager.AddWarning($"已经加入了{Player.UniverseName}界，无法加入其他界");
            }
            else
            {
                ShowUI<RuJieDialogUI>(Universe.RuJieLevel);
            }
        }

        private void JieMianRankingButtonClick()
        {
            ShowUI<UniverseRankingUI>(61);
        }

        private void GetDaoZhongClick()
        {
            if (Player.DaoZhong.Count == Global.ServerDaoZhong)
            {
                PopupMessageManager.AddWarning("没有更多的道种可以感悟");
            }
            else
            {
                SendCommonRequest(RequestType.GanWuDaoZhong);
            }
        }
        
        /// <summary>
        /// 破界
        /// </summary>        
        private void PoJieClick()
        {            
            // Checks run in this order: level, then server DaoZhong, then DaDao. The first failure
            // warns and stops, so PoJie is sent only when all three pass.
            if (Player.Level % 100 != 0)
            {
                PopupMessageManager.AddWarning("境界还未圆满");
                return;
            }            

            var location = Player.Location;
            if (Global.ServerDaoZhong < location.NeedDaoZhong)
            {
                // PojieDescription is used as the format string, with the colored NeedDaoZhong
                // filling its first placeholder.
                var description = string.Format(location.PojieDescription, Helper.GetColoredText(location.NeedDaoZhong.ToString(), Colors.Green));
                PopupMessageManager.AddWarning("当前界面道种不足\r\n" + description);
                return;
            }

            var dao = GameData.Instance.DaoXins.Find(d => d.Id == location.NeedDaDao);
            if (dao != null)
            {
                var item = Player.DaoXin.DaoXinItems.Find(d => d.Id == dao.Id);
                // A missing DaoXin entry counts as unfinished, the same as MadeItems below
                // SubItems.Count.
                if (item == null || item.MadeItems < dao.SubItems.Count)
                {
                    PopupMessageManager.AddWarning($"{dao.Name}尚未圆满");
                    return;
                }
            }
            else
            {
                // When no DaoXin matches NeedDaDao, the click ends with no warning and no request.
                return;
            }

            SendCommonRequest(RequestType.PoJie);
        }        

        protected override void FillContentCore()
        {            
            if (Global.Populations != null)
            {
                // With a universe joined, the header shows its name and total cultivators.
                // Otherwise it shows the location name and its entry in Global.Populations, which
                // must then contain the current location id.
                if (Universe != null)
                {
                    jieMianText.text = $"{Helper.GetColoredText(Universe.Name, Universe.ColorId)}【{Universe.TotalCultivator}】";
                }
                else
                {
                    jieMianText.text = $"{Helper.GetColoredText(Player.Location.Name, Player.Location.ColorId)}【{Global.Populations[Player.Location.Id]}】";
                }

                foreach (var item in Global.Populations)
                {                    
                    this.CreateChildUIFromPrefab<JieMianItemUI>(Content, ui =>
                    {
                        // Each key becomes the row's location id and its value the population
                        // shown.
                        ui.Set("locationId", item.Key);
                        ui.Set("population", item.Value);
                    });
                }

                NeedUpdate = true;
            }
        }
    }
}
