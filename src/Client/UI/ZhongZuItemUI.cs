/*
 * Renders one race row inside ZhongZuUI's list and lets the player switch to that race. StartCore
 * reads the "zhongZu", "zhongZuNames" and "population" values that ZhongZuUI.UpdateContent sets,
 * and decides once whether the select button is visible. UpdateCore then writes the name,
 * population, description, hostile races and buffs. The click handler rechecks the race rules and
 * asks for confirmation before sending ChangeZhongZu with this row's id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    /// <summary>
    /// 种族选项ui
    /// </summary>
    public class ZhongZuItemUI : BaseUI
    {
        private Text zhongZuText;
        private Text populationsText;
        private Button selectButton;
        private Text descriptionText;
        private Text diDuiText;
        private Text buffText;

        private Player player;
        private int population;
        private ZhongZuData zhongZuData;
        /// <summary>
        /// Id-to-name map of every race, shared by all rows and used to name hostile races.
        /// </summary>
        private Dictionary<int, string> zhongZuNames;

        protected override void StartCore()
        {
            player = Global.Player;
            zhongZuText = GetChildComponent<Text>("PanelTwoTextAndButton/TextName");
            populationsText = GetChildComponent<Text>("PanelTwoTextAndButton/TextCount");
            selectButton = GetChildComponent<Button>("PanelTwoTextAndButton/ButtonAction");
            descriptionText = GetChildComponent<Text>("PanelFillTwoText/TextDescription");
            diDuiText = GetChildComponent<Text>("PanelFillTwoText/TextDiDui");
            buffText = GetChildComponent<Text>("PanelFillTwoText/TextBuffer");
            zhongZuData = Get<ZhongZuData>("zhongZu");
            zhongZuNames = Get<Dictionary<int, string>>("zhongZuNames");
            population = Get<int>("population");

            selectButton.onClick.AddListener(SelectButtionClick);
            // Visible in two cases: the row is a different race and the player has at least one
            // LunHui and a change left, or the player has no race (Id 0) and Level is above 300.
            if ((player.ZhongZu.Id != zhongZuData.Id && player.LunHui.LunHuis.Count > 0 && player.ChangeZhongZuCount > 0) || (player.ZhongZu.Id == 0 && player.Level > 300))
            {
                selectButton.gameObject.SetActive(true);
            }
            else
            {
                selectButton.gameObject.SetActive(false);
            }
        }

        protected override void UpdateCore()
        {
            zhongZuText.text = zhongZuData.Name;
            populationsText.text = population.ToString();            
            descriptionText.text = string.Join(Helper.NewLine, zhongZuData.Description, zhongZuData.Feature);
            diDuiText.text = GetDiDuiDescription(zhongZuData.HostileRaceIds, zhongZuNames, "敌对种族：");
            buffText.text = $"{GetBuffDescription(zhongZuData.BuffPropertyIds, "种族加成：")}，加成{zhongZuData.Buff}%";
            NeedUpdate = false;
        }
        
        private void SelectButtionClick()
        {
            if (player.ZhongZu.Id == zhongZuData.Id)
            {
                PopupMessageManager.AddWarning("当前种族已经是" + zhongZuData.Name + ",不需要改变");
            }
            else if ((player.ZhongZu.Id == 0 && player.Level > 300) || player.ChangeZhongZuCount > 0)
            {
                UIManager.ShowNormalDialog("是否选择成为" + Helper.GetColoredText(zhongZuData.Name, Colors.Green)+ "?\r\n" +
                                           "1. 族长换种族后将被去掉族长职位！\r\n" +
                                           "2.换种族后禁地进度会根据于新的种族声望重新计算！\r\n" +
                                           "3.换种族后天赋将会被清空！"
                                           , DialogButtons.OkCancel, () =>
                {
                    SendCommonRequest(RequestType.ChangeZhongZu, zhongZuData.Id);
                }
                );
            }
        }

        /// <summary>
        /// Joins names with full-width commas and trims the trailing one: ids {2, 5} mapping to "A"
        /// and "B" give the title followed by "A，B". Every id must be a key in names, or the
        /// indexer throws KeyNotFoundException; empty ids give just the title.
        /// </summary>
        private string GetDiDuiDescription(IEnumerable<int> ids, Dictionary<int, string> names, string descriptionTitle)
        {
            var builder = new StringBuilder();
            builder.Append(descriptionTitle);
            foreach (var id in ids)
            {
                builder.Append(names[id]);
                builder.Append("，");
            }

            return builder.ToString().TrimEnd('，');            
        }

        private string GetBuffDescription(IEnumerable<int> ids, string descriptionTitle)
        {
            var builder = new StringBuilder();
            builder.Append(descriptionTitle);
            foreach (var id in ids)
            {
                // Same joining scheme as GetDiDuiDescription, but the names come from
                // Constant.GetAttrName instead of a dictionary.
                var attrName = Constant.GetAttrName(id);
                builder.Append(attrName);
                builder.Append("，");
            }

            return builder.ToString().TrimEnd('，');
        }
    }
}
