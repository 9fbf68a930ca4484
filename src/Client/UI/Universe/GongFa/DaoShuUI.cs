/*
 * Shows the player's experience and DunWuDian count and lists one DaoShuItemUI per DaoShu entry in
 * the game data. StartCore finds the two texts and the Content transform; UpdateCore and
 * FillContentCore then depend on those references.
 */
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class DaoShuUI : BaseUI
    {
        private Text expText;
        private Text dunWuDianText;

        protected override bool IsReturnable
        {
            get { return true; }
        }

        protected override void StartCore()
        {
            expText = GetChildComponent<Text>("TextExp");
            dunWuDianText = GetChildComponent<Text>("TextDunWuDian");
            // Content is the parent under which FillContentCore creates the item UIs.
            Content = GetChildComponent<UnityEngine.Transform>("Viewport/Content");
        }

        protected override void UpdateCore()
        {
            expText.text = Global.GetExpDisplayString(Player.Exp.CurrentExp, Colors.Green);
            dunWuDianText.text = Player.DunWuDian.ToString();
            NeedUpdate = false;
        }

        protected override void FillContentCore()
        {
            foreach (var daoShuData in GameData.Instance.DaoShus)
            {
                CreateChildUIFromPrefab<DaoShuItemUI>(Content, ui =>
                {
                    // The foreach variable is a fresh copy on each pass, so every callback hands
                    // its own entry to its item.
                    ui.Set("daoShuData", daoShuData);
                });
            }
        }
    }
}
