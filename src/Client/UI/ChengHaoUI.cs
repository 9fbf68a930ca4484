/*
 * Title screen that lists every title the player holds as a ChengHaoItemUI child and shows the
 * combined bonus of the regular and custom titles. StartCore binds the widgets and shows two extra
 * buttons only above level thresholds. FillContentCore builds one child per owned entry and passes
 * the entry array as "chenghao". One extra button only posts a warning; the other validates the
 * player before opening PoJieChengHaoUI.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class ChengHaoUI : BaseUI
    {
        private Text buffText;
        private Button yuanLiButton;
        private Button poJieZheButton;
        private Player player;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            this.player = Global.Player;

            this.Content = this.GetChildComponent<Transform>("Viewport/Content");
            this.buffText = this.GetChildComponent<Text>("PanelOptions/PanelBuffer/TextBuffer");
            this.yuanLiButton = this.GetChildComponent<Button>("ButtonYuanLi");
            // This button is visible from level 301 up, and its click handler only posts a fixed
            // warning.
            this.yuanLiButton.gameObject.SetActive(this.player.Level >= 301);
            this.yuanLiButton.onClick.AddListener(this.YuanLiButtonClick);

            this.poJieZheButton = this.GetChildComponent<Button>("ButtonPoJieZhe");
            this.poJieZheButton.onClick.AddListener(this.PoJieZheButtonClick);
            // This button is visible from level 101 up.
            this.poJieZheButton.gameObject.SetActive(this.player.Level >= 101);
        }

        protected override void UpdateCore()
        {
            // Each Buff is read as a multiplier, so it adds (Buff − 1) × 100 percent. For example,
            // 1.15 and 1.05 give 15 + 5 = 20.
            var buffValue = (this.player.ChengHao.Buff - 1.00) * 100 + (this.player.DingZhiChengHao.Buff - 1.00) * 100;
            var remainTimestamp = Global.GetRealTimestamp(this.player.OfflineTimestamp);
            var remainText = string.Empty;

            this.buffText.text = new Number(buffValue).ToUnitString(Colors.Green, "%", 2) + "  " + remainText;

            this.NeedUpdate = false;
        }

        private void YuanLiButtonClick()
        {
            PopupMessageManager.AddWarning("该功能暂未开放");
        }

        protected override void FillContentCore()
        {
            foreach(var chengHao in Global.Player.ChengHao.ChengHaos)
            {
                this.CreateChildUIFromPrefab<ChengHaoItemUI>(this.Content,
                    ui =>
                    {
                        // C# foreach makes a fresh loop variable on each pass, so each child's
                        // callback captures its own entry.
                        ui.Set("chenghao", chengHao);
                    });
            }
        }

        private void PoJieZheButtonClick()
        {
            // If validation fails, the validator's message is shown instead of opening the screen.
            var result = DataValidation.ValidatePoJieZhe(Global.Player);
            if (result.IsValidated)
            {
                UIManagerAdaptor.ShowUI<PoJieChengHaoUI>();
            }
            else
            {
                PopupMessageManager.AddWarning(result.Message);
            }
        }
    }
}
