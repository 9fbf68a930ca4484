/*
 * Dialog for one MingHun stack that lets the player pick a quantity and either merge it into the
 * next quality or convert it into MingGe. The caller must assign Item before calling Start,
 * because StartCore reads its count and location. The message template is read from the label's
 * initial text and filled in again whenever the number selector changes. Both actions validate
 * first and then pass a callback to the common request helper; that callback sends the request and
 * hides the dialog.
 */
namespace XiuZhen.Client.UI
{
    using XiuZhen.Data;
    using UnityEngine;
    using UnityEngine.UI;

    public class MingHunItemDialogUI : DialogUI
    {
        private Player player;
        public MingHunItem Item;
        private Button rongLianButton;
        private Button rongZhuButton;
        private Button closeButton;
        private InputField inputField;
        private NumberSelectorUI numberSelectorUI;
        private Text mingHunText;
        private Text messageText;
        private string messageFormat;

        public override UIShowMode GetShowMode()
        {
            return UIShowMode.HideOther;
        }

        protected override void StartCore()
        {
            base.StartCore();
            this.player = Global.Player;
            this.rongLianButton = GetChildComponent<Button>("ButtonRongLian");
            this.rongZhuButton = GetChildComponent<Button>("ButtonRongZhu");
            this.closeButton = GetChildComponent<Button>("ButtonClose");
            this.inputField = GetChildComponent<InputField>("NumberSelector/InputField");
            this.mingHunText = GetChildComponent<Text>("TextMingHun");
            this.messageText = GetChildComponent<Text>("TextMessage");
            this.numberSelectorUI = AttachUIToChild<NumberSelectorUI>("NumberSelector");
            // The selectable quantity ranges from zero up to the number of pieces in the stack.
            this.numberSelectorUI.SetRange(0, this.Item.Count);
            this.numberSelectorUI.NumberChanged = NeedUpdateUI;

            this.rongLianButton.onClick.AddListener(this.RongLianButtonClick);
            this.rongZhuButton.onClick.AddListener(this.RongZhuButtonClick);
            this.closeButton.onClick.AddListener(this.CloseButtonClick);
            // Captures the designer-authored format string once; later refreshes format from this
            // copy rather than from the already-filled label.
            this.messageFormat = this.messageText.text;

            var textLocation = this.GetChildComponent<Text>("TextName");
            textLocation.text = this.GetLocationName(this.Item.LocationId);
            this.mingHunText.text = string.Format("【{0}】{1}", this.GetName(this.Item.Quality, "命魂"), this.Item.Count);
        }

        protected override void UpdateCore()
        {
            this.messageText.text = this.GetMingHunMessage();
            this.NeedUpdate = false;
        }

        /// <summary>
        /// Colors a level name plus suffix using the DaoGuos entry whose Id equals the quality; a
        /// quality with no entry falls back to the last entry's color.
        /// </summary>
        private string GetName(int quality, string name)
        {
            var dao = GameData.Instance.DaoGuos.Find(d => d.Id == quality);
            if (dao == null)
            {
                dao = GameData.Instance.DaoGuos[GameData.Instance.DaoGuos.Count - 1];
            }

            var color = dao.ColorId;
            var nName = BaseUI.GetLevelName(quality, LevelType.Jie) + name;
            nName = Helper.GetColoredText(nName, color);
            return nName;
        }

        private string GetLocationName(int locationId)
        {
            var location = GameData.Instance.Locations.Find(d => d.Id == locationId);
            return Helper.GetColoredText(location.Name, location.ColorId) ?? "";
        }

        /// <summary>
        /// Fills five placeholders: merge cost, merge result, conversion cost, pieces consumed by
        /// conversion, and MingGe produced. The input field must hold an integer.
        /// </summary>
        private string GetMingHunMessage()
        {
            var count = int.Parse(this.inputField.text);
            // A merge consumes quality+1 pieces per result: 2 results at quality 3 cost 2 × 4 = 8
            // pieces, shown green if the stack holds at least 8 and red otherwise.
            var forged = count * (1 + this.Item.Quality);
            var value = Helper.GetColoredText(count.ToString(), Colors.Green);

            string totalCost;
            if (forged <= this.Item.Count)
            {
                totalCost = Helper.GetColoredText(forged.ToString(), Colors.Green);
            }
            else
            {
                totalCost = Helper.GetColoredText(forged.ToString(), Colors.Red);
            }

            totalCost += this.GetName(this.Item.Quality, "命魂");

            var valueNew = value + this.GetName(this.Item.Quality + 1, "命魂");
            // Quality 9 is treated as the top: the merge clause is rewritten in the stored
            // template, so the change persists for later refreshes of this dialog.
            if (this.Item.Quality == 9)
            {
                this.messageFormat = this.messageFormat.Replace("【合魂】消耗{0}，生成{1}", "【合魂】{0}{1}");
                totalCost = "已达最高级";
                valueNew = "";
            }

            // Conversion cost scales with quantity, quality and location. For 2 pieces of quality
            // 3 at location 4 it is 2 × 3 × (8 + RongZhuNeedDunWuDian). It is shown red when it
            // exceeds the player's DunWuDian.
            var rongZhu = count * this.Item.Quality * (this.Item.LocationId * 2 + MingHunItem.RongZhuNeedDunWuDian);
            string rongZhuConverted;
            if (rongZhu > Global.Player.DunWuDian)
            {
                rongZhuConverted = Helper.GetColoredText(rongZhu.ToString(), Colors.Red);
            }
            else
            {
                rongZhuConverted = Helper.GetColoredText(rongZhu.ToString(), Colors.Green);
            }

            var mingHun = value + this.GetName(this.Item.Quality, "命魂");

            return string.Format(this.messageFormat, totalCost, valueNew, rongZhuConverted, mingHun, value + this.GetName(this.Item.Quality, "命格"));
        }

        private void CloseButtonClick()
        {
            UIManager.HideIUI(this);
        }

        private void RongLianButtonClick()
        {
            // The quantity is read from the input text at click time, so it matches what the
            // selector currently shows.
            var count = int.Parse(this.inputField.text);
            var result = DataValidation.ValidateRongLianMingHun(this.player, this.Item.LocationId, this.Item.Quality, count);
            this.ProcessCommonRequest(result,
                string.Empty,
                () =>
                {
                    this.SendCommonRequest(RequestType.RongLianMingHun, this.Item.LocationId, count, this.Item.Quality);
                    UIManager.HideIUI(this);
                });
        }

        private void RongZhuButtonClick()
        {
            var count = int.Parse(this.inputField.text);
            var result = DataValidation.ValidateRongZhuMingHun(this.player, this.Item.LocationId, this.Item.Quality, count);
            // The confirmation text warns that the MingHun is consumed and that the resulting
            // MingGe attributes are random.
            var tips = "是否把" + this.GetName(this.Item.Quality, "命魂") + "转换为命格？转化后命魂消失，命格属性随机！";
            this.ProcessCommonRequest(result, tips, () =>
            {
                this.SendCommonRequest(RequestType.RongZhuMingHun, this.Item.LocationId, count, this.Item.Quality);
                UIManager.HideIUI(this);
            });
        }
    }
}
