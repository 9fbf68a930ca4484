/*
 * Lists every MingGe item of every main item the player owns as MingGeItemUI rows in the scroll
 * content, and names "MingGeChanged" as its ContentUpdateMessage.
 */
using XiuZhen.Data;
using UnityEngine.UI;

namespace XiuZhen.Client.UI
{
    public class MingGeContainerUI : BaseUI
    {
        protected override bool IsReturnable => true;

        protected override string ContentUpdateMessage => "MingGeChanged";

        protected override void StartCore()
        {
            Content = this.GetChildComponent<UnityEngine.Transform>("Viewport/Content");
        }

        protected override void FillContentCore()
        {
            foreach (var mainItem in Player.MingGe.Items)
            {
                // Items from all main items are flattened in list order; each row receives its
                // item under the "mingGeItem" key.
                foreach (var item in mainItem.Items)
                {
                    CreateChildUIFromPrefab<MingGeItemUI>(Content, ui =>
                    {
                        ui.Set("mingGeItem", item);
                    });
                }
            }
        }
    }
}
