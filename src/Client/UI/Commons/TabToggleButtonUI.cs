/*
 * One tab button. It labels itself from "name", joins the ToggleGroup passed as "group", and calls
 * the optional "onSelected" callback with itself whenever its toggle turns on.
 */
using System;
using UnityEngine.UI;

namespace XiuZhen.Client.UI
{
    public class TabToggleButtonUI : BaseUI
    {
        private Text nameText;
        private Toggle toggle;

        protected override void StartCore()
        {
            this.nameText = this.GetChildComponent<Text>("Text");
            this.nameText.text = this.Get<string>("name");
            this.nameText.resizeTextForBestFit = false;

            this.toggle = this.GetGameObject().GetComponent<Toggle>();
            this.toggle.group = this.Get<ToggleGroup>("group");

            var onSelected = this.Get<Action<TabToggleButtonUI>>("onSelected");
            if (onSelected != null)
            {
                // Deselection events are ignored, so onSelected fires only for the tab that
                // becomes active.
                this.toggle.onValueChanged.AddListener((bool selected) =>
                {
                    if (selected)
                    {
                        onSelected(this);
                    }
                });
            }

            // This is set after the listener is attached, so if the value changes the toggle's
            // state, onSelected already fires for it.
            this.toggle.isOn = this.Get<bool>("isOn");
        }

        protected override void UpdateCore()
        {
            this.NeedUpdate = false;
        }

        public void SetOn(bool isOn)
        {
            this.toggle.isOn = isOn;
        }
    }
}
