/*
 * Shows the player's inner world: its level, resources, population counts and the TaXu cooldown.
 * Buttons open related panels or send upgrade and TaXu requests. StartCore binds every widget,
 * hooks the buttons, asks the server for the universe info and subscribes to "ExpTicked", which
 * DestroyCore removes again. UpdateCore redraws all texts from Universe and Player, toggles
 * buttons by universe level and drives the TaXu progress bar. The displayed universe may belong to
 * another user; then a lock panel covers the HideItem area and the practice bar is not restarted.
 */
using UnityEngine;
using XiuZhen.Data;
using XiuZhen;
using UnityEngine.UI;

namespace XiuZhen.Client.UI
{
    public class UniverseUI : BaseUI
    {
        private Button jieWeiButton;
        private Button faZheButton;
        private Button chuanDaoButton;
        private Button zaoHuaButton;
        private Button yanJieButton;
        private Button heJieButton;
        private Button mieShiButton;
        private Button chuangShiButton;
        private Button shiJieButton;
        private Button taXuButton;
        private Button yuJieButton;
        private Button jieBeiButton;
        private Text taXuCountText;
        private Text nameText;
        private Text hunYuanShiText;
        private Text jieYuanText;
        private Text chuDaoText;
        private Text jieLevelText;
        private Text ageText;
        private Text powerNameText;
        private Text powerValueText;
        private Text lifeText;
        private Text humanText;
        private Text cultivatorText;
        private Text faithText;
        private Text jieWeiText;
        private Text faZheText;
        private Text buffText;
        private Text shangSpeendText;
        private Text shangText;
        private Text turnsText;
        private Transform lockPanel;
        private ProgressBarUI progressBar;
        private ProgressBarUI statusProgressBar;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            jieWeiButton = this.GetChildComponent<Button>("ButtonJieWei");
            faZheButton = this.GetChildComponent<Button>("ButtonFaZhe");
            chuanDaoButton = this.GetChildComponent<Button>("ButtonChuanDao");
            zaoHuaButton = this.GetChildComponent<Button>("ButtonZaoHua");
            yanJieButton = this.GetChildComponent<Button>("ButtonYanJie");
            heJieButton = this.GetChildComponent<Button>("ButtonHeJie");
            mieShiButton = this.GetChildComponent<Button>("ButtonMieShi");
            chuangShiButton = this.GetChildComponent<Button>("ButtonChuangShi");
            shiJieButton = this.GetChildComponent<Button>("ButtonShiJie");
            taXuButton = this.GetChildComponent<Button>("ButtonTaXu");
            yuJieButton = this.GetChildComponent<Button>("ButtonYuJie");
            jieBeiButton = this.GetChildComponent<Button>("ButtonJieBei");

            taXuCountText = this.GetChildComponent<Text>("ButtonTaXu/TextCount");
            nameText = this.GetChildComponent<Text>("TextName");
            hunYuanShiText = this.GetChildComponent<Text>("TextHunYuanShi");
            jieYuanText = this.GetChildComponent<Text>("TextJieYuan");
            chuDaoText = this.GetChildComponent<Text>("TextChuDao");
            jieLevelText = this.GetChildComponent<Text>("TextJieLevel");
            progressBar = this.AttachUIToChild<ProgressBarUI>("ProgressBar");
            statusProgressBar = this.AttachUIToChild<ProgressBarUI>("StatusProgressBar");
            ageText = this.GetChildComponent<Text>("Age/TextValue");
            powerNameText = this.GetChildComponent<Text>("Power/TextName");
            powerValueText = this.GetChildComponent<Text>("Power/TextValue");
            lifeText = this.GetChildComponent<Text>("Life/TextValue");
            humanText = this.GetChildComponent<Text>("Human/TextValue");
            cultivatorText = this.GetChildComponent<Text>("Cultivator/TextValue");
            faithText = this.GetChildComponent<Text>("Faith/TextValue");
            jieWeiText = this.GetChildComponent<Text>("JieWei/TextValue");
            faZheText = this.GetChildComponent<Text>("FaZhe/TextValue");
            buffText = this.GetChildComponent<Text>("Buff/TextValue");
            shangSpeendText = this.GetChildComponent<Text>("ShangSpeed/TextValue");
            shangText = this.GetChildComponent<Text>("Shang/TextValue");
            turnsText = this.GetChildComponent<Text>("Turns/TextValue");

            nameText.text = Universe.DisplayName;
            lockPanel = this.GetChildComponent<Transform>("HideItem");
            // The HideItem panel is shown whenever the logged-in user does not own the displayed
            // universe.
            lockPanel.gameObject.SetActive(Universe.OwnerUserName != Game.Username);
            jieWeiButton.onClick.AddListener(JieWeiButtonClick);
            faZheButton.onClick.AddListener(FaZheButtonClick);
            chuanDaoButton.onClick.AddListener(ChuanDaoButtonClick);
            zaoHuaButton.onClick.AddListener(ZaoHuaButtonClick);
            yanJieButton.onClick.AddListener(YanJieButtonClick);
            heJieButton.onClick.AddListener(HeJieButtonClick);
            mieShiButton.onClick.AddListener(MieShiButtonClick);
            chuangShiButton.onClick.AddListener(ChuangShiButtonClick);
            shiJieButton.onClick.AddListener(ShiJieButtonClick);
            taXuButton.onClick.AddListener(TaXuButtonClick);
            yuJieButton.onClick.AddListener(YuJieButtonClick);
            jieBeiButton.onClick.AddListener(JieBeiButtonClick);

            // The info is requested by Player.UniverseName, while the texts above are filled from
            // the Universe already held on the client.
            SendCommonRequest(RequestType.UniverseInfo, Player.UniverseName);
            MessageCenter.AddMsgListener("ExpTicked", ExpPracticed);
            // Called once with null so the status bar starts right away instead of waiting for the
            // first "ExpTicked" message.
            ExpPracticed(null);

        }



        protected override void UpdateCore()
        {
            // Buttons are toggled first, then every text is rewritten from current Universe and
            // Player values.
            UpdateButtonsStatus();
            // Shows used over allowed TaXu attempts, for example "2/5".
            taXuCountText.text = string.Format("{0}/{1}", Universe.TaXuTimes, Universe.MaxTaXuTimes);
            nameText.text = Universe.DisplayName;
            jieLevelText.text = Universe.DisplayLevel;
            jieWeiText.text = Universe.JieWeText;
            faZheText.text = Universe.FaZheText;
            buffText.text = Universe.Buff.ToString("f2");
            turnsText.text = Universe.TurnsText;
            hunYuanShiText.text = Player.Materials.HunYuanShi.ToString();
            jieYuanText.text = Player.WorldBoss.JieYuan.ToString();
            chuDaoText.text = Player.WorldBoss.ChuDao.ToString();
            ageText.text = Universe.AgeText;
            powerNameText.text = Universe.PowerUnitName;
            powerValueText.text = Universe.TotalPower.ToString("N0") + "/" + Universe.MaxPower.ToString("N0");
            lifeText.text = Universe.TotalLife.ToString("N0") + "/" + Universe.MaxLife.ToString("N0");
            humanText.text = Universe.TotalHuman.ToString("N0") + "/" + Universe.MaxHuman.ToString("N0");
            // The max cultivator count adds the space buff from BuffHelper to
            // Universe.MaxCultivator before formatting with thousands separators. For example, a
            // base of 10000 plus a buff of 500 prints as ".../10,500".
            cultivatorText.text = string.Format("{0}/{1:N0}", Universe.TotalCultivator.ToString("N0"), Universe.MaxCultivator + BuffHelper.GetSpaceBuff(Player, Universe));
            faithText.text = Universe.TotalFaith.ToString("N0") ?? "";
            // ShangBuff is a fraction shown as a percentage with two decimals. For example, 0.1234
            // prints as "(12.34%)".
            shangText.text = string.Format("{0}({1:f2}%)", Universe.TotalShang.ToString("N0"), Universe.ShangBuff * 100d);
            shangSpeendText.text = Universe.ShangSpeed.ToString("N0") ?? "";

            // The configured interval is scaled by 1000 with a long literal, so the product is
            // computed as a long rather than an int. TaXuFinished is handed to the bar update
            // along with the request timestamp.
            var maxTs = GameData.Instance.CommonConfig.UniverseTuXuInterval * 1000L;
            UpdateProgressBar(progressBar, Universe.RequestTaXuTimestamp, maxTs, TaXuFinished);

            // Clearing NeedUpdate marks the view as drawn. Handlers and responses must set it
            // again to trigger another redraw.
            NeedUpdate = false;
        }

        protected override void DestroyCore()
        {
            // Matches the AddMsgListener in StartCore; without it ExpPracticed would stay
            // registered after this view is destroyed.
            MessageCenter.RemoveMsgListener("ExpTicked", ExpPracticed);
        }

        private void ExpPracticed(object obj)
        {
            // Only the owner's view restarts the bar, and only while the universe has both
            // cultivator workers and faith above zero. Otherwise the bar is left as it was.
            if (Game.Username == Universe.OwnerUserName)
            {
                if (Universe.TotalCultivatorWorker > 0 && Universe.TotalFaith > 0)
                {
                    // Each tick restarts the status bar from 0 toward ExpInterval.
                    statusProgressBar.Initialize(0, GameData.Instance.CommonConfig.ExpInterval, true);
                }
            }
        }

        private void JieBeiButtonClick()
        {
            // Opens the ranking with no universe-level check, through the single-argument ShowUI.
            ShowUI<UniverseRankingUI>(61);
        }

        private void JieWeiButtonClick()
        {
            // Goes through the local ShowUI<T> gate, which compares Universe.Level with
            // JeiWeiActiveLevel before opening.
            ShowUI<JieWeiUI>(Universe.JeiWeiActiveLevel, 851);
        }

        private void FaZheButtonClick()
        {
            ShowUI<JieFaZheUI>(Universe.FaZheActivedLevel, 881);
        }

        private void ChuanDaoButtonClick()
        {
            // This also passes the local gate, with 1 as the required universe level, so it opens
            // unless Universe.Level is below 1. ActivedLevel is what is forwarded to the
            // single-argument ShowUI.
            ShowUI<InviteDialogUI>(1, Universe.ActivedLevel);
        }

        private void ZaoHuaButtonClick()
        {
            // This handler and the five below it only post a warning and send no request. Making
            // their buttons visible therefore enables no action.
            PopupMessageManager.AddWarning("条件不足，暂未开放");
        }

        private void YanJieButtonClick()
        {
            PopupMessageManager.AddWarning("条件不足，暂未开放");
        }

        private void HeJieButtonClick()
        {
            PopupMessageManager.AddWarning("条件不足，暂未开放");
        }

        private void MieShiButtonClick()
        {
            PopupMessageManager.AddWarning("条件不足，暂未开放");
        }

        private void ChuangShiButtonClick()
        {
            PopupMessageManager.AddWarning("条件不足，暂未开放");
        }

        private void ShiJieButtonClick()
        {
            PopupMessageManager.AddWarning("条件不足，暂未开放");
        }

        private void TaXuButtonClick()
        {
            // Validation is given the logged-in username along with the player and the displayed
            // universe.
            var result = DataValidation.ValidateTaXu(Player, Universe, Game.Username);
            ProcessCommonRequest(result, RequestType.TaSuiXuKong);
        }

        private void YuJieButtonClick()
        {
            var result = DataValidation.ValidateUpgradeUniverse(Player, Universe);
            ProcessCommonRequest(result, RequestType.UpgradeUniverse);
        }

        /// <summary>
        /// Each button becomes visible once Universe.Level reaches its threshold. ZaoHua and MieShi
        /// use the fixed levels 60 and 70; the rest read their thresholds from Universe. Because
        /// this runs on every redraw, a level-up reveals buttons at the next UpdateCore.
        /// </summary>
        private void UpdateButtonsStatus()
        {
            jieWeiButton.gameObject.SetActive(Universe.Level >= Universe.JeiWeiActiveLevel);
            faZheButton.gameObject.SetActive(Universe.Level >= Universe.FaZheActivedLevel);
            yanJieButton.gameObject.SetActive(Universe.Level >= Universe.YanJieActivedLevel);
            heJieButton.gameObject.SetActive(Universe.Level >= Universe.HeiJieActivedLevel);
            chuangShiButton.gameObject.SetActive(Universe.Level >= Universe.ChuanShiActivedLevel);
            shiJieButton.gameObject.SetActive(Universe.Level >= Universe.ShiJieActivedLevel);
            zaoHuaButton.gameObject.SetActive(Universe.Level >= 60);
            mieShiButton.gameObject.SetActive(Universe.Level >= 70);
        }

        private void TaXuFinished()
        {
            // Asks the server for the TaXu status once the progress bar reaches its end.
            SendCommonRequest(RequestType.TaSuiXuKongStatus);
        }

        /// <summary>
        /// Opens T only when Universe.Level has reached universeLevel, forwarding playerLevel to
        /// the single-argument ShowUI. Otherwise it builds the name of the required plane and shows
        /// a warning instead.
        /// </summary>
        private void ShowUI<T>(int universeLevel, int playerLevel)
        {
            if (Universe.Level < universeLevel)
            {
                // The location index is the main level minus one, so main level 1 maps to
                // Locations[0].
                var location = GameData.Instance.Locations[Helper.GetMainLevel(universeLevel, 10) - 1];
                var mainColorId = location.ColorId;
                // The sub-level (universeLevel - 1) % 10 + 1 runs from 1 to 10, and halving it and
                // adding 1 picks the colour. For example, universeLevel 23 gives sub-level 3, 3 /
                // 2 = 1, so colour 2; sub-level 10 gives colour 6.
                var subColorId = ((universeLevel - 1) % 10 + 1) / 2 + 1;
                // The location name, with its trailing 界 trimmed and in the location's colour, is
                // joined by "·" to the sub-level name in subColorId.
                var name = Helper.GetColoredText(location.Name.TrimEnd('界'), mainColorId) + "·" + Helper.GetColoredText(Helper.GetLevelName((universeLevel - 1) % 10 + 1, LevelType.Jie), subColorId);
                PopupMessageManager.AddWarning(string.Format("当前内世界等级不足，需{0}位面开启", name));
            }
            else
            {
                ShowUI<T>(playerLevel);
            }
        }
    }
}
