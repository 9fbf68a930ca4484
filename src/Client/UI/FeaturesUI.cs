/*
 * Builds a hub screen of feature buttons and player stats. StartCore finds sixteen buttons,
 * fifteen value labels and a toggle by child path, attaches a click handler to each button, and
 * restores the toggle from player config. UpdateCore shows or hides each button by the player's
 * level or progress, marks buttons whose work is done, and fills the labels from Player and
 * GameData. Several click handlers check a precondition (a full DaoXin item, a level, a chosen
 * ZhongZu, pending messages) and either warn through PopupMessageManager or open the target
 * screen. The toggle writes its state back to player config as "1" or "0".
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Client.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class FeaturesUI : BaseUI
    {
        /// <summary>
        /// Feature entry buttons. UpdateButtonsStatus sets whether each one is active on every
        /// refresh, so their starting state in the prefab does not decide what the player sees.
        /// </summary>
        private Button daoHangButton;
        private Button daoGuoButton;
        private Button daoYinButton;
        private Button daoFaButton;
        private Button daoShuButton;
        private Button qiDaoButton;
        private Button yuDaoButton;
        private Button xiangXingButton;
        private Button tianFuButton;
        private Button zhongZuButton;
        private Button mingGeButton;
        private Button lunHuiButton;
        private Button miJingButton;
        private Button shiDaoButton;
        private Button moYuButton;
        private Button jieXinButton;
        /// <summary>
        /// Each label is the TextValue child of a stat row. UpdateFeatureStatus hides the parent
        /// row, not the label, when a value does not apply.
        /// </summary>
        private Text zhongZuText;
        private Text ageText;
        private Text levelText;
        private Text weiMianText;
        private Text lunHuiText;
        private Text daDaoText;
        private Text daoHangText;
        private Text xianYuanText;
        private Text daoXinText;
        private Text daoYinText;
        private Text daoYuanText;
        private Text xiangXingText;
        private Text tianFuText;
        private Text yuDaoText;
        private Text qiDaoText;
        /// <summary>
        /// Mirrors the player config entry keyed by Global.XiuXingItemHiddenStatus, stored as "1"
        /// for on and "0" for off.
        /// </summary>
        private Toggle hideFullToggle;

        protected override bool IsReturnable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Every child lookup must finish before the listeners are attached and before
        /// ApplyXiuXingItemHiddenStatus runs, because that call writes to hideFullToggle.
        /// </summary>
        protected override void StartCore()
        {
            daoHangButton = GetChildComponent<Button>("ButtonDaoHang");
            daoGuoButton = GetChildComponent<Button>("ButtonDaoGuo");
            daoYinButton = GetChildComponent<Button>("ButtonDaoYin");
            daoFaButton = GetChildComponent<Button>("ButtonDaoFa");
            daoShuButton = GetChildComponent<Button>("ButtonDaoShu");
            qiDaoButton = GetChildComponent<Button>("ButtonQiDao");
            yuDaoButton = GetChildComponent<Button>("ButtonYuDao");
            xiangXingButton = GetChildComponent<Button>("ButtonXiangXing");
            tianFuButton = GetChildComponent<Button>("ButtonTianFu");
            zhongZuButton = GetChildComponent<Button>("ButtonZhongZu");
            mingGeButton = GetChildComponent<Button>("ButtonMingGe");
            lunHuiButton = GetChildComponent<Button>("ButtonLunHui");
            miJingButton = GetChildComponent<Button>("ButtonMiJing");
            shiDaoButton = GetChildComponent<Button>("ButtonShiDao");
            moYuButton = GetChildComponent<Button>("ButtonMoYu");
            jieXinButton = GetChildComponent<Button>("ButtonJieXin");
            zhongZuText = GetChildComponent<Text>("ZhongZu/TextValue");
            ageText = GetChildComponent<Text>("Age/TextValue");
            levelText = GetChildComponent<Text>("Level/TextValue");
            weiMianText = GetChildComponent<Text>("WeiMian/TextValue");
            lunHuiText = GetChildComponent<Text>("LunHui/TextValue");
            daDaoText = GetChildComponent<Text>("DaDao/TextValue");
            daoHangText = GetChildComponent<Text>("DaoHang/TextValue");
            xianYuanText = GetChildComponent<Text>("XianYuan/TextValue");
            daoXinText = GetChildComponent<Text>("DaoXin/TextValue");
            daoYinText = GetChildComponent<Text>("DaoYin/TextValue");
            daoYuanText = GetChildComponent<Text>("DaoYuan/TextValue");
            xiangXingText = GetChildComponent<Text>("XiangXing/TextValue");
            tianFuText = GetChildComponent<Text>("TianFu/TextValue");
            yuDaoText = GetChildComponent<Text>("YuDao/TextValue");
            qiDaoText = GetChildComponent<Text>("QiDao/TextValue");
            hideFullToggle = GetChildComponent<Toggle>("ToggleOption");
            // The toggle listener is attached before ApplyXiuXingItemHiddenStatus sets isOn. Unity
            // fires onValueChanged when isOn changes, so restoring a stored "1" calls
            // HideStatusChanged and writes the same value back.
            hideFullToggle.onValueChanged.AddListener(HideStatusChanged);
            daoHangButton.onClick.AddListener(DaoHangButtonClick);
            daoGuoButton.onClick.AddListener(DaoGuoButtonClick);
            daoYinButton.onClick.AddListener(DaoYinButtonClick);
            daoFaButton.onClick.AddListener(DaoFaButtonClick);
            daoShuButton.onClick.AddListener(DaoShuButtonClick);
            qiDaoButton.onClick.AddListener(QiDaoButtonClick);
            yuDaoButton.onClick.AddListener(YuDaoButtonClick);
            xiangXingButton.onClick.AddListener(XiangXingButtonClick);
            tianFuButton.onClick.AddListener(TianFuButtonClick);
            zhongZuButton.onClick.AddListener(ZhongZuButtonClick);
            mingGeButton.onClick.AddListener(MingGeButtonClick);
            lunHuiButton.onClick.AddListener(LunHuiButtonClick);
            miJingButton.onClick.AddListener(MiJingButtonClick);
            shiDaoButton.onClick.AddListener(ShiDaoButtonClick);
            moYuButton.onClick.AddListener(MoYuButtonClick);
            jieXinButton.onClick.AddListener(JieXinButtonClick);

            ApplyXiuXingItemHiddenStatus();
        }

        /// <summary>
        /// Reads everything from Player again on each refresh: first button visibility and
        /// completion marks, then the label values.
        /// </summary>
        protected override void UpdateCore()
        {
            UpdateButtonsStatus();
            UpdateFeatureStatus();

            NeedUpdate = false;
        }


        /// <summary>
        /// Opening needs at least one DaoXin item with IsFull. The button itself is shown only when
        /// Player.Level also reaches DaoHang.ActivedLevel.
        /// </summary>
        private void DaoHangButtonClick()
        {
            if (!Player.DaoXin.DaoXinItems.Exists(d => d.IsFull))
            {
                PopupMessageManager.AddWarning("请先完成感悟大道");
                return;
            }
            UIManagerAdaptor.ShowUI<DaoHangUI>();
        }

        /// <summary>
        /// Uses the same full DaoXin item rule as DaoHang, with its own warning text.
        /// </summary>
        private void DaoGuoButtonClick()
        {
            if (!Player.DaoXin.DaoXinItems.Exists(d => d.IsFull))
            {
                PopupMessageManager.AddWarning("请先完成感悟大道，圆满后才能融合道果");
                return;
            }
            UIManagerAdaptor.ShowUI<DaoGuoUI>();
        }

        /// <summary>
        /// Compares GetLevelOrLunHuiLevel, the same measure UpdateButtonsStatus uses to show this
        /// button, and warns with the required level when it is too low.
        /// </summary>
        private void DaoYinButtonClick()
        {
            if (Player.GetLevelOrLunHuiLevel() < DaoYin.ActivedLevel)
            {
                PopupMessageManager.AddWarning(Constant.GetLevelNotEnough(DaoYin.ActivedLevel));
                return;
            }

            UIManagerAdaptor.ShowUI<DaoYinUI>();
        }

        /// <summary>
        /// Passes the unlock level to the inherited ShowUI overload. DaoYin and MoYu instead
        /// compare the level here before calling UIManagerAdaptor.ShowUI.
        /// </summary>
        private void DaoFaButtonClick()
        {
            ShowUI<DaoFaUI>(GongFa.DaoFaActivedLevel);
        }

        private void DaoShuButtonClick()
        {
            ShowUI<DaoShuUI>(GongFa.DaoShuActivedLevel);
        }

        private void QiDaoButtonClick()
        {
            ShowUI<QiDaoUI>(ZhuangBei.ActivedLevel);
        }

        private void YuDaoButtonClick()
        {
            ShowUI<YuDaoUI>(ChongWu.YuDaoActiveLevel);
        }

        private void XiangXingButtonClick()
        {
            ShowUI<XiangXingUI>(XiangXing.ActivedLevel);
        }

        /// <summary>
        /// The player counts as having no ZhongZu when it is null or its Id is 0. In that case a
        /// warning is shown before any level is considered.
        /// </summary>
        private void TianFuButtonClick()
        {
            if (Player.ZhongZu == null || Player.ZhongZu.Id == 0)
            {
                PopupMessageManager.AddWarning("此功能在道友选择种族之后开启");
                return;
            }
            ShowUI<TianFuUI>(TianFu.ActivedLevel);
        }

        private void ZhongZuButtonClick()
        {
            ShowUI<ZhongZuUI>(ZhongZu.ActivedLevel);
        }

        private void MingGeButtonClick()
        {
            ShowUI<MingGeUI>(BenMing.MingGeActiveLevel);
        }

        /// <summary>
        /// The level passed is the RequiredLevel of the first entry in GameData.Instance.LunHuis.
        /// </summary>
        private void LunHuiButtonClick()
        {
            ShowUI<LunHuiUI>(GameData.Instance.LunHuis[0].RequiredLevel);
        }

        /// <summary>
        /// Uses the same literal level, 21, that UpdateButtonsStatus uses to show this button.
        /// </summary>
        private void MiJingButtonClick()
        {
            ShowUI<MiJingUI>(21);
        }

        private void ShiDaoButtonClick()
        {
            ShowUI<ShiDaoUI>(ShiDao.ActivedLevel);
        }

        /// <summary>
        /// The click compares GetLevelOrLunHuiLevel with WorldBoss.ActivedLevel, while the button's
        /// visibility compares Player.Level.
        /// </summary>
        private void MoYuButtonClick()
        {
            if (Player.GetLevelOrLunHuiLevel() >= WorldBoss.ActivedLevel)
            {
                UIManagerAdaptor.ShowUI<MoYuUI>();
            }
            else
            {
                PopupMessageManager.AddWarning(Constant.GetLevelNotEnough(WorldBoss.ActivedLevel));
            }
        }

        /// <summary>
        /// Counts only ServerMessage, UniverseGift, UniverseInviteMessage and UniversRequestMessage
        /// entries. A player who holds only other message types gets the warning, not the list.
        /// </summary>
        private void JieXinButtonClick()
        {
            var count = Player.MessageGifts.FindAll(f => f.MessageType == MessageType.ServerMessage ||
                                                        f.MessageType == MessageType.UniverseGift ||
                                                        f.MessageType == MessageType.UniverseInviteMessage ||
                                                        f.MessageType == MessageType.UniversRequestMessage).Count;
            if (count > 0)
            {
                ShowUI<MessageUI>(61);
            }
            else
            {
                PopupMessageManager.AddWarning("没有任何界信传音");
            }
        }

        /// <summary>
        /// The same Global key is passed as both the config item name and the entry key inside it,
        /// matching what ApplyXiuXingItemHiddenStatus reads.
        /// </summary>
        void HideStatusChanged(bool isOn)
        {
            Game.UpdatePlayerConfig(Global.XiuXingItemHiddenStatus, Global.XiuXingItemHiddenStatus, isOn ? "1" : "0");
        }

        /// <summary>
        /// When the entry is found, isOn is true only for the exact value "1". When it is missing,
        /// "0" is stored and the toggle keeps its prefab state.
        /// </summary>
        void ApplyXiuXingItemHiddenStatus()
        {
            var dic = Game.GetPlayerConfigItem(Global.XiuXingItemHiddenStatus);
            if (dic != null && dic.ContainsKey(Global.XiuXingItemHiddenStatus))
            {
                hideFullToggle.isOn = dic[Global.XiuXingItemHiddenStatus] == "1" ? true : false;
            }
            else
            {
                Game.UpdatePlayerConfig(Global.XiuXingItemHiddenStatus, Global.XiuXingItemHiddenStatus, "0");
            }
        }

        /// <summary>
        /// Most buttons are gated on Player.Level, but DaoYin uses GetLevelOrLunHuiLevel. DaoHang
        /// needs both its level and a full DaoXin item, while DaoGuo needs only the full item.
        /// JieXin shows only while matching messages exist. Completion marks are applied
        /// afterwards, to hidden buttons as well.
        /// </summary>
        private void UpdateButtonsStatus()
        {
            daoHangButton.gameObject.SetActive(Player.Level >= DaoHang.ActivedLevel && Player.DaoXin.DaoXinItems.Exists(d => d.IsFull));
            daoGuoButton.gameObject.SetActive(Player.DaoXin.DaoXinItems.Exists(d => d.IsFull));
            daoYinButton.gameObject.SetActive(Player.GetLevelOrLunHuiLevel() >= DaoYin.ActivedLevel);
            daoFaButton.gameObject.SetActive(Player.Level >= GongFa.DaoFaActivedLevel);
            daoShuButton.gameObject.SetActive(Player.Level >= GongFa.DaoShuActivedLevel);
            qiDaoButton.gameObject.SetActive(Player.Level >= ZhuangBei.ActivedLevel);
            yuDaoButton.gameObject.SetActive(Player.Level >= ChongWu.YuDaoActiveLevel);
            xiangXingButton.gameObject.SetActive(Player.Level >= XiangXing.ActivedLevel);
            tianFuButton.gameObject.SetActive(Player.Level >= TianFu.ActivedLevel);
            zhongZuButton.gameObject.SetActive(Player.Level >= ZhongZu.ActivedLevel);
            mingGeButton.gameObject.SetActive(Player.Level >= BenMing.MingGeActiveLevel);
            lunHuiButton.gameObject.SetActive(Player.Level >= LunHui.ActivedLevel);
            miJingButton.gameObject.SetActive(Player.Level >= 21);
            zhongZuButton.gameObject.SetActive(Player.Level >= ZhongZu.ActivedLevel);
            shiDaoButton.gameObject.SetActive(Player.Level >= ShiDao.ActivedLevel);
            moYuButton.gameObject.SetActive(Player.Level >= WorldBoss.ActivedLevel);

            // Uses the same four-type filter as JieXinButtonClick, so the button is visible
            // exactly when clicking it would open the message list.
            var count = Player.MessageGifts.FindAll(f => f.MessageType == MessageType.ServerMessage ||
                                                        f.MessageType == MessageType.UniverseGift ||
                                                        f.MessageType == MessageType.UniverseInviteMessage ||
                                                        f.MessageType == MessageType.UniversRequestMessage).Count;

            jieXinButton.gameObject.SetActive(count > 0);

            UpdateButtonCompleteStatus();
        }

        /// <summary>
        /// Each flag is true when nothing is left to do for that feature, and
        /// SetButtonCompleteStatus applies it to the button. Checks written as !Exists(...) count
        /// as complete when the item list is empty.
        /// </summary>
        private void UpdateButtonCompleteStatus()
        {
            // Complete only when every DaoXin item's DaoHangCount has reached DaoXin.TotalCount.
            var daoHangCompletedStatus = !Player.DaoXin.DaoXinItems.Exists(a => a.DaoHangCount < Player.DaoXin.TotalCount);
            SetButtonCompleteStatus(daoHangButton, daoHangCompletedStatus);

            // The quota uses integer division. For example, with TotalCount 10 and MixTianDao 3
            // the quota is 3, so an item with RongHeTimes 3 is done and one with 2 is not.
            var daoGuoComplateStatus = !Player.DaoXin.DaoXinItems.Exists(a => a.RongHeTimes < Player.DaoXin.TotalCount / a.MixTianDao);
            SetButtonCompleteStatus(daoGuoButton, daoGuoComplateStatus);

            // The mark is updated only when the level is strictly above DaoYin.ActivedLevel, so at
            // or below it the button keeps whatever mark it had.
            if (Player.GetLevelOrLunHuiLevel() > DaoYin.ActivedLevel)
            {
                var daoYinCompleteStatsu = Player.DaoYin.WenDaoRequestCount >= Player.WenDaoCount;
                SetButtonCompleteStatus(daoYinButton, daoYinCompleteStatsu);
            }

            // Complete when the XunDao requests are used up or the player already owns as many
            // DaoFa items as GameData defines.
            var daoFaCompleteStatus = Player.XunDaoCount <= Player.GongFa.XunDaoRequestedCount ||
                                      Player.GongFa.DaoFaItems.Count >= GameData.Instance.DaoFas.Count;
            SetButtonCompleteStatus(daoFaButton, daoFaCompleteStatus);

            // Complete when every YaoYu item has AttackCount of at least 1.
            var yuDaoCompleteStatus = !Player.YuDao.YaoYuItems.Exists(a => a.AttackCount < 1);
            SetButtonCompleteStatus(yuDaoButton, yuDaoCompleteStatus);

            // Uses the same integer-division quota as DaoGuo, counted in ZhuZaoTimes per MingGe
            // item.
            var mingGeCompleteStatsu = !Player.MingGe.Items.Exists(a => a.ZhuZaoTimes < Player.DaoXin.TotalCount / a.MixTianDao);
            SetButtonCompleteStatus(mingGeButton, mingGeCompleteStatsu);

            // Complete when no ShouHuTimes remain, and zero or negative both count.
            var miJingCompleteStatsu = Player.JinDi.ShouHuTimes <= 0;
            SetButtonCompleteStatus(miJingButton, miJingCompleteStatsu);

            // Daily cap taken from CommonConfig. The same pattern applies to ShiDao below.
            var moYuCompleteStatus = Player.WorldBoss.AttackCount >= GameData.Instance.CommonConfig.DailyWorldBossCount;
            SetButtonCompleteStatus(moYuButton, moYuCompleteStatus);

            // Counts all MessageGifts, not only the four types that decide the button's
            // visibility.
            var jieXinCompleteStatus = Player.MessageGifts.Count <= 0;
            SetButtonCompleteStatus(jieXinButton, jieXinCompleteStatus);

            var shiDaoCompleteStatus = Player.ShiDao.ShiDaoCount >= GameData.Instance.CommonConfig.DailyShiDaoCount;
            SetButtonCompleteStatus(shiDaoButton, shiDaoCompleteStatus);
        }

        /// <summary>
        /// Rows tied to a feature are hidden until it applies. Several checks use a strict &gt;, so
        /// at exactly the activation level the row stays hidden even though the matching button is
        /// shown.
        /// </summary>
        private void UpdateFeatureStatus()
        {
            // Shown only once the ZhongZu level is reached and a race with Id above 0 has been
            // chosen.
            if (Player.Level >= ZhongZu.ActivedLevel && Player.ZhongZu.Id > 0)
            {
                zhongZuText.transform.parent.gameObject.SetActive(true);
                zhongZuText.text = Player.ZhongZu.ZhongZuName;
            }
            else
            {
                zhongZuText.transform.parent.gameObject.SetActive(false);
            }

            ageText.text = Helper.GetAgeInYears(Player.Age) + "年";
            levelText.text = Helper.GetPlayerLevelName(Player.Level);

            // The ?? "" replaces a null result from GetColoredText with an empty label.
            weiMianText.text = Helper.GetColoredText(Player.Location.Name, Player.Location.ColorId) ?? "";

            if (!string.IsNullOrEmpty(Player.LunHui.LunHuiName))
            {
                lunHuiText.transform.parent.gameObject.SetActive(true);
                lunHuiText.text = Player.LunHui.LunHuiName;
            }
            else
            {
                lunHuiText.transform.parent.gameObject.SetActive(false);
            }

            // Shows the DaoXin required by the current location as "name made/total". made is
            // MadeItems from the player's matching item, or 0 if there is none, and total is its
            // SubItems count. For example, 3 made of 9 sub-items gives "name 3/9".
            var dao = GameData.Instance.DaoXins.Find(d => d.Id == Player.Location.NeedDaDao);
            var item = Player.DaoXin.DaoXinItems.Find(d => d.Id == dao.Id);
            var count = item != null ? item.MadeItems : 0;
            daDaoText.text = string.Format("{0} {1}/{2}", dao.Name, count, dao.SubItems.Count);

            // Uses the same full DaoXin item rule as the DaoHang button, and converts
            // Player.DaoHang.Count into years and days through DaoHang.GetDaoHangValue.
            if (Player.DaoXin.DaoXinItems.Exists(d => d.IsFull))
            {
                daoHangText.transform.parent.gameObject.SetActive(true);
                var value = DaoHang.GetDaoHangValue(Player.DaoHang.Count);
                daoHangText.text = string.Format("{0}年{1}天", value.Years, value.Days);
            }
            else
            {
                daoHangText.transform.parent.gameObject.SetActive(false);
            }


            xianYuanText.text = Player.XianYuan.TotalCount.ToString();
            daoXinText.text = Player.DaoXin.TotalCount.ToString();
            // DaoYin and DaoYuan rows show only when a nonzero total or at least one DaoGuo item
            // exists.
            if (Player.DaoYin.TotalDaoYin > 0)
            {
                daoYinText.transform.parent.gameObject.SetActive(true);
                daoYinText.text = Player.DaoYin.TotalDaoYin.ToString();
            }
            else
            {
                daoYinText.transform.parent.gameObject.SetActive(false);
            }
            if (Player.DaoGuo.Items.Count > 0)
            {
                daoYuanText.transform.parent.gameObject.SetActive(true);
                daoYuanText.text = Player.DaoGuo.DaoYuanSummary;
            }
            else
            {
                daoYuanText.transform.parent.gameObject.SetActive(false);
            }
            // Strict > against XiangXing.ActivedLevel. TianFu, YuDao and QiDao below also need an
            // active id or a level above 0.
            if (Player.Level > XiangXing.ActivedLevel)
            {
                xiangXingText.transform.parent.gameObject.SetActive(true);
                xiangXingText.text = Constant.GetActivedXiangXingName(Player.XiangXing.ActiveXiangXingType);
            }
            else
            {
                xiangXingText.transform.parent.gameObject.SetActive(false);
            }
            if (Player.Level > TianFu.ActivedLevel && Player.TianFu.ActiveId > 0)
            {
                tianFuText.transform.parent.gameObject.SetActive(true);
                tianFuText.text = Player.TianFu.TianFuName;
            }
            else
            {
                tianFuText.transform.parent.gameObject.SetActive(false);
            }
            if (Player.Level > ChongWu.YuDaoActiveLevel && Player.YuDao.Level > 0)
            {
                yuDaoText.transform.parent.gameObject.SetActive(true);
                yuDaoText.text = Player.YuDao.LevelName;
            }
            else
            {
                yuDaoText.transform.parent.gameObject.SetActive(false);
            }
            if (Player.Level > ZhuangBei.ActivedLevel && Player.Equipment.Level > 0)
            {
                qiDaoText.transform.parent.gameObject.SetActive(true);
                qiDaoText.text = Player.Equipment.QiDaoLevelName;
            }
            else
            {
                qiDaoText.transform.parent.gameObject.SetActive(false);
            }
        }
    }
}
