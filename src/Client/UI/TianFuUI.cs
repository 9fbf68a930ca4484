/*
 * Runs the talent screen. It shows available talent points and total dao heart, lists one
 * TianFuItemUI per talent of the player's race, and offers a reset. StartCore sets the labels and
 * the Content parent that FillContentCore fills. UpdateCore refreshes the counts and the reset
 * button visibility. Reset sends its request only after the player confirms the dialog.
 */
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class TianFuUI : BaseUI
    {

        private Text benYuanText;
        private Text daoXinText;

        private Button chongZhiButton;

        private Player player;
        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            player = Global.Player;

            benYuanText = this.GetChildComponent<Text>("TextBenYuan");
            daoXinText = this.GetChildComponent<Text>("TextDaoXin");
            // FillContentCore uses this as the parent for the talent rows.
            Content = this.GetChildComponent<UnityEngine.Transform>("Viewport/Content");
            chongZhiButton = this.GetChildComponent<Button>("ButtonChongZhi");
            chongZhiButton.onClick.AddListener(ChongZhiButtonClick);
            // The reset button is visible only while the player's talent data allows a reset.
            chongZhiButton.gameObject.SetActive(player.TianFu.CanReset);
            benYuanText.text = player.GetAvilableTianFuDian().ToString();
            daoXinText.text = player.DaoXin.TotalCount.ToString();
        }
        protected override void UpdateCore()
        {
            benYuanText.text = player.GetAvilableTianFuDian().ToString();
            daoXinText.text = player.DaoXin.TotalCount.ToString();
            chongZhiButton.gameObject.SetActive(player.TianFu.CanReset);
            NeedUpdate = false;
        }
        private void ChongZhiButtonClick()
        {
            // ResetTianFu is sent only from the OK callback, and cancelling sends nothing.
            UIManager.ShowNormalDialog("洗髓将重新生成种族天赋，所有天赋回归初始状态，已经消耗的顿悟点不返回，道心返回80%，天赋点100%返回，请谨慎选择！", DialogButtons.OkCancel, () =>
            {
                SendCommonRequest(RequestType.ResetTianFu);
            });
        }


        protected override void FillContentCore()
        {
            // Players with no race, or a race Id of 0, get an empty list.
            if (player.ZhongZu != null && player.ZhongZu.Id > 0)
            {
                for (int i = 0; i < GameData.Instance.TianFus.Count; i++)
                {
                    ZhongZuTianFuData tianFuData = GameData.Instance.TianFus[i];
                    // Keeps only the talents that belong to the player's race.
                    if (tianFuData.ZhongZu != player.ZhongZu.Id)
                    {
                        continue;
                    }

                    // tianFuData is declared inside the loop body, so each lambda captures its own
                    // record rather than the last one.
                    CreateChildUIFromPrefab<TianFuItemUI>(Content, (ui) =>
                    {
                        ui.Set("tianFuData", tianFuData);
                    });
                }
            }
        }
    }
}
