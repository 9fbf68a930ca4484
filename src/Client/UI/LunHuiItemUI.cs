/*
 * Shows one LunHui entry: its colored name, a 0/1 or 1/1 count, buff and description text, and an
 * action button. StartCore reads the lunHuiData set by LunHuiUI, and an entry the player already
 * owns shows the status text instead of the button. The button validates the choice and sends a
 * LunHui request with a confirmation prompt.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class LunHuiItemUI : BaseUI
    {
        private UIBehaviour hideItemUIBehaviour;
        private Text lunHuiNameText;
        private Text lunHuiCountText;
        private Text lunHuiDescriptionText;
        private Text lunHuiBuffText;
        private Text lunHuiStatusText;
        private Button lunHuiButton;
        private LunHuiData lunHuiData;

        protected override void StartCore()
        {
            hideItemUIBehaviour = this.GetChildComponent<UIBehaviour>("HideItem");
            lunHuiNameText = this.GetChildComponent<Text>("TextName");
            lunHuiCountText = this.GetChildComponent<Text>("TextCount");
            lunHuiBuffText = this.GetChildComponent<Text>("TextBuff");
            lunHuiDescriptionText = this.GetChildComponent<Text>("TextDescription");
            lunHuiButton = this.GetChildComponent<Button>("ButtonAction");
            lunHuiStatusText = this.GetChildComponent<Text>("TextStatus");
            lunHuiButton.onClick.AddListener(LunHuiButtonClick);
            lunHuiData = Get<LunHuiData>("lunHuiData");

            // Ownership is a lookup of this Id in the player's LunHui list.
            var isLunHui = Player.LunHui.LunHuis.Contains(lunHuiData.Id);

            if (isLunHui)
            {
                lunHuiButton.gameObject.SetActive(false);
                lunHuiStatusText.gameObject.SetActive(true);
            }

            lunHuiNameText.text = lunHuiData.Name.GetColoredText(lunHuiData.ColorId);
            lunHuiCountText.text = string.Format("{0}/1", isLunHui ? 1 : 0);
            // The label's prefab text is the format template, and the buff fills its placeholder
            // with a percent sign. For example, a Buff of 5 becomes "5%".
            lunHuiBuffText.text = string.Format(lunHuiBuffText.text, $"{lunHuiData.Buff}%");
            lunHuiDescriptionText.text = lunHuiData.Description;

            // For example, with the first entry's RequiredLevel at 400 and player level 450, (450
            // - 400) / 100 + 2 = 2, so entry 2 shows the overlay naming its own RequiredLevel.
            if (lunHuiData.Id == (Player.Level - GameData.Instance.LunHuis[0].RequiredLevel) / 100 + 1 + 1)
            {
                var hideItemNotice = hideItemUIBehaviour.GetChildComponent<Text>("TextNotice");
                hideItemNotice.text = lunHuiData.RequiredLevel.GetPlayerLevelName() + "开启";
                hideItemUIBehaviour.gameObject.SetActive(true);
            }
        }

        private void LunHuiButtonClick()
        {
            // The validation result, the confirmation text, the request type and the Id are all
            // passed to ProcessCommonRequest together.
            var vr = DataValidation.ValidateLunHui(Player, lunHuiData.Id);
            ProcessCommonRequest(vr,
                "渡过轮回劫会使修炼速度加快，但必须回到修真界最底层开始修炼，并清空修为和顿悟点，重置所有修炼进度，道友确定需要开启轮回吗？",
                RequestType.LunHui, lunHuiData.Id);
        }
    }
}
