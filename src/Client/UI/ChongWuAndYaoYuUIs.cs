/*
 * Builds the screens for ChongWu and YaoYu data held in Player.YuDao: list rows, a detail panel, a
 * ChuanCheng target list, and the YaoYu list with its rows. Screens open one another in three
 * steps: load a UI, store the item under a string key with Set, then call Start and ShowIUI. Each
 * StartCore reads that key, so the key and that order must match. UpdateCore copies item fields
 * into Text components and clears NeedUpdate, while message handlers and countdowns set it again.
 * Actions run a DataValidation check and then call ProcessCommonRequest or SendCommonRequest with
 * a RequestType and the item's Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    /// <summary>
    /// One row in the ChuanCheng list. It shows a ChongWuItem passed under the key "chongWu" and
    /// starts a ChuanCheng request for it.
    /// </summary>
    public class ChongWuChuanChengItemUI : BaseUI
    {
        private ChongWuItem chongWuItem;

        private Button chuanChengButton;

        private Text nameText;

        private Text levelText;

        private Text buffText;

        private Text activeText;

        protected override void StartCore()
        {
            // Read from the key that ChongWuChuanChengUI.FillContentCore sets before this row
            // starts.
            chongWuItem = this.Get<ChongWuItem>("chongWu");
            chuanChengButton = this.GetChildComponent<Button>("ButtonChuanCheng");
            chuanChengButton.onClick.AddListener(ChuanChengButtonClick);
            nameText = this.GetChildComponent<Text>("PanelTwoTextAndButton/TextName");
            levelText = this.GetChildComponent<Text>("PanelTwoTextAndButton/TextCount");
            buffText = this.GetChildComponent<Text>("PaneChongWu/TextBuff");
            activeText = this.GetChildComponent<Text>("PaneChongWu/TextActive");
        }

        protected override void UpdateCore()
        {
            // The active marker is shown only while the item is Active.
            activeText.gameObject.SetActive(chongWuItem.Active);
            nameText.text = chongWuItem.FullName;
            levelText.text = Helper.GetPlayerLevelName(chongWuItem.Level);
            // Two lines: the Jie level name with Grow, then the blood and XiangXing names, both
            // taken from XiangXingType.
            buffText.text = $"资质 {GetLevelName(chongWuItem.Jie, LevelType.Jie)}·{chongWuItem.Grow}\r\n血脉 {Constant.GetBloodName(chongWuItem.XiangXingType)}·{Constant.GetXiangXingName(chongWuItem.XiangXingType)}";
            NeedUpdate = false;
        }

        private void ChuanChengButtonClick()
        {
            // Validation and request both use this row's own Id, and the message lists the three
            // FeiSheng costs of the same item.
            ValidationResult result = DataValidation.ValidateChuanChengChongWu(Player, chongWuItem.Id);
            string content = $"{chongWuItem.FullName}传承需要消耗{chongWuItem.FeiShengNeedLingShi}灵识，{chongWuItem.FeiShengNeedYaoHun}妖魂，{chongWuItem.FeiShengNeedNeiDan}内丹，传承后当前宠物消失，等级和强化被转移到新宠物上，确认是否需要传承？";
            ProcessCommonRequest(result, content, RequestType.ChuanChengChongWu, chongWuItem.Id);
        }
    }

    /// <summary>
    /// Lists the player's ChongWus as ChuanCheng rows. The header shows the name of the item given
    /// under "chongWu".
    /// </summary>
    public class ChongWuChuanChengUI : BaseUI
    {
        private Text nameText;

        private ChongWuItem chongWuItem;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            chongWuItem = this.Get<ChongWuItem>("chongWu");
            nameText = this.GetChildComponent<Text>("TextName");
            Content = this.GetChildComponent<Transform>("Viewport/Content");
            // The header name is set once here and is not refreshed in an update.
            nameText.text = chongWuItem.FullName;
        }

        protected override void FillContentCore()
        {
            // Only null entries are skipped, so the item shown in the header is listed as well.
            foreach (ChongWuItem cw in Player.YuDao.ChongWus)
            {
                if (cw != null)
                {
                    // Since C# 5 each foreach iteration has its own cw, so each delegate hands its
                    // row a different item.
                    CreateChildUIFromPrefab(Content, delegate (ChongWuChuanChengItemUI ui)
                    {
                        ui.Set("chongWu", cw);
                    });
                }
            }
        }
    }

    /// <summary>
    /// Detail panel for one ChongWuItem passed under the key "chongWuItem". Its buttons cover
    /// QiYue, practice or FeiSheng, enhancement and ChuanCheng.
    /// </summary>
    public class ChongWuDetailUI : BaseUI
    {
        private Text nameText;

        private Text practiceText;

        private ChongWuItem chongWuItem;

        private Button qiYueButton;

        private Button practiceButton;

        private Button upgradeButton;

        private Button chuanChengButton;

        private Text yaoHunText;

        private Text neiDanText;

        private Text lingShiText;

        private Text buyuanText;

        private Text locationText;

        private Text ziZhiText;

        private Text levelText;

        private Text growText;

        private Text bloodText;

        private Text xiangXingText;

        private Text costLingShiText;

        //属性
        private Text attackText;

        private Text defenseText;

        private Text hpText;

        private Text critText;

        private Text dodgeText;

        private Text speedText;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            chongWuItem = this.Get<ChongWuItem>("chongWuItem");
            nameText = this.GetChildComponent<Text>("Header/TextName");
            practiceText = this.GetChildComponent<Text>("ButtonXiuLian/Text");
            qiYueButton = this.GetChildComponent<Button>("ButtonQiYue");
            practiceButton = this.GetChildComponent<Button>("ButtonXiuLian");
            upgradeButton = this.GetChildComponent<Button>("ButtonQiangHua");
            chuanChengButton = this.GetChildComponent<Button>("ButtonChuanCheng");
            yaoHunText = this.GetChildComponent<Text>("TextYaoHun");
            neiDanText = this.GetChildComponent<Text>("TextYaoDan");
            lingShiText = this.GetChildComponent<Text>("TextLingShi");
            // Base fields come from the PanelBase grid; the six stats below come from the
            // PanelAttributes grid.
            locationText = this.GetChildComponent<Text>("PanelBase/PanelBase/Content/GirdLayout/Viewport/Content/WeiMian/TextValue");
            ziZhiText = this.GetChildComponent<Text>("PanelBase/PanelBase/Content/GirdLayout/Viewport/Content/ZiZhi/TextValue");
            levelText = this.GetChildComponent<Text>("PanelBase/PanelBase/Content/GirdLayout/Viewport/Content/DengJi/TextValue");
            growText = this.GetChildComponent<Text>("PanelBase/PanelBase/Content/GirdLayout/Viewport/Content/ChengZhang/TextValue");
            bloodText = this.GetChildComponent<Text>("PanelBase/PanelBase/Content/GirdLayout/Viewport/Content/XueMai/TextValue");
            xiangXingText = this.GetChildComponent<Text>("PanelBase/PanelBase/Content/GirdLayout/Viewport/Content/XiangXing/TextValue");
            costLingShiText = this.GetChildComponent<Text>("PanelBase/PanelBase/Content/GirdLayout/Viewport/Content/LingShi/TextValue");
            attackText = this.GetChildComponent<Text>("PanelAttributes/PanelBase/Content/GirdLayout/Viewport/Content/GongJi/TextValue");
            defenseText = this.GetChildComponent<Text>("PanelAttributes/PanelBase/Content/GirdLayout/Viewport/Content/FangYu/TextValue");
            hpText = this.GetChildComponent<Text>("PanelAttributes/PanelBase/Content/GirdLayout/Viewport/Content/XueLiang/TextValue");
            critText = this.GetChildComponent<Text>("PanelAttributes/PanelBase/Content/GirdLayout/Viewport/Content/BaoJi/TextValue");
            dodgeText = this.GetChildComponent<Text>("PanelAttributes/PanelBase/Content/GirdLayout/Viewport/Content/ShanBi/TextValue");
            speedText = this.GetChildComponent<Text>("PanelAttributes/PanelBase/Content/GirdLayout/Viewport/Content/SuDu/TextValue");
            // ChuanCheng is offered only once Grow has reached MaxGrow: 80/80 shows the button and
            // 79/80 hides it. UpdateCore repeats the check so a later change to Grow is reflected.
            chuanChengButton.gameObject.SetActive(chongWuItem.MaxGrow == chongWuItem.Grow);
            qiYueButton.onClick.AddListener(QiYueClick);
            upgradeButton.onClick.AddListener(UpgradeClick);
            practiceButton.onClick.AddListener(PracticeClick);
            chuanChengButton.onClick.AddListener(ChuanChengClick);
        }

        protected override void UpdateCore()
        {
            nameText.text = chongWuItem.FullName;
            yaoHunText.text = Player.YuDao.YaoHun.ToString();
            neiDanText.text = Player.YuDao.NeiDan.ToString();
            lingShiText.text = Player.YuDao.LingShi.ToUnitString(Colors.Green, "", 2);
            locationText.text = chongWuItem.LocationName;
            ziZhiText.text = GetLevelName(chongWuItem.Jie, LevelType.Jie);
            levelText.text = Helper.GetPlayerLevelName(chongWuItem.Level);
            growText.text = $"{chongWuItem.Grow}/{chongWuItem.MaxGrow}";
            chuanChengButton.gameObject.SetActive(chongWuItem.MaxGrow == chongWuItem.Grow);
            bloodText.text = Constant.GetBloodName(chongWuItem.XiangXingType);
            xiangXingText.text = Constant.GetXiangXingName(chongWuItem.XiangXingType);
            costLingShiText.text = chongWuItem.PracticeNeedLingShi.ToUnitString("", "", 2);
            // Attributes is read by fixed position, 0 to 5 as attack, defense, HP, crit, dodge and
            // speed. It therefore needs at least six entries in that order.
            attackText.text = chongWuItem.Attributes[0].DisplayText;
            defenseText.text = chongWuItem.Attributes[1].DisplayText;
            hpText.text = chongWuItem.Attributes[2].DisplayText;
            critText.text = chongWuItem.Attributes[3].DisplayText;
            dodgeText.text = chongWuItem.Attributes[4].DisplayText;
            speedText.text = chongWuItem.Attributes[5].DisplayText;
            // The label offers unbinding while Active and binding otherwise, which matches the
            // dialog text in QiYueClick.
            qiYueButton.GetChildComponent<Text>("Text").text = chongWuItem.Active ? "契约·解" : "契约·合";
            // Recomputes the practice countdown on each refresh.
            LingShiChanged(null);
            NeedUpdate = false;
        }

        /// <summary>
        /// Shows on the practice button the time left until the LingShi needed for the next step is
        /// reached, and the action name once it is.
        /// </summary>
        private void LingShiChanged(object obj)
        {
            // With zero LingShiSpeed nothing is computed and the button text stays as it is.
            if (Player.YuDao.LingShiSpeed.Equal(Number.Zero))
            {
                return;
            }
            // At max level the FeiSheng cost is the target; otherwise the practice cost is.
            Number remainValue = chongWuItem.IsMaxLevel ? chongWuItem.FeiShengNeedLingShi : chongWuItem.PracticeNeedLingShi;
            long totalMilliseconds = Global.GetExpCostMilliseconds(Player.YuDao.LingShi, remainValue, Player.YuDao.LingShiSpeed);
            UpdateCountDownText(Helper.GetTimestamp(), totalMilliseconds, practiceText, null);
            if (totalMilliseconds <= 0)
            {
                // Label once enough LingShi is held: 飞升 at max level, 渡劫 when Level is a multiple
                // of 100, else 修炼. Level 300 gives 渡劫 and 301 gives 修炼.
                practiceText.text = chongWuItem.IsMaxLevel ? "飞升" : chongWuItem.Level % 100 == 0 ? "渡劫" : "修炼";
            }
            NeedUpdate = true;
        }

        private void QiYueClick()
        {
            // Both choices send the same QiYueChongWu request; only the question changes with
            // Active.
            string msg = "确认与该宠物签订契约？";
            if (chongWuItem.Active)
            {
                msg = "确认与该宠物解除契约？";
            }
            UIManager.ShowNormalDialog(msg, DialogButtons.OkCancel, delegate
            {
                SendCommonRequest(RequestType.QiYueChongWu, chongWuItem.Id, null, null);
            });
        }

        private void UpgradeClick()
        {
            // Each cost is formatted together with the amount owned, and both results go into the
            // confirmation text.
            string yaoHunIcon = GetCountValue(chongWuItem.EnhanceNeedYaoHun, Player.YuDao.YaoHun);
            string neiDanIcon = GetCountValue(chongWuItem.EnhanceNeedNeiDan, Player.YuDao.NeiDan);
            string msg = $"是否消耗{yaoHunIcon}妖魂{neiDanIcon}内丹强化宠物，强化后成长将随机增加或减少";
            ValidationResult result = DataValidation.ValidateEnhanceChongWu(Player, chongWuItem.Id);
            ProcessCommonRequest(result, msg, RequestType.EnhanceChongWu, chongWuItem.Id);
        }

        private void PracticeClick()
        {
            // At max level the button performs FeiSheng with a cost confirmation. Below it,
            // practice is requested through the overload that takes no message.
            if (chongWuItem.IsMaxLevel)
            {
                ValidationResult result = DataValidation.ValidateFeiShengChongWu(Player, chongWuItem.Id);
                string msg = $"{chongWuItem.FullName}飞升需要消耗{chongWuItem.FeiShengNeedLingShi.ToUnitString("", "", 2)}灵识，{chongWuItem.FeiShengNeedYaoHun}妖魂，{chongWuItem.FeiShengNeedNeiDan}内丹，飞升后可以突破位面现在，请确认是否需要飞升？";
                ProcessCommonRequest(result, msg, RequestType.FeiShengChongWu, chongWuItem.Id);
            }
            else
            {
                ValidationResult result = DataValidation.ValidatePracticeChongWu(Player, chongWuItem.Id);
                ProcessCommonRequest(result, RequestType.PracticeChongWu, chongWuItem.Id, null, null);
            }
        }

        private void ChuanChengClick()
        {
            // ChuanCheng requires player level 2000; below that only a warning is shown.
            if (Player.Level < 2000)
            {
                PopupMessageManager.AddWarning("宠物传承暂未开启");
                return;
            }
            ChongWuChuanChengUI ui = UIManagerAdaptor.LoadUI<ChongWuChuanChengUI>();
            // The key "chongWu" must match ChongWuChuanChengUI.StartCore, and Set must come before
            // Start, which reads it.
            ui.Set("chongWu", chongWuItem);
            ui.Start();
            UIManager.ShowIUI(ui);
        }
    }

    /// <summary>
    /// Row for one YaoYuItem. It shows progress out of 10, the sweep reward and the next guard's
    /// details, with challenge and sweep buttons.
    /// </summary>
    public class YaoYuItemUI : BaseUI
    {
        private Text nameText;

        private Text countText;

        private Text bossText;

        private Text costText;

        private Button attackButton;

        private Button sweepButton;

        private YaoYuItem yaoYuItem;

        protected override void StartCore()
        {
            yaoYuItem = this.Get<YaoYuItem>("yaoYuItem");
            nameText = this.GetChildComponent<Text>("TextName");
            countText = this.GetChildComponent<Text>("TextCount");
            bossText = this.GetChildComponent<Text>("TextBoss");
            costText = this.GetChildComponent<Text>("TextCost");
            sweepButton = this.GetChildComponent<Button>("ButtonSaoDang");
            sweepButton.onClick.AddListener(Sweep);
            attackButton = this.GetChildComponent<Button>("ButtonTiaoZhan");
            attackButton.onClick.AddListener(Attack);
            // Kept so the button text can be restored after a sweep countdown has overwritten it.
            sweepOriginalValue = sweepButton.GetChildComponent<Text>("Text").text;
            // Each row listens for sweep status, and DestroyCore removes the listener so a
            // destroyed row is not called.
            MessageCenter.AddMsgListener("SweepYaoYuStatus", SweepStatus);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("SweepYaoYuStatus", SweepStatus);
        }

        protected override void UpdateCore()
        {
            // Found by Id here, while GetBossInfo indexes Locations by Id - 1. Ids must therefore
            // start at 1 and follow list order.
            LocationData data = GameData.Instance.Locations.Find(l => l.Id == yaoYuItem.Id);
            nameText.text = Helper.GetColoredText(data.Name + "-妖域", data.ColorId);
            countText.text = $"{yaoYuItem.Progress}/10";
            // No sweep reward text is shown until at least one level is cleared.
            if (yaoYuItem.Progress == 0)
            {
                costText.text = "";
            }
            else
            {
                costText.text = $"{yaoYuItem.SweepMinutes}分钟可以获得{yaoYuItem.SweepRewardYaoHun}妖魂，{yaoYuItem.SweepRewardNeiDan}内丹，几率宠物";
            }
            // Progress counts cleared levels, so the next guard is Progress + 1. At 10 the
            // challenge button is hidden and GetBossInfo reports all levels done.
            bossText.text = GetBossInfo(yaoYuItem.Progress + 1);
            if (yaoYuItem.Progress == 10)
            {
                attackButton.gameObject.SetActive(false);
            }
            NeedUpdate = false;
        }

        /// <summary>
        /// Builds two lines for level nextLevel of this YaoYu: the possible pets, then the guard's
        /// name, DaoHang and DaoFa count.
        /// </summary>
        private string GetBossInfo(int nextLevel)
        {
            StringBuilder b = new StringBuilder();
            if (nextLevel > 10)
            {
                b.Append("当前位面护卫全部挑战完毕");
            }
            else
            {
                LocationData location = GameData.Instance.Locations[yaoYuItem.Id - 1];
                string locationName = location.Name;
                // Drops the last character of the location name before 阶 is appended.
                locationName = locationName.Remove(locationName.Length - 1);
                // Colour level is 1 for the first two levels and nextLevel - 2 after that, so
                // level 5 gives 3.
                int colorLevel = 1;
                if (nextLevel > 2)
                {
                    colorLevel = nextLevel - 2;
                }
                string levelString = Helper.GetColoredText("【" + GetLevelName(nextLevel, LevelType.Jie) + "】", colorLevel);
                string name = Helper.GetColoredText(locationName + "阶", location.ColorId) + levelString;
                // Two per location id above 6, so id 8 gives 4. Ids up to 6 give zero or less and
                // show 无.
                int count = (location.Id - 6) * 2;
                string countString = "无";
                if (count > 0)
                {
                    countString = count.ToString();
                }
                List<BuffFeatureData> pets = Helper.GetAvailablePets(yaoYuItem.Id, yaoYuItem.Progress, Global.Player);
                string petNames = "无";
                // More than four names are split into two lines: the first four, then the rest.
                if (pets.Count > 4)
                {
                    // Each name is cut from index 2 up to just before ·, so every pet name needs ·
                    // at index 2 or later.
                    petNames = string.Join("\r\n", string.Join(",", pets.GetRange(0, 4).Select(p => p.Name.Substring(2, p.Name.IndexOf("·") - 2))), string.Join(",", pets.GetRange(4, pets.Count - 4).Select(p => p.Name.Substring(2, p.Name.IndexOf("·") - 2))));
                }
                else if (pets.Count > 0)
                {
                    petNames = string.Join(",", pets.Select(p => p.Name.Substring(2, p.Name.IndexOf("·") - 2)));
                }
                b.Append("随机宠物：" + petNames);
                b.AppendLine();
                // The DaoHang input is (Id - 1) * 100 + nextLevel * 10, so id 3 at level 4 gives
                // 240.
                b.Append("妖域护卫：" + name + ",道行：" + Helper.GetColoredText(Helper.GetBaseDaoHang((location.Id - 1) * 100 + nextLevel * 10, true).ToString(), Colors.Green) + "年,道法：" + Helper.GetColoredText(countString, Colors.Green));
            }
            return b.ToString();
        }

        private void Attack()
        {
            ValidationResult result = DataValidation.ValidateTiaoZhanYaoYu(Global.Player, yaoYuItem.Id);
            ProcessCommonRequest(result, RequestType.TiaoZhanYaoYu, yaoYuItem.Id, null, null);
        }

        private void Sweep()
        {
            ValidationResult result = DataValidation.ValidateSweepYaoYu(Global.Player, yaoYuItem.Id);
            ProcessCommonRequest(result, RequestType.SweepYaoYu, yaoYuItem.Id, null, null);
        }

        /// <summary>
        /// Starts empty but is overwritten in StartCore with the prefab's button text.
        /// </summary>
        private string sweepOriginalValue = "";

        private void SweepStatus(object obj)
        {
            // A running SweepTask turns the button text into a countdown; with no task the saved
            // text is restored.
            if (yaoYuItem.SweepTask != null)
            {
                // TotalTimes is multiplied by 60000, which treats it as minutes and turns them
                // into milliseconds (30 gives 1,800,000). The result then passes through
                // GetMillisecondsByTimeRatio.
                long totalMilliseconds = GetMillisecondsByTimeRatio(yaoYuItem.SweepTask.TotalTimes * 60000);
                Text t = sweepButton.GetChildComponent<Text>("Text");
                UpdateCountDownText(yaoYuItem.SweepTask.StartTime, totalMilliseconds, t, SweepFinished);
            }
            else
            {
                sweepButton.GetChildComponent<Text>("Text").text = sweepOriginalValue;
            }
            NeedUpdate = true;
        }

        /// <summary>
        /// When the countdown ends, this asks for a new sweep status instead of changing the row
        /// itself.
        /// </summary>
        private void SweepFinished()
        {
            SendCommonRequest(RequestType.SweepYaoYuStatus);
        }
    }

    /// <summary>
    /// YaoYu screen. It shows totals for ChongWu count, YaoHun and NeiDan, one row per reachable
    /// YaoYuItem, and battle records for challenges.
    /// </summary>
    public class YaoYuUI : BaseUI
    {
        private Text chongWuText;

        private Text yaoHunText;

        private Text neiDanText;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            chongWuText = this.GetChildComponent<Text>("PanelChongWu/TextYaoHun");
            yaoHunText = this.GetChildComponent<Text>("PanelYaoHun/TextYaoHun");
            neiDanText = this.GetChildComponent<Text>("PanelYaoDan/TextYaoDan");
            Content = this.GetChildComponent<Transform>("Viewport/Content");
            MessageCenter.AddMsgListener("BATTLE", BattleCallback);
            // Asks for sweep status at start; the rows listen for the SweepYaoYuStatus message.
            SendCommonRequest(RequestType.SweepYaoYuStatus);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("BATTLE", BattleCallback);
        }

        private void BattleCallback(object obj)
        {
            // The BATTLE payload is cast without a check, so it must be a BattleResponseModel.
            // Only TiaoZhanYaoYu results open the record.
            BattleResponseModel brm = (BattleResponseModel)obj;
            BattleRecordUI ui = UIManagerAdaptor.LoadUI<BattleRecordUI>();
            switch (brm.BattleType)
            {
                case BattleResultType.TiaoZhanYaoYu:
                    ui.BattleResponseModel = brm;
                    ui.Start();
                    UIManager.ShowIUI(ui);
                    break;
            }
            NeedUpdate = true;
        }

        protected override void UpdateCore()
        {
            Player p = Global.Player;
            // Capacity is three per YaoYuItem: 4 items with 2 ChongWus show 2/12.
            chongWuText.text = $"{p.YuDao.ChongWus.Count}/{p.YuDao.YaoYuItems.Count * 3}";
            yaoHunText.text = p.YuDao.YaoHun.ToString();
            neiDanText.text = p.YuDao.NeiDan.ToString();
            NeedUpdate = false;
        }

        protected override void FillContentCore()
        {
            int id = Global.Player.Location.Id;
            // Only items whose Id is not above the player's current location Id get a row.
            List<YaoYuItem> yaoYuItems = Global.Player.YuDao.YaoYuItems.FindAll(item => item.Id <= id);
            foreach (YaoYuItem item in yaoYuItems)
            {
                if (item != null)
                {
                    CreateChildUIFromPrefab(Content, delegate (YaoYuItemUI ui)
                    {
                        ui.Set("yaoYuItem", item);
                    });
                }
            }
        }
    }

    /// <summary>
    /// Row in the YuDao list for one ChongWuItem taken from the key "chongWu". It offers the detail
    /// view and release.
    /// </summary>
    public class YuDaoChongWuItemUI : BaseUI
    {
        private ChongWuItem chongWuItem;

        private Button tongLingButton;

        private Button fangShengButton;

        private Text nameText;

        private Text levelText;

        private Text buffText;

        private Text descriptionText;

        private Text activeText;

        protected override void StartCore()
        {
            chongWuItem = this.Get<ChongWuItem>("chongWu");
            tongLingButton = this.GetChildComponent<Button>("ButtonTongLing");
            tongLingButton.onClick.AddListener(ShowChongWuDetail);
            fangShengButton = this.GetChildComponent<Button>("ButtonFangSheng");
            fangShengButton.onClick.AddListener(FangShengClick);
            nameText = this.GetChildComponent<Text>("PanelTwoTextAndButton/TextName");
            levelText = this.GetChildComponent<Text>("PanelTwoTextAndButton/TextCount");
            buffText = this.GetChildComponent<Text>("PaneChongWu/TextBuff");
            descriptionText = this.GetChildComponent<Text>("PaneChongWu/TextCost");
            activeText = this.GetChildComponent<Text>("PaneChongWu/TextActive");
        }

        protected override void UpdateCore()
        {
            // Active items cannot be released, so the release button is hidden and the active
            // marker is shown.
            fangShengButton.gameObject.SetActive(!chongWuItem.Active);
            activeText.gameObject.SetActive(chongWuItem.Active);
            nameText.text = chongWuItem.FullName;
            levelText.text = Helper.GetPlayerLevelName(chongWuItem.Level);
            buffText.text = $"资质 {GetLevelName(chongWuItem.Jie, LevelType.Jie)}·{chongWuItem.Grow}\r\n血脉 {Constant.GetBloodName(chongWuItem.XiangXingType)}·{Constant.GetXiangXingName(chongWuItem.XiangXingType)}";
            // Shows the YaoHun and NeiDan that release returns.
            descriptionText.text = string.Format("放生获得{0}妖魂，{1}内丹", chongWuItem.ReleaseGainYaoHun, chongWuItem.ReleaseGainNeiDan);
            NeedUpdate = false;
        }

        private void FangShengClick()
        {
            UIManager.ShowNormalDialog("确定放生此宠物？", DialogButtons.OkCancel, delegate
            {
                // Sent only after the player confirms.
                SendCommonRequest(RequestType.ReleasePet, chongWuItem.Id, null, null);
            });
        }

        private void ShowChongWuDetail()
        {
            ChongWuDetailUI ui = UIManagerAdaptor.LoadUI<ChongWuDetailUI>();
            // The detail view reads the key "chongWuItem", not "chongWu", and Set must come before
            // Start.
            ui.Set("chongWuItem", chongWuItem);
            ui.Start();
            UIManager.ShowIUI(ui);
        }
    }
}
