/*
 * Countdown bar. Initialize sets the elapsed and total milliseconds. Each UpdateCore shows the
 * remaining time and a fill that shrinks toward 0, then advances elapsed by the frame time. Once
 * elapsed reaches total, the background is hidden and OnFinished fires once and is cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace XiuZhen.Client.UI
{
    public class ProgressBarUI : BaseUI
    {
        private GameObject imageBg;
        private Text textTime;
        private Image imageProcess;
        private float elapsed;
        private float total;
        private bool displayMax;

        public Action OnFinished;

        protected override void StartCore()
        {
            this.imageProcess = this.GetChildComponent<Image>("ImageBg/ImageProcess");
            this.textTime = this.GetChildComponent<Text>("ImageBg/TextTime");
            this.imageBg = this.GetChildComponent("ImageBg");

            // The bar starts hidden, and UpdateCore shows it only while time remains.
            this.Hide();
        }

        /// <summary>
        /// Calling this again restarts the countdown, but OnFinished must be set again after it has
        /// fired, because it is cleared.
        /// </summary>
        public void Initialize(long elapsedMilliseconds, long totalMilliseconds, bool displayMax = true)
        {
            this.SetActive(true);
            this.elapsed = elapsedMilliseconds;
            this.total = totalMilliseconds;
            this.displayMax = displayMax;
        }

        protected override void UpdateCore()
        {
            if (this.elapsed < this.total)
            {
                this.Show();
                if (this.displayMax)
                {
                    this.textTime.text = $"{GetFormattedTime(this.total - this.elapsed)}/{GetFormattedTime(this.total)}";
                }
                else
                {
                    this.textTime.text = $"{GetFormattedTime(this.total - this.elapsed)}";
                }
                // The fill is the remaining fraction: 15000 of 60000 ms elapsed gives 0.75. A
                // total of 0 never reaches this line, because elapsed < total is then false.
                this.imageProcess.fillAmount = (this.total - this.elapsed) / this.total;
                // deltaTime is in seconds, so it is scaled to milliseconds.
                this.elapsed += Time.deltaTime * 1000f;
            }
            else
            {
                this.Hide();
                if (this.OnFinished != null)
                {
                    this.OnFinished();
                    this.OnFinished = null;
                }
            }
        }

        /// <summary>
        /// The format gets shorter as the value drops: 3,725,000 ms gives 01:02:05, 125,000 ms
        /// gives 02:05, 12,300 ms gives 12.3, and 4,500 ms gives 4.5.
        /// </summary>
        private string GetFormattedTime(float milliseconds)
        {
            if (milliseconds >= 3600000)
            {
                return TimeSpan.FromMilliseconds(milliseconds).ToString($@"hh\:mm\:ss");
            }
            else if (milliseconds >= 60000)
            {
                return TimeSpan.FromMilliseconds(milliseconds).ToString($@"mm\:ss");
            }
            else if (milliseconds >= 10000)
            {
                return TimeSpan.FromMilliseconds(milliseconds).ToString($@"ss\.f");
            }
            else
            {
                return TimeSpan.FromMilliseconds(milliseconds).ToString($@"s\.f");
            }
        }

        private void Show()
        {
            this.imageBg.SetActive(true);
        }

        private void Hide()
        {
            this.imageBg.SetActive(false);
        }
    }
}
