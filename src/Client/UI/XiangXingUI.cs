/*
 * Shows the player's XiangXing points, XianYuan total and active XiangXing. Once the player
 * reaches XiangXing.ActivedLevel it also adds a row per XiangXingData. StartCore calls
 * player.XiangXing.Restore before any value is read, and UpdateCore re-reads the points and the
 * reset option on each refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class XiangXingUI : BaseUI
    {
        private Player player;

        private Text xiangXingDianText;

        private Text xianYuanText;

        private Text activedXiangXingText;

        private Button xiangXingInfoButton;

        private Button chongZhiButton;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            player = Global.Player;
            // Restore runs before the reset button and texts read XiangXing.
            player.XiangXing.Restore();
            xiangXingDianText = this.GetChildComponent<Text>("TextXiangXinDian");
            xianYuanText = this.GetChildComponent<Text>("TextXianYuan");
            activedXiangXingText = this.GetChildComponent<Text>("TextXiangXin");
            xiangXingInfoButton = this.GetChildComponent<Button>("ButtonInfo");
            Content = this.GetChildComponent<Transform>("Viewport/Content");
            chongZhiButton = this.GetChildComponent<Button>("ButtonChongZhi");
            xiangXingInfoButton.onClick.AddListener(XiangXingInfoButtonClick);
            chongZhiButton.onClick.AddListener(ChongZhiButtonClick);
            // Reset is offered only while CanReset holds, and UpdateCore checks it again.
            chongZhiButton.gameObject.SetActive(player.XiangXing.CanReset);
        }

        protected override void UpdateCore()
        {
            chongZhiButton.gameObject.SetActive(player.XiangXing.CanReset);
            xiangXingDianText.text = player.GetAvilableXiangXingDian().ToString();
            xianYuanText.text = player.XianYuan.Total.ToString();
            activedXiangXingText.text = Constant.GetActivedXiangXingName(player.XiangXing.ActiveXiangXingType);
            NeedUpdate = false;
        }

        protected override void FillContentCore()
        {
            // Below ActivedLevel the list stays empty.
            if (player.Level >= XiangXing.ActivedLevel)
            {
                foreach (XiangXingData xiangXingData in GameData.Instance.XiangXings)
                {
                    CreateChildUIFromPrefab(Content, delegate (XiangXingItemUI ui)
                    {
                        ui.Set("xiangXingData", xiangXingData);
                    });
                }
            }
        }

        private void XiangXingInfoButtonClick()
        {
            UIManagerAdaptor.ShowUI<XiangXingInfoUI>();
        }

        private void ChongZhiButtonClick()
        {
            // Warns that used 顿悟点 are not returned, XianYuan comes back at 80% and points at 100%.
            // The request is sent only on OK.
            UIManager.ShowNormalDialog("重塑肉体导致所有相性回归初始状态，已经消耗的顿悟点不返回，仙缘返回80%，相性点100%返回，请谨慎选择！",
                DialogButtons.OkCancel, delegate
                {
                    SendCommonRequest(RequestType.ResetXiangXing, null, null, null);
                });
        }
    }
}
