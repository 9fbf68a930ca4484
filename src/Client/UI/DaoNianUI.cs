/*
 * Shows the dao-nian storage screen: a header with used against maximum space, and one
 * DaoNianGroupUI per location that holds any items. Its content update message is
 * "DaoNianChanged". FillContentCore passes each group its location id and item list.
 */
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class DaoNianUI : BaseUI
    {
        private Player player;

        private UnityEngine.UI.Text textName;

        protected override bool IsReturnable
        {
            get
            {
                return true;
            }
        }

        protected override string ContentUpdateMessage
        {
            get
            {
                return "DaoNianChanged";
            }
        }

        protected override void StartCore()
        {
            this.player = Global.Player;
            this.textName = this.GetChildComponent<UnityEngine.UI.Text>("TextName");

            Content = this.GetChildComponent<UnityEngine.Transform>("Viewport/Content");
        }

        protected override void UpdateCore()
        {
            int maxDaoshuCount = 0;

            // With no dao-shu items the maximum stays 0.
            if (Global.Player.GongFa.DaoShuItems.Count > 0)
            {
                maxDaoshuCount = Global.Player.GongFa.GetDaoShuBuff(GongFa.KongJian);
            }

            this.textName.text = string.Format("【道念】空间【{0}/{1}】", this.player.DaoGuo.DaoNianCount, maxDaoshuCount);

            this.NeedUpdate = false;
        }

        protected override void FillContentCore()
        {
            // Location ids are walked from 1 to the location count inclusive, skipping ids with no
            // entry or an empty list.
            for (int i = 1; i <= GameData.Instance.Locations.Count; i++)
            {
                if (this.player.DaoGuo.DaoNianLocations.ContainsKey(i))
                {
                    var daoNianItems = this.player.DaoGuo.DaoNianLocations[i];
                    if (daoNianItems.Count > 0)
                    {
                        this.CreateChildUIFromPrefab<DaoNianGroupUI>(Content, (DaoNianGroupUI ui) =>
                        {
                            ui.Set("locationId", i);
                            ui.Set("daoNianItems", daoNianItems);
                        });
                    }
                }
            }
        }

    }
}
