/*
 * Lists the LunHui entries open to the player's level and shows owned/total LunHui counts and the
 * buff text. A "LunHui" message shows a success dialog that opens MainUI and hides this screen.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class LunHuiUI : BaseUI
    {
        private Text lunHuiCountText;
        private Text lunHuiBuffText;

        protected override bool IsReturnable
        {
            get
            {
                return true;
            }
        }

        protected override void StartCore()
        {
            Content = this.GetChildComponent<Transform>("Viewport/Content");
            lunHuiCountText = this.GetChildComponent<Text>("PanelLunHui/TextCount");
            lunHuiBuffText = this.GetChildComponent<Text>("PanelBuffer/TextBuffer");
            MessageCenter.AddMsgListener("LunHui", LunHuiCallback);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("LunHui", LunHuiCallback);
        }

        protected override void UpdateCore()
        {
            lunHuiCountText.text = string.Format("{0}/{1}", Player.LunHui.LunHuis.Count, GameData.Instance.LunHuis.Count);
            lunHuiBuffText.text = Player.LunHui.BuffString;
            NeedUpdate = false;
        }

        private void LunHuiCallback(object obj)
        {
            UIManager.ShowNormalDialog("恭喜道友成功开启轮回，祝道友仙运隆昌", DialogButtons.OK, () =>
            {
                UIManagerAdaptor.ShowUI<MainUI>();
                UIManager.HideIUI(this);
            });
        }

        protected override void FillContentCore()
        {
            // This is the level rounded up to hundreds, minus 4. Level 650 gives 6 - 4 + 1 = 3,
            // level 600 gives 2, and any level up to 400 gives 0 or less, so no rows are made.
            var maxLunHui = (Player.Level / 100 - 4) + (Player.Level % 100 == 0 ? 0 : 1);
            for (int i = 1; i <= maxLunHui; i++)
            {
                var lunHuiData = GameData.Instance.LunHuis.Find(d => d.Id == i);

                // Skips Ids missing from GameData and all but the last two Ids. At level 650 only
                // entries 2 and 3 are listed.
                if (lunHuiData == null || i < maxLunHui - 1)
                    continue;

                CreateChildUIFromPrefab<LunHuiItemUI>(Content, ui =>
                {
                    ui.Set("lunHuiData", lunHuiData);
                });
            }
        }
    }
}
