/*
 * Shows one ZhuangBei row: its name and tier, its QiangHua level, its current and next attribute
 * bonuses, and the costs of enhancing and upgrading. StartCore reads the ZhuangBeiItem stored
 * under "zhuangBeiItem" and keeps the cost label's text as a format template. UpdateCore
 * recomputes every label from that item and the player's materials. The two buttons send validated
 * EnhanceZhuangBei and UpgardeZhuangBei requests for the item's Id.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class ZhuangBeiItemUI : LockableItemUI
    {
        private Player player;

        private Text nameText;
        private Text countText;
        private Text buffText;
        private Text costText;

        private Button enhanceButton;
        private Button upgradeButton;

        /// <summary>
        /// Placeholders: {0} QiangHuaShi, {1} DunWu for enhance, {2} QiLing, {3} DunWu for upgrade,
        /// {4} the action word.
        /// </summary>
        private string zhuangBeiCost;

        private ZhuangBeiItem zhuangBeiItem;

        protected override void StartCore()
        {
            player = Global.Player;

            zhuangBeiItem = this.Get<ZhuangBeiItem>("zhuangBeiItem");

            nameText = this.GetChildComponent<Text>("TextName");
            countText = this.GetChildComponent<Text>("TextCount");
            buffText = this.GetChildComponent<Text>("TextBuff");
            costText = this.GetChildComponent<Text>("TextCost");
            enhanceButton = this.GetChildComponent<Button>("ButtonEnhance");
            upgradeButton = this.GetChildComponent<Button>("ButtonUpgrade");
            zhuangBeiCost = costText.text;

            enhanceButton.onClick.AddListener(EnhanceButtonClick);

            upgradeButton.onClick.AddListener(UpgradeButtonClick);

        }

        protected override void UpdateCore()
        {
            nameText.text = GetZhuangBeiName();
            countText.text = string.Format("+{0}", zhuangBeiItem.QiangHuaLevel);
            buffText.text = GetZhuangBeiBuff();
            costText.text = GetZhuangBeiCost();

            // Level 0 shows the first-craft label and any multiple of 10 shows the breakthrough
            // label. So 20 gives "突破" and 23 gives "升阶", the same choice GetZhuangBeiCost makes.
            if (zhuangBeiItem.Level == 0)
            {
                upgradeButton.GetChildComponent<Text>("Text").text = "炼制";
            }
            else if (zhuangBeiItem.Level % 10 == 0)
            {
                upgradeButton.GetChildComponent<Text>("Text").text = "突破";
            }
            else
            {
                upgradeButton.GetChildComponent<Text>("Text").text = "升阶";
            }

            NeedUpdate = false;
        }

        private string GetZhuangBeiCost()
        {
            var needQiangHuaShiValue = this.GetCountValue(zhuangBeiItem.NeedQiangHuaShi, player.Materials.QiangHuaShi);
            var needDunWuEnhanceValue = this.GetCountValue(zhuangBeiItem.NeedDunWuEnhance, player.DunWuDian);
            var needQiLingValue = this.GetCountValue(zhuangBeiItem.NeedQiLing, player.Materials.QiLing);
            var needDunWuUpgradeValue = this.GetCountValue(zhuangBeiItem.NeedDunWuUpgrade, player.DunWuDian);
            var action = "";
            if (zhuangBeiItem.Level == 0)
            {
                action = "炼制";
            }
            else if (zhuangBeiItem.Level % 10 == 0)
            {
                action = "突破";
            }
            else
            {
                action = "升阶";
            }
            return string.Format(zhuangBeiCost, needQiangHuaShiValue, needDunWuEnhanceValue, needQiLingValue, needDunWuUpgradeValue, action);
        }

        private void EnhanceButtonClick()
        {
            var validationResult = DataValidation.ValidateEnhanceZhuangBei(player, zhuangBeiItem.Id);
            ProcessCommonRequest(validationResult, RequestType.EnhanceZhuangBei, zhuangBeiItem.Id);
        }

        private void UpgradeButtonClick()
        {
            var validationResult = DataValidation.ValidateUpgradeZhuangBei(player, zhuangBeiItem.Id);
            ProcessCommonRequest(validationResult, RequestType.UpgardeZhuangBei, zhuangBeiItem.Id);
        }

        private string GetZhuangBeiName()
        {
            // BigLevel indexes Locations directly, with no -1 offset.
            var ld = GameData.Instance.Locations[zhuangBeiItem.BigLevel];
            var locationName = ld.Name;
            locationName = locationName.Remove(locationName.Length - 1);
            // The color id grows every two sublevels: sublevel 5 gives 3.
            var daoColor = (zhuangBeiItem.SubLevel / 2) + 1;

            var levelValue = "";
            if (zhuangBeiItem.SubLevel <= 0)
            {
                levelValue = "【无】";
            }
            else
            {
                levelValue = Helper.GetColoredText($"【{GetLevelName(zhuangBeiItem.SubLevel, LevelType.Jie)}】", daoColor);
            }

            locationName = Helper.GetColoredText($"{locationName}阶", ld.ColorId) + levelValue;
            return locationName;
        }

        private string GetZhuangBeiBuff()
        {
            var attrName = Constant.GetAttrName((int)zhuangBeiItem.AttributeType);
            var message = $"{attrName}+{zhuangBeiItem.Attribute:f0}";
            // QiangHuaAttribute is a multiplier: 1.05 is shown as "+5.00%".
            var qiangHuaMessage = $"强化+{(zhuangBeiItem.QiangHuaAttribute - 1) * 100:f2}%";
            if (zhuangBeiItem.Level == 0)
            {
                // At level 0 both current values are replaced, but the next-level values are still
                // appended below.
                message = qiangHuaMessage = Constant.NoBuffDescription;
            }
            message = $"{message}，下一级 {attrName}+{zhuangBeiItem.NextAttribute:f0} {Helper.NewLine}{qiangHuaMessage}，下一级 强化+{(zhuangBeiItem.NextQiangHuaAttribute - 1) * 100:f2}%";
            return message;
        }
    }
}
