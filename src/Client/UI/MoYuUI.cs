/*
 * Drives the world-boss screen, which asks the server for boss info and logs, fills the texts from
 * the replies and sends attack requests. StartCore reads the labels, formats the header and info
 * from the text set on each label, sends the first two requests and subscribes four message
 * handlers. Each handler only stores a reply in a field and sets NeedUpdate. UpdateCore then
 * rewrites every label from those fields and from player.WorldBoss. DestroyCore removes the same
 * four handlers, so the two lists must stay in step.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class MoYuUI : BaseUI
    {
        private Text worldBossLocationNameText;
        private Text xinMoNameText;
        private Text bossNameText;
        private Text jieYuanText;
        private Text chuDaoText;

        private Text bossInfoText;
        private Text bossLogText;

        private Button jiYuanButton;
        private Button zhanDouButton;
        private Button xinMoButton;

        private Player player;
        private string bossLog;
        private string bossInfo;
        private WorldBossStatusResponseModel worldBossStatusResponse;

        /// <summary>
        /// Placeholders: {0} years, {1} player name, {2} the colored boss and level text, {3} the
        /// color used for the first two values.
        /// </summary>
        private static readonly string logMessage = "第<color={3}>{0}</color>年,<color={3}>{1}</color>经过苦苦战斗，终于击杀了{2}，获得了额外机缘";

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            player = Global.Player;

            worldBossLocationNameText = this.GetChildComponent<Text>("Header/TextName");
            xinMoNameText = this.GetChildComponent<Text>("TextXinMoName");
            bossNameText = this.GetChildComponent<Text>("TextBossName");
            chuDaoText = this.GetChildComponent<Text>("TextChuDao");
            chuDaoText.text = player.WorldBoss.ChuDao.ToString();
            jieYuanText = this.GetChildComponent<Text>("TextJieYuan");
            jieYuanText.text = player.WorldBoss.JieYuan.ToString();

            zhanDouButton = this.GetChildComponent<Button>("ButtonZhanDou");
            zhanDouButton.onClick.AddListener(ZhanDouButtonClick);

            jiYuanButton = this.GetChildComponent<Button>("ButtonJiYuan");
            jiYuanButton.onClick.AddListener(JiYuanButtonClick);

            xinMoButton = this.GetChildComponent<Button>("ButtonTiaoZhanXinMo");
            xinMoButton.onClick.AddListener(XinMoButtonClick);

            bossInfoText = this.GetChildComponent<Text>("TextBossInfo");
            bossLogText = this.GetChildComponent<Text>("TextBossLog");

            // The attack button is shown only once the player's level or LunHui level is strictly
            // above WorldBoss.ActivedLevel.
            zhanDouButton.gameObject.SetActive(player.GetLevelOrLunHuiLevel() > WorldBoss.ActivedLevel);

            // header
            var worldBossLocationName = worldBossLocationNameText.text;
            worldBossLocationNameText.text = string.Format(worldBossLocationName, player.LunHuiLocation.Name);


            //info
            var colorInfo = Helper.GetColoredText(player.LunHuiLocation.BossInfo, Colors.Green);
            bossInfoText.text = string.Format(bossInfoText.text, colorInfo);
            // The two replies come back through the WorldBossInfo and WorldBossLogs listeners
            // added below, not as return values.
            SendCommonRequest(RequestType.GetWorldBossInfo, player.GetLunHuiLocation());
            SendCommonRequest(RequestType.WorldBossLogs);

            MessageCenter.AddMsgListener("BATTLE", BattleCallback);
            MessageCenter.AddMsgListener("WorldBossRewards", GetWorldBossRewards);
            MessageCenter.AddMsgListener("WorldBossInfo", UpdateBossInfo);
            MessageCenter.AddMsgListener("WorldBossLogs", UpdateLogs);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("BATTLE", BattleCallback);
            MessageCenter.RemoveMsgListener("WorldBossRewards", GetWorldBossRewards);
            MessageCenter.RemoveMsgListener("WorldBossInfo", UpdateBossInfo);
            MessageCenter.RemoveMsgListener("WorldBossLogs", UpdateLogs);
        }

        protected override void UpdateCore()
        {
            // Both buttons are re-enabled on every redraw.
            jiYuanButton.enabled = true;
            zhanDouButton.enabled = true;

            xinMoNameText.text = $"{player.LunHuiLocation.Name}·魔域心魔·{Helper.GetLevelName(Player.WorldBoss.XinMoLevel, LevelType.Jie)}";
            // A fallback message is shown until the first WorldBossInfo reply has filled bossInfo;
            // the same holds for bossLog below.
            bossNameText.text = string.IsNullOrEmpty(bossInfo) ? "探查天魔中---" : bossInfo;
            chuDaoText.text = player.WorldBoss.ChuDao.ToString();
            jieYuanText.text = player.WorldBoss.JieYuan.ToString();
            bossLogText.text = string.IsNullOrEmpty(bossLog) ? "探查天魔中---" : bossLog;
            // Clearing the flag here means the labels are rewritten only after a handler sets
            // NeedUpdate again.
            NeedUpdate = false;
        }

        private void JiYuanButtonClick()
        {
            // The JiYuan screen opens only when there is at least one JiYuan entry. With none, a
            // warning is shown instead.
            if (player.WorldBoss.JiYuan.Count > 0)
            {
                UIManagerAdaptor.ShowUI<JiYuanUI>();
            }
            else
            {
                PopupMessageManager.AddWarning("道友暂无机缘，请进行伏魔");
            }
        }

        private void ZhanDouButtonClick()
        {
            var validationResult = DataValidation.ValidateWorldBossAttack(Global.Player);
            // ProcessCommonRequest gets the validation result along with the request type. The
            // battle result then arrives through the BATTLE message.
            ProcessCommonRequest(validationResult, RequestType.AttackWorldBoss);
        }

        private void XinMoButtonClick()
        {
            var validationResult = DataValidation.ValidateAttackXinMo(Global.Player);
            ProcessCommonRequest(validationResult, RequestType.AttackXinMo);
        }

        private void GetWorldBossRewards(object obj)
        {
            // The stored model is passed to the battle record screen in the WorldBoss case of
            // BattleCallback. It stays null if no rewards message has arrived.
            worldBossStatusResponse = (WorldBossStatusResponseModel)obj;
            NeedUpdate = true;
        }

        private void UpdateBossInfo(object obj)
        {
            // Count carries the boss stage and Message carries extra text shown in brackets.
            var crm = (CommonResponseModel)obj;
            var stage = crm.Count.Value;
            var message = crm.Message;
            // The stage is clamped to the number of bosses when picking the name. With 4 bosses
            // and stage 6, level is 4 and Bosses[3] is used, while the level name and its color
            // still use 6.
            var level = stage > player.LunHuiLocation.Bosses.Count ? player.LunHuiLocation.Bosses.Count : stage;
            var bossName = Helper.GetColoredText(player.LunHuiLocation.Bosses[level - 1], player.LunHuiLocation.ColorId);
            var levelName = Helper.GetColoredText(GetLevelName(stage, LevelType.Jie), stage);
            var summary = this.GetWorldBossSummary();
            bossInfo = $"{bossName}·{levelName}({message}){summary}";
            NeedUpdate = true;
        }

        private string GetWorldBossSummary()
        {
            // Example: 3 wins, 2 defeats, AttackCount 1 and a daily limit of 5 give "(3/5|1/5)".
            var winCount = player.WorldBoss.TotalWinCount;
            var allCount = winCount + player.WorldBoss.TotalDefeatCount;
            var count = $"{player.WorldBoss.AttackCount}/{GameData.Instance.CommonConfig.DailyWorldBossCount}";
            return $"({winCount}/{allCount}|{count})";
        }

        private void BattleCallback(object obj)
        {
            var brm = (BattleResponseModel)obj;
            BattleRecordUI ui = null;
            switch (brm.BattleType)
            {
                // After showing the record, both requests are sent again so that UpdateLogs and
                // UpdateBossInfo refresh the log and the boss line.
                case BattleResultType.WorldBoss:
                    {
                        ui = UIManagerAdaptor.LoadUI<BattleRecordUI>();
                        ui.BattleResponseModel = brm;
                        // The screen gets whatever status model GetWorldBossRewards stored last.
                        ui.WorldBossStatusResponseModel = worldBossStatusResponse;
                        ui.Start();
                        UIManager.ShowIUI(ui);
                        SendCommonRequest(RequestType.WorldBossLogs);
                        SendCommonRequest(RequestType.GetWorldBossInfo, player.GetLunHuiLocation());
                    }
                    break;
                // The XinMo record gets no world-boss status model.
                case BattleResultType.TiaoZhanXinMo:
                    {
                        ui = UIManagerAdaptor.LoadUI<BattleRecordUI>();
                        ui.BattleResponseModel = brm;
                        ui.Start();
                        UIManager.ShowIUI(ui);
                    }
                    break;
                case BattleResultType.NoWorldBossCount:
                    {
                        PopupMessageManager.AddWarning("当日伏魔次数已用完，请道友百年后再来");
                    }
                    break;
                default:
                    break;
            }
            NeedUpdate = true;
        }

        private void UpdateLogs(object obj)
        {
            var lrm = (WorldBossLogResponseModel)obj;
            var sb = new System.Text.StringBuilder();
            // The records are walked from last to first, so the last record in the list is printed
            // at the top.
            for (var j = lrm.Records.Count - 1; j >= 0; j--)
            {
                var record = lrm.Records[j];
                var levelName = GetLevelName(record.Stage, LevelType.Jie);
                var bossName = Helper.GetColoredText(record.BossName, Global.Player.LunHuiLocation.ColorId);
                var colorLevelName = Helper.GetColoredText(levelName, record.Stage);
                var bossInfo = $"{bossName}·{colorLevelName}";
                // The year and the player name are wrapped in Colors.Green through placeholder {3}
                // of logMessage.
                sb.AppendLine(string.Format(logMessage, record.Years, record.PlayerName, bossInfo, Colors.Green));
            }
            bossLog = sb.ToString();
            NeedUpdate = true;
        }
    }
}
