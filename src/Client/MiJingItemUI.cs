/*
 * Displays one list entry for the JinDiItem passed in under "jinDi". It shows the matching ZhongZu
 * and JinDi names joined by a dash, and the item's TiaoZhanLevel and ExploredLevel as a pair.
 */
using XiuZhen.Client.UI;
using XiuZhen.Data;
using UnityEngine;
using UnityEngine.UI;

namespace XiuZhen.Client
{
    public class MiJingItemUI : BaseUI
    {
        #region Methods

        private Text nameText;
        private Text countText;
        private JinDiItem jinDi;

        protected override void StartCore()
        {
            jinDi = Get<JinDiItem>("jinDi");
            nameText = GetChildComponent<Text>("TextName");
            countText = GetChildComponent<Text>("TextCount");
            // Both lookups match on ids. For example, a ZhongZu named A and a JinDi named B
            // display as "A-B".
            var zhongzu = GameData.Instance.ZhongZus.Find(z => z.Id == jinDi.ZhongZuId);
            var jinDiData = GameData.Instance.JinDis.Find(j => j.Id == jinDi.Id);
            nameText.text = zhongzu.Name + "-" + jinDiData.Name;
            countText.text = string.Format("{0}/{1}", jinDi.TiaoZhanLevel, jinDi.ExploredLevel);
        }

        #endregion
    }
}
