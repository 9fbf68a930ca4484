/*
 * Shows either a row's content or its lock panel, depending on whether the player's level reaches
 * the "level" value set on the UI.
 */
using UnityEngine;
using UnityEngine.UI;

namespace XiuZhen.Client.UI
{
    public abstract class LockableItemUI: BaseUI
    {
        private Transform content;
        private Transform lockPanel;
        private Text noticeText;

        protected override void StartCore()
        {
            content = GetChildComponent<Transform>("ContentItem");
            lockPanel = GetChildComponent<Transform>("HideItem");
            noticeText = GetChildComponent<Text>("HideItem/TextNotice");

            // A player level below "level" locks the row. Example: with level 10, player level 9
            // is locked and 10 is open.
            var level = Get<int>("level");
            if (Global.Player.Level < level)
            {
                content.gameObject.SetActive(false);
                lockPanel.gameObject.SetActive(true);
            }
            else
            {
                content.gameObject.SetActive(true);
                lockPanel.gameObject.SetActive(false);
            }
            // The notice text is set in both cases: the level's name plus a fixed suffix.
            noticeText.text = XiuZhen.Data.Helper.GetPlayerLevelName(level) + "开启";
        }
    }
}
