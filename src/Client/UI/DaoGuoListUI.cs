/*
 * Lists every DaoGuo item of the player, with tabs that filter by DaoYuanType. Each tab sets
 * toggleType and calls FillContent(null) to rebuild the rows. FillContentCore then creates one
 * DaoGuoItemUI per non-null item, handing it over under "daoGuo". UpdateCore refreshes the
 * summaries and the owned/allowed count for the player's LunHui location. DestroyCore removes
 * FillContent from the same "DaoGuoChanged" message that ContentUpdateMessage names.
 */
using XiuZhen.Data;
using UnityEngine.UI;

namespace XiuZhen.Client.UI
{
    public class DaoGuoListUI : BaseUI
    {
        /// <summary>
        /// -1 means no filter; values 0 to 2 match DaoYuanType, and FillContentCore filters only
        /// when toggleType is 0 or more.
        /// </summary>
        private int toggleType = -1;
        private Player player;
        private Text daoGuoText;
        private Text daoGuoCountText;
        private Text daoYuanText;
        private Text descriptionText;
        private Toggle allButton;
        private Toggle wuButton;
        private Toggle zhiButton;
        private Toggle jingButton;

        protected override bool IsReturnable { get { return true; } }
        protected override string ContentUpdateMessage { get => "DaoGuoChanged"; }

        protected override void StartCore()
        {
            player = Global.Player;
            daoGuoCountText = GetChildComponent<Text>("TextDaoGuoCount");
            daoGuoText = GetChildComponent<Text>("TextDaoGuo");
            daoYuanText = GetChildComponent<Text>("TextDaoYuan");
            descriptionText = GetChildComponent<Text>("TextDescription");
            Content = GetChildComponent<UnityEngine.Transform>("ScrollViewVertical/Viewport/Content");
            allButton = GetChildComponent<Toggle>("TabBarToggleGroupDaoGuo/GirdLayout/Viewport/Content/ButtonDaoGuoAll");
            wuButton = GetChildComponent<Toggle>("TabBarToggleGroupDaoGuo/GirdLayout/Viewport/Content/ButtonDaoGuoWu");
            zhiButton = GetChildComponent<Toggle>("TabBarToggleGroupDaoGuo/GirdLayout/Viewport/Content/ButtonDaoGuoZhi");
            jingButton = GetChildComponent<Toggle>("TabBarToggleGroupDaoGuo/GirdLayout/Viewport/Content/ButtonDaoGuoJing");

            // Each listener acts only when its toggle turns on. The off event of the tab being
            // left is ignored, so a switch causes one rebuild.
            allButton.onValueChanged.AddListener(d => { if (d) { toggleType = -1; FillContent(null); } });
            wuButton.onValueChanged.AddListener(d => { if (d) { toggleType = 0; FillContent(null); } });
            zhiButton.onValueChanged.AddListener(d => { if (d) { toggleType = 1; FillContent(null); } });
            jingButton.onValueChanged.AddListener(d => { if (d) { toggleType = 2; FillContent(null); } });

            var locationData = GameData.Instance.Locations.Find(l => l.Id == player.GetLunHuiLocation());
            // The scene text is a format template for HasDaoGuoCount and ActiveDaoGuoCount, filled
            // once at start.
            descriptionText.text = string.Format(descriptionText.text, locationData.HasDaoGuoCount, locationData.ActiveDaoGuoCount);            
        }

        protected override void UpdateCore()
        {
            daoGuoText.text = player.DaoGuo.DaoGuoSummary;
            daoYuanText.text = player.DaoGuo.DaoYuanSummary;

            var locationData = GameData.Instance.Locations.Find(l => l.Id == player.GetLunHuiLocation());
            // Shows owned count over the location's HasDaoGuoCount. For example, 3 owned of 8
            // allowed gives 【3/8】.
            daoGuoCountText.text = string.Format("【{0}/{1}】", player.DaoGuo.DaoGuoCount, locationData.HasDaoGuoCount);

            NeedUpdate = false;
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("DaoGuoChanged", FillContent);
        }

        protected override void FillContentCore()
        {
            var daoGuos = player.DaoGuo.Items;

            if (toggleType >= 0)
                daoGuos = daoGuos.FindAll(i => i.DaoYuanType == toggleType);

            foreach (var item in daoGuos)
            {
                // Null entries in the list are skipped rather than given a row.
                if (item != null)
                {
                    CreateChildUIFromPrefab<DaoGuoItemUI>(Content, ui => ui.Set("daoGuo", item));
                }
            }
        }
    }
}
