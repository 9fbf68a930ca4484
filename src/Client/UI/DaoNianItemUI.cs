/*
 * Renders one dao-nian entry as a coloured name and count, and opens DaoNianItemDialogUI for it
 * when clicked. The item is read from the "daoNianItem" value set by the parent.
 */
using System;
using XiuZhen.Client.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class DaoNianItemUI : BaseUI
    {
        private UnityEngine.UI.Button itemButton;
        private UnityEngine.UI.Text textName;
        private UnityEngine.UI.Text textCount;
        private DaoNianItem daoNianItem;

        protected override void StartCore()
        {
            this.textName = this.GetChildComponent<UnityEngine.UI.Text>("TextName");
            this.textCount = this.GetChildComponent<UnityEngine.UI.Text>("TextCount");
            // The button sits on this row's own object rather than a child.
            this.itemButton = this.GetGameObject().GetComponent<UnityEngine.UI.Button>();
            this.daoNianItem = Get<DaoNianItem>("daoNianItem");

            this.textName.text = GetDaoNianName(this.daoNianItem.Quality);
            this.textCount.text = string.Format("({0})", this.daoNianItem.Count);

            this.itemButton.onClick.AddListener(OnClick);
        }

        protected override void UpdateCore()
        {
            base.UpdateCore();

            this.NeedUpdate = false;
        }

        public void OnClick()
        {
            if (this.daoNianItem != null)
            {
                DaoNianItemDialogUI daoNianItemUI = UIManagerAdaptor.LoadUI<DaoNianItemDialogUI>();
                // Item is assigned before Start because the dialog's StartCore reads it.
                daoNianItemUI.Item = this.daoNianItem;
                daoNianItemUI.Start();
                UIManager.ShowIUI(daoNianItemUI);
            }
        }

        private string GetDaoNianName(int quality)
        {
            DaoGuoData daoGuoData = GameData.Instance.DaoGuos.Find(d => d.Id == quality);
            if (daoGuoData == null)
            {
                // Qualities without a matching record fall back to the last entry's colour.
                daoGuoData = GameData.Instance.DaoGuos[GameData.Instance.DaoGuos.Count - 1];
            }

            int colorId = daoGuoData.ColorId;
            return Helper.GetColoredText(GetLevelName(quality, LevelType.Jie) + "道念", colorId);
        }
    }
}
