/*
 * Shows one MingHun quality in a group as a colored name plus a count, and opens the detail dialog
 * for that stack when clicked. The item arrives under "mingHunItem"; UpdateCore refreshes only the
 * count.
 */
namespace XiuZhen.Client.UI
{
    using XiuZhen.Data;
    using UnityEngine;
    using UnityEngine.UI;

    public class MingHunItemUI : BaseUI
    {
        private Button itemButton;

        private Text textName;
        private Text textCount;
        private MingHunItem mingHunItem;

        protected override void StartCore()
        {
            this.textName = GetChildComponent<Text>("TextName");
            this.textCount = GetChildComponent<Text>("TextCount");
            this.itemButton = this.GetGameObject().GetComponent<Button>();
            this.mingHunItem = this.Get<MingHunItem>("mingHunItem");
            this.textName.text = GetMingHunName(this.mingHunItem.Quality);
            this.textCount.text = string.Format("({0})", this.mingHunItem.Count);
            this.itemButton.onClick.AddListener(this.OnClick);
        }

        /// <summary>
        /// Used to name a quality without an instance; an unknown quality takes the color of the
        /// last DaoGuos entry.
        /// </summary>
        public static string GetMingHunName(int quality)
        {
            var dao = GameData.Instance.DaoGuos.Find(d => d.Id == quality);
            if (dao == null)
            {
                dao = GameData.Instance.DaoGuos[GameData.Instance.DaoGuos.Count - 1];
            }

            var color = dao.ColorId;
            return Helper.GetColoredText(GetLevelName(quality, LevelType.Jie) + "命魂", color);
        }

        protected override void UpdateCore()
        {
            this.textCount.text = string.Format("({0})", this.mingHunItem.Count);
            this.NeedUpdate = false;
        }

        public void OnClick()
        {
            if (this.mingHunItem == null)
            {
                return;
            }
            // Item must be assigned before Start, because the dialog's start code reads Item's
            // count and location.
            var mingHunDialog = UIManagerAdaptor.LoadUI<MingHunItemDialogUI>();
            mingHunDialog.Item = this.mingHunItem;
            mingHunDialog.Start();
            UIManager.ShowIUI(mingHunDialog);
        }
    }
}
