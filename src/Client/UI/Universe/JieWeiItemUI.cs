/*
 * Renders one JieWei row with name, level out of 9, cost, buff and the assigned JieWei name. The
 * action button opens JieWeiDialogUI when nobody holds the post and otherwise sends RemoveJieWei.
 * The upgrade button sends UpgradeUniverseJieWei and is hidden, with its cost, once the item is
 * full.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class JieWeiItemUI : LockableItemUI
    {
        private Player player;

        private Text nameText;
        private Text levelText;
        private Text buffText;

        private Text actionButtonText;
        private Text costText;

        private Button actionButton;
        private Button upgradeButton;

        private string originalCost;
        private string daoFaCost;

        private JieWeiItem jieWeiItem;

        protected override void StartCore()
        {
            player = Global.Player;

            jieWeiItem = Get<JieWeiItem>("jieWeiItem");

            nameText = GetChildComponent<Text>("TextName");
            levelText = GetChildComponent<Text>("TextCount");

            actionButton = GetChildComponent<Button>("ButtonAction");
            actionButtonText = GetChildComponent<Text>("ButtonAction/Text");
            upgradeButton = GetChildComponent<Button>("ButtonUpgrade");

            costText = GetChildComponent<Text>("TextCost");
            // The prefab text is kept as the template. UpdateCore overwrites costText.text, so
            // formatting it directly would lose the placeholders after the first pass.
            originalCost = costText.text;

            buffText = GetChildComponent<Text>("TextBuff");

            actionButton.onClick.AddListener(ActionButtonClick);
            upgradeButton.onClick.AddListener(UpgradeButtonClick);
        }

        protected override void UpdateCore()
        {
            nameText.text = jieWeiItem.DisplayName;

            levelText.text = $"{jieWeiItem.Level}/9";

            // {0} receives the JieLing cost and {1} the faith cost.
            costText.text = string.Format(originalCost, GetCostMessage(ResourceType.UniverseJieLing, jieWeiItem.UpgradeNeedJieLing, false), GetCostMessage(ResourceType.UniverseFaith, jieWeiItem.UpgradeNeedFaith, false));
            
            buffText.text = $"界卫：{jieWeiItem.JieWeiName}\r\n加成：{jieWeiItem.Buff}%";
            // An empty CultivatorName means the post is vacant, which picks the assign label;
            // otherwise the remove label shows.
            actionButtonText.text = string.IsNullOrEmpty(jieWeiItem.CultivatorName)? "任命":"卸任";

            // A full item needs no upgrade, so both the button and its cost are hidden.
            upgradeButton.gameObject.SetActive(!jieWeiItem.IsFull);
            costText.gameObject.SetActive(!jieWeiItem.IsFull);

            NeedUpdate = false;
        }

        private void ActionButtonClick()
        {
            // The branch matches the label chosen in UpdateCore, so the click does what the button
            // shows.
            if (string.IsNullOrEmpty(jieWeiItem.CultivatorName))
            {
                var ui = UIManagerAdaptor.LoadUI<JieWeiDialogUI>();
                // Set before Start, because the dialog's StartCore reads this key.
                ui.Set("jieWeiItem", jieWeiItem);
                ui.Start();
                UIManager.ShowIUI(ui);
            }
            else
            {
                ValidationResult result = DataValidation.ValidateRemoveJieWei(Player, jieWeiItem);
                ProcessCommonRequest(result, RequestType.RemoveJieWei, jieWeiItem.Id);
            }
        }

        private void UpgradeButtonClick()
        {
            ValidationResult result = DataValidation.ValidateUpgradeUniverseJieWei(Player, Universe, jieWeiItem);
            ProcessCommonRequest(result, RequestType.UpgradeUniverseJieWei, jieWeiItem.Id);
        }
    }
}
