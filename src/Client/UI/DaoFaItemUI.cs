/*
 * Renders one list row for a single DaoFaItem and sends an upgrade request when its button is
 * pressed. The parent passes the item in under the key "daoFaItem". StartCore caches the child
 * widgets and keeps the cost label's designer text as a format template. UpdateCore refreshes
 * every label from the item and from the player's DaoYin totals and DunWuDian, then clears
 * NeedUpdate. The button click validates through DataValidation and hands the result to
 * ProcessCommonRequest with the item's Id.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class DaoFaItemUI : LockableItemUI
    {
        Player player;
        Text nameText;
        Text countText;
        Text buffText;
        Text costText;
        Text descriptionText;
        Text upgradeButtonText;
        Button upgradeButton;
        string daoFaCost;
        DaoFaItem daoFaItem;

        protected override void StartCore()
        {
            player = Global.Player;
            daoFaItem = Get<DaoFaItem>("daoFaItem");
            nameText = this.GetChildComponent<Text>("TextName");
            countText = this.GetChildComponent<Text>("TextCount");
            upgradeButton = this.GetChildComponent<Button>("ButtonAction");
            upgradeButtonText = this.GetChildComponent<Text>("ButtonAction/Text");
            descriptionText = this.GetChildComponent<Text>("TextDescription");
            buffText = this.GetChildComponent<Text>("TextBuff");
            costText = this.GetChildComponent<Text>("TextCost");
            // The cost label's initial text is kept as a composite format string with three slots
            // that UpdateCore fills. Writing to costText before this line would lose the template.
            daoFaCost = costText.text;
            upgradeButton.onClick.AddListener(UpgradeButtonClick);
        }

        protected override void UpdateCore()
        {
            string levelName = GetLevelName(daoFaItem.BigLevel, LevelType.Jie);
            string name = daoFaItem.Name + "【" + levelName + "】";
            nameText.text = Helper.GetColoredText(name, daoFaItem.BigLevel);
            // Shows progress within the current big level, where the cap is BigLevel times 10. For
            // example, Level 7 at BigLevel 3 shows 7/30.
            countText.text = string.Format("{0}/{1}", daoFaItem.Level, daoFaItem.BigLevel * 10);
            // The button hides once the top big level is reached. Below that, its caption switches
            // between two labels depending on IsFull.
            upgradeButton.gameObject.SetActive(!daoFaItem.IsFullBigLevel);
            descriptionText.text = Constant.GetDaoFaDescription(daoFaItem);
            if(daoFaItem.IsFull)
                upgradeButtonText.text = "突破";
            else
                upgradeButtonText.text = "升级";

            // A TotalLevel of zero or less counts as not yet learned, so a fixed notice replaces
            // the buff summary.
            if (daoFaItem.TotalLevel <= 0)
                buffText.text = "尚未学习该道法";
            else
                buffText.text = GetDaoFaBuffSummary();
            // The green fully-maxed text replaces the cost line only when both the level and the
            // big level are full.
            if(daoFaItem.IsFull && daoFaItem.IsFullBigLevel)
                costText.text = Helper.GetColoredText(Constant.FullBuffDescription, Colors.Green);
            else
            {
                // Each slot pairs a requirement with the player's current amount through
                // GetCountValue. They are filled in the order DaoYin, QianNeng, DunWuDian, which
                // is the order the template expects.
                string daoyin = GetCountValue(daoFaItem.NeedDaoYin, player.DaoYin.TotalDaoYin);
                string qianneng = GetCountValue(daoFaItem.NeedQianNeng, player.DaoYin.TotalQianNeng);
                string point = GetCountValue(daoFaItem.NeedDunWuDian, player.DunWuDian);
                costText.text = string.Format(daoFaCost, daoyin, qianneng, point);
            }
            NeedUpdate = false;
        }

        void UpgradeButtonClick()
        {
            ValidationResult result = DataValidation.ValidateUpgradeDaoFa(player, daoFaItem);
            ProcessCommonRequest(result, RequestType.UpgradeDaoFa, daoFaItem.Id);
        }

        /// <summary>
        /// Builds "prefix+current%, next prefix+next%" with two decimals. The prefix depends on
        /// DaoFaType; for a type outside the switch it stays empty, so the text starts with "+".
        /// </summary>
        string GetDaoFaBuffSummary()
        {
            string prefix = string.Empty;
            switch (daoFaItem.DaoFaType)
            {
                case DaoFaType.ShangHai:
                    prefix = "道法伤害";
                    break;
                case DaoFaType.BeiDong:
                    prefix = Constant.GetAttrName(daoFaItem.Attribute);
                    break;
                case DaoFaType.FuZhu:
                    prefix = Constant.GetFuZhuDaoFaType(daoFaItem.XiangXingType);
                    break;
                case DaoFaType.ZhangAi:
                    prefix = Constant.GetZhangAiDaoFaType(daoFaItem.XiangXingType);
                    break;
            }
            return string.Format("{0}+{1:f2}%，下一级 {2}+{3:f2}%", prefix, daoFaItem.Buff, prefix, daoFaItem.NextBuff);
        }
    }
}
