/*
 * Lists the player's world-boss reward entries, creating one child element per entry that still
 * has a positive count. Each child receives its entry under the "item" key, which it reads in its
 * own start method.
 */
namespace XiuZhen.Client.UI
{
    using XiuZhen.Data;
    using UnityEngine;
    using UnityEngine.UI;

    public class JiYuanUI : BaseUI
    {
        protected override bool IsReturnable { get { return true; } }

        protected override void StartCore()
        {
            this.Content = this.GetChildComponent<Transform>("Viewport/Content");
        }

        protected override void FillContentCore()
        {
            foreach (var jiYuanItem in this.Player.WorldBoss.JiYuan)
            {
                if (jiYuanItem.Count > 0)
                {
                    // Entries with a count of zero or less are skipped, so consumed rewards drop
                    // out when the list is refilled.
                    this.CreateChildUIFromPrefab<JiYuanItemUI>(this.Content, (ui) => { ui.Set("item", jiYuanItem); });
                }
            }
        }
    }
}
