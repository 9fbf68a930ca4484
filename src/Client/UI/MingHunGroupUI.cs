/*
 * Shows the MingHun held at one location: a colored location name, the total count, and one child
 * element per quality that has stock. The location id and the item list arrive through Set before
 * start, and the content refills on the "MingHunChanged" message. The action button asks for
 * confirmation and then starts an automatic merge chain. Each step of that chain sends one merge
 * request and waits for the next "MingHunChanged" message before sending the next one.
 */
namespace XiuZhen.Client.UI
{
    using XiuZhen.Data;
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;

    public class MingHunGroupUI : BaseUI
    {
        private Text textName;
        private Text textCount;
        private Button autoHeHunButton;
        private int locationId;
        private List<MingHunItem> mingHunItems;

        protected override string ContentUpdateMessage { get { return "MingHunChanged"; } }
        protected override void StartCore()
        {
            this.Content = this.GetChildComponent<Transform>("Viewport/Content");
            this.locationId = this.Get<int>("locationId");
            this.mingHunItems = this.Get<List<MingHunItem>>("mingHunItems");
            this.textName = this.GetChildComponent<Text>("TextName");
            this.textCount = this.GetChildComponent<Text>("TextCount");
            this.autoHeHunButton = this.GetChildComponent<Button>("ButtonAction");
            this.autoHeHunButton.onClick.AddListener(this.AutoHeHunClick);
            this.textName.text = this.GetLocationName(this.locationId);
        }

        private void AutoHeHunClick()
        {
            UIManager.ShowNormalDialog("将自动消耗低阶命魂合成高阶命魂，是否继续？", DialogButtons.OkCancel, () =>
            {
                // Removing before adding keeps exactly one subscription, even if the player
                // confirms again while a chain is still running.
                MessageCenter.RemoveMsgListener("MingHunChanged", this.MingHunChanged);
                MessageCenter.AddMsgListener("MingHunChanged", this.MingHunChanged);
                this.AutoHeHun();
            });
        }

        private void MingHunChanged(object obj)
        {
            this.AutoHeHun();
        }

        /// <summary>
        /// Scans qualities 1 to 8 in order and merges the lowest quality that has enough stock.
        /// Quality i needs i+1 pieces per merge: quality 3 with 10 pieces gives 10/4 = 2 merges in
        /// a single request. The method then returns, and the change message runs it again. When no
        /// quality qualifies, the chain ends by unsubscribing.
        /// </summary>
        private void AutoHeHun()
        {
            var mingHun = this.Player.MingGe.MingHunItems;
            var itemList = mingHun.FindAll(item => item.LocationId == this.locationId);
            // Quality 9 and above are never merged here, so the chain stops below that tier.
            for (int i = 1; i <= 8; i++)
            {
                MingHunItem item = itemList.Find(d => d.Quality == i);
                if (item == null)
                {
                    continue;
                }

                int need = i + 1;
                if (item.Count >= need)
                {
                    var value = item.Count / need;
                    this.SendCommonRequest(RequestType.RongLianMingHun, this.locationId, value, i);
                    return;
                }
            }

            MessageCenter.RemoveMsgListener("MingHunChanged", this.MingHunChanged);
        }

        private string GetLocationName(int locationId)
        {
            var location = GameData.Instance.Locations.Find(d => d.Id == locationId);
            return Helper.GetColoredText(location.Name, location.ColorId) ?? "";
        }

        /// <summary>
        /// Creates a child element for each quality from 1 to 10 that has a positive count, and
        /// shows the sum of those counts as the group total.
        /// </summary>
        protected override void FillContentCore()
        {
            int count = 0;
            for (int i = 1; i <= 10; i++)
            {
                var item = this.mingHunItems.Find(d => d.Quality == i);
                if (item == null || item.Count <= 0)
                {
                    continue;
                }

                count += item.Count;
                this.CreateChildUIFromPrefab<MingHunItemUI>(this.Content, (ui) => { ui.Set("mingHunItem", item); });
            }

            this.textCount.text = count.ToString();
        }
    }
}
