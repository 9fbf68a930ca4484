/*
 * Floating notice that shows the "message" text, wrapped in a rich-text color tag when "color" is
 * given. It starts raised by its "index", drifts upward every frame, and hides itself after two
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace XiuZhen.Client.UI
{
    public class PopupMessageUI : BaseUI
    {
        private Text messageText;
        private float duration = 2f;

        protected override void StartCore()
        {
            this.messageText = this.GetChildComponent<Text>("Text");
            this.messageText.text = this.Get<string>("message");
            var color = this.Get<string>("color");

            // Each index step raises the starting position by 0.02 × 3000 = 60 units.
            GetGameObject().transform.position += new Vector3(0f, 0.02f * this.Get<int>("index") * 3000f, 0f);
            if (!string.IsNullOrEmpty(color))
            {
                this.messageText.text = $"<color={color}>{this.messageText.text}</color>";
            }
        }

        protected override void UpdateCore()
        {
            this.duration -= Time.deltaTime;
            // The rise is a fixed 0.02 per frame, so the drift speed depends on the frame rate.
            GetGameObject().transform.position += new Vector3(0f, 0.02f, 0f);
            if (this.duration <= 0)
            {
                UIManager.HideIUI(this);
            }
        }
    }
}
