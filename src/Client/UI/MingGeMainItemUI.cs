/*
 * Shows one location's MingGe main item with its requirement lines, item count and casting count,
 * and casts through a single button. StartCore looks up the location and DaoXin data by the main
 * item's Id. The button either validates and sends a single ZhuZaoMingGe request or, while
 * AutoZhuZaoStatus is on, asks the player to confirm an auto cast. The "ZhuZaoMingGe" message
 * starts a countdown on the button that sends a status request when it ends; when there is no
 * task, the button text is restored.
 */
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class MingGeMainItemUI : LockableItemUI
    {
        private Player player;
        private MingGeMainItem mainItem;
        private LocationData location;
        private DaoXinData daoXinData;
        private Text nameText;
        private Text itemCountText;
        private Button actionButton;
        private Text requirementText;
        private Text countText;

        private string zhuZaoOriginalValue;

        protected override void StartCore()
        {
            player = Global.Player;
            nameText = this.GetChildComponent<Text>("TextName");
            itemCountText = this.GetChildComponent<Text>("TextItemCount");
            actionButton = this.GetChildComponent<Button>("ButtonAction");
            actionButton.onClick.AddListener(() =>
            {
                ZhuZaoMingGe();
            });
            requirementText = this.GetChildComponent<Text>("TextBuff");
            countText = this.GetChildComponent<Text>("TextCount");
            mainItem = Get<MingGeMainItem>("item");
            location = GameData.Instance.Locations.Find(l => l.Id == mainItem.Id);
            // DaoXin entries are matched by location id, so daoXinData.Id equals location.Id.
            daoXinData = GameData.Instance.DaoXins.Find(d => d.Id == location.Id);
            // Saved so MingGeStatus can put the label back after the countdown text has replaced
            // it.
            zhuZaoOriginalValue = actionButton.GetChildComponent<Text>("Text").text;
            MessageCenter.AddMsgListener("ZhuZaoMingGe", MingGeStatus);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("ZhuZaoMingGe", MingGeStatus);
        }

        protected override void UpdateCore()
        {
            nameText.text = location.Name;
            requirementText.text = GenerateRequirements(location);
            itemCountText.text = $"{mainItem.Items.Count}/{MingGe.MaxMingGe}";
            // Allowed casts are the player's DaoXin total divided by MixTianDao with integer
            // division, so 25 / 10 gives 2. MixTianDao must be nonzero.
            int times = player.DaoXin.TotalCount / daoXinData.MixTianDao;
            countText.text = $"{mainItem.ZhuZaoTimes}/{times}";
            NeedUpdate = false;
        }

        private string GenerateRequirements(LocationData location)
        {
            var daoXinResult = DataValidation.ValidateMingGeDaoXin(player, location.Id);
            var xianYuanResult = DataValidation.ValidateMingGeXianYuan(player, location.Id);
            var bengMingResult = DataValidation.ValidateMingGeBengMing(player, location.Id);
            string daoXinColor = daoXinResult.IsValidated ? Colors.Green : Colors.Red;
            string xianYuanColor = xianYuanResult.IsValidated ? Colors.Green : Colors.Red;
            string bengMingColor = bengMingResult.IsValidated ? Colors.Green : Colors.Red;
            string daoXinText = daoXinResult.IsValidated ? "大道圆满" : "大道未圆满";
            string xianYuanText = xianYuanResult.IsValidated ? "福地探索完成" : "福地未探索完成";
            string bengMingText = bengMingResult.IsValidated ? "本命修炼圆满" : "本命未修炼圆满";
            // Three lines joined by "\r\n", each green when its check passes and red otherwise.
            return Helper.GetColoredText(daoXinText, daoXinColor) + "\r\n" + Helper.GetColoredText(xianYuanText, xianYuanColor) + "\r\n" + Helper.GetColoredText(bengMingText, bengMingColor);
        }

        private void ZhuZaoMingGe()
        {
            if (player.MingGe.AutoZhuZaoStatus)
            {
                AutoZhuZao();
            }
            else
            {
                var validationResult = DataValidation.ValidateMingGeZhuZao(player, location.Id);
                ProcessCommonRequest(validationResult, RequestType.ZhuZaoMingGe, location.Id);
            }
        }

        private void MingGeStatus(object obj)
        {
            if (mainItem.ZhuZaoTask != null)
            {
                // The per-cast time in seconds is converted to milliseconds and passed through
                // GetMillisecondsByTimeRatio. In auto mode it is multiplied by the task's
                // TotalTimes, so 60000 ms times 5 gives 300000.
                long time = GetMillisecondsByTimeRatio(daoXinData.MixTianDaoTime * 1000);
                Text text = actionButton.GetChildComponent<Text>("Text");
                if (player.MingGe.AutoZhuZaoStatus)
                {
                    time = mainItem.ZhuZaoTask.TotalTimes * time;
                }
                UpdateCountDownText(mainItem.ZhuZaoTask.StartTime, time, text, ZhuZaoFinished);
            }
            else
            {
                // With no running task, the saved label from StartCore is put back.
                actionButton.GetChildComponent<Text>("Text").text = zhuZaoOriginalValue;
            }
            NeedUpdate = true;
        }

        private void ZhuZaoFinished()
        {
            // Asks the server for the casting status once the countdown ends.
            SendCommonRequest(RequestType.ZhuZaoMingGeStatus);
        }

        private void AutoZhuZao()
        {
            int times = player.DaoXin.TotalCount / daoXinData.MixTianDao;
            MingGeMainItem mainItem = player.MingGe.Items.Find(d => d.Id == location.Id);
            // The main item is looked up again here by location id, and its ZhuZaoTimes are
            // subtracted from the allowed count.
            int remainTimes = times - mainItem.ZhuZaoTimes;
            int daoShuBuff = player.GongFa.GetDaoShuBuff(GongFa.RongTian);
            // Takes the smaller of the DaoShu bonus and the remaining casts. With 8 allowed, 5
            // done and a bonus of 10, the cost is 3.
            int cost = daoShuBuff > remainTimes ? remainTimes : daoShuBuff;
            var validationResult = DataValidation.ValidateAutoZhuZaoMingGe(player, location.Id, cost);
            string message = $"自动铸造命格{Helper.GetColoredText(cost.ToString(), Colors.Green)}次，仅保留一个最高阶命格，其他命格自动转化为命魂";
            ProcessCommonRequest(validationResult, message, RequestType.AutoZhuZaoMingGe, daoXinData.Id);
        }
    }
}
