/*
 * Screen listing a universe's FaZhe rows, with counters for learned FaZhe, cultivators, faith and
 * the LingWu action. StartCore caches the widgets, formats the description and subscribes to
 * ExpTicked; DestroyCore removes that listener. FillContentCore builds one JieFaZheItemUI per
 * non-null item. UpdateCore redraws once per NeedUpdate, and LingWuFinished asks the server for
 * LingWu status when the progress timer completes.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class JieFaZheUI : BaseUI
    {
        private Text faZheText;
        private Text xiuZhenZheText;
        private Text xinYangText;

        private Text descriptionText;

        private Button lingWuButton;
        private ProgressBarUI progressBar;
        private ProgressBarUI statusProgressBar;
        private Text lingWuText;

        protected override bool IsReturnable => true;

        protected override string ContentUpdateMessage => "FaZheChanged";

        protected override void StartCore()
        {
            faZheText = GetChildComponent<Text>("TextFaZhe");
            xiuZhenZheText = GetChildComponent<Text>("TextXiuZhenZhe");
            xinYangText = GetChildComponent<Text>("TextXinYang");
            descriptionText = GetChildComponent<Text>("TextDescription");

            lingWuButton = GetChildComponent<Button>("ButtonLingWu");
            lingWuButton.onClick.AddListener(LingWuButtonClick);
            lingWuText = GetChildComponent<Text>("ButtonLingWu/TextSub");
            progressBar = AttachUIToChild<ProgressBarUI>("ProgressBar");
            statusProgressBar = AttachUIToChild<ProgressBarUI>("StatusProgressBar");

            Content = GetChildComponent<Transform>("Viewport/Content");

            // The prefab description serves as a format string whose {0} receives the LingWu
            // limit.
            descriptionText.text = string.Format(descriptionText.text, Universe.MaxLingWuTimes);

            MessageCenter.AddMsgListener("ExpTicked", ExpPracticed);
            // Called once directly, so the status bar can start without waiting for the first
            // tick.
            ExpPracticed(null);
        }

        /// <summary>
        /// Unsubscribing here keeps MessageCenter from calling back into a destroyed screen.
        /// </summary>
        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("ExpTicked", ExpPracticed);
        }

        protected override void UpdateCore()
        {
            faZheText.text = $"{Universe.faZheItems.Count}/{GameData.Instance.FaZhes.Count}";
            // Reads working/total(capacity): 12 working, 20 total, MaxCultivator 30 and a space
            // buff of 5 show "12/20(35)".
            xiuZhenZheText.text = $"{Universe.TotalCultivatorWorker}/{Universe.TotalCultivator}({Universe.MaxCultivator + BuffHelper.GetSpaceBuff(Player,Universe)})";
            xinYangText.text = $"{Universe.TotalFaith}";
            lingWuText.text=$"{Universe.LingWuFaZheTimes}/{Universe.MaxLingWuTimes}";

            // The LingWu request timestamp and duration drive the bar, and LingWuFinished is the
            // callback, which requests LingWuFaZheStatus.
            UpdateProgressBar(progressBar, Universe.RequestLingWuFaZheTimestamp, Universe.LingWuFaZheMilliSeconds, LingWuFinished);

            NeedUpdate = false;
        }

        private void LingWuButtonClick()
        {
            ValidationResult result = DataValidation.ValidatLingWuFaZhe(Player, Universe, Game.Username);
            ProcessCommonRequest(result, RequestType.LingWuFaZhe);
        }

        private void ExpPracticed(object obj)
        {
            // Only the owner, with at least one working cultivator and positive faith, gets the
            // status bar restarted from 0 over ExpInterval.
            if(Game.Username==Universe.OwnerUserName &&  Universe.TotalCultivatorWorker > 0 && Universe.TotalFaith > 0)
            {
                statusProgressBar.Initialize(0, GameData.Instance.CommonConfig.ExpInterval, true);
            }
        }

        private void LingWuFinished()
        {
            SendCommonRequest(RequestType.LingWuFaZheStatus);
        }

        protected override void FillContentCore()
        {
            foreach (var item in Universe.faZheItems)
            {
                // Null entries in faZheItems are skipped, so they produce no row.
                if(item!=null)
                {
                    CreateChildUIFromPrefab<JieFaZheItemUI>(Content, (JieFaZheItemUI ui) =>
                    {
                        // The key must match the one JieFaZheItemUI reads in its StartCore.
                        ui.Set("faZheItem", item);
                    });
                }
            }
        }
    }
}
