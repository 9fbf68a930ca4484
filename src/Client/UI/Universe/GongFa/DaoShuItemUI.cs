/*
 * Shows one dao-shu entry with its level-coloured name, description, current level against a cap,
 * current and next buff, and the cost of the next upgrade, and sends an upgrade request on click.
 * StartCore reads the "daoShuData" value set on this item and fills the fixed texts once.
 * UpdateCore rebuilds the count, buff and cost texts when an update is flagged, then clears the
 * flag. The click handler validates the upgrade first and hands that result to
 * ProcessCommonRequest together with the request.
 */
using System.Text;
using UnityEngine.Events;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class DaoShuItemUI : BaseUI
    {
        private Text nameText;
        private Text countText;
        private Text descriptionText;
        private Text buffText;
        private Text costText;
        private Button upgradeButton;
        private Player player;
        private DaoShuData daoShuData;
        private int totalLevel;

        protected override void StartCore()
        {
            player = Global.Player;
            daoShuData = Get<DaoShuData>("daoShuData");
            // The cap grows with the entry's level: with a ratio of 3 and Level 2 the counter
            // reads x/6.
            totalLevel = GongFa.DaoShuMaxLevelRatio * daoShuData.Level;

            nameText = GetChildComponent<Text>("TextName");
            countText = GetChildComponent<Text>("TextCount");
            descriptionText = GetChildComponent<Text>("TextDescription");
            buffText = GetChildComponent<Text>("TextBuff");
            costText = GetChildComponent<Text>("TextCost");
            upgradeButton = GetChildComponent<Button>("ButtonAction");
            upgradeButton.onClick.AddListener(UpgradeButtonClick);

            nameText.text = Helper.GetColoredText(daoShuData.Name + GetLevelName(daoShuData.Level, LevelType.Jie), daoShuData.Level);
            descriptionText.text = daoShuData.Description;
        }

        protected override void UpdateCore()
        {
            var item = player.GongFa.DaoShuItems.Find(i => i.Key == daoShuData.Id);
            // A player with no entry for this id counts as level 0.
            int current = item == null ? 0 : item.Value;
            countText.text = string.Format("{0}/{1}", current, totalLevel);
            buffText.text = string.Format(daoShuData.Effort, player.GongFa.GetDaoShuBuff(daoShuData.Id)) + "，下一级 " + string.Format(daoShuData.Effort, player.GongFa.GetDaoShuNextBuff(daoShuData.Id));

            // Costs are priced for the next level, so at level 2 with Level 3 the xiu-wei cost is
            // 3 * (3 + DaoShuXiuWeiCost).
            int count = current + 1;
            int xiuWeiCost = count * (daoShuData.Level + GongFa.DaoShuXiuWeiCost);
            int dunWuDianCost = count * (daoShuData.Level * 10 + GongFa.DaoShuDunWuDianCost);
            // The xiu-wei cost is a percentage of the player's UpgradeExp, so a cost of 150 means
            // one and a half times UpgradeExp.
            Number expCost = player.Exp.UpgradeExp * xiuWeiCost / 100d;

            StringBuilder builder = new StringBuilder();
            builder.AppendLine("升级消耗 ");
            builder.AppendFormat(Global.GetExpDisplayString(expCost, Colors.Green));
            builder.AppendLine();
            builder.AppendFormat("顿悟点 {0}", GetCountValue(dunWuDianCost, player.DunWuDian));
            costText.text = builder.ToString();

            NeedUpdate = false;
        }

        private void UpgradeButtonClick()
        {
            var result = DataValidation.ValidateUpgradeDaoShu(player, daoShuData);
            ProcessCommonRequest(result, RequestType.UpgradeDaoShu, daoShuData.Id);
        }
    }
}
