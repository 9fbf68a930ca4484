/*
 * Screen listing the player's DaoFa items, with header totals and buttons for XunDao, ShengYan and
 * ChongXiu. StartCore wires the buttons, decides their visibility from the player's level and
 * counts, and requests XunDao status. FillContentCore builds one DaoFaItemUI per owned item under
 * Content. UpdateCore refreshes the totals and drives the XunDao progress bar. When the bar
 * completes, its callback requests XunDao status again.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class DaoFaUI : BaseUI
    {
        Player player;
        Text daoYinText;
        Text qianNengText;
        Text dunWuDianText;
        Text daoFaText;
        Text xunDaoCountText;
        Button xunDaoButton;
        Button shengYanButton;
        ProgressBarUI progressBar;

        bool daoFaChanged;
        Button chongXiuButton;

        protected override bool IsReturnable { get { return true; } }

        protected override string ContentUpdateMessage { get { return "DaoFaChanged"; } }

        protected override void StartCore()
        {
            player = Global.Player;
            Content = this.GetChildComponent<Transform>("Viewport/Content");
            daoYinText = this.GetChildComponent<Text>("TextDaoYin");
            qianNengText = this.GetChildComponent<Text>("TextQianNeng");
            dunWuDianText = this.GetChildComponent<Text>("TextDunWuDian");
            daoFaText = this.GetChildComponent<Text>("TextDaoFa");
            xunDaoButton = this.GetChildComponent<Button>("ButtonXunDao");
            xunDaoCountText = xunDaoButton.GetChildComponent<Text>("TextCount");
            chongXiuButton = this.GetChildComponent<Button>("ButtonChongxiu");
            chongXiuButton.onClick.AddListener(ChongXiuClick);
            shengYanButton = this.GetChildComponent<Button>("ButtonShengYan");
            progressBar = this.AttachUIToChild<ProgressBarUI>("ProgressBar");
            xunDaoButton.onClick.AddListener(XunDaoButtonClick);
            shengYanButton.onClick.AddListener(ShengYanButtonClick);
            // XunDao is offered from DaoFaActivedLevel onward, and only while the player owns
            // fewer items than GameData defines. For example, owning 5 of 5 hides the button.
            xunDaoButton.gameObject.SetActive((player.Level >= GongFa.DaoFaActivedLevel && player.GongFa.DaoFaItems.Count < GameData.Instance.DaoFas.Count));
            // The ShengYan button needs three things: the activation level, a ShengYan entry in
            // DaoShuItems with a positive Value, and at least one owned item. Find returns null
            // when no entry matches, which the null check covers.
            KVIntInt shengYanItem = player.GongFa.DaoShuItems.Find(i => i.Key == GongFa.ShengYan);
            shengYanButton.gameObject.SetActive(player.Level >= GongFa.DaoFaActivedLevel && shengYanItem != null && shengYanItem.Value > 0 && player.GongFa.DaoFaItems.Count > 0);
            SendCommonRequest(RequestType.XunDaoStatus);
            SendCommonRequest(RequestType.XunDaoStatus);
        }
        protected override void UpdateCore()
        {
            daoYinText.text = player.DaoYin.TotalDaoYin.ToString();
            qianNengText.text = player.DaoYin.TotalQianNeng.ToString();
            dunWuDianText.text = player.DunWuDian.ToString();
            daoFaText.text = player.GongFa.GetDaoFaSummary();
            // Shows used versus allowed XunDao requests, for example "(2/5)".
            xunDaoCountText.text = string.Format("({0}/{1})", player.GongFa.XunDaoRequestedCount, player.XunDaoCount);
            // On refresh, only the item-count condition is applied to the ShengYan button.
            // ShengYanButtonClick re-checks the DaoShu entry when clicked.
            shengYanButton.gameObject.SetActive((player.GongFa.DaoFaItems.Count > 0));
            long duration = player.GongFa.GetXunDaoMilliSeconds();
            // The bar spans from XunDaoTimestamp over the millisecond duration from
            // GetXunDaoMilliSeconds, and XunDaoFinished runs when it ends.
            UpdateProgressBar(progressBar, player.GongFa.XunDaoTimestamp, duration, XunDaoFinished);
            NeedUpdate = false;
        }

        void XunDaoFinished()
        {
            SendCommonRequest(RequestType.XunDaoStatus);
        }

        void XunDaoButtonClick()
        {
            var result = DataValidation.ValidateXunDao(player);
            ProcessCommonRequest(result, RequestType.XunDao);
        }

        protected override void FillContentCore()
        {
            foreach (var item in player.GongFa.DaoFaItems)
            {
                // Each row reads its item back in its own StartCore with Get under the same
                // "daoFaItem" key.
                this.CreateChildUIFromPrefab<DaoFaItemUI>(Content, ui => ui.Set("daoFaItem", item));
            }
        }

        void ShengYanButtonClick()
        {
            // The entry is looked up afresh on each click, so the button state and warnings
            // reflect current data. A missing ShengYan entry is checked before the no-items case,
            // and ShengYanUI opens only if both checks pass.
            KVIntInt shengYan = player.GongFa.DaoShuItems.Find(i => i.Key == GongFa.ShengYan);
            shengYanButton.gameObject.SetActive(shengYan != null && shengYan.Value > 0 && player.GongFa.DaoFaItems.Count > 0);
            if (shengYan == null || shengYan.Value <= 0)
                PopupMessageManager.AddWarning("暂无圣言术，请先学习圣言术");
            else if (player.GongFa.DaoFaItems.Count <= 0)
                PopupMessageManager.AddWarning("暂无任何道法，请先学习道法");
            else
                UIManagerAdaptor.ShowUI<ShengYanUI>();
        }

        void ChongXiuClick()
        {
            var result = DataValidation.ValidateResetDaoFa(Global.Player);
            // Uses the overload that also takes a warning text describing what the reset clears.
            // Both trailing arguments are null.
            ProcessCommonRequest(result, "重修将清除所有道法、圣言，已经消耗的顿悟点不返回，道音返回80%，请谨慎选择！", RequestType.ResetDaoFa, null, null);
        }
    }
}
