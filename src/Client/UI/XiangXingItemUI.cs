/*
 * Renders one affinity (XiangXing) row. Its XiangXingData arrives under the "xiangXingData" key.
 * StartCore computes the displayed level cap once from the player level. UpdateCore finds the
 * player's matching XiangXingItem by Id and shows the coloured name, level out of the cap,
 * restrain and assist types, the current and next two-attribute buffs, and the cost of the next
 * level. The upgrade click runs local validation and passes the result to ProcessCommonRequest.
 */
using System.Text;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class XiangXingItemUI : BaseUI
    {
        private Text nameText;
        private Text countText;
        private Text typeText;
        private Text buffText;
        private Text costText;
        private Button upgradeButton;
        private Player player;
        private XiangXingData xiangXingData;
        private int totalLevel;

        protected override void StartCore()
        {
            player = Global.Player;
            xiangXingData = Get<XiangXingData>("xiangXingData");
            nameText = this.GetChildComponent<Text>("TextName");
            countText = this.GetChildComponent<Text>("TextCount");
            typeText = this.GetChildComponent<Text>("TextType");
            buffText = this.GetChildComponent<Text>("TextBuff");
            costText = this.GetChildComponent<Text>("TextCost");
            upgradeButton = this.GetChildComponent<Button>("ButtonAction");
            upgradeButton.onClick.AddListener(UpgradeButtonClick);
            // The cap rises by MaxLevel for every 100 player levels past ActivedLevel. Example:
            // 250 levels past it gives 250/100 + 1 = 3 times MaxLevel. It is computed only at
            // start, so later player level-ups do not change it on this instance.
            totalLevel = ((player.Level - XiuZhen.Data.XiangXing.ActivedLevel) / 100 + 1) * XiuZhen.Data.XiangXing.MaxLevel;
        }

        protected override void UpdateCore()
        {
            // Assumes the player holds an item with this Id, because item is dereferenced
            // directly.
            XiangXingItem item = player.XiangXing.Items.Find(i => i.Id == xiangXingData.Id);
            // The colour comes from the item's current type, not from the static data.
            nameText.text = xiangXingData.Name.GetColoredText(Constant.GetXiangXingColor(item.Type));
            countText.text = string.Format("{0}/{1}", item.Level, totalLevel);
            typeText.text = GetXiangXingType(item);
            buffText.text = GetXiangXingBuff(item);
            costText.text = GetUpgradeCost();
            NeedUpdate = false;
        }

        private void UpgradeButtonClick()
        {
            ValidationResult result = DataValidation.ValidateUpgradeXiangXing(player, xiangXingData.Id);
            ProcessCommonRequest(result, RequestType.UpgradeXiangXing, xiangXingData.Id);
        }

        private string GetXiangXingType(XiangXingItem item)
        {
            // Appends the short names of the type this one restrains (克) and the type it assists
            // (生).
            return xiangXingData.Description + "，克" + Constant.GetXiangXingSimpleName(item.RestrainedType) + "生" + Constant.GetXiangXingSimpleName(item.AssitType);
        }
        private string GetXiangXingBuff(XiangXingItem item)
        {
            string primaryAttr = Constant.GetAttrName(item.PrimaryAttribute);
            string secondaryAttr = Constant.GetAttrName(item.SecondaryAttribute);
            StringBuilder builder = new StringBuilder();
            // Both buffs are printed as percentages with two decimals.
            builder.AppendFormat("{0}+{1:f2}%，{2}+{3:f2}%", primaryAttr, item.PrimaryBuff, secondaryAttr, item.SecodaryBuff);
            builder.AppendLine();
            builder.AppendFormat("下一级 {0}+{1:f2}%，{2}+{3:f2}%", primaryAttr, item.NextPrimaryBuff, secondaryAttr, item.NextSecodaryBuff);
            return builder.ToString();
        }

        private string GetUpgradeCost()
        {
            XiangXingItem item = player.XiangXing.Items.Find(i => i.Id == xiangXingData.Id);
            // Costs scale linearly with the target level. Example: at level 4, the next level
            // costs 5 × CostXianYuan and 5 × CostDunWuDian.
            int nextLevel = item.Level + 1;
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("升级消耗 ");
            builder.AppendFormat("相性点 {0}", "1".GetColoredText(Colors.Green));
            builder.AppendLine();
            builder.AppendFormat("仙缘 {0}", GetCountValue(nextLevel * XiangXing.CostXianYuan, player.XianYuan.TotalCount));
            builder.AppendLine();
            builder.AppendFormat("顿悟点 {0}", GetCountValue(nextLevel * XiangXing.CostDunWuDian, player.DunWuDian));
            return builder.ToString();
        }
    }
}
