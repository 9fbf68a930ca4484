/*
 * Lists ShengYan rows in OrderId order, with a header showing the owned item count and ShengYan
 * used out of the DaoShu total. FillContentCore creates a ShengYanItemUI for each learned,
 * non-BeiDong item found at each OrderId. ContentUpdateMessage names "MoveDaoFa", the request type
 * the rows send to reorder items.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class ShengYanUI : BaseUI
    {
        Player player;
        Text shengYanText;
        Text daoFaText;

        protected override bool IsReturnable { get { return true; } }

        protected override string ContentUpdateMessage { get { return "MoveDaoFa"; } }

        protected override void StartCore()
        {
            player = Global.Player;
            daoFaText = this.GetChildComponent<Text>("TextDaoFa");
            shengYanText = this.GetChildComponent<Text>("TextShengYan");
            Content = this.GetChildComponent<Transform>("Viewport/Content");
        }

        protected override void UpdateCore()
        {
            daoFaText.text = player.GongFa.DaoFaItems.Count.ToString();
            shengYanText.text = string.Format("{0}/{1}", player.GongFa.UsedShengYanCount, player.GongFa.GetDaoShuBuff(GongFa.ShengYan));
            NeedUpdate = false;
        }

        protected override void FillContentCore()
        {
            // Walking OrderId values from 0 to the item count, rather than the list itself, keeps
            // rows sorted by order even if the list is not. Items whose OrderId lies outside that
            // range get no row.
            for (int i = 0; i <= player.GongFa.DaoFaItems.Count; i++)
            {
                var item = player.GongFa.DaoFaItems.Find(d => d.OrderId == i);
                if (item != null && item.DaoFaType != DaoFaType.BeiDong && item.TotalLevel > 0)
                    this.CreateChildUIFromPrefab<ShengYanItemUI>(Content, ui => ui.Set("daoFaItem", item));
            }
        }
    }
}
