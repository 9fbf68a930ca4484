/*
 * Main game screen shown after login. It displays the player's name, age, realm, experience
 * figures and total buffs, and routes the navigation buttons to the feature screens. StartCore
 * resolves the widgets, wires the buttons and subscribes five MessageCenter events, then calls
 * each handler once with null so the progress bar and polling timers match the current state
 * before any message arrives. Each status handler replaces its timer and, while the player still
 * has a matching task, creates one that sends a status request; the handlers also set NeedUpdate
 * so UpdateCore redraws every text from Player. DestroyCore removes the same five listeners and
 * disposes all four timers.
 */
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
   

    public class MainUI : BaseUI
    {
        Text needExpText;
        Text levelText;
        Text expSpeedText;
        Text totalExpText;
        Text nameText;
        Text ageText;
        Text totalBuffText;
        Text upgradeText;
        Button upgradeButton;
        Button daoXinButton;
        Button xianyuanButton;
        Button practiceButton;
        Button featuresButton;
        Button rankingButton;
        Button jieMianButton;
        Button neiShiJieButton;
        Button addLevelExpButton;
        Button addExpButton;
        Button addResourceButton;
        InputField expInputField;
        InputField levelInputField;
        InputField levelPowerField;
        InputField resourceInputField;
        InputField resourceTypeInputField;
        Transform content;
        ProgressBarUI progressBar;
        /// <summary>
        /// One polling timer per background activity. Each stays null until its handler first finds
        /// a task, and is replaced rather than reused.
        /// </summary>
        Timer fudiCheckTimer;
        Timer daoHangCheckTimer;
        Timer shengWangCheckTimer;
        Timer qianNengCheckTimer;
        protected override void StartCore()
        {
            nameText = GetChildComponent<Text>("TextName");
            ageText = GetChildComponent<Text>("TextAge");
            levelText = GetChildComponent<Text>("TextLevel");
            upgradeText = GetChildComponent<Text>("ButtonUpgrade/Text");
            needExpText = GetChildComponent<Text>("PanelExpNeeds/TextValue");
            expSpeedText = GetChildComponent<Text>("PanelExpSpeed/TextValue");
            totalExpText = GetChildComponent<Text>("PanelTotalExp/TextValue");
            totalBuffText = GetChildComponent<Text>("TextTotalBuff");
            daoXinButton = GetChildComponent<Button>("ButtonAd");
            xianyuanButton = GetChildComponent<Button>("ButtonShare");
            jieMianButton = GetChildComponent<Button>("ButtonJieMian");
            upgradeButton = GetChildComponent<Button>("ButtonUpgrade");
            practiceButton = GetChildComponent<Button>("ButtonPractice");
            featuresButton = GetChildComponent<Button>("ButtonFeatures");
            addExpButton = GetChildComponent<Button>("ButtonAddExp");
            rankingButton = GetChildComponent<Button>("ButtonRanking");
            neiShiJieButton = GetChildComponent<Button>("ButtonNeiShiJie");
            addLevelExpButton = GetChildComponent<Button>("ButtonAddLevel");
            addResourceButton = GetChildComponent<Button>("ButtonAddResource");
            expInputField = GetChildComponent<InputField>("TestFunction/PanelExp/InputValue");
            levelInputField = GetChildComponent<InputField>("TestFunction/PanelLevel/InputValueLevel");
            levelPowerField = GetChildComponent<InputField>("TestFunction/PanelLevel/InputValueExpPower");
            resourceInputField = GetChildComponent<InputField>("TestFunction/PanelResource/InputValue");
            resourceTypeInputField = GetChildComponent<InputField>("TestFunction/PanelResource/InputValueResource");
            content = GetChildComponent<Transform>("ScrollViewVertical/Viewport/Content");
            progressBar = AttachUIToChild<ProgressBarUI>("ProgressBar");

            upgradeButton.onClick.AddListener(ButtonUpgradeClick);
            jieMianButton.onClick.AddListener(JieMianClick);
            daoXinButton.onClick.AddListener(DaoXinButtonClick);
            featuresButton.onClick.AddListener(FeaturesButtonClick);
            practiceButton.onClick.AddListener(PracticeButtonClick);
            xianyuanButton.onClick.AddListener(XianYuanButtonClick);
            rankingButton.onClick.AddListener(RankingButtonClick);
            neiShiJieButton.onClick.AddListener(NeiShiJieButtonClick);
            addExpButton.onClick.AddListener(AddExpButtonClick);
            addLevelExpButton.onClick.AddListener(AddLevelExpButtonClick);
            addResourceButton.onClick.AddListener(AddResourceButtonClick);
            MessageCenter.AddMsgListener("ExpTicked", ExpPracticed);
            MessageCenter.AddMsgListener("SWEEPFUDISTATUS", StartFudiStatus);
            MessageCenter.AddMsgListener("DAOHANGWUDAOSTATUS", StartDaoHangStatus);
            MessageCenter.AddMsgListener("ShouHuJinDiStatusChanged", StartShouHuJinDiStatus);
            MessageCenter.AddMsgListener("QianNengStatus", StartQianNengStatus);
            var testFunction = GetChildComponent<Transform>("TestFunction");
            // The test panel is hidden for everyone outside the test group, and its click handlers
            // check the flag again before sending anything.
            testFunction.gameObject.SetActive(Global.Player.IsTestGroup);
            // These initial calls with null do what the subscribed messages do, so the state is
            // correct even if no message arrives after opening.
            ExpPracticed(null);
            StartFudiStatus(null);
            StartDaoHangStatus(null);
            StartShouHuJinDiStatus(null);
            StartQianNengStatus(null);
            BuildBuffUI();
            UIManagerAdaptor.ApplySafeArea();
        }

        void AddResourceButtonClick()
        {
            if (Player.IsTestGroup)
            {
                // Both fields go through Convert.ToInt32, so empty or non-numeric text throws
                // FormatException, and out-of-range text throws OverflowException, before any
                // request is sent.
                SendCommonRequest(RequestType.AddResource, Convert.ToInt32(resourceInputField.text), Convert.ToInt32(resourceTypeInputField.text));
            }
        }

        void AddExpButtonClick()
        {
            if (Player.IsTestGroup)
            {
                SendCommonRequest(RequestType.AddExp, Convert.ToInt32(expInputField.text));
            }
        }

        void AddLevelExpButtonClick()
        {
            if (Player.IsTestGroup)
            {
                SendCommonRequest(RequestType.AddLevel, Convert.ToInt32(levelInputField.text), Convert.ToInt32(levelPowerField.text));

            }
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("ExpTicked", ExpPracticed);
            MessageCenter.RemoveMsgListener("SWEEPFUDISTATUS", StartFudiStatus);
            MessageCenter.RemoveMsgListener("DAOHANGWUDAOSTATUS", StartDaoHangStatus);
            MessageCenter.RemoveMsgListener("ShouHuJinDiStatusChanged", StartShouHuJinDiStatus);
            MessageCenter.RemoveMsgListener("QianNengStatus", StartQianNengStatus);
            // The null-conditional dispose covers timers that were never created because no task
            // existed when their handler ran.
            fudiCheckTimer?.Dispose();
            daoHangCheckTimer?.Dispose();
            shengWangCheckTimer?.Dispose();
            qianNengCheckTimer?.Dispose();
        }

        protected override void UpdateCore()
        {
            nameText.text = GetNameText(Player);
            levelText.text = GetLevelText(Player);
            ageText.text = GetAgeText(Player);
            // Needed, speed and total experience share the same green display format; the speed
            // comes from BuffHelper combining player and universe buffs.
            needExpText.text = Global.GetExpDisplayString(Player.Exp.UpgradeExp, Colors.Green);
            expSpeedText.text = Global.GetExpDisplayString(BuffHelper.GetExpBuff(Player, Universe), Colors.Green);
            totalExpText.text = Global.GetExpDisplayString(Player.Exp.CurrentExp, Colors.Green);
            totalBuffText.text = "总加成 " + Player.Exp.SpeedBuffString;
            neiShiJieButton.gameObject.SetActive(Player.GetLevelOrLunHuiLevel() >= Universe.ActivedLevel || Universe != null);
            // Remaining time is derived from current experience, required experience and the
            // buffed speed, then rendered as a countdown on the upgrade button.
            var leftMilliseconds = Global.GetExpCostMilliseconds(Player.Exp.CurrentExp, Player.Exp.UpgradeExp, BuffHelper.GetExpBuff(Player, Universe));
            UpdateCountDownText(Helper.GetTimestamp(), leftMilliseconds, upgradeText);
            // When no time remains, the countdown text is replaced: a level divisible by 100 gets
            // the ascension label and any other level gets the tribulation label, e.g. 200 versus
            // 201.
            if (leftMilliseconds <= 0)
            {
                upgradeText.text = Player.Level % 100 == 0 ? "飞升" : "渡劫";
            }
            // The offline message is shown once and then cleared, so later refreshes do not reopen
            // the dialog.
            if (Global.OfflineMessage != null)
            {
                UIManager.ShowNormalDialog(Global.OfflineMessage);
                Global.OfflineMessage = null;
            }
            // Clearing the flag marks this refresh as done; the message handlers set it again to
            // request the next one.
            NeedUpdate = false;
        }

        string GetNameText(Player player)
        {
            var sb = new System.Text.StringBuilder();
            // An active title, if any, goes on its own line above the name; an empty title leaves
            // just the name.
            var ch = player.GetActivedChengHao(player.ChengHao.ActiveId, player.ChengHao.ActiveLocation);
            if (!string.IsNullOrEmpty(ch)) {
                sb.AppendLine(ch);
            }
            
            sb.Append(player.Name);
            return sb.ToString();
        }

        string GetAgeText(Player player)
        {
            var sb = new System.Text.StringBuilder();
            // The race name appears in green only when the player's race Id matches an entry in
            // the game data; otherwise only the age line is shown.
            var zhongzu = GameData.Instance.ZhongZus.Find(z => z.Id == player.ZhongZu.Id);
            if (zhongzu != null)
            {
                sb.AppendLine(Helper.GetColoredText(zhongzu.Name, Colors.Green));
            }
            // The age is converted by Helper.GetAgeInYears and given the year suffix.
            sb.Append(Helper.GetAgeInYears(player.Age) + "年");
            return sb.ToString();
        }

        string GetLevelText(Player player)
        {
            var sb = new System.Text.StringBuilder();
            // The first line is the reincarnation name; the second joins the colored location name
            // to the level name with a middle dot.
            sb.AppendLine(player.LunHui.LunHuiName);
            var name = Helper.GetColoredText(player.Location.Name, player.Location.ColorId);
            sb.Append(name + "·" + Helper.GetPlayerLevelName(player.Level));
            return sb.ToString();
        }

        void ButtonUpgradeClick()
        {
            var validationResult = DataValidation.ValidateUpgradePlayerLevel(Player);
            // The confirmation tip is empty except at levels divisible by 100, where it warns that
            // ascending clears enlightenment points and cultivation.
            var tip = Player.Level % 100 != 0 ? string.Empty : "即将飞升上一界，飞升后【顿悟点和修为】都会被【清空】，确定飞升吗？";
            // The extra warning applies only when all of these hold: the player is in a named
            // universe owned by another user, the level is a multiple of 100, and the main level
            // of the next level (computed with 100) exceeds that of the universe level (computed
            // with 10). The warning is prepended to the tip.
            if (!string.IsNullOrEmpty(Player.UniverseName)) {
                if (Global.Universe != null && Game.Username != Global.Universe.OwnerUserName) {
                    if (Player.Level % 100 == 0 && Helper.GetMainLevel(Player.Level + 1, 100) > Helper.GetMainLevel(Global.Universe.Level, 10)) {
                        tip = "当前内世界已经无法容纳你的肉身，飞升后会进入大世界，" + tip;
                    }
                }
            }
            // ProcessCommonRequest receives the validation result and the tip, which may be empty,
            // along with the request type.
            ProcessCommonRequest(validationResult, tip, RequestType.UpgradePlayer);
        }

        void ExpPracticed(object obj)
        {
            // Each experience tick restarts the progress bar from 0 toward the configured
            // ExpInterval.
            progressBar.Initialize(0, GameData.Instance.CommonConfig.ExpInterval, true);
        }

        public override UIShowMode GetShowMode()
        {
            return UIShowMode.Single;
        }

        public override bool IsMain()
        {
            return true;
        }

        void DaoXinButtonClick()
        {
            ShowUI<DaoXinUI>(21);
        }

        void XianYuanButtonClick()
        {
            ShowUI<XianYuanUI>(5);
        }

        void JieMianClick() {
            ShowUI<JieMianUI>(15);
        }
        void PracticeButtonClick()
        {
            ShowUI<PracticeUI>(11);
        }

        void FeaturesButtonClick()
        {
            ShowUI<FeaturesUI>(21);
        }

        void RankingButtonClick()
        {
            ShowUI<RankingUI>(51);
        }

        void NeiShiJieButtonClick()
        {
            if (Universe == null)
            {
                if (Player.GetLevelOrLunHuiLevel() >= Universe.ActivedLevel)
                {
                    ShowUI<CreateDialogUI>(Universe.ActivedLevel);
                }
                else
                {
                    PopupMessageManager.AddWarning("目前尚未加入任何内世界");
                }
            }
            else
            {
                // When the player already belongs to a universe, its screen opens directly.
                ShowUI<UniverseUI>(1);
            }
        }

        void BuildBuffUI()
        {
            // Existing rows are removed first so a rebuild never duplicates them. One BuffItemUI
            // is then created per TotalBuffsString key, named after the key and given it as
            // 'type'.
            UIManager.RemoveChildren(content);
            foreach (var item in Player.TotalBuffsString)
            {
                CreateChildUIFromPrefab<BuffItemUI>(content, item.Key.ToString(), (ui) =>
                {
                    ui.Set("type", item.Key);
                });
            }
        }

        void StartFudiStatus(object obj) {
             
            // Disposing before re-arming keeps at most one sweep timer alive, even when the status
            // message repeats.
            if (fudiCheckTimer != null) {
                fudiCheckTimer.Dispose();
            }
            // A timer starts only while sweep tasks remain. Once the list is empty, the old timer
            // is already disposed and no new one sends requests.
            if (Player.XianYuan.GetSweepTasks().Count > 0)
            {
                fudiCheckTimer = new Timer(CheckFudiStatus);
                // Started with 5000 ms; the guardianship timer uses 17000 ms and the others 5000.
                fudiCheckTimer.Start(5000);
            }
            NeedUpdate = true;
        }

        void StartDaoHangStatus(object obj)
        {
            if (daoHangCheckTimer != null)
            {
                daoHangCheckTimer.Dispose();
            }
            if (Player.DaoXin.GetDaoHangWuDaoTasks().Count > 0)
            {
                daoHangCheckTimer = new Timer(CheckDaoHangStatus);
                daoHangCheckTimer.Start(5000);
            }
            NeedUpdate = true;
        }

        void StartShouHuJinDiStatus(object obj) {
            if (shengWangCheckTimer != null)
            {
                shengWangCheckTimer.Dispose();
            }
            // Keyed on a single ShouHuTask rather than a task list, so polling runs only while
            // that task is non-null.
            if (Player.JinDi.ShouHuTask != null)
            {
                shengWangCheckTimer = new Timer(CheckShengWangStatus);
                shengWangCheckTimer.Start(17000);
            }
            NeedUpdate = true;
        }

        void StartQianNengStatus(object obj)
        {
            if (qianNengCheckTimer != null)
            {
                qianNengCheckTimer.Dispose();
            }
            if (Player.DaoYin.QianNengTask != null)
            {
                qianNengCheckTimer = new Timer(CheckQianNengStatus);
                qianNengCheckTimer.Start(5000);
            }
            NeedUpdate = true;
        }

        void CheckDaoHangStatus(object obj) {
            // Timer callbacks only send the matching status request and keep no state of their
            // own.
            SendCommonRequest(RequestType.DaoHangWuDaoStatus);
        }

        void CheckFudiStatus(object obj) {
            SendCommonRequest(RequestType.SweepFudiStatus);
        }

        void CheckShengWangStatus(object obj)
        {
            SendCommonRequest(RequestType.GetShouHuJinDiStatus);
        }

        void CheckQianNengStatus(object obj)
        {
            SendCommonRequest(RequestType.QianNengStatus);
        }
    }
}
