/*
 * Renders one racial talent row. Its ZhongZuTianFuData arrives through the "tianFuData" key that
 * TianFuUI sets. On each UpdateCore the row finds the player's TianFuItem with the same Id and
 * derives the tier name, the level within the tier, the current and next buff, and the cost of the
 * next level. The upgrade and activate buttons run local validation and pass the result to
 * ProcessCommonRequest with the talent Id.
 */
using System.Text;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class TianFuItemUI : BaseUI
    {
        private Text nameText;
        private Text countText;
        private Text useText;
        private Text buffText;
        private Text costText;
        private Button upgradeButton;
        private Button activeButton;
        private ZhongZuTianFuData tianFuData;
        private Player player;

        protected override void StartCore()
        {
            player = Global.Player;
            // Must be set by the parent before StartCore runs. Every lookup below matches on its
            // Id.
            tianFuData = Get<ZhongZuTianFuData>("tianFuData");
            nameText = this.GetChildComponent<Text>("TextName");
            countText = this.GetChildComponent<Text>("TextCount");
            useText = this.GetChildComponent<Text>("TextUse");
            buffText = this.GetChildComponent<Text>("TextBuff");
            costText = this.GetChildComponent<Text>("TextCost");
            upgradeButton = this.GetChildComponent<Button>("ButtonAction");
            activeButton = this.GetChildComponent<Button>("ButtonUse");
            activeButton.onClick.AddListener(ActiveButtonClick);
            upgradeButton.onClick.AddListener(UpgradeButtonClick);
        }

        protected override void UpdateCore()
        {
            // Assumes the player owns an item with this Id, because tianFu is dereferenced
            // directly.
            TianFuItem tianFu = player.TianFu.Items.Find(t => t.Id == tianFuData.Id);
            // Activation is offered only for talents with at least one level that are not already
            // the active one.
            activeButton.gameObject.SetActive(tianFu.Level > 0 && player.TianFu.ActiveId != tianFuData.Id);
            nameText.text = GetTianFuPinJie(tianFu.Level);
            countText.text = GetTianFuCount();
            useText.text = tianFuData.Description;
            buffText.text = GetTianFuBuff();
            costText.text = GetUpgradeCost();

            if (player.TianFu.ActiveId != tianFuData.Id)
            {
                activeButton.GetChildComponent<Text>("Text").text = Constant.Inactive;
            }
            else
            {
                activeButton.GetChildComponent<Text>("Text").text = Constant.Active;
            }

            NeedUpdate = false;
        }


        private void UpgradeButtonClick()
        {
            // ProcessCommonRequest receives the validation result together with the request.
            ValidationResult result = DataValidation.ValidateUpgradeTianFu(player, tianFuData.Id);
            ProcessCommonRequest(result, RequestType.UpgradeTianFu, tianFuData.Id);
        }

        private void ActiveButtonClick()
        {
            ValidationResult result = DataValidation.ValidateActiveTianFu(player, tianFuData.Id);
            ProcessCommonRequest(result, RequestType.ActiveTianFu, tianFuData.Id);
        }

        private string GetTianFuPinJie(int level)
        {
            // Tier from level. If LevelCount were 10, levels 1-10 give stage 1 and level 11 gives
            // stage 2. Level 0 gives (-1)/10 = 0, because integer division truncates toward zero,
            // so it is still stage 1.
            int stage = (level - 1) / TianFu.LevelCount + 1;
            string pinJie = GetLevelName(stage, LevelType.Jie);
            // The stage also selects the colour of the name.
            return (tianFuData.Name + "【" + pinJie + "】").GetColoredText(stage);
        }

        private string GetUpgradeCost()
        {
            TianFuItem tianFu = player.TianFu.Items.Find(t => t.Id == tianFuData.Id);
            // Costs grow linearly with the target level. Example: at level 2, the next level costs
            // 3 × CostDaoXin dao heart and 3 × CostDunWuDian insight points. GetCountValue
            // receives both the required amount and what the player holds.
            int nextLevel = tianFu.Level + 1;
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("升级消耗 ");
            builder.AppendFormat("天赋点 {0}", "1".GetColoredText(Colors.Green));
            builder.AppendLine();
            builder.AppendFormat("道心 {0}", GetCountValue(nextLevel * TianFu.CostDaoXin, player.DaoXin.TotalCount));
            builder.AppendLine();
            builder.AppendFormat("顿悟点 {0}", GetCountValue(nextLevel * TianFu.CostDunWuDian, player.DunWuDian));
            return builder.ToString();
        }

        private string GetTianFuBuff()
        {
            TianFuItem tianFu = player.TianFu.Items.Find(t => t.Id == tianFuData.Id);
            string attrName = Constant.GetAttrName(tianFuData.Property);
            StringBuilder builder = new StringBuilder();
            // G7 prints at most seven significant digits of the buff percentage.
            builder.Append(string.Format("{0} + {1:G7}%", attrName, tianFu.Buff));
            builder.AppendLine();
            builder.Append(string.Format("下一级 {0} +{1:G7}%", attrName, tianFu.NextBuff));
            return builder.ToString();
        }

        private string GetTianFuCount()
        {
            TianFuItem tianFu = player.TianFu.Items.Find(t => t.Id == tianFuData.Id);
            // Position within the current tier. If LevelCount were 10, level 13 gives 12 % 10 + 1
            // = 3, shown as "3/10", and level 10 gives "10/10". Level 0 gives -1 % 10 + 1 = 0,
            // shown as "0/10".
            int count = (tianFu.Level - 1) % TianFu.LevelCount + 1;
            return string.Format("{0}/{1}", count, TianFu.LevelCount);
        }
    }
}
