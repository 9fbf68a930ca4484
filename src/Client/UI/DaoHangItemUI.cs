/*
 * Builds and maintains one row of the dao-heart list. StartCore reads the row's item and its two
 * config records from values set by the creating screen, wires the number selector and the button,
 * and subscribes to two messages that DestroyCore removes again. UpdateCore recomputes the count,
 * status and cost preview from the selector's input field whenever NeedUpdate is set, either by a
 * selector change or by a DAOHANGCHANGED message carrying this item's id. The button sends the
 * chosen amount as a DaoHangWuDao request, and WuDaoStatusChanged swaps the button label between a
 * countdown and its original text.
 */
using System;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class DaoHangItemUI : BaseUI
    {
        private UnityEngine.UI.Text nameText;
        private UnityEngine.UI.Text countText;
        private UnityEngine.UI.Text statusText;
        private UnityEngine.UI.Text costText;

        private UnityEngine.UI.Button wuDaoButton;
        private UnityEngine.UI.Text wuDaoButtonText;
        private UnityEngine.UI.InputField inputField;
        private NumberSelectorUI numberSelectorUI;

        private string originalCostText;
        private string originalButtonValue;

        private DaoXinItem daoXinItem;
        private DaoXinData daoXinData;
        private DaoHangData daoHangData;

        private Player player;

        protected override void StartCore()
        {
            this.player = Global.Player;

            this.nameText = this.GetChildComponent<UnityEngine.UI.Text>("TextName");
            this.countText = this.GetChildComponent<UnityEngine.UI.Text>("TextLevel");
            this.statusText = this.GetChildComponent<UnityEngine.UI.Text>("TextCount");
            this.costText = this.GetChildComponent<UnityEngine.UI.Text>("TextBuff");

            this.inputField = this.GetChildComponent<UnityEngine.UI.InputField>("NumberSelector/InputField");

            this.wuDaoButton = this.GetChildComponent<UnityEngine.UI.Button>("ButtonWuDao");
            this.wuDaoButtonText = this.wuDaoButton.GetChildComponent<UnityEngine.UI.Text>("Text");
            this.numberSelectorUI = this.AttachUIToChild<NumberSelectorUI>("NumberSelector");

            // Kept so the label can be restored when no task is running.
            this.originalButtonValue = this.wuDaoButtonText.text;

            // These keys must have been set by the creating screen before StartCore runs.
            this.daoXinItem = Get<DaoXinItem>("daoXinItem");
            this.daoXinData = Get<DaoXinData>("daoXinData");
            this.daoHangData = Get<DaoHangData>("daoHangData");

            // The upper bound is the dao hearts not yet committed here: with TotalCount 10 and
            // DaoHangCount 3 the selector allows 0 to 7.
            this.numberSelectorUI.SetRange(0, this.player.DaoXin.TotalCount - this.daoXinItem.DaoHangCount);
            this.numberSelectorUI.NumberChanged = NeedUpdateUI;

            this.nameText.text = Helper.GetColoredText(this.daoXinData.Name, this.daoXinData.ColorId);

            // The label's design-time text is the format string later filled by UpdateCore, so it
            // must be captured before the first update overwrites it.
            this.originalCostText = this.costText.text;


            this.wuDaoButton.onClick.AddListener(WuDao);

            // Called once directly so the button shows the right label before any status message
            // arrives.
            WuDaoStatusChanged(null);

            MessageCenter.AddMsgListener(
                "DAOHANGWUDAOSTATUS",
                WuDaoStatusChanged
            );

            MessageCenter.AddMsgListener("DAOHANGCHANGED", DaoHangChanged);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener(
                "DAOHANGWUDAOSTATUS",
                WuDaoStatusChanged
            );

            MessageCenter.RemoveMsgListener(
                "DAOHANGCHANGED",
                 DaoHangChanged
            );
        }

        protected override void UpdateCore()
        {
            this.countText.text = string.Format("{0}/{1}", this.daoXinItem.DaoHangCount, this.player.DaoXin.TotalCount);
            // Zero turns shows the good status in green; otherwise the bad status with the turn
            // count, e.g. "<bad>+3".
            this.statusText.text = this.daoXinItem.DaoHangTurns == 0 ? Helper.GetColoredText(Constant.GoodDaoXin, Colors.Green) : string.Format("{0}+{1}", Constant.BadDaoXin, this.daoXinItem.DaoHangTurns);

            var cost = GameData.Instance.DaoHangs.Find(d => d.Id == this.daoXinItem.Id);

            // Minutes grow by one per turn but are capped: base 5, 3 turns, cap 6 gives min(6, 8)
            // = 6.
            int minutes = Math.Min(cost.MaxCostExpInMinutes, cost.CostExpInMinutes + this.daoXinItem.DaoHangTurns);

            int inputValue = int.Parse(this.inputField.text);

            // Per-turn milliseconds scaled by the time ratio, times the chosen count, converted
            // back to seconds.
            float totalCostSeconds = (inputValue * GetMillisecondsByTimeRatio(cost.CostSecond * 1000d)) / 1000f;

            double daoHangBuff = BuffHelper.GetDaoHangBuff(this.player, Universe);

            // Each turn cuts the gain percentage, floored at the minimum: 10% per turn with 3
            // turns gives 70; with 6 turns 40 is raised to a floor of 50.
            long gainDecrease = Math.Max(100 - cost.GainDecreasePercentage * this.daoXinItem.DaoHangTurns, cost.MinGainPercentage);
            // Integer arithmetic, so the division by 100 truncates, e.g. 7 × 3 × 70 / 100 = 14.
            long minGain = cost.MinGain * inputValue * gainDecrease / 100;
            minGain = Helper.CalcaulateDaoHangByLevel(minGain, this.player, daoHangBuff);

            long maxGain = cost.MaxGain * inputValue * gainDecrease / 100;
            maxGain = Helper.CalcaulateDaoHangByLevel(maxGain, this.player, daoHangBuff);


            // No experience is shown while there are no turns.
            Number exp = this.daoXinItem.DaoHangTurns == 0
              ? Number.Zero
              : (BuffHelper.GetExpBuff(Player, Universe) * minutes * inputValue * 60000d) / GameData.Instance.CommonConfig.ExpInterval;

            string expText = Global.GetExpDisplayString(exp, Colors.Green);

            this.costText.text = string.Format(
                this.originalCostText,
                expText,
                Helper.GetColoredText(totalCostSeconds.ToString(), Colors.Green),
                Helper.GetColoredText(string.Format("{0}-{1}", minGain, maxGain), Colors.Green)
            );

            // Cleared so the preview is only recomputed after the next selector change or matching
            // message.
            this.NeedUpdate = false;
        }

        private void WuDao()
        {
            var result = DataValidation.ValidateDaoHangWuDao(this.player, this.daoXinItem.Id);

            int inputValue = int.Parse(this.inputField.text);

            // A zero selection sends nothing; the validation result is still passed along with any
            // positive amount.
            if (inputValue > 0)
                ProcessCommonRequest(result, RequestType.DaoHangWuDao, this.daoXinItem.Id, inputValue);
        }

        private void WuDaoStatusChanged(object obj)
        {
            if (this.daoXinItem.DaoHangWuDaoTask != null)
            {
                // Total duration is the task's turn count times the scaled per-turn milliseconds.
                long totalMilliseconds = this.daoXinItem.DaoHangWuDaoTask.TotalTimes * GetMillisecondsByTimeRatio(this.daoHangData.CostSecond * 1000d);
                UpdateCountDownText(this.daoXinItem.DaoHangWuDaoTask.StartTime, totalMilliseconds, this.wuDaoButtonText);
                return;
            }

            this.wuDaoButtonText.text = this.originalButtonValue;
        }

        private void DaoHangChanged(object obj)
        {
            if (obj != null)
            {
                // The payload is an item id; messages for other rows are ignored.
                int id = (int)obj;
                if (id == this.daoXinItem.Id)
                {
                    NeedUpdate = true;
                }
            }
        }
    }
}
