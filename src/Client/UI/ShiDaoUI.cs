/*
 * Drives the trial screen, which has random duels (BiShi), challenges against a named player
 * (TiaoZhan), the ad or VIP attribute buff and a battle log. StartCore looks up the widgets, wires
 * the buttons, subscribes to the "JiFenChanged" and "BATTLE" messages and builds the log text
 * once. A duel click checks the daily limit, disables its button and sends a request.
 * BattleCallback handles the reply: it bumps the local counter, opens a BattleRecordUI and flags
 * NeedUpdate. UpdateCore then re-enables both buttons and rewrites every label from the player
 * state and the cached shiDaoLog. DestroyCore removes the same two listeners.
 */
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class ShiDaoUI : BaseUI
    {

        /// <summary>
        /// 第<color=yellow>1</color>年,<color=yellow>xxx</color>经过和<color=yellow>xxx</color>一番激战,终于战胜了<color=yellow>低3阶</color>的<color=yellow>dddd小妖兽</color>,获得了<color=yellow>84个灵晶</color>,<color=yellow>89个道点</color>
        /// </summary>
        private static readonly string winGt = "第<color={7}>{0}</color>年,<color={7}>{1}</color>第{2}次试道，经过苦苦战斗，终于战胜了<color={7}>高{3}阶</color>的<color={7}>{4}</color>，获得了<color={8}>{5}{6}</color>";
        /// <summary>
        /// Same-level win template. It has no level-gap slot, so every later index shifts down by
        /// one: {3} enemy name, {4}{5} reward amount and resource name, {6} highlight colour, {7}
        /// reward colour.
        /// </summary>
        private static readonly string winEq = "第<color={6}>{0}</color>年,<color={6}>{1}</color>第{2}次试道，经过苦苦战斗，略胜一筹<color={6}>同阶</color>的<color={6}>{3}</color>，获得了<color={7}>{4}{5}</color>";
        /// <summary>
        /// Win against a lower-level enemy. {0} year, {1} player name, {2} attempt number, {3} the
        /// positive gap Level - EnemeyLevel, {4} enemy name, {5}{6} reward amount and resource
        /// name, {7} highlight colour, {8} reward colour.
        /// </summary>
        private static readonly string winLt = "第<color={7}>{0}</color>年,<color={7}>{1}</color>第{2}次试道，经过一番战斗，轻易战胜了<color={7}>低{3}阶</color>的<color={7}>{4}</color>，获得了<color={8}>{5}{6}</color>";

        /// <summary>
        /// xxx经过和xxx一番激战，没想到竟然败于高3阶的ddd
        /// </summary>
        private static readonly string looseGt = "第<color={7}>{0}</color>年,<color={7}>{1}</color>第{2}次试道，经过一番战斗，最后遗憾败于<color={7}>高{3}阶</color>的<color={7}>{4}</color>，获得了<color={8}>{5}{6}</color>";
        /// <summary>
        /// Same-level loss, with the shifted indices of winEq.
        /// </summary>
        private static readonly string looseEq = "第<color={6}>{0}</color>年,<color={6}>{1}</color>第{2}次试道，经过苦苦战斗，略逊一筹<color={6}>同阶</color>的<color={6}>{3}</color>，获得了<color={7}>{4}{5}</color>";
        /// <summary>
        /// Loss to a lower-level enemy. {3} is Level - EnemeyLevel, and the other slots match
        /// winLt.
        /// </summary>
        private static readonly string looseLt = "第<color={7}>{0}</color>年,<color={7}>{1}</color>第{2}次试道，经过苦苦战斗，竟然败于<color={7}>低{3}阶</color>的<color={7}>{4}</color>，获得了<color={8}>{5}{6}</color>";

        private Text shiDaoLocationNameText;
        private Text biShiCountText;
        private Text jiFenText;
        private Text shiDaoLogText;

        private Button biShiButton;
        private string biShiCount;

        private InputField userNameText;
        private Button tiaoZhanButton;

        private Text adBuffText;
        private Button adButton;

        /// <summary>
        /// Rich text built by BuildShiDaoLog. UpdateCore only copies it to the label, so the log is
        /// rebuilt on start and on JiFenChanged, not on every refresh.
        /// </summary>
        private string shiDaoLog;

        protected override bool IsReturnable => true;

        /// <summary>
        /// Cached from Global.Player in StartCore, and read by every handler and summary.
        /// </summary>
        private Player player;
        protected override void StartCore()
        {
            player = Global.Player;
            shiDaoLocationNameText = this.GetChildComponent<Text>("Header/TextName");
            biShiCountText = this.GetChildComponent<Text>("PanelSuiJiShiDao/TextCount");
            biShiButton = this.GetChildComponent<Button>("PanelSuiJiShiDao/ButtonSuiJi");
            biShiButton.onClick.AddListener(BiShiButtonClick);

            userNameText = this.GetChildComponent<InputField>("InputFieldUserName");
            tiaoZhanButton = this.GetChildComponent<Button>("ButtonTiaoZhang");
            tiaoZhanButton.onClick.AddListener(TiaoZhanButtonClick);

            jiFenText = this.GetChildComponent<Text>("PanelGuDingShiDao/TextTianDao");
            shiDaoLogText = this.GetChildComponent<Text>("TextShiDaoLog");
            // Shows the score immediately, before the first UpdateCore.
            jiFenText.text = player.ShiDao.JiFen.ToString();

            adBuffText = this.GetChildComponent<Text>("PanelShiDaoAd/TextDescription");
            adButton = this.GetChildComponent<Button>("PanelShiDaoAd/ButtonAd");
            adButton.onClick.AddListener(AdButtonClick);

            // The header's authored text is the format template, and the location name fills its
            // {0} placeholder, so this should run only once per instance.
            shiDaoLocationNameText.text = string.Format(shiDaoLocationNameText.text, player.Location.Name);

            // A score change rebuilds the log text and then requests a refresh, so new log entries
            // appear.
            MessageCenter.AddMsgListener("JiFenChanged", JiFenChanged);
            // 两个消息，随机试道和指定试道返回，界面刷新
            MessageCenter.AddMsgListener("BATTLE", BattleCallback);
            // The log must exist before the first UpdateCore, which copies shiDaoLog into the
            // label.
            BuildShiDaoLog();
        }

        protected override void DestroyCore()
        {
            // Mirrors the two AddMsgListener calls in StartCore so messages stop reaching this
            // screen after it is destroyed.
            MessageCenter.RemoveMsgListener("JiFenChanged", JiFenChanged);
            MessageCenter.RemoveMsgListener("BATTLE", BattleCallback);
        }


        protected override void UpdateCore()
        {
            // Re-enables the buttons that the click handlers disabled. BattleCallback sets
            // NeedUpdate for every result type, so they come back even after a None or NoCount
            // reply.
            biShiButton.enabled = true;
            tiaoZhanButton.enabled = true;
            jiFenText.text = player.ShiDao.JiFen.ToString();
            biShiCountText.text = GetBiShiSummary();
            shiDaoLogText.text = shiDaoLog;
            adBuffText.text = GetShiDaoBuffSummary();
            NeedUpdate = false;
        }


        private void JiFenChanged(object obj)
        {
            BuildShiDaoLog();
            NeedUpdate = true;
        }

        void BiShiButtonClick()
        {
            // Blocks the duel once the day's count reaches the configured limit, unless the player
            // is in the test group. Example: with a limit of 5 and ShiDaoCount 5, the warning
            // shows. ShiDaoCount only rises locally in BattleCallback on a BiShi result.
            if (player.ShiDao.ShiDaoCount < GameData.Instance.CommonConfig.DailyShiDaoCount || player.IsTestGroup)
            {
                // Disabled until the reply triggers UpdateCore, to stop repeated requests.
                biShiButton.enabled = false;
                SendCommonRequest(RequestType.BiShi);
            }
            else
            {
                PopupMessageManager.AddWarning("当日比试机会已用完，道友请潜心修炼，越战越勇");
            }
        }

        void AdButtonClick()
        {
            // Local validation runs first, and a failure shows its message without contacting the
            // server.
            ValidationResult result = DataValidation.ValidateShiDaoBuff(player);
            if (!result.IsValidated)
            {
                PopupMessageManager.AddWarning(result.Message);
                return;
            }

            // VIP status is checked at a timestamp derived from the player's offline timestamp.
            // VIP players get the reward directly with no ad.
            long timestamp = Global.GetRealTimestamp(player.OfflineTimestamp);
            bool isVip = player.HasConsumableVip(timestamp);
            if (isVip)
            {
                OnRewarded();
            }
            else
            {
                UIManager.ShowNormalDialog("开启天道之力，即将观看广告，确定继续？" + "跳过将无法获得增益！".GetColoredText(Colors.Red), DialogButtons.OkCancel, () =>
                {
                    // The callback is assigned before ShowAd so that completing the ad routes to
                    // OnRewarded.
                    AdAdaptor.OnRewarded = OnRewarded;
                    AdAdaptor.ShowAd();
                });
            }
        }

        void OnRewarded()
        {
            // Only sends the buff request. The buff label changes on a later UpdateCore.
            CommonRequestModel request = new CommonRequestModel(RequestType.AddShiDaoBuff);
            NetworkManager.Send(request);
        }

        void TiaoZhanButtonClick()
        {
            // Challenges keep their own TiaoZhanCount but share the same DailyShiDaoCount limit as
            // random duels.
            if (player.ShiDao.TiaoZhanCount < GameData.Instance.CommonConfig.DailyShiDaoCount || player.IsTestGroup)
            {
                tiaoZhanButton.enabled = false;
                // The typed user name is sent as the challenge target.
                SendCommonRequest(RequestType.ShiDaoTiaoZhan, userNameText.text);
            }
            else
            {
                PopupMessageManager.AddWarning("当日挑战机会已用完，请道友百年后再来");
            }
        }

        private void BattleCallback(object obj)
        {
            // Assumes the "BATTLE" payload is always a BattleResponseModel, because the direct
            // cast throws otherwise.
            BattleResponseModel model = (BattleResponseModel)obj;
            BattleRecordUI battleRecordUI = null;
            switch (model.BattleType)
            {
                // None and NoCount only warn, and they leave the counters unchanged.
                case BattleResultType.None:
                    PopupMessageManager.AddWarning("对手不存在或者已经不在当前界面，请道友飞升后再尝试");
                    break;
                case BattleResultType.NoCount:
                    PopupMessageManager.AddWarning("当日试道次数已用完，请道友百年后再来");
                    break;
                // The counter increments here to mirror the server-side use of one attempt. The
                // record UI receives the model before Start so it can render this battle.
                case BattleResultType.BiShi:
                    player.ShiDao.ShiDaoCount++;
                    battleRecordUI = UIManagerAdaptor.LoadUI<BattleRecordUI>();
                    battleRecordUI.BattleResponseModel = model;
                    battleRecordUI.Start();
                    UIManager.ShowIUI(battleRecordUI);
                    break;
                case BattleResultType.TiaoZhanNormal:
                    player.ShiDao.TiaoZhanCount++;
                    battleRecordUI = UIManagerAdaptor.LoadUI<BattleRecordUI>();
                    battleRecordUI.BattleResponseModel = model;
                    battleRecordUI.Start();
                    UIManager.ShowIUI(battleRecordUI);
                    break;
            }
            // Set for every result type, so the disabled buttons are always re-enabled.
            NeedUpdate = true;
        }

        /// <summary>
        /// Formats "wins/total【rate%】【today/limit】". Example: 3 wins, 1 defeat, 2 of 5 used gives
        /// "3/4【75.00%】【2/5】". With no battles, the rate stays 0 rather than dividing by zero.
        /// </summary>
        private string GetBiShiSummary()
        {
            int win = player.ShiDao.TotalShiDaoWinCount;
            int all = win + player.ShiDao.TotalShiDaoDefeatCount;

            float winPercent = 0;
            if (all != 0)
            {
                winPercent = (float)win / all;
            }

            string value = string.Format("{0}/{1}", player.ShiDao.ShiDaoCount, GameData.Instance.CommonConfig.DailyShiDaoCount);
            return string.Format("{0}/{1}【{2:f2}%】【{3}】", win, all, winPercent * 100, value);
        }
        /// <summary>
        /// Example: BuffCount 1 and BuffPercent 10 give "1/1 所有属性增加10%". A percent of 0 or less
        /// shows "无增益".
        /// </summary>
        private string GetShiDaoBuffSummary()
        {
            string value = "无增益";
            if (player.ShiDao.BuffPercent > 0)
            {
                value = string.Format("所有属性增加{0}%", player.ShiDao.BuffPercent);
            }
            return string.Format("{0}/1 {1}", player.ShiDao.BuffCount, value);
        }

        /// <summary>
        /// Walks BattleLog from the last entry to the first, so the newest battles come first. Each
        /// entry's template is chosen by the win flag and by comparing Level with EnemeyLevel, and
        /// the gap passed in is always positive. Both colour slots receive Colors.Green.
        /// </summary>
        private void BuildShiDaoLog()
        {
            Player player = Global.Player;
            StringBuilder builder = new StringBuilder();
            // 倒序
            for (int i = player.ShiDao.BattleLog.Count - 1; i >= 0; i--)
            {
                ShiDaoLog temp = player.ShiDao.BattleLog[i];
                int year = temp.Age.GetAgeInYears();
                string resourceName = Constant.GetResourceName(temp.RewardsType);

                // 兼容老数据
                if (temp.Level == 0)
                {
                    // Writes the current level into the stored entry itself, so later rebuilds see
                    // the fallback value rather than 0.
                    temp.Level = player.Level;
                }

                if (!temp.IsWinner)
                {

                    // Example: Level 10 and EnemeyLevel 7 select looseLt with a gap of 3, which
                    // renders "低3阶".
                    if (temp.Level > temp.EnemeyLevel)
                    {
                        builder.AppendLine(string.Format(looseLt, year, player.Name, temp.Times, temp.Level - temp.EnemeyLevel, temp.EnemeyName, temp.Rewards, resourceName, Colors.Green, Colors.Green));
                    }
                    else if (temp.Level == temp.EnemeyLevel)
                        builder.AppendLine(string.Format(looseEq, year, player.Name, temp.Times, temp.EnemeyName, temp.Rewards, resourceName, Colors.Green, Colors.Green));
                    else
                    {
                        builder.AppendLine(string.Format(looseGt, year, player.Name, temp.Times, temp.EnemeyLevel - temp.Level, temp.EnemeyName, temp.Rewards, resourceName, Colors.Green, Colors.Green));
                    }
                }
                else
                {
                    // A win against a higher-level enemy uses winGt with the gap EnemeyLevel -
                    // Level.
                    if (temp.Level < temp.EnemeyLevel)
                    {
                        builder.AppendLine(string.Format(winGt, year, player.Name, temp.Times, temp.EnemeyLevel - temp.Level, temp.EnemeyName, temp.Rewards, resourceName, Colors.Green, Colors.Green));
                    }
                    else if (temp.Level == temp.EnemeyLevel)
                        builder.AppendLine(string.Format(winEq, year, player.Name, temp.Times, temp.EnemeyName, temp.Rewards, resourceName, Colors.Green, Colors.Green));
                    else
                        builder.AppendLine(string.Format(winLt, year, player.Name, temp.Times, temp.Level - temp.EnemeyLevel, temp.EnemeyName, temp.Rewards, resourceName, Colors.Green, Colors.Green));
                }
            }
            // Consumed by the next UpdateCore.
            shiDaoLog = builder.ToString();
        }
    }
}
