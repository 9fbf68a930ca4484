/*
 * Row for one DaoFaItem on the ShengYan screen, used to activate it with a chosen count or move it
 * up or down in order. StartCore wires a NumberSelectorUI whose changes call NeedUpdateUI.
 * UpdateCore recomputes the selector's range from the remaining ShengYan allowance, so its maximum
 * tracks what is left. Each button validates through DataValidation and then sends its request
 * with the item's Id. The move buttons pass 1 for up and -1 for down.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class ShengYanItemUI : LockableItemUI
    {
        Player player;
        Text nameText;
        Text countText;
        Text descText;
        Text jiHuoButtonText;
        Text usedCountText;
        InputField inputField;
        Button jiHuoButton;
        Button upButton;
        Button downButton;
        NumberSelectorUI numberSelectorUI;

        DaoFaItem daoFaItem;

        protected override void StartCore()
        {
            player = Global.Player;
            daoFaItem = Get<DaoFaItem>("daoFaItem");
            nameText = this.GetChildComponent<Text>("TextName");
            descText = this.GetChildComponent<Text>("TextDescription");
            countText = this.GetChildComponent<Text>("TextCount");
            usedCountText = this.GetChildComponent<Text>("TextUsedCount");
            inputField = this.GetChildComponent<InputField>("NumberSelector/InputField");
            jiHuoButton = this.GetChildComponent<Button>("ButtonAction");
            jiHuoButtonText = this.GetChildComponent<Text>("ButtonAction/Text");
            upButton = this.GetChildComponent<Button>("ButtonUp");
            downButton = this.GetChildComponent<Button>("ButtonDown");
            numberSelectorUI = this.AttachUIToChild<NumberSelectorUI>("NumberSelector");
            numberSelectorUI.NumberChanged = NeedUpdateUI;
            upButton.onClick.AddListener(UpButtonClick);
            downButton.onClick.AddListener(DownButtonClick);
            jiHuoButton.onClick.AddListener(JihuoClick);
        }

        protected override void UpdateCore()
        {
            int cost = Helper.GetShengYanCost(daoFaItem.Id);
            // The maximum is the unused ShengYan (the DaoShu buff minus UsedShengYanCount) divided
            // by this item's cost, using integer division. For example, 10 total, 3 used and a
            // cost of 2 gives 3.
            int count = (player.GongFa.GetDaoShuBuff(GongFa.ShengYan) - player.GongFa.UsedShengYanCount) / cost;
            numberSelectorUI.SetRange(0, count);
            jiHuoButtonText.text = daoFaItem.IsActiveNew ? Constant.Active : Constant.Inactive;
            // The count selector shows only for inactive items that are not BeiDong.
            numberSelectorUI.SetActive(!daoFaItem.IsActiveNew && daoFaItem.DaoFaType != DaoFaType.BeiDong);
            string levelName = GetLevelName(daoFaItem.BigLevel, LevelType.Jie);
            string name = daoFaItem.Name + "【" + levelName + "】";
            nameText.text = Helper.GetColoredText(name, daoFaItem.BigLevel);
            countText.text = string.Format("{0}", daoFaItem.Level);
            string daoFaType = GetDaoFaType();
            // The type tag is appended only when GetDaoFaType returns text, and it is bracketed
            // like the name.
            if (!string.IsNullOrEmpty(daoFaType))
                daoFaType = "【" + daoFaType + "】";
            descText.text = Constant.GetDaoFaDescription(daoFaItem) + daoFaType;
            // Active items hide both move buttons and show their ShengYanCount. Inactive items
            // hide "up" at OrderId 1 or below and "down" at MaxShengYanOrder or above.
            if (daoFaItem.IsActiveNew)
            {
                upButton.gameObject.SetActive(false);
                downButton.gameObject.SetActive(false);
                usedCountText.text = string.Format("使用次数【{0}】", daoFaItem.ShengYanCount);
            }
            else
            {
                upButton.gameObject.SetActive(daoFaItem.OrderId > 1);
                downButton.gameObject.SetActive(daoFaItem.OrderId < player.GongFa.MaxShengYanOrder);
                usedCountText.text = "使用次数";
            }
            NeedUpdate = false;
        }

        void JihuoClick()
        {
            // int.Parse throws if the selector's input text is not a whole number.
            int count = int.Parse(inputField.text);
            ValidationResult result = DataValidation.ValidateJiHuoDaoFa(player, daoFaItem, count);
            ProcessCommonRequest(result, RequestType.JiHuoDaoFa, daoFaItem.Id, count);
        }

        void UpButtonClick()
        {
            ValidationResult result = DataValidation.ValidateMoveDaoFa(player, daoFaItem, true);
            ProcessCommonRequest(result, RequestType.MoveDaoFa, daoFaItem.Id, 1);
        }

        void DownButtonClick()
        {
            ValidationResult result = DataValidation.ValidateMoveDaoFa(player, daoFaItem, false);
            ProcessCommonRequest(result, RequestType.MoveDaoFa, daoFaItem.Id, -1);
        }

        /// <summary>
        /// Only FuZhu and ZhangAi produce a tag. When the text contains Helper.DotSplitter, only
        /// the part before the first occurrence is kept.
        /// </summary>
        string GetDaoFaType()
        {
            string prefix = string.Empty;
            switch (daoFaItem.DaoFaType)
            {
                case DaoFaType.FuZhu:
                    prefix = Constant.GetFuZhuDaoFaType(daoFaItem.XiangXingType);
                    break;
                case DaoFaType.ZhangAi:
                    prefix = Constant.GetZhangAiDaoFaType(daoFaItem.XiangXingType);
                    break;
            }
            if (prefix.Contains(Helper.DotSplitter))
                prefix = prefix.Split(Helper.DotSplitter)[0];
            return prefix;
        }
    }
}
