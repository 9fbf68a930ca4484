/*
 * Shows one xian-yuan item as a qian-neng target: how many runs the player's dao-yin allows, a
 * count picked on a number selector, what that count costs in dao-yin and time, the range of
 * points it gains, and a button that starts it. StartCore finds the item's data by id, keeps the
 * prefab's cost text and button label as templates, and subscribes to the "QianNengStatus"
 * message, which DestroyCore removes again. Each status message shows a countdown on the button
 * while a running task targets this item, or restores the label otherwise. Both the status message
 * and selector changes flag UpdateCore to redraw the cost text.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class DaoYinItemUI : LockableItemUI
    {
        private Player player;
        private Text nameText;
        private Text costText;
        private Text countText;
        private Button chuangDangButton;
        private Text chuangDangButtonText;
        private InputField inputField;
        private NumberSelectorUI numberSelectorUI;
        private string originalCostText;
        private string originalButtonValue;

        private XianYuanData xianYuanData;
        private XianYuanItem xianYuanItem;

        protected override void StartCore()
        {
            player = Global.Player;
            xianYuanItem = Get<XianYuanItem>("xianYuanItem");
            xianYuanData = GameData.Instance.XianYuans.Find(d => d.Id == xianYuanItem.Id);

            nameText = GetChildComponent<Text>("TextName");
            costText = GetChildComponent<Text>("TextCost");
            countText = GetChildComponent<Text>("TextSwapTime");
            inputField = GetChildComponent<InputField>("NumberSelector/InputField");
            chuangDangButton = GetChildComponent<Button>("ButtonChuangDang");
            chuangDangButtonText = chuangDangButton.GetChildComponent<Text>("Text");
            numberSelectorUI = AttachUIToChild<NumberSelectorUI>("NumberSelector");
            // The label is kept so it can be put back once no task for this item is running.
            originalButtonValue = chuangDangButtonText.text;
            numberSelectorUI.NumberChanged = NeedUpdateUI;

            nameText.text = Helper.GetColoredText(xianYuanData.Name, xianYuanData.ColorId);
            // The prefab's cost text is a format string with three placeholders: dao-yin cost,
            // seconds and point range.
            originalCostText = costText.text;
            chuangDangButton.onClick.AddListener(ChuangDang);

            // Running the handler once at start sets the button to the current task state before
            // any message arrives.
            QianNengStatusChanged(null);
            MessageCenter.AddMsgListener("QianNengStatus", QianNengStatusChanged);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("QianNengStatus", QianNengStatusChanged);
        }

        protected override void UpdateCore()
        {
            int needDaoYin = player.DaoYin.GetNeedDaoYin(xianYuanItem.Id);
            // Integer division: a Total of 25 with 10 needed per run allows 2 runs.
            int maxCount = player.DaoYin.Total / needDaoYin;
            if (maxCount > 0)
            {
                countText.text = string.Format("次数{0}/{1}", xianYuanItem.QianNengTimes, maxCount);
            }
            else
            {
                countText.text = "需要" + Helper.GetColoredText(needDaoYin, Colors.Red) + "道音";
            }

            // If more runs are already recorded than the dao-yin allows, the input is reset to 0
            // and the selector range is clamped at 0 rather than going negative.
            int remainTimes = maxCount - xianYuanItem.QianNengTimes;
            if (remainTimes < 0)
            {
                inputField.text = "0";
                remainTimes = 0;
            }

            numberSelectorUI.SetRange(0, remainTimes);
            int times = int.Parse(inputField.text);
            int cost = needDaoYin * times;
            int addNeng = player.DaoYin.GetQianNengPoints(xianYuanItem.Id) * times;
            // Per-run seconds go to milliseconds for the time-ratio scaling, then back to seconds,
            // times the chosen count.
            float consumeSeconds = times * GetMillisecondsByTimeRatio(player.DaoYin.GetQianNengCostSecond(xianYuanItem.Id) * 1000) / 1000f;
            // The gain is shown as plus or minus 20 percent, truncated: 50 points display as
            // 40-60.
            int min = (int)(addNeng * 0.8);
            int max = (int)(addNeng * 1.2);
            costText.text = string.Format(originalCostText, Helper.GetColoredText(cost, Colors.Green), Helper.GetColoredText(consumeSeconds.ToString(), Colors.Green), Helper.GetColoredText(string.Format("{0}-{1}", min, max), Colors.Green));

            NeedUpdate = false;
        }

        private void ChuangDang()
        {
            int count = int.Parse(inputField.text);
            var result = DataValidation.ValidateQainNeng(player, xianYuanItem.Id, count);
            ProcessCommonRequest(result, RequestType.QianNeng, xianYuanItem.Id, count);
        }

        private void QianNengStatusChanged(object obj)
        {
            if (player.DaoYin.QianNengTask != null && player.DaoYin.QianNengTask.Id == xianYuanItem.Id)
            {
                long costMilliseconds = player.DaoYin.GetQianNengCostSecond(xianYuanItem.Id) * 1000;
                // The countdown covers all runs of the task, each at the ratio-scaled per-run
                // duration.
                long totalMilliseconds = player.DaoYin.QianNengTask.TotalTimes * GetMillisecondsByTimeRatio(costMilliseconds);
                UpdateCountDownText(player.DaoYin.QianNengTask.StartTime, totalMilliseconds, chuangDangButtonText);
            }
            else
            {
                chuangDangButtonText.text = originalButtonValue;
            }

            // Any status change may alter the counts, so a redraw is flagged.
            NeedUpdate = true;
        }
    }
}
