/*
 * Main dao-yin panel: shows dao-yin and qian-neng totals, the wen-dao request count, one progress
 * bar for whichever timed action is running, and a list of DaoYinItemUI rows. StartCore fills the
 * description template with the dao-yin gain range adjusted by buff and asks for the wen-dao and
 * qian-neng status. When a progress timer ends, its callback asks for the matching status again.
 * FillContentCore decides which xian-yuan items get a row.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class DaoYinUI : BaseUI
    {
        private Text daoYinText;
        private Text qianNengText;
        private Text wenDaoCountText;
        private Text descriptionText;
        private Button wenDaoButton;
        private ProgressBarUI progressBar;

        protected override bool IsReturnable
        {
            get { return true; }
        }

        protected override void StartCore()
        {
            daoYinText = GetChildComponent<Text>("TextDaoYin");
            qianNengText = GetChildComponent<Text>("TextQianNeng");
            descriptionText = GetChildComponent<Text>("TextDescription");
            wenDaoButton = GetChildComponent<Button>("ButtonWenDao");
            progressBar = AttachUIToChild<ProgressBarUI>("ProgressBar");
            wenDaoCountText = GetChildComponent<Text>("TextCount");
            Content = GetChildComponent<UnityEngine.Transform>("Viewport/Content");

            // The description is a format string: with Min 5, Max 10 and a buff of 2 the range
            // reads 7-12.
            int buff = BuffHelper.GetDaoYinBuff(Universe);
            string range = Helper.GetColoredText(string.Format("{0}-{1}", Player.DaoYin.MinDaoYin + buff, Player.DaoYin.MaxDaoYin + buff), Colors.Green);
            descriptionText.text = string.Format(descriptionText.text, range);
            wenDaoButton.onClick.AddListener(WenDaoButtonClick);

            SendCommonRequest(RequestType.WenDaoStatus);
            SendCommonRequest(RequestType.QianNengStatus);
        }

        protected override void UpdateCore()
        {
            NeedUpdate = false;
            daoYinText.text = Player.DaoYin.Total.ToString();
            qianNengText.text = Player.DaoYin.TotalQianNeng.ToString();
            wenDaoCountText.text = string.Format("({0}/{1})", Player.DaoYin.WenDaoRequestCount, Player.WenDaoCount);
            UpdateProgressBar();
        }

        private void UpdateProgressBar()
        {
            // A wen-dao run takes precedence: a nonzero timestamp means it is in progress.
            // Otherwise a qian-neng task, if present, drives the bar. With neither, the bar is
            // hidden.
            if (Player.DaoYin.WenDaoTimestamp != 0)
            {
                int milliseconds = DaoYin.WenDaoNeedCostSecond * 1000;
                UpdateProgressBar(progressBar, Player.DaoYin.WenDaoTimestamp, milliseconds, WenDaoFinished);
            }
            else if (Player.DaoYin.QianNengTask != null)
            {
                long costMilliseconds = Player.DaoYin.GetQianNengCostSecond(Player.DaoYin.QianNengTask.Id) * 1000;
                // The bar's full length is the per-run cost times the task's total runs.
                long totalMilliseconds = costMilliseconds * Player.DaoYin.QianNengTask.TotalTimes;
                UpdateProgressBar(progressBar, Player.DaoYin.QianNengTask, totalMilliseconds, QianNengFinished);
            }
            else
            {
                progressBar.SetActive(false);
            }


            NeedUpdate = false;
        }

        private void WenDaoFinished()
        {
            SendCommonRequest(RequestType.WenDaoStatus);
        }

        private void QianNengFinished()
        {
            SendCommonRequest(RequestType.QianNengStatus);
        }

        private void WenDaoButtonClick()
        {
            ValidationResult result = DataValidation.ValidateWenDao(Player);
            ProcessCommonRequest(result, RequestType.WenDao);
        }

        protected override void FillContentCore()
        {
            foreach (var item in Player.XianYuan.Items)
            {
                // Only items at most 100 levels below ActivedLevel are considered: with
                // ActivedLevel 300, RequiredLevel must be 200 or higher.
                if (item.RequiredLevel >= DaoYin.ActivedLevel - 100)
                {
                    XianYuanData xianYuanData = GameData.Instance.XianYuans.Find(d => d.Id == item.Id);
                    // A row is made only once all of the item's sub-items are made.
                    if (item.MadeItems == xianYuanData.SubItems.Count)
                    {
                        CreateChildUIFromPrefab<DaoYinItemUI>(Content, ui =>
                        {
                            ui.Set("xianYuanItem", item);
                        });
                    }

                    // The loop stops at the first considered item whose dao-yin need exceeds
                    // TotalDaoYin. That item still gets its row if it qualified above, but no
                    // later item is listed.
                    if (Player.DaoYin.TotalDaoYin < Player.DaoYin.GetNeedDaoYin(item.Id))
                    {
                        break;
                    }
                }
            }
        }
    }
}
