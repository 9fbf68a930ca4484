/*
 * Shows the player's dao-heart totals and fills a scrolling list with one DaoHangItemUI per full
 * dao-heart item. StartCore binds the summary texts and content container, then asks for the
 * current wu-dao status. UpdateCore redraws the totals, and FillContentCore passes each row its
 * item and the matching dao-heart and dao-hang config records under the keys the row reads at
 * startup.
 */
using System;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class DaoHangUI : BaseUI
    {
        private UnityEngine.UI.Text daoXinText;
        private UnityEngine.UI.Text daoHangText;
        private UnityEngine.UI.Text expText;
        private UnityEngine.UI.Text wuDaoText;

        private Player player;

        protected override bool IsReturnable
        {
            get
            {
                return true;
            }
        }

        protected override void StartCore()
        {
            this.player = Global.Player;

            this.daoXinText = this.GetChildComponent<UnityEngine.UI.Text>("TextDaoXin");
            this.daoHangText = this.GetChildComponent<UnityEngine.UI.Text>("TextDaoHang");
            this.expText = this.GetChildComponent<UnityEngine.UI.Text>("TextExp");

            Content = this.GetChildComponent<UnityEngine.Transform>("Viewport/Content");

            this.wuDaoText = this.GetChildComponent<UnityEngine.UI.Text>("PanelWuDao/TextWuDao");

            // Asks for the current task status as soon as the screen opens.
            SendCommonRequest(RequestType.DaoHangWuDaoStatus);
        }

        protected override void UpdateCore()
        {
            this.NeedUpdate = false;

            this.daoXinText.text = this.player.DaoXin.TotalCount.ToString();

            this.expText.text = Global.GetExpDisplayString(this.player.Exp.CurrentExp, Colors.Green);
            this.daoHangText.text = GetDaoHangText(this.player.DaoHang.Count);

            // Progress within a cycle of six, e.g. 14 gives 2.
            int value = this.player.ShenHun.Count % 6;
            // Shows running tasks against the task limit, then that cycle progress.
            this.wuDaoText.text = string.Format("{0}/{1} ({2}/6)", this.player.DaoXin.GetDaoHangWuDaoTasks().Count, this.player.ShenHun.TaskCountConfig.DaoHangWuDao, value);
        }

        private string GetDaoHangText(long value)
        {
            DaoHangValue daoHangValue = DaoHang.GetDaoHangValue(value);
            // Formats the converted value as years then days.
            return string.Format("{0}年{1}天", daoHangValue.Years, daoHangValue.Days);
        }

        protected override void FillContentCore()
        {
            // Only full items get a row.
            var items = this.player.DaoXin.DaoXinItems.FindAll(d => d.IsFull);

            foreach (var item in items)
            {
                var daoXinData = GameData.Instance.DaoXins.Find(d => d.Id == item.Id);
                var daoHangData = GameData.Instance.DaoHangs.Find(d => d.Id == item.Id);

                this.CreateChildUIFromPrefab<DaoHangItemUI>(Content, (DaoHangItemUI ui) =>
                {
                    ui.Set("daoXinItem", item);
                    ui.Set("daoXinData", daoXinData);
                    ui.Set("daoHangData", daoHangData);
                });
            }
        }
    }
}
