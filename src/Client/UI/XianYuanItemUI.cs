/*
 * One row of the XianYuan list. It shows an entry's made items, sweep count and the projected
 * cost, time and exp for the chosen number of sweeps, and it sends explore and sweep requests.
 * StartCore reads the XianYuanData passed under "xianYuanData", finds the player's matching
 * XianYuanItem or builds a fresh one, and subscribes to four messages that DestroyCore removes.
 * Explore and sweep messages carry an entry id, and only the matching row redraws. The number
 * selector's range is capped by how many more sweeps the player's XianYuan total can pay for.
 */
using XiuZhen.Data;
using UnityEngine;
using UnityEngine.UI;

namespace XiuZhen.Client.UI
{
    public class XianYuanItemUI : LockableItemUI
    {
        private XianYuanData data;
        private XianYuanItem xianYuanItem;
        private Text buffText;
        private Text costText;
        private Text nameText;
        private Text countText;
        private Text sweepText;
        private Button exploreButton;
        private Button sweepButton;
        private InputField inputField;
        private Transform hidePanel;
        private NumberSelectorUI numberSelectorUI;
        private string costFormat;
        private string allOriginalValue;
        private Player player;

        protected override void StartCore()
        {
            player = Global.Player;
            // data and the "level" value are set before base.StartCore(), so the LockableItemUI
            // setup runs with them in place.
            data = Get<XianYuanData>("xianYuanData");
            Set("level", data.RequiredLevel);
            base.StartCore();

            buffText = this.GetChildComponent<Text>("TextBuff");
            costText = this.GetChildComponent<Text>("TextCost");
            nameText = this.GetChildComponent<Text>("TextName");
            countText = this.GetChildComponent<Text>("TextCount");
            sweepText = this.GetChildComponent<Text>("TextSwapTime");
            inputField = this.GetChildComponent<InputField>("NumberSelector/InputField");
            hidePanel = this.GetChildComponent<Transform>("HideFunction");
            exploreButton = this.GetChildComponent<Button>("ButtonAction");
            sweepButton = this.GetChildComponent<Button>("ButtonAll");
            numberSelectorUI = AttachUIToChild<NumberSelectorUI>("NumberSelector");
            numberSelectorUI.NumberChanged = NeedUpdateUI;
            // The prefab texts are kept before any redraw. costText's original text becomes the
            // format string with three placeholders, and the button label is restored whenever no
            // sweep is running.
            costFormat = costText.text;
            allOriginalValue = sweepButton.GetChildComponent<Text>("Text").text;
            sweepButton.onClick.AddListener(SweepAll);
            exploreButton.onClick.AddListener(Explore);

            xianYuanItem = player.XianYuan.Items.Find(IsCurrentItem);
            // With no saved entry, a new item with this id is built and Restore() is called on it.
            // The item stays local and is not added to player.XianYuan.Items.
            if(xianYuanItem == null)
            {
                xianYuanItem = new XianYuanItem();
                xianYuanItem.Id = data.Id;
                xianYuanItem.Restore();
            }

            // Must run after xianYuanItem is set, since SweepStatus reads its SweepTask.
            SweepStatus(null);

            MessageCenter.AddMsgListener("EXPLOREFUDI", ExploredFudi);
            MessageCenter.AddMsgListener("SWEEPFUDI", SweepFudi);
            MessageCenter.AddMsgListener("SWEEPFUDISTATUS", SweepStatus);
            MessageCenter.AddMsgListener(Constant.XianYuanChanged, UpdateSweepCount);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("EXPLOREFUDI", ExploredFudi);
            MessageCenter.RemoveMsgListener("SWEEPFUDI", SweepFudi);
            MessageCenter.RemoveMsgListener("SWEEPFUDISTATUS", SweepStatus);
            MessageCenter.RemoveMsgListener(Constant.XianYuanChanged, UpdateSweepCount);
        }

        protected override void UpdateCore()
        {
            nameText.text = data.Name;
            // The hide panel shows only while nothing has been made.
            hidePanel.gameObject.SetActive(xianYuanItem.MadeItems == 0);
            exploreButton.gameObject.SetActive(!xianYuanItem.IsFull);
            if (xianYuanItem.MadeItems >= 0)
            {
                buffText.text = Helper.GetColoredText(xianYuanItem.SubItems, data.ColorId);
            }

            UpdateSweepCount(null);
            countText.text = $"{xianYuanItem.MadeItems}/{data.SubItems.Count}";
            var times = int.Parse(inputField.text);
            // Projected exp is the exp buff × GainExpPercentage / 100 × made items × sweeps. For
            // example, buff 200 at 50% with 3 made and 2 sweeps gives 200 × 0.5 × 3 × 2 = 600.
            var totalExp = BuffHelper.GetExpBuff(Player, Universe) * data.GainExpPercentage / 100d * xianYuanItem.MadeItems * times;
            // The per-sweep milliseconds come from the time ratio, are multiplied by the sweep
            // count, and are divided back into seconds.
            var totalTime = times * GetMillisecondsByTimeRatio (data.SweepInSecond * 1000) / 1000f;
            var totalCost = data.SweepCost * times;
            costText.text = string.Format(costFormat, Helper.GetColoredText(totalCost.ToString(), Colors.Green), Helper.GetColoredText(totalTime.ToString(), Colors.Green), Global.GetExpDisplayString (totalExp, Colors.Green));

            NeedUpdate = false;
        }

        private void Explore()
        {
            var result = DataValidation.ValidateExploreFudi(Player, data.Id);
            ProcessCommonRequest(result, RequestType.ExploreFuDi, data.Id);
        }

        private void SweepAll()
        {
            var times = int.Parse(inputField.text);
            var result = DataValidation.ValidateSweepFuDi(Player, xianYuanItem.Id, times);
            ProcessCommonRequest(result, RequestType.SweepFudi, xianYuanItem.Id, times);
        }

        private void ExploredFudi(object obj)
        {
            // Every row receives the message, and the cast to int compares its payload with this
            // row's id.
            if ((int)obj == data.Id)
            {
                // Re-reads the item after exploring, so an entry now present in
                // player.XianYuan.Items replaces the local one. If there is still none, the
                // current item is kept.
                xianYuanItem = player.XianYuan.Items.Find(IsCurrentItem) ?? xianYuanItem;
                NeedUpdate = true;
            }
        }

        private void SweepFudi(object obj)
        {
            if ((int)obj == data.Id)
            {
                NeedUpdate = true;
            }
        }

        private void SweepStatus(object obj)
        {
            if (xianYuanItem.SweepTask != null)
            {
                // The countdown length is the sweep count times the per-sweep milliseconds,
                // counted from SweepTask.StartTime.
                var totalMs = xianYuanItem.SweepTask.TotalTimes * GetMillisecondsByTimeRatio(data.SweepInSecond * 1000);
                UpdateCountDownText(xianYuanItem.SweepTask.StartTime, totalMs, sweepButton.GetChildComponent<Text>("Text"));
            }
            else
            {
                sweepButton.GetChildComponent<Text>("Text").text = allOriginalValue;
            }
        }

        private void UpdateSweepCount(object obj)
        {
            // total is how many sweeps the current XianYuan balance pays for, and remained is
            // clamped at 0. For example, total 10 with 4 swept allows 0 to 6, while 12 swept
            // allows only 0.
            var total = player.XianYuan.Total / data.SweepCost;
            sweepText.text = $"{xianYuanItem.SweepedTimes}/{total}";
            var remained = total - xianYuanItem.SweepedTimes;
            remained = remained > 0 ? remained : 0;
            numberSelectorUI.SetRange(0, remained);
        }

        private bool IsCurrentItem(XianYuanItem d) => d.Id == data.Id;
    }
}
