/*
 * Shows two attribute blocks. StartCore reads the labels' existing text once, and UpdateCore
 * writes that same text back on each refresh, so no player data is read here.
 */
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class ShuXingUI : BaseUI
    {
        private Text basicAttributesText;
        private Text derivedAttributesText;

        private string basicAttributesValue;
        private string derivedAttributesValue;


        protected override bool IsReturnable
        {
            get { return true; }
        }

        protected override void StartCore()
        {
            basicAttributesText =
                this.GetChildComponent<Text>("PanelBase/PanelBase/PanelFillTwoText/TextBuff");
            derivedAttributesText =
                this.GetChildComponent<Text>("PanelAttributes/PanelBase/PanelFillTwoText/TextBuff");

            // These snapshots are the only values UpdateCore writes back.
            basicAttributesValue = basicAttributesText.text;
            derivedAttributesValue = derivedAttributesText.text;
        }

        protected override void UpdateCore()
        {
            basicAttributesText.text = basicAttributesValue;
            derivedAttributesText.text = derivedAttributesValue;
            NeedUpdate = false;
        }
    }
}
