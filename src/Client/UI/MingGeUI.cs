/*
 * Main screen for the MingGe feature: it lists the MingGe groups the player has unlocked, shows
 * two summaries and a button that toggles automatic forging. On start it wires the three buttons
 * and sends a status request for automatic forging. UpdateCore refreshes the toggle label from
 * player.MingGe.AutoZhuZaoStatus and rebuilds both summaries, then clears NeedUpdate. The other
 * two buttons open the MingGe container screen and the MingHun screen.
 */
namespace XiuZhen.Client.UI
{
    using XiuZhen.Data;
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;

    public class MingGeUI : BaseUI
    {
        private Player player;
        private Button autoButton;
        private Button mingHunButton;
        private Button mingGeButton;
        private Text mingGeSummaryText;
        private Text mingHunSummaryText;

        protected override bool IsReturnable { get { return true; } }

        protected override void StartCore()
        {
            this.player = Global.Player;
            this.Content = this.GetChildComponent<Transform>("ScrollViewVertical/Viewport/Content");

            this.autoButton = this.GetChildComponent<Button>("ButtonAuto");
            this.mingGeButton = this.GetChildComponent<Button>("ButtonMingGe");
            this.mingHunButton = this.GetChildComponent<Button>("ButtonMingHun");
            this.mingGeSummaryText = this.GetChildComponent<Text>("TextMingGeSummary");
            this.mingHunSummaryText = this.GetChildComponent<Text>("TextMingHunSummary");

            this.autoButton.onClick.AddListener(() => { this.ChangeAutoStatus(); });
            this.mingGeButton.onClick.AddListener(() => { this.ShowMingGeUI(); });
            this.mingHunButton.onClick.AddListener(() => { this.ShowMingHunUI(); });

            // Asks for the current auto-forging status on open, so the toggle label can reflect it
            // once the data arrives.
            this.SendCommonRequest(RequestType.ZhuZaoMingGeStatus);
        }

        protected override void UpdateCore()
        {
            // The label shows the action that a press would perform, chosen from the current
            // status.
            this.autoButton.GetChildComponent<Text>("Text").text = this.player.MingGe.AutoZhuZaoStatus ? "关闭自动" : "开启自动";
            this.mingGeSummaryText.text = this.BuildMingGeSummary();
            this.mingHunSummaryText.text = this.BuildMingHunSummary();
            this.NeedUpdate = false;
        }

        protected override void FillContentCore()
        {
            foreach (var item in this.player.MingGe.Items)
            {
                // A group is listed only when its Id does not exceed the current LunHui location
                // Id; for example, at location 3, groups 1 to 3 are shown.
                if (this.Player.LunHuiLocation.Id >= item.Id)
                {
                    this.CreateChildUIFromPrefab<MingGeMainItemUI>(this.Content, (ui) => { ui.Set("item", item); });
                }
            }
        }

        private void ChangeAutoStatus()
        {
            // The tip text is picked from the status before the toggle, so it describes the state
            // the player is switching into.
            var result = DataValidation.ValidateAutoZhuZaoMingGeStatus(this.player);
            var tips = this.player.MingGe.AutoZhuZaoStatus ? "关闭自动铸造后，可以使用单次铸造命格" : "开启自动铸造后，可以自动铸造命格";

            this.ProcessCommonRequest(result, tips, RequestType.AutoZhuZaoMingGeStatus);
        }

        private void ShowMingHunUI()
        {
            UIManagerAdaptor.ShowUI<MingHunUI>();
        }

        private void ShowMingGeUI()
        {
            UIManagerAdaptor.ShowUI<MingGeContainerUI>();
        }

        /// <summary>
        /// Collects the SummaryName of the first active item in each group; groups with no active
        /// item are skipped. The first four names go on one line and any further names go on a
        /// second line, both joined with "|". Six active groups give four names, a CRLF, then two
        /// names. If no group has an active item, a fixed placeholder text is returned.
        /// </summary>
        private string BuildMingGeSummary()
        {
            var lines = new List<string>();
            var extraNames = new List<string>();

            foreach (var item in this.player.MingGe.Items)
            {
                var activeItem = item.Items.Find(i => i.IsActive);
                if (activeItem == null)
                {
                    continue;
                }

                if (lines.Count < 4)
                {
                    lines.Add(activeItem.SummaryName);
                }
                else
                {
                    extraNames.Add(activeItem.SummaryName);
                }
            }

            if (lines.Count == 0)
            {
                return "暂无激活命格";
            }

            if (extraNames.Count == 0)
            {
                return string.Join("|", lines);
            }

            // There are never more than two lines: everything past the first four lands on the
            // second line, however many there are.
            return string.Join("\r\n", string.Join("|", lines), string.Join("|", extraNames));
        }

        /// <summary>
        /// Builds one colored "location·total" entry per location that holds MingHun, where the
        /// total adds up the counts of every item at that location. It uses the same four-then-rest
        /// layout as the MingGe summary and returns a placeholder when there are no locations. A
        /// key with no matching location entry would make location null.
        /// </summary>
        private string BuildMingHunSummary()
        {
            var lines = new List<string>();
            var extraNames = new List<string>();

            foreach (var item in this.player.MingGe.MingHunLocations)
            {
                var location = GameData.Instance.Locations.Find(l => l.Id == item.Key);
                int total = 0;
                foreach (var mingHun in item.Value)
                {
                    total += mingHun.Count;
                }

                string summary = Helper.GetColoredText(string.Format("{0}·{1}", location.Name, total), location.ColorId);
                if (lines.Count < 4)
                {
                    lines.Add(summary);
                }
                else
                {
                    extraNames.Add(summary);
                }
            }

            if (lines.Count == 0)
            {
                return "暂无命魂";
            }

            if (extraNames.Count == 0)
            {
                return string.Join("|", lines);
            }

            return string.Join("\r\n", string.Join("|", lines), string.Join("|", extraNames));
        }
    }
}
