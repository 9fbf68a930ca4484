/*
 * One row for a DaoXin entry from game data, passed in under "daoXinData", with a button that
 * sends a WuDao request for its Id. StartCore stores the entry's RequiredLevel under "level"
 * before calling base.StartCore. It also keeps the cost label's text as a two-slot format
 * template. UpdateCore finds the player's own DaoXinItem with the same Id. When none exists, it
 * shows a freshly restored item, so unlearned entries still get a summary and a cost.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class DaoXinItemUI : LockableItemUI
    {
        Text nameText;
        Text descText;
        Text buffText;
        Text costText;
        Text statusText;
        Button wuDaoButton;
        string daoxinCost;
        DaoXinData data;

        protected override void StartCore()
        {
            data = Get<DaoXinData>("daoXinData");
            Set("level", data.RequiredLevel);
            base.StartCore();
            nameText = this.GetChildComponent<Text>("TextName");
            descText = this.GetChildComponent<Text>("TextCount");
            wuDaoButton = this.GetChildComponent<Button>("PanelTwoTextAndButton/ButtonAction");
            buffText = this.GetChildComponent<Text>("TextBuff");
            costText = this.GetChildComponent<Text>("TextCost");
            statusText = this.GetChildComponent<Text>("TextStatus");
            daoxinCost = costText.text;
            wuDaoButton.onClick.AddListener(WuDaoClick);
        }

        protected override void UpdateCore()
        {
            nameText.text = Helper.GetColoredText(data.Name, data.ColorId);
            descText.text = data.Description;
            DaoXinItem item = Player.DaoXin.DaoXinItems.Find(d => d.Id == data.Id);
            if(item == null)
            {
                item = new DaoXinItem();
                item.Id = data.Id;
                item.Restore();
            }
            buffText.text = item.DaoXinSummary;
            // Once the item IsFull, the cost line and button hide and the status label shows. The
            // cost text is still assigned below, but its object stays inactive.
            costText.gameObject.SetActive(!item.IsFull);
            wuDaoButton.gameObject.SetActive(!item.IsFull);
            statusText.gameObject.SetActive(item.IsFull);
            if(item.IsFull)
            {
                costText.text = Helper.GetColoredText("该天道已圆满", Colors.Green);
            }
            else
            {
                // Fills the template's two slots with the sub-item level name and the required
                // DaoXin count, both in green.
                costText.text = string.Format(daoxinCost, Helper.GetColoredText(item.SubItemRequiredLevelName, Colors.Green),
                Helper.GetColoredText(item.RequiredDaoXins.ToString(), Colors.Green));
            }
            NeedUpdate = false;
        }

        void WuDaoClick()
        {
            var result = DataValidation.ValidateWuDao(Global.Player, data.Id);
            ProcessCommonRequest(result, RequestType.WuDao, data.Id);
        }
    }
}
