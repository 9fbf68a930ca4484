/*
 * Renders one dao-heart row offering a fusion action, in a manual or an auto mode chosen by the
 * player's AutoRongHeStatus. UpdateCore works out how many fusions the current dao-heart total
 * allows and shows or hides the button and status text to match. The RONGHETIANDAO message drives
 * a countdown on the button, and when it finishes an update request is sent. Clicks are refused
 * with a warning once the running fusions reach the task limit.
 */
using System;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class DaoYuItemUI : LockableItemUI
    {
        private UnityEngine.UI.Text nameText;
        private UnityEngine.UI.Text buffText;
        private UnityEngine.UI.Text statusText;
        private UnityEngine.UI.Text rongHeCountText;
        private UnityEngine.UI.Button rongHeTianDaoButton;

        private DaoXinItem daoXinItem;
        private DaoXinData daoXinData;

        protected override void StartCore()
        {
            this.daoXinItem = Get<DaoXinItem>("daoXinItem");
            // Stored before base.StartCore so the value is already in place when the base startup
            // runs.
            Set("level", this.daoXinItem.RequiredLevel);

            base.StartCore();

            this.daoXinData = GameData.Instance.DaoXins.Find(d => d.Id == this.daoXinItem.Id);

            this.nameText = this.GetChildComponent<UnityEngine.UI.Text>("TextName");
            this.rongHeCountText = this.GetChildComponent<UnityEngine.UI.Text>("TextCount");
            this.buffText = this.GetChildComponent<UnityEngine.UI.Text>("TextBuff");
            this.statusText = this.GetChildComponent<UnityEngine.UI.Text>("TextStatus");
            this.rongHeTianDaoButton = this.GetChildComponent<UnityEngine.UI.Button>("ButtonAction");

            this.rongHeTianDaoButton.onClick.AddListener(RongHeTianDaoClick);
            MessageCenter.AddMsgListener("RONGHETIANDAO", RongHeStatus);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("RONGHETIANDAO", RongHeStatus);
        }

        protected override void UpdateCore()
        {
            this.rongHeTianDaoButton.GetChildComponent<UnityEngine.UI.Text>("Text").text = Player.DaoXin.AutoRongHeStatus ? "融天" : "融合天道";

            this.nameText.text = this.daoXinItem.Name;
            this.buffText.text = this.daoXinItem.DaoYuSummary;

            // Integer division: a total of 25 with MixTianDao 10 allows 2.
            int count = Player.DaoXin.TotalCount / this.daoXinData.MixTianDao;

            bool canBeTianDao = count >= 1;

            // The status text and the button use the same condition in opposite directions, so
            // only one is visible.
            this.statusText.gameObject.SetActive(!canBeTianDao);
            this.rongHeTianDaoButton.gameObject.SetActive(Player.DaoXin.TotalCount >= this.daoXinData.MixTianDao);

            this.rongHeCountText.text = string.Format("{0}/{1}", daoXinItem.RongHeTimes, count);

            this.NeedUpdate = false;
        }

        private void RongHeStatus(object obj)
        {
            var tasks = Player.DaoXin.GetRongHeTasks();

            var task = tasks.Find(t => t.Id == this.daoXinItem.Id);
            if (task != null)
            {
                // One fusion's duration scaled by the time ratio; auto mode multiplies it by the
                // task's turn count.
                long time = GetMillisecondsByTimeRatio(this.daoXinData.MixTianDaoTime * 1000);
                if (Player.DaoXin.AutoRongHeStatus)
                {
                    time = task.TotalTimes * time;
                }

                var timeText = this.rongHeTianDaoButton.GetChildComponent<UnityEngine.UI.Text>("Text");

                // RongHeFinished runs when the countdown ends.
                UpdateCountDownText(task.StartTime, time, timeText, RongHeFinished);
            }

            // Set even when this row has no task, so the row always redraws.
            this.NeedUpdate = true;
        }

        private void RongHeFinished()
        {
            SendCommonRequest(RequestType.UpdateRongHeTianDao);
        }

        private void RongHeTianDaoClick()
        {
            // New fusions are only allowed while running tasks are below the limit.
            if (Player.DaoXin.GetRongHeTasks().Count < Player.ShenHun.TaskCountConfig.RongHeTianDao)
            {
                if (Player.DaoXin.AutoRongHeStatus)
                {
                    int count = (Player.DaoXin.TotalCount / this.daoXinData.MixTianDao);
                    int autoRongHeTimes = count - this.daoXinItem.RongHeTimes;
                    int maxRongHe = Player.GongFa.GetDaoShuBuff(GongFa.RongTian);
                    // Auto times are the smaller of the remaining fusions and the buff limit:
                    // total 50 / 10 = 5, minus 2 done = 3, limit 2 gives 2.
                    int times = maxRongHe > autoRongHeTimes ? autoRongHeTimes : maxRongHe;

                    string promptText = string.Format("自动融合天道{0}次，仅保留一个最高阶道果，其他道果自动转化为道念", Helper.GetColoredText(times.ToString(), Colors.Green));
                    var result = DataValidation.ValidateAutoRongHe(Player, this.daoXinData, times);
                    ProcessCommonRequest(
                        result,
                        promptText,
                        RequestType.AutoRongHeTianDao,
                        this.daoXinItem.Id
                    );
                }
                else
                {
                    var result = DataValidation.ValidateRongHeTianDao(Player, this.daoXinData);
                    ProcessCommonRequest(result, RequestType.RongHeTianDao, this.daoXinItem.Id);
                }

                return;
            }
        
            // Reached only when the task limit is already used.
            PopupMessageManager.AddWarning("正在融合天道！请结束后再尝试");
        }
    }
}
