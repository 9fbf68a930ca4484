/*
 * Shows the player's total buff for one feature type, which comes from the "type" value set on
 * this UI. StartCore finds the two texts and subscribes to "BuffChanged". The handler marks the
 * item for redraw only when the message carries the same type. UpdateCore then rewrites the texts
 * and hides the item while the player's buff string for that type is empty.
 */
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class BuffItemUI : BaseUI
    {
        private Text nameText;
        private Text buffText;
        private FeatureType type;

        protected override void StartCore()
        {

            this.nameText = this.GetChildComponent<Text>("TextName");
            this.buffText = this.GetChildComponent<Text>("TextBuff");
            this.type = this.Get<FeatureType>("type");

            MessageCenter.AddMsgListener("BuffChanged", this.BuffChanged);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("BuffChanged", this.BuffChanged);
        }

        protected override void UpdateCore()
        {
            this.nameText.text = Constant.GetFeatureName(this.type);
            // A multi-line buff string is flattened onto one line by replacing each newline with a
            // full-width comma.
            this.buffText.text = Global.Player.TotalBuffsString[type].Replace(Helper.NewLine, "，");
            this.SetActive(!string.IsNullOrEmpty(Global.Player.TotalBuffsString[type]));

            this.NeedUpdate = false;
        }

        private void BuffChanged(object obj)
        {
            if ((FeatureType)obj == this.type)
            {
                this.SetActive(true);
                this.NeedUpdate = true;
            }
        }
    }
}
