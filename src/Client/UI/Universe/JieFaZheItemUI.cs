/*
 * Renders one row for a FaZheItem: name, level, a max or total line, buffs, upgrade cost and a
 * number selector for the cultivators assigned to it. The item arrives through Set("faZheItem")
 * before Start, as JieFaZheUI does. UpdateCore redraws once and clears NeedUpdate. AdjustFaZe sets
 * the flag again after the selector changes the count, and the action button sends an upgrade
 * request.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class JieFaZheItemUI : LockableItemUI
    {
        private FaZheItem faZheItem;

        private Text nameText;
        private Text countText;
        private Text maxText;
        private Text buffText;
        private Text costText;
        private Text upgradeButtonText;
        private Button actinoButton;
        private InputField inputField;
        private NumberSelectorUI numberSelectorUI;

        protected override void StartCore()
        {
            // Precondition: the creator must have set this key before Start, or the later reads of
            // faZheItem fail.
            faZheItem = Get<FaZheItem>("faZheItem");

            nameText = GetChildComponent<Text>("TextName");
            countText = GetChildComponent<Text>("TextCount");
            maxText = GetChildComponent<Text>("TextMax");
            buffText = GetChildComponent<Text>("TextBuff");
            costText = GetChildComponent<Text>("TextCost");

            inputField = GetChildComponent<InputField>("NumberSelector/InputField");
            actinoButton = GetChildComponent<Button>("ButtonAction");
            upgradeButtonText = GetChildComponent<Text>("ButtonAction/Text");

            numberSelectorUI = AttachUIToChild<NumberSelectorUI>("NumberSelector");
            numberSelectorUI.NumberChanged = AdjustFaZe;

            actinoButton.onClick.AddListener(UpgradeFaZhe);
        }

        protected override void UpdateCore()
        {
            nameText.text = faZheItem.DisplayName;
            countText.text = faZheItem.DisplayLevel;
            maxText.text = GetDisplayMax();
            buffText.text = $"{faZheItem.DisplayBuff}{Helper.NewLine}{faZheItem.XingYangBuff}";

            // Lists the power, life and human costs of the next upgrade, one GetCostMessage each.
            costText.text = $"升级该法则消耗{Helper.NewLine}{GetCostMessage(ResourceType.UniversePower, faZheItem.UpgradeNeedPower, true)}{GetCostMessage(ResourceType.UniverseLife, faZheItem.UpgradeNeedLife, true)}{GetCostMessage(ResourceType.UniverseHuman, faZheItem.UpgradeNeedHuman, true)}";
            // The field shows the stored assignment, so the selector starts from the current count
            // on each redraw.
            inputField.text = faZheItem.CurrentCultivator.ToString();

            // The upper bound is this item's count plus the cultivators not yet working: 3
            // assigned, 20 total and 15 working gives a range of 0 to 8.
            numberSelectorUI.SetRange(0, faZheItem.CurrentCultivator + Universe.TotalCultivator - Universe.TotalCultivatorWorker);

            // Only the button label changes at full level; the click still sends
            // UpgradeUniverseFaZhe.
            if (faZheItem.IsFullLevel)
            {
                upgradeButtonText.text = "突破";
            }
            else
            {
                upgradeButtonText.text = "升级";
            }

            NeedUpdate = false;
        }

        private void AdjustFaZe(object obj)
        {
            // The validation runs before the local item is changed. The new count is read from the
            // selector's input field, and int.Parse throws on non-numeric text.
            var result = DataValidation.ValidateAdjustUniverseFaZhe(Player, Universe, faZheItem);
            int count = int.Parse(inputField.text);

            // The new count is written to the local item and Restore is called before the request
            // goes out. NeedUpdate then redraws the row from it.
            faZheItem.CurrentCultivator = count;
            faZheItem.Restore();

            ProcessCommonRequest(result, RequestType.AdjustFaZhe, faZheItem.Id, count);

            NeedUpdate = true;
        }

        private void UpgradeFaZhe()
        {
            var result = DataValidation.ValidateUpgradeUniverseFaZhe(Player, Universe, faZheItem);

            ProcessCommonRequest(result, RequestType.UpgradeUniverseFaZhe, faZheItem.Id);
        }

        private string GetDisplayMax()
        {
            // Looks up the static definition by Id for its type, description format and unit.
            var faZhe = GameData.Instance.FaZhes.Find(f => f.Id == faZheItem.Id);
            // A resource FaZhe formats its description with total, max and speed. For Life with
            // TotalLife 120, MaxLife 500 and LifeSpeed 3, {0}, {1} and {2} become 120, "500" and
            // 3.
            if(faZhe.Type == (int)FaZheType.Resource)
            {
                string max = string.Empty;
                long total = 0;
                long speed = 0;
                switch (faZheItem.Id)
                {
                    case (int)UniverseConsts.FaZhe.Faith:
                        // Faith and Shang have no cap, so ∞ fills the max slot; an Id with no case
                        // leaves an empty max and zero total and speed.
                        max = "∞";
                        total = Universe.TotalFaith;
                        speed = Universe.FaithSpeed;
                        break;
                    case (int)UniverseConsts.FaZhe.Life:
                        max = Universe.MaxLife.ToString();
                        total = Universe.TotalLife;
                        speed = Universe.LifeSpeed;
                        break;
                    case (int)UniverseConsts.FaZhe.Human:
                        max = Universe.MaxHuman.ToString();
                        total = Universe.TotalHuman;
                        speed = Universe.HumanSpeed;
                        break;
                    case (int)UniverseConsts.FaZhe.Power:
                        max = Universe.MaxPower.ToString();
                        total = Universe.TotalPower;
                        speed = Universe.PowerSpeed;
                        break;
                    case (int)UniverseConsts.FaZhe.Shang:
                        max = "∞";
                        total = Universe.TotalShang;
                        speed = Universe.ShangSpeed;
                        break;
                    default:
                        break;       
                }
                return Helper.GetColoredText(string.Format(faZhe.Description, total, max, speed), Colors.Green);
            }
            else
            {
                // Other FaZhe types format only TotalBuff into the description and append the
                // definition's unit.
                return Helper.GetColoredText(string.Format(faZhe.Description,faZheItem.TotalBuff)+faZhe.Unit, Colors.Green);
            }
        }
    }
}
