/*
 * Dialog for one DaoNianItem offering three conversions, HeDao, NingDao and HuaLing, plus a close
 * button. The Item field must be assigned before Start, since StartCore uses it for the selector
 * range and the header texts. Each selector change triggers UpdateCore, which fills the template
 * captured from the message text with costs scaled by the chosen count and coloured by
 * GetValidateMessage. Each action button validates, sends its request through ProcessCommonRequest
 * with a confirmation prompt, and hides the dialog once sent.
 */
using System;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class DaoNianItemDialogUI : DialogUI
    {
        private Player player;

        public DaoNianItem Item;

        private UnityEngine.UI.Button heDaoButton;
        private UnityEngine.UI.Button ningDaoButton;
        private UnityEngine.UI.Button huaLingButton;
        private UnityEngine.UI.Button closeButton;

        private UnityEngine.UI.InputField inputField;
        private NumberSelectorUI numberSelectorUI;

        private UnityEngine.UI.Text daoNianText;
        private UnityEngine.UI.Text messageText;

        private string messageFormat;

        public override UIShowMode GetShowMode()
        {
            return UIShowMode.OnlyHideNormalAndChildren;
        }

        protected override void StartCore()
        {
            base.StartCore();

            this.player = Global.Player;

            this.heDaoButton = this.GetChildComponent<UnityEngine.UI.Button>("ButtonHeDao");
            this.ningDaoButton = this.GetChildComponent<UnityEngine.UI.Button>("ButtonNingDao");
            this.huaLingButton = this.GetChildComponent<UnityEngine.UI.Button>("ButtonHuaLing");
            this.closeButton = this.GetChildComponent<UnityEngine.UI.Button>("ButtonClose");

            this.inputField = this.GetChildComponent<UnityEngine.UI.InputField>("NumberSelector/InputField");
            this.daoNianText = this.GetChildComponent<UnityEngine.UI.Text>("TextDaoNian");
            this.messageText = this.GetChildComponent<UnityEngine.UI.Text>("TextMessage");

            this.numberSelectorUI = this.AttachUIToChild<NumberSelectorUI>("NumberSelector");
            // The amount can range from zero up to the number of this item held.
            this.numberSelectorUI.SetRange(0, this.Item.Count);
            this.numberSelectorUI.NumberChanged = NeedUpdateUI;

            this.heDaoButton.onClick.AddListener(HeDaoButtonClick);
            this.ningDaoButton.onClick.AddListener(NingDaoButtonClick);
            this.huaLingButton.onClick.AddListener(HuaLingButtonClick);
            this.closeButton.onClick.AddListener(CloseButtonClick);

            // The template must be read before UpdateCore replaces the text.
            this.messageFormat = this.messageText.text;

            this.GetChildComponent<UnityEngine.UI.Text>("TextName").text = GetTianDaoName(Item.LocationId);
            this.daoNianText.text = string.Format("【{0}】{1}", this.Item.DaoNianName, this.Item.Count);
        }

        protected override void UpdateCore()
        {
            base.UpdateCore();

            this.messageText.text = GetDaoNianMessage();
            this.NeedUpdate = false;
        }

        private string GetTianDaoName(int locationId)
        {
            // Both records are looked up by the item's LocationId, so the name reads "location·dao
            // heart".
            DaoXinData daoXin = GameData.Instance.DaoXins.Find(d => d.Id == locationId);
            LocationData location = GameData.Instance.Locations.Find(d => d.Id == locationId);

            string locationName = Helper.GetColoredText(location.Name, location.ColorId);
            string daoXinName = Helper.GetColoredText(daoXin.Name, daoXin.ColorId);

            return locationName + "·" + daoXinName;
        }

        private string GetDaoNianMessage()
        {
            int count = int.Parse(this.inputField.text);

            // HeDao consumes the chosen count times the base amount plus the quality.
            int total = count * (DaoNianItem.HeDaoBaseCout + Item.Quality);
            string value = Helper.GetColoredText(count.ToString(), Colors.Green);
            string totalCost = GetValidateMessage(Item.Count, total) + this.Item.DaoNianName;
            string nextDaoNian = value + this.Item.NextName;

            // Quality 9 is treated as the top tier: the HeDao part of the template is rewritten
            // and the target is blanked. The rewritten template is stored back, so it stays for
            // later updates of this dialog.
            if (Item.Quality == 9)
            {
                this.messageFormat = this.messageFormat.Replace("【合道】消耗{0}，生成{1}", "【合道】{0}{1}");
                totalCost = "已达最高级";
                nextDaoNian = "";
            }

            // Costs scale with count and quality: count 2, quality 3 and LocationId 4 give 6 × (4
            // + constant).
            int xianYuan = count * Item.Quality * (Item.LocationId + DaoNianItem.NingDaoNeedXianYuan);
            string xianYuanMessage = GetValidateMessage(Player.XianYuan.TotalCount, xianYuan);

            int daoXin = count * Item.Quality * (Item.LocationId + DaoNianItem.NingDaoNeedDaoXin);
            string daoXinMessage = GetValidateMessage(Player.DaoXin.TotalCount, daoXin);

            // The location weighs double for this cost.
            int dunWuDian = count * Item.Quality * (Item.LocationId * 2 + DaoNianItem.NingDaoNeedDunWuDian);
            string dunWuDianMessage = GetValidateMessage(Player.DunWuDian, dunWuDian);

            // Below the HuaLing level the result shows a red placeholder instead of an amount.
            string daoLing = Helper.GetColoredText("【寂寞】", Colors.Red);
            if (Item.Quality >= DaoGuo.HuaLingLevel)
            {
                daoLing = value + Item.DaoLingName;
            }

            string daoNian = value + Item.DaoNianName;
            // Same scaling as above but without the added constant.
            int requiredDunWuDian = count * Item.Quality * Item.LocationId * 2;
            string requiredDunWuDianMessage = GetValidateMessage(Player.DunWuDian, requiredDunWuDian);

            // Ten positional arguments, {0} to {9}; the same dao-nian text fills {5} and {7}.
            return String.Format(this.messageFormat, new object[] {
                totalCost, 
                nextDaoNian,
                xianYuanMessage,
                daoXinMessage,
                dunWuDianMessage,
                daoNian,
                value + Item.DaoGuoName,
                daoNian,
                requiredDunWuDianMessage,
                daoLing
            });
        }

        private void CloseButtonClick()
        {
            UIManager.HideIUI(this);
        }

        private void HeDaoButtonClick()
        {
            int count = int.Parse(this.inputField.text);

            var result = DataValidation.ValidateHeDao(this.player, this.Item.LocationId, this.Item.Quality, count);
            // HeDao passes an empty prompt, while the other two actions pass a confirmation text.
            ProcessCommonRequest(result, string.Empty, () =>
            {
                SendCommonRequest(RequestType.HeDao, this.Item.LocationId, count, this.Item.Quality);
                UIManager.HideIUI(this);
            });
        }

        private void NingDaoButtonClick()
        {
            int count = int.Parse(this.inputField.text);

            var result = DataValidation.ValidateNingDao(this.player, this.Item.LocationId, this.Item.Quality, count);

            string prompt = string.Format("是否把{0}转换为道果？转化后道念消失，属性属性和相性随机！", this.Item.DaoNianName);
            ProcessCommonRequest(result, prompt, () =>
            {
                SendCommonRequest(RequestType.NingDao, this.Item.LocationId, count, this.Item.Quality);
                UIManager.HideIUI(this);
            });
        }

        private void HuaLingButtonClick()
        {
            int count = int.Parse(this.inputField.text);

            var result = DataValidation.ValidateHuaLing(this.player, this.Item.LocationId, this.Item.Quality, count);
            string prompt = "由于道念等级太低，把" + Item.DaoNianName + "转换为道灵将无法产生道灵，是否进行化灵？";
            // At or above the HuaLing level the prompt warns that the change is permanent; below
            // it, it warns that nothing will be produced.
            if (this.Item.Quality >= DaoGuo.HuaLingLevel)
            {
                prompt = "是否把" + Item.DaoNianName + "转换为道灵？转化后道念消失，道灵永久无法转为道念或者道果！";
            }
            ProcessCommonRequest(result, prompt, () =>
            {
                SendCommonRequest(RequestType.HuaLing, Item.LocationId, count, Item.Quality);
                UIManager.HideIUI(this);
            });
        }

    }
}
