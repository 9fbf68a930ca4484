/*
 * Custom-title screen. It shows the player's whole YuanLi count and a custom title preview, with
 * an input of up to four characters to request a new custom title and a button that toggles the
 * current title's activation. Custom titles are available when Total is at least 1 and UsedCount
 * is below Total truncated to int; StartCore, UpdateCore, the change handler and the request click
 * handler each repeat this check. "DingZhiChengHaoChanged" recomputes availability, the preview
 * and the activate button's visibility. "DingZhiChengHaoStatusChanged" refreshes the active flag,
 * and UpdateCore copies these cached values into the widgets.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class YuanLiUI : BaseUI
    {
        private Text yuanLiText;
        private Text dingZhiChengHaoText;
        private InputField chengHaoInputField;
        /// <summary>
        /// This is visible exactly when isOpenedDingZhiChengHao is false.
        /// </summary>
        private Transform hideItem;

        private Button qiYuanButton;
        private Button dingZhiChenHaoButton;
        private Button jiHuoButton;
        private Player player;

        /// <summary>
        /// Cached availability is Total ≥ 1 and UsedCount &lt; (int)Total. For example, Total 2.7
        /// with UsedCount 2 gives 2 &lt; 2, which is false.
        /// </summary>
        private bool isOpenedDingZhiChengHao;
        private bool isActived;

        /// <summary>
        /// These texts are cached for UpdateCore. yuanLiValue is Total truncated toward zero, so
        /// 3.9 shows as 3.
        /// </summary>
        private string yuanLiValue;
        private string dingZhiChengHaoValue;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            this.player = Global.Player;

            this.yuanLiText = this.GetChildComponent<Text>("TextCount");
            this.dingZhiChengHaoText = this.GetChildComponent<Text>("TextChengHao");
            this.chengHaoInputField = this.GetChildComponent<InputField>("InputFieldChenHao");

            this.qiYuanButton = this.GetChildComponent<Button>("ButtonQiYuan");
            this.dingZhiChenHaoButton = this.GetChildComponent<Button>("ButtonDingZhi");
            this.jiHuoButton = this.GetChildComponent<Button>("ButtonJiHuo");
            this.hideItem = this.GetChildComponent<Transform>("HideItem");

            this.yuanLiValue = ((int)this.player.YuanLi.Total).ToString();
            this.isOpenedDingZhiChengHao = this.player.YuanLi.Total >= 1 && this.player.DingZhiChengHao.UsedCount < (int)this.player.YuanLi.Total;
            // This matches the four-character check applied again on click.
            this.chengHaoInputField.characterLimit = 4;
            this.chengHaoInputField.text = string.Empty;

            // Without at least 1 YuanLi, the preview keeps whatever text the label already holds.
            this.dingZhiChengHaoValue = this.dingZhiChengHaoText.text;

            if (this.player.YuanLi.Total >= 1)
            {
                this.dingZhiChengHaoValue = this.player.GetDingZhiChengHao(true);
            }

            this.isActived = this.player.DingZhiChengHao.IsActived;
            // The activate button appears only once a custom title exists.
            this.jiHuoButton.gameObject.SetActive(!string.IsNullOrEmpty(this.player.DingZhiChengHao.ChengHao));

            this.jiHuoButton.onClick.AddListener(this.JiHuoDingZhiChengHaoButtonClick);
            this.dingZhiChenHaoButton.onClick.AddListener(this.DingZhiChengHaoButtonClick);
            this.qiYuanButton.onClick.AddListener(this.QiYuanButtonClick);

            MessageCenter.AddMsgListener("DingZhiChengHaoChanged", this.DingZhiChengHaoChanged);
            MessageCenter.AddMsgListener("DingZhiChengHaoStatusChanged", this.DingZhiChengHaoStatusChanged);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("DingZhiChengHaoChanged", this.DingZhiChengHaoChanged);
            MessageCenter.RemoveMsgListener("DingZhiChengHaoStatusChanged", this.DingZhiChengHaoStatusChanged);
        }

        protected override void UpdateCore()
        {
            this.hideItem.gameObject.SetActive(!this.isOpenedDingZhiChengHao);
            this.yuanLiText.text = this.yuanLiValue;
            this.dingZhiChengHaoText.text = this.dingZhiChengHaoValue;
            // The caption is Constant.Hide while the title is active and Constant.Active
            // otherwise.
            this.jiHuoButton.GetChildComponent<Text>("Text").text = this.isActived ? Constant.Hide : Constant.Active;

            // These are refreshed after they are drawn, so a change in Total shows on the next
            // flagged update rather than this one.
            this.yuanLiValue = ((int)this.player.YuanLi.Total).ToString();
            this.isOpenedDingZhiChengHao = this.player.YuanLi.Total >= 1 && this.player.DingZhiChengHao.UsedCount < (int)this.player.YuanLi.Total;

            this.NeedUpdate = false;
        }

        private void DingZhiChengHaoChanged(object obj)
        {
            this.isOpenedDingZhiChengHao = this.player.YuanLi.Total >= 1 && this.player.DingZhiChengHao.UsedCount < (int)this.player.YuanLi.Total;
            if (this.player.YuanLi.Total >= 1)
            {
                this.dingZhiChengHaoValue = this.player.GetDingZhiChengHao(true);
            }

            this.jiHuoButton.gameObject.SetActive(!string.IsNullOrEmpty(this.player.DingZhiChengHao.ChengHao));
            this.NeedUpdate = true;
        }

        private void DingZhiChengHaoStatusChanged(object obj)
        {
            this.isActived = this.player.DingZhiChengHao.IsActived;

            this.NeedUpdate = true;
        }

        private void DingZhiChengHaoButtonClick()
        {
            // The checks run in order: availability, empty, space, then length. Only the first
            // failure is shown.
            bool result = this.player.YuanLi.Total >= 1 && this.player.DingZhiChengHao.UsedCount < (int)this.player.YuanLi.Total;
            if (!result)
            {
                PopupMessageManager.AddWarning("当前愿力不足以进行定制称号");
            }
            else
            {
                var dingZhiChengHao = this.chengHaoInputField.text;
                if (string.IsNullOrEmpty(dingZhiChengHao))
                {
                    PopupMessageManager.AddWarning("定制称号不能为空");
                }
                else if (dingZhiChengHao.Contains(" "))
                {
                    PopupMessageManager.AddWarning("定制称号不能包含空格");
                }
                else if (dingZhiChengHao.Length > 4)
                {
                    PopupMessageManager.AddWarning("定制称号长度不能超过4个字符");
                }
                else
                {
                    this.SendCommonRequest(RequestType.DingZhiChengHao, dingZhiChengHao);
                }
            }
        }

        private void JiHuoDingZhiChengHaoButtonClick()
        {
            // This needs Total ≥ 1 and an existing custom title; UsedCount does not matter here.
            var result = this.player.YuanLi.Total >= 1 && !string.IsNullOrEmpty(this.player.DingZhiChengHao.ChengHao);
            if (!result)
            {
                PopupMessageManager.AddWarning("激活定制称号失败");
            }
            else
            {
                // The player's live state is read rather than the cached isActived: it sends 0 to
                // deactivate an active title and 1 to activate an inactive one.
                int active = this.player.DingZhiChengHao.IsActived ? 0 : 1;
                this.SendCommonRequest(RequestType.ActiveDingZhiChengHao, active);
            }
        }

        private void QiYuanButtonClick()
        {
            PopupMessageManager.AddWarning("该功能暂时并未开启");
        }
    }
}
