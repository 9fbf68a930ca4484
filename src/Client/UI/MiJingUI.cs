/*
 * Drives the meditation panel. StartCore caches the child widgets, wires four buttons, registers
 * the "TiaoZhanJinDi" and "AutoPractice" listeners and asks the server for the current status;
 * DestroyCore removes the same two listeners. UpdateCore redraws counters, time and labels from
 * the shared Global.Player and then clears NeedUpdate, and callbacks set it again to ask for
 * another redraw. While a session is running, a repeating "updateYears" task works out the elapsed
 * time locally from the stored start time, so the display keeps moving between server replies. The
 * button handlers only send requests or show warnings; player state changes arrive from elsewhere.
 */
using XiuZhen.Data;
using UnityEngine;
using UnityEngine.UI;

namespace XiuZhen.Client.UI
{
    public class MiJingUI : BaseUI
    {
        private Player player;
        private Text timeText;
        private Text actionText;
        private Button actionButton;
        private Button miXiuButton;
        private Text dunWuText;
        private Button ganWuButton;
        private Button jinDiButton;
        private Text wuxingText;
        private InputField inputField;
        private Text descriptionText;
        private Text jinDiText;
        private NumberSelectorUI numberSelectorUI;

        /// <summary>
        /// Template read once from the description label. UpdateCore overwrites the label with the
        /// formatted result, so without this copy the placeholder would be lost after the first
        /// redraw.
        /// </summary>
        private string originalText;
        /// <summary>
        /// Bonus line built from the challenge count. TiaoZhanJinDiCallBack rebuilds it, and every
        /// UpdateCore applies it again.
        /// </summary>
        private string jinDiContent;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            player = Global.Player;
            Content = this.GetChildComponent<Transform>("Viewport/Content");
            timeText = this.GetChildComponent<Text>("TextTime");
            actionText = this.GetChildComponent<Text>("ButtonBiGuan/Text");
            actionButton = this.GetChildComponent<Button>("ButtonBiGuan");
            miXiuButton = this.GetChildComponent<Button>("ButtonMiXiu");
            dunWuText = this.GetChildComponent<Text>("TextDunWu");
            ganWuButton = this.GetChildComponent<Button>("ButtonGanWu");
            jinDiButton = this.GetChildComponent<Button>("ButtonJinDi");
            wuxingText = this.GetChildComponent<Text>("TextWuXing");
            inputField = this.GetChildComponent<InputField>("NumberSelector/InputField");
            descriptionText = this.GetChildComponent<Text>("TextDescription");
            jinDiText = this.GetChildComponent<Text>("TextJinDi");
            numberSelectorUI = this.AttachUIToChild<NumberSelectorUI>("NumberSelector");
            originalText = descriptionText.text;
            // Prefills the count with the last value GanWuClick sent, which it saves in
            // Global.DunWuDianSelected.
            inputField.text = Global.DunWuDianSelected.ToString();

            actionButton.onClick.AddListener(MiJingClick);
            ganWuButton.onClick.AddListener(GanWuClick);
            miXiuButton.onClick.AddListener(MiXiuClick);
            // Visible only while the player is in LunHui; MiXiuClick checks the same condition
            // again on click.
            miXiuButton.gameObject.SetActive(player.IsInLunHui());

            jinDiButton.onClick.AddListener(JinDiClick);
            // Needs both the level threshold and a ZhongZu with a positive Id; JinDiClick repeats
            // the ZhongZu check.
            jinDiButton.gameObject.SetActive(player.Level >= JinDi.ActivedLevel && player.ZhongZu != null && player.ZhongZu.Id > 0);
            MessageCenter.AddMsgListener("TiaoZhanJinDi", TiaoZhanJinDiCallBack);
            MessageCenter.AddMsgListener("AutoPractice", AutoPracticeCallBack);
            // Called directly so the countdown on the MiXiu button appears at once instead of
            // waiting for the first "AutoPractice" message.
            AutoPracticeCallBack(null);
            SendCommonRequest(RequestType.GetMiJingStatus);
            int totalTiaoZhanCount = player.JinDi.TaotalTiaoZhanCount;
            // G15 hides binary rounding noise: with a count of 3, 3 * 0.1 is 0.30000000000000004
            // as a double but prints as 0.3.
            jinDiContent = $"时间-{totalTiaoZhanCount * 0.01:G15}% | 幸运+{totalTiaoZhanCount * 0.1:G15}%";
            jinDiText.text = jinDiContent;
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("TiaoZhanJinDi", TiaoZhanJinDiCallBack);
            MessageCenter.RemoveMsgListener("AutoPractice", AutoPracticeCallBack);
        }

        protected override void UpdateCore()
        {
            // The range is refreshed on every redraw so the selector cannot go above the points
            // the player holds now.
            numberSelectorUI.SetRange(0, player.DunWuDian);
            dunWuText.text = player.DunWuDian.ToString();

            // The cap in years is MiJingMaxHours converted to seconds and divided by YearScale
            // seconds per year. For example, 24 hours with a YearScale of 60 gives 86400 / 60 =
            // 1440.
            double timeLimit = GameData.Instance.CommonConfig.MiJingMaxHours * 3600.0 / GameData.Instance.CommonConfig.YearScale;
            // TotalTimestamp is in milliseconds; integer division rounds both this value and the
            // year count down.
            int currentTime = player.MiJing.TotalTimestamp / 1000;
            int years = currentTime / GameData.Instance.CommonConfig.YearScale;
            timeText.text = $"{years}/{timeLimit} ({Helper.GetTimeFormat(currentTime)})";

            // A nonzero StartTime means a session is running: the start time is stored for
            // UpdateTime and the one-second "updateYears" task is started. Otherwise that task is
            // removed.
            if (player.MiJing.StartTime != 0)
            {
                Set("startTime", player.MiJing.StartTime);
                AddRepeat("updateYears", UpdateTime, 1.0f);
                actionText.text = "中止";
            }
            else
            {
                RemoveRepeat("updateYears");
                actionText.text = "冥想";
            }

            descriptionText.text = string.Format(originalText, timeLimit);
            jinDiText.text = jinDiContent;

            wuxingText.text = BuffHelper.GetWuXingBuff(Player, Universe).ToString();

            NeedUpdate = false;
        }

        private void UpdateTime()
        {
            double timeLimit = GameData.Instance.CommonConfig.MiJingMaxHours * 3600.0 / GameData.Instance.CommonConfig.YearScale;
            int currentTime = player.MiJing.TotalTimestamp / 1000;
            int years = currentTime / GameData.Instance.CommonConfig.YearScale;
            // Seconds since the stored start are added to the banked total; only the display
            // changes, not player data.
            long secsToUpdate = (Helper.GetTimestamp() - Get<long>("startTime")) / 1000;
            double newTime = currentTime + secsToUpdate;
            // Clamps at the cap in seconds and stops the ticker. With a 24-hour cap, anything past
            // 86400 seconds shows as 86400.
            if (newTime > GameData.Instance.CommonConfig.MiJingMaxHours * 3600.0)
            {
                newTime = GameData.Instance.CommonConfig.MiJingMaxHours * 3600.0;
                RemoveRepeat("updateYears");
            }
            years = (int)(newTime / GameData.Instance.CommonConfig.YearScale);

            timeText.text = $"{years}/{timeLimit} ({Helper.GetTimeFormat(newTime)})";
        }

        private void TiaoZhanJinDiCallBack(object obj)
        {
            int totalTiaoZhanCount = player.JinDi.TaotalTiaoZhanCount;
            jinDiContent = $"时间-{totalTiaoZhanCount * 0.01:G15}% | 幸运+{totalTiaoZhanCount * 0.1:G15}%";
            // Rebuilds the challenge rows and flags a redraw so the new bonus text is shown.
            FillContent(null);
            NeedUpdate = true;
        }

        protected override void FillContentCore()
        {
            foreach (var jinDi in player.JinDi.Items)
            {
                // Only areas challenged at least once get a row.
                if (jinDi.TiaoZhanLevel > 0)
                {
                    CreateChildUIFromPrefab<MiJingItemUI>(Content, ui =>
                    {
                        ui.Set("jinDi", jinDi);
                    });
                }
            }
        }

        private void MiJingClick()
        {
            // One button toggles the session: it stops a running session and starts one otherwise.
            if (player.MiJing.StartTime != 0)
            {
                SendCommonRequest(RequestType.StopMiJing);
            }
            else
            {
                SendCommonRequest(RequestType.StartMiJing);
            }
        }

        private void JinDiClick()
        {
            if (player.ZhongZu != null && player.ZhongZu.Id > 0)
            {
                UIManagerAdaptor.ShowUI<JinDiUI>();
            }
            else
            {
                PopupMessageManager.AddWarning("开启禁地需要先拥有种族");
            }
        }

        private void MiXiuClick()
        {
            if (player.IsInLunHui())
            {
                // AutoUpgradeTime is compared with a millisecond difference, so it is treated as
                // milliseconds. With 3600000 and 600000 elapsed, the warning reports 3000 seconds
                // left.
                long time = GameData.Instance.CommonConfig.AutoUpgradeTime;
                long millisecondsUsed = Helper.GetTimestamp() - player.AutoUpgradeTimestamp;
                if (time < millisecondsUsed)
                {
                    SendCommonRequest(RequestType.AutoPractice, 20);
                }
                else
                {
                    PopupMessageManager.AddWarning("正在秘修中，请" + Helper.GetTimeFormat((time - millisecondsUsed) / 1000) + "后再尝试秘修");
                }
            }
            else
            {
                PopupMessageManager.AddWarning("秘修仅在轮回开启");
            }
        }

        private void AutoPracticeCallBack(object obj)
        {
            UpdateCountDownText(player.AutoUpgradeTimestamp, GameData.Instance.CommonConfig.AutoUpgradeTime, miXiuButton.GetChildComponent<Text>("Text"));
        }

        private void GanWuClick()
        {
            int value;
            // A failed parse leaves value at 0, so non-numeric input goes to the warning branch
            // just like zero or negative input.
            int.TryParse(inputField.text, out value);
            if (value > 0)
            {
                var request = new CommonRequestModel(RequestType.GanWu)
                {
                    Count = value
                };
                NetworkManager.Send(request);
                Global.DunWuDianSelected = value;
            }
            else
            {
                PopupMessageManager.AddWarning("顿悟点不足，无法感悟");
            }
        }
    }
}
