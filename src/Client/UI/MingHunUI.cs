/*
 * Top-level MingHun screen that shows storage usage and one group element per location holding
 * MingHun. The content refills on "MingHunChanged", and UpdateCore rewrites the usage header.
 */
namespace XiuZhen.Client.UI
{
    using XiuZhen.Data;
    using UnityEngine;
    using UnityEngine.UI;

    public class MingHunUI : BaseUI
    {
        private Text textName;

        protected override bool IsReturnable { get { return true; } }
        protected override string ContentUpdateMessage { get { return "MingHunChanged"; } }

        protected override void StartCore()
        {
            this.textName = GetChildComponent<Text>("TextName");
            this.Content = this.GetChildComponent<Transform>("Viewport/Content");
        }

        protected override void UpdateCore()
        {
            // Capacity is 0 unless the player has DaoShu items, in which case it comes from the
            // KongJian buff.
            int extend = 0;
            if (Global.Player.GongFa.DaoShuItems.Count > 0)
            {
                extend = Global.Player.GongFa.GetDaoShuBuff(GongFa.KongJian);
            }

            // Usage adds the DaoNian count to the MingHun count, so both kinds share the same
            // space figure.
            this.textName.text = string.Format("【命魂】空间【{0}/{1}】", this.Player.DaoGuo.DaoNianCount + this.Player.MingGe.MingHunCount, extend);
            this.NeedUpdate = false;
        }

        protected override void FillContentCore()
        {
            // Location ids are walked from 1 to the number of locations, so groups appear in id
            // order; ids outside that range are never shown.
            for (int i = 1; i <= GameData.Instance.Locations.Count; i++)
            {
                if (!Player.MingGe.MingHunLocations.ContainsKey(i))
                {
                    continue;
                }

                var items = Player.MingGe.MingHunLocations[i];
                if (items.Count <= 0)
                {
                    continue;
                }

                this.CreateChildUIFromPrefab<MingHunGroupUI>(this.Content, (ui) => { ui.Set("locationId", i); ui.Set("mingHunItems", items); });
            }
        }
    }
}
