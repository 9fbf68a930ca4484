/*
 * Replays a finished battle from BattleResponseModel one record per second, updating both sides'
 * HP bars and a log that shows the newest entry first. StartCore looks up the child widgets, reads
 * max HP, names and buff codes from the two colon-separated Members strings, and adds one second
 * per record to the countdown. UpdateCore advances three timers every frame. Once per second it
 * passes the next record to UpdateBattleLogs, which also changes the shared current-HP fields, and
 * on the step after the last record it calls DisplayBattleResult. The close and next buttons are
 * refused while the countdown runs and playingTime is under battleLimitSeconds.
 * BattleResponseModel must be set before StartCore, and WorldBossStatusResponseModel before a
 * WorldBoss result is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class BattleRecordUI : BaseUI
    {
        /// <summary>
        /// Widgets found by child path in StartCore; "Left" widgets sit under the attacker scroll
        /// view and "Right" widgets under the defender one.
        /// </summary>
        private Button nextButton;
        private Button closeButton;
        private Text closeButtonText;
        private Text battleLeftPlayerNameText;
        private Text battleLeftPlayerBuffText;
        private Text battleLeftPlayerDieText;
        private Text battleLeftPlayerHPText;
        private Image battleLeftPlayerHPImage;
        private Text battleRightPlayerNameText;
        private Text battleRightPlayerBuffText;
        private Text battleRightPlayerDieText;
        private Text battleRightPlayerHPText;
        private Image battleRightPlayerHPImage;
        private Text battleLogViewText;
        /// <summary>
        /// Display names built in StartCore; the right name may carry color markup and a rank or
        /// level suffix, and UpdateBattleLogs reuses these names through the name text widgets.
        /// </summary>
        private string leftPlayerName;
        private string rightPlayerName;

        /// <summary>
        /// Taken from Global.Player and used only to build the left name with its ZhongZu prefix.
        /// </summary>
        private Player player;

        /// <summary>
        /// Seconds left until the next replay step; it is reset to 1 after each step, so one record
        /// plays per second.
        /// </summary>
        private float roundSecond = 1.0f;
        /// <summary>
        /// Index of the next record to play; it keeps growing past Records.Count, and the step
        /// where it equals Records.Count is the one that shows the result.
        /// </summary>
        private int logPointer = 0;

        /// <summary>
        /// Parsed from field 2 of each Members entry; used as the denominator for the fill amounts
        /// and the HP percentage.
        /// </summary>
        private double leftPlayerMaxHP = 0;
        private double rightPlayerMaxHP = 0;

        /// <summary>
        /// Changed only by UpdateBattleLogs, which keeps each value within 0 and its max.
        /// </summary>
        private double leftPlayerCurrentHP = 0;
        private double rightPlayerCurrentHP = 0;

        /// <summary>
        /// Starts at 2, and StartCore adds one second per record, so 5 records give a 7 s countdown
        /// on the close button; updates stop once it reaches 0.
        /// </summary>
        private float playingRemainingTime = 2.0f;//动画剩余时间
        /// <summary>
        /// Elapsed seconds since the UI started; once it reaches battleLimitSeconds the buttons are
        /// no longer blocked, and close skips to the result.
        /// </summary>
        private float playingTime = 0.0f;//统一战斗时间
        private int battleLimitSeconds = 10;

        public BattleResponseModel BattleResponseModel;
        public WorldBossStatusResponseModel WorldBossStatusResponseModel;

        protected override void StartCore()
        {
            this.player = Global.Player;

            // Hidden until a successful TiaoZhanJinDi battle with a positive JinDiItemId reaches
            // the point where leaving is allowed.
            this.nextButton = this.GetChildComponent<Button>("ButtonNext");
            this.nextButton.gameObject.SetActive(false);
            this.nextButton.onClick.AddListener(this.NextButtonClick);

            this.closeButtonText = this.GetChildComponent<Text>("ButtonClose/Text");
            this.closeButton = this.GetChildComponent<Button>("ButtonClose");
            this.closeButton.onClick.AddListener(this.CloseButtonClick);

            this.battleLeftPlayerNameText = this.GetChildComponent<Text>("ScrollViewAttacker/Viewport/Content/BattleUnitLeft/TextName");
            this.battleLeftPlayerBuffText = this.GetChildComponent<Text>("ScrollViewAttacker/Viewport/Content/BattleUnitLeft/TextEffect");
            this.battleLeftPlayerDieText = this.GetChildComponent<Text>("ScrollViewAttacker/Viewport/Content/BattleUnitLeft/TextDie");
            this.battleLeftPlayerHPText = this.GetChildComponent<Text>("ScrollViewAttacker/Viewport/Content/BattleUnitLeft/PanelHP/ImageBg/TextPH");
            this.battleLeftPlayerHPImage = this.GetChildComponent<Image>("ScrollViewAttacker/Viewport/Content/BattleUnitLeft/PanelHP/ImageBg/ImageProcess");

            this.battleRightPlayerNameText = this.GetChildComponent<Text>("ScrollViewDefender/Viewport/Content/BattleUnitRight/TextName");
            this.battleRightPlayerBuffText = this.GetChildComponent<Text>("ScrollViewDefender/Viewport/Content/BattleUnitRight/TextEffect");
            this.battleRightPlayerDieText = this.GetChildComponent<Text>("ScrollViewDefender/Viewport/Content/BattleUnitRight/TextDie");
            this.battleRightPlayerHPText = this.GetChildComponent<Text>("ScrollViewDefender/Viewport/Content/BattleUnitRight/PanelHP/ImageBg/TextPH");
            this.battleRightPlayerHPImage = this.GetChildComponent<Image>("ScrollViewDefender/Viewport/Content/BattleUnitRight/PanelHP/ImageBg/ImageProcess");

            this.battleLogViewText = this.GetChildComponent<Text>("LogView/Image/TextBattleLog");
            this.battleLogViewText.text = string.Empty;

            // Fields used from each colon-separated entry are 1 name, 2 max HP, 3 ZhongZu id, 4
            // and 5 buff codes, 6 guard level and 7 WorldBoss level; for the left side the name
            // comes from the local player instead of field 1.
            var left = this.BattleResponseModel.Members[0].Split(':');
            var right = this.BattleResponseModel.Members[1].Split(':');
            this.leftPlayerMaxHP = this.leftPlayerCurrentHP = double.Parse(left[2]);
            this.rightPlayerMaxHP = this.rightPlayerCurrentHP = double.Parse(right[2]);
            // The ZhongZu name and "·" are prefixed only when the player has a ZhongZu with an id
            // above 0.
            leftPlayerName = (player.ZhongZu != null && player.ZhongZu.Id > 0) ? GameData.Instance.ZhongZus.Find(z => z.Id == player.ZhongZu.Id).Name + "·" + player.Name : player.Name;

            // If no ZhongZu matches field 3, the right name is field 1 unchanged.
            var rightPlayerZhongZu = GameData.Instance.ZhongZus.Find(z => z.Id == int.Parse(right[3]));
            rightPlayerName = (rightPlayerZhongZu == null) ? right[1] : rightPlayerZhongZu.Name + "·" + right[1];

            this.battleLeftPlayerNameText.text = leftPlayerName;
            this.battleLeftPlayerBuffText.text = GetBuffEffect(int.Parse(left[4]), int.Parse(left[5]));
            this.battleLeftPlayerHPText.text = GetCurrentHPInfo(leftPlayerCurrentHP, leftPlayerMaxHP);
            // Current HP equals max HP here, so the bar starts full.
            this.battleLeftPlayerHPImage.fillAmount = (float)(leftPlayerCurrentHP / leftPlayerMaxHP);
            this.battleLeftPlayerDieText.gameObject.SetActive(false);

            // WorldBoss entries need at least 8 fields; the name gets a level suffix and is
            // colored by that level.
            if (BattleResponseModel.BattleType == BattleResultType.WorldBoss)
            {
                if (right.Length >= 8)
                {
                    var level = int.Parse(right[7]);

                    this.rightPlayerName = Helper.GetColoredText(rightPlayerName + "·" + GetLevelName(level, LevelType.Jie), level);
                }
            }

            // Guard battle types read their level from field 6: JinDi keeps the base name and adds
            // a rank tag, while QiLing and YaoYu replace the name entirely.
            if (this.BattleResponseModel.BattleType == BattleResultType.TiaoZhanJinDi)
            {
                if (right.Length >= 7)
                {
                    var level = int.Parse(right[6]);

                    rightPlayerName = GetJinDiGuardName(level, rightPlayerName);
                }
            }
            else if (this.BattleResponseModel.BattleType == BattleResultType.TiaoZhanQiLing)
            {
                if (right.Length >= 7)
                {
                    var level = int.Parse(right[6]);

                    rightPlayerName = GetQiLingGuardName(level);
                }
            }
            else if (this.BattleResponseModel.BattleType == BattleResultType.TiaoZhanYaoYu)
            {
                if (right.Length >= 7)
                {
                    var level = int.Parse(right[6]);

                    rightPlayerName = GetYaoYuGuardName(level);
                }
            }

            this.battleRightPlayerNameText.text = rightPlayerName;

            this.battleRightPlayerBuffText.text = GetBuffEffect(int.Parse(right[4]), int.Parse(right[5]));
            this.battleRightPlayerHPText.text = GetCurrentHPInfo(rightPlayerCurrentHP, rightPlayerMaxHP);
            this.battleRightPlayerHPImage.fillAmount = (float)(rightPlayerCurrentHP / rightPlayerMaxHP);
            this.battleRightPlayerDieText.gameObject.SetActive(false);

            // One extra second per record; with 3 records the countdown becomes 5 s.
            this.playingRemainingTime += BattleResponseModel.Records.Count;
            this.closeButtonText.text = "退出" + (playingRemainingTime > 0 ? "(" + ((int)playingRemainingTime).ToString() + "s)" : "");
        }

        /// <summary>
        /// level / 100 picks the Locations entry, whose name loses its last character and gets the
        /// guard suffix, colored by the location's ColorId. The sub-level comes from
        /// Helper.GetSubLevel(level / 10, 10). Its color is the sub-level minus 2 with a floor of
        /// 1, so sub-levels 1 and 2 use color 1 and 5 uses 3. For level 345, Locations[3] is used
        /// and GetSubLevel receives 34.
        /// </summary>
        private string GetYaoYuGuardName(int level)
        {
            var pz = level / 100;
            var location = GameData.Instance.Locations[pz];
            var name = location.Name;
            name = name.Remove(name.Length - 1);
            var smallLevel = Helper.GetSubLevel(level / 10, 10);
            var colorLevel = 1;

            if (smallLevel > 2)
            {
                colorLevel = smallLevel - 2;
            }
            var smallLevelString = Helper.GetColoredText("【" + GetLevelName(smallLevel, LevelType.Jie) + "】", colorLevel);

            name = Helper.GetColoredText(name + "阶护卫", location.ColorId) + smallLevelString;

            return name;
        }

        /// <summary>
        /// Same derivation as GetYaoYuGuardName; only the suffix appended to the location name
        /// differs.
        /// </summary>
        private string GetQiLingGuardName(int level)
        {
            var pz = level / 100;
            var location = GameData.Instance.Locations[pz];
            var name = location.Name;
            name = name.Remove(name.Length - 1);
            var smallLevel = Helper.GetSubLevel(level / 10, 10);
            var colorLevel = 1;

            if (smallLevel > 2)
            {
                colorLevel = smallLevel - 2;
            }
            var smallLevelString = Helper.GetColoredText("【" + GetLevelName(smallLevel, LevelType.Jie) + "】", colorLevel);

            name = Helper.GetColoredText(name + "阶器灵", location.ColorId) + smallLevelString;

            return name;
        }

        private string GetJinDiGuardName(int level, string rightPlayerName)
        {
            // Larger divisors are tested first so each level gets its highest rank: 200 matches
            // %100 (red), 150 matches %50 (orange), 30 matches %10 (blue), 35 matches %5 (green),
            // and 37 gets the uncolored tag. Level 0 also matches %100.
            if (level % 100 == 0)
            {
                rightPlayerName = Helper.GetColoredText(rightPlayerName + "【寂灭】", Colors.Red);
            }
            else if (level % 50 == 0)
            {
                rightPlayerName = Helper.GetColoredText(rightPlayerName + "【王者】", Colors.Orange);
            }
            else if (level % 10 == 0)
            {
                rightPlayerName = Helper.GetColoredText(rightPlayerName + "【精英】", Colors.Blue);
            }
            else if (level % 5 == 0)
            {
                rightPlayerName = Helper.GetColoredText(rightPlayerName + "【使者】", Colors.Green);
            }
            else
            {
                rightPlayerName = rightPlayerName + "【守卫】";
            }

            return rightPlayerName;
        }

        /// <summary>
        /// All three timers advance by the frame time; the replay work below runs only when
        /// roundSecond runs out.
        /// </summary>
        protected override void UpdateCore()
        {
            roundSecond -= Time.deltaTime;
            playingRemainingTime -= Time.deltaTime;
            playingTime += Time.deltaTime;

            // roundSecond is reset to 1 rather than topped up, so a long frame still triggers just
            // one step.
            if (roundSecond <= 0)
            {
                // isLimited is false only once playingTime has reached the limit while the
                // countdown is still positive; then the close label becomes skip. With 20 records
                // the countdown is 22 s, so the label changes at 10 s.
                var isLimited = playingTime < battleLimitSeconds || playingRemainingTime <= 0;
                if (isLimited)
                {
                    var remainingTime = string.Empty;

                    // While the countdown runs, its whole seconds are shown; when it has ended, a
                    // successful JinDi battle with a next floor reveals the next button.
                    if (playingRemainingTime > 0)
                    {
                        remainingTime = string.Format("({0}s)", (int)playingRemainingTime);
                    }
                    else if (this.BattleResponseModel.BattleType == BattleResultType.TiaoZhanJinDi &&
                        this.BattleResponseModel.IsScuessful &&
                        this.BattleResponseModel.JinDiItemId > 0)
                    {
                        this.nextButton.gameObject.SetActive(true);
                    }

                    this.closeButtonText.text = "退出" + remainingTime;
                }
                else
                {
                    this.closeButtonText.text = "跳过";

                    if (this.BattleResponseModel.BattleType == BattleResultType.TiaoZhanJinDi &&
                        this.BattleResponseModel.IsScuessful &&
                        this.BattleResponseModel.JinDiItemId > 0)
                    {
                        this.nextButton.gameObject.SetActive(true);
                    }
                }

                roundSecond = 1;

                // UpdateBattleLogs both prepends the entry and changes the HP fields, so the bars
                // are refreshed after it.
                if (logPointer < BattleResponseModel.Records.Count)
                {
                    battleLogViewText.text = UpdateBattleLogs(BattleResponseModel.Records[logPointer]);

                    battleLeftPlayerHPText.text = GetCurrentHPInfo(leftPlayerCurrentHP, leftPlayerMaxHP);
                    battleRightPlayerHPText.text = GetCurrentHPInfo(rightPlayerCurrentHP, rightPlayerMaxHP);
                    battleLeftPlayerHPImage.fillAmount = (float)(leftPlayerCurrentHP / leftPlayerMaxHP);
                    battleRightPlayerHPImage.fillAmount = (float)(rightPlayerCurrentHP / rightPlayerMaxHP);
                }

                // Runs on a killing-blow record, or on any step past the end, so a side at 0 HP
                // shows its die text.
                if (logPointer >= BattleResponseModel.Records.Count || BattleResponseModel.Records[logPointer].Killed == 1)
                {
                    if (logPointer < BattleResponseModel.Records.Count)
                    {
                        battleRightPlayerHPText.text = GetCurrentHPInfo(rightPlayerCurrentHP, rightPlayerMaxHP);

                        if (rightPlayerCurrentHP <= 0)
                        {
                            battleRightPlayerHPImage.fillAmount = 0;
                            battleRightPlayerDieText.gameObject.SetActive(true);
                        }

                        battleLeftPlayerHPText.text = GetCurrentHPInfo(leftPlayerCurrentHP, leftPlayerMaxHP);

                        if (leftPlayerCurrentHP <= 0)
                        {
                            battleLeftPlayerHPImage.fillAmount = 0;
                            battleLeftPlayerDieText.gameObject.SetActive(true);
                        }
                    }

                    // Only the step where logPointer equals Records.Count shows the result; later
                    // steps have a higher logPointer and skip it.
                    if (logPointer == BattleResponseModel.Records.Count)
                    {
                        DisplayBattleResult();
                    }
                }

                // The step after the last record happens at about Records.Count + 1 seconds, one
                // second before the countdown ends, so the result step normally runs before
                // updates stop.
                logPointer++;

                if (playingRemainingTime <= 0)
                {
                    NeedUpdate = false;
                }
            }
        }

        /// <summary>
        /// The timeout tag is added when both sides still have more than 10 HP; for WorldBoss the
        /// label is replaced entirely. CloseButtonClick may call this after applying the remaining
        /// records, so the HP fields hold final values.
        /// </summary>
        private void DisplayBattleResult()
        {
            var resultInfo = BattleResponseModel.IsScuessful ? "战斗胜利" : "战斗失败";

            if (leftPlayerCurrentHP > 10 && rightPlayerCurrentHP > 10)
            {
                resultInfo += "【超时】";
            }

            if (BattleResponseModel.BattleType == BattleResultType.WorldBoss)
            {
                resultInfo = BattleResponseModel.IsScuessful ? "成功伏魔奖励" : "参与伏魔奖励";
            }

            DisplayMessageResult(resultInfo, GetRewardsMessage(BattleResponseModel));
        }

        /// <summary>
        /// Builds three lines: ChuDao, JieYuan and the summed Count of all JiYuanItems; counts of 2
        /// and 3 show "+5", and an empty list shows "+0".
        /// </summary>
        private string GetWorldBossRewardsMessage(WorldBossStatusResponseModel worldBossStatusResponse)
        {
            var builder = new StringBuilder();
            builder.AppendLine(Constant.GetResourceName(ResourceType.ChuDao) + Helper.GetColoredText(" +" + worldBossStatusResponse.ChuDao, Colors.Green));
            builder.AppendLine(Constant.GetResourceName(ResourceType.JieYuan) + Helper.GetColoredText(" +" + worldBossStatusResponse.JieYuan, Colors.Green));
            var count = 0;
            foreach (var item in worldBossStatusResponse.JiYuanItems)
            {
                count += item.Count;
            }

            builder.AppendLine("机缘" + Helper.GetColoredText(" +" + count, Colors.Green));

            return builder.ToString();
        }

        /// <summary>
        /// Battle types not listed keep the default text. BiShi shows the server-supplied Rewards
        /// as they are, and WorldBoss reads this.WorldBossStatusResponseModel rather than the
        /// argument.
        /// </summary>
        private string GetRewardsMessage(BattleResponseModel battleResponse)
        {
            var message = "神秘物品";

            switch (battleResponse.BattleType)
            {
                case BattleResultType.BiShi:
                    message = battleResponse.Rewards;
                    break;
                case BattleResultType.TiaoZhanXinMo:
                    message = battleResponse.IsScuessful ?
                        Helper.GetColoredText("恭喜道友挑战心魔破界者成功", Colors.Green) :
                        Helper.GetColoredText("挑战心魔失败，还请道友潜心修炼", Colors.Red);
                    break;
                case BattleResultType.TiaoZhanNormal:
                    message = battleResponse.IsScuessful ?
                        Helper.GetColoredText("挑战成功！并未获得任何奖励", Colors.Green) :
                        Helper.GetColoredText("挑战失败，请稍后尝试挑战", Colors.Red);
                    break;
                case BattleResultType.TiaoZhanZuZhang:
                    message = battleResponse.IsScuessful ?
                        Helper.GetColoredText("挑战族长成功，恭喜成为新任族长", Colors.Green) :
                        Helper.GetColoredText("挑战族长失败，请稍后尝试挑战", Colors.Red);
                    break;
                case BattleResultType.TiaoZhanJinDi:
                    message = battleResponse.IsScuessful ?
                        Helper.GetColoredText("恭喜道友挑战成功，进入禁地下一层", Colors.Green) :
                        Helper.GetColoredText("禁地挑战失败，还请道友潜心修炼", Colors.Red);
                    break;
                case BattleResultType.TiaoZhanQiLing:
                    message = battleResponse.IsScuessful ?
                        Helper.GetColoredText("恭喜道友挑战器灵成功", Colors.Green) :
                        Helper.GetColoredText("禁地挑战器灵失败，还请道友潜心修炼", Colors.Red);
                    break;
                case BattleResultType.TiaoZhanYaoYu:
                    message = battleResponse.IsScuessful ?
                        Helper.GetColoredText("恭喜道友挑战妖域护卫成功", Colors.Green) :
                        Helper.GetColoredText("挑战妖域护卫失败，还请道友潜心修炼", Colors.Red);
                    break;
                case BattleResultType.WorldBoss:
                    message = GetWorldBossRewardsMessage(this.WorldBossStatusResponseModel);
                    break;
                case BattleResultType.AttackPoJieZhe:
                    message = battleResponse.IsScuessful ?
                        Helper.GetColoredText("恭喜道友挑战破界者成功", Colors.Green) :
                        Helper.GetColoredText("挑战破界者失败，还请道友潜心修炼", Colors.Red);
                    break;
            }

            return message;
        }

        /// <summary>
        /// A xiangXingType above 0 gives a colored element character; a daoYuanType above -1 adds a
        /// blue bracketed tag, joined to the element with DotSplitter. For example, (0, -1) gives
        /// an empty string and (0, 2) gives only the blue 【境】 tag. Codes outside the listed cases
        /// add empty colored text.
        /// </summary>
        private string GetBuffEffect(int xiangXingType, int daoYuanType)
        {
            string buffMessage = string.Empty;

            if (xiangXingType > 0)
            {
                var xiangXing = (XiangXingType)xiangXingType;
                var xiangXingName = string.Empty;

                switch (xiangXing)
                {
                    case XiangXingType.Jin:
                        xiangXingName = "金";
                        break;
                    case XiangXingType.Mu:
                        xiangXingName = "木";
                        break;
                    case XiangXingType.Shui:
                        xiangXingName = "水";
                        break;
                    case XiangXingType.Huo:
                        xiangXingName = "火";
                        break;
                    case XiangXingType.Tu:
                        xiangXingName = "土";
                        break;
                }
                buffMessage = Helper.GetColoredText(xiangXingName, Constant.GetXiangXingColor(xiangXing));
            }

            if (daoYuanType > -1)
            {
                var daoYuan = string.Empty;

                switch (daoYuanType)
                {
                    case 0:
                        daoYuan = "【无】";
                        break;
                    case 1:
                        daoYuan = "【止】";
                        break;
                    case 2:
                        daoYuan = "【境】";
                        break;
                }

                if (string.IsNullOrEmpty(buffMessage))
                {
                    buffMessage = Helper.GetColoredText(daoYuan, Colors.Blue);
                }
                else
                {
                    buffMessage = buffMessage + Helper.DotSplitter + Helper.GetColoredText(daoYuan, Colors.Blue);
                }
            }

            return buffMessage;
        }

        /// <summary>
        /// Builds the text for one record and also applies its HP changes, so a caller that
        /// discards the returned text still advances the battle state. The defender loses Damage,
        /// floored at 0. DaoFaDamage from buff ids 13 and 16 is taken from the attacker, and from
        /// id 18 is given back to the attacker, kept within 0 and max. Example: left attacks for
        /// 300 with buff 16 at 50 and buff 18 at 20, so right loses 300 and left loses 30.
        /// </summary>
        private string UpdateBattleLogs(BattleRecord record)
        {
            var battleLog = new StringBuilder();
            var attackerName = string.Empty;
            var defenderName = string.Empty;
            var damage = record.Damage;
            var damageString = ((long)record.Damage).ToString();
            double attackerHealValue = 0, attackerDamageValue = 0;

            foreach (var item in record.BuffItems)
            {
                switch (item.DaoFaId)
                {
                    case 13: case 16:
                        attackerDamageValue = attackerDamageValue + item.DaoFaDamage;
                        break;
                    case 18:
                        attackerHealValue = attackerHealValue + item.DaoFaDamage;
                        break;
                }
            }

            // AttackerId 0 is the left side; any other value is the right. Left names are always
            // orange and right names green, in either role.
            if (record.AttackerId == 0)
            {
                attackerName = Helper.GetColoredText(battleLeftPlayerNameText.text, Colors.Orange);
                defenderName = Helper.GetColoredText(battleRightPlayerNameText.text, Colors.Green);
                rightPlayerCurrentHP -= (damage);
                rightPlayerCurrentHP = rightPlayerCurrentHP < 0 ? 0 : rightPlayerCurrentHP;

                leftPlayerCurrentHP -= attackerDamageValue;
                leftPlayerCurrentHP += attackerHealValue;

                leftPlayerCurrentHP = leftPlayerCurrentHP < 0 ? 0 : leftPlayerCurrentHP;
                leftPlayerCurrentHP = leftPlayerCurrentHP > leftPlayerMaxHP ? leftPlayerMaxHP : leftPlayerCurrentHP;
            }
            else
            {
                attackerName = Helper.GetColoredText(battleRightPlayerNameText.text, Colors.Green);
                defenderName = Helper.GetColoredText(battleLeftPlayerNameText.text, Colors.Orange);
                leftPlayerCurrentHP -= (damage);
                leftPlayerCurrentHP = leftPlayerCurrentHP < 0 ? 0 : leftPlayerCurrentHP;

                rightPlayerCurrentHP -= attackerDamageValue;
                rightPlayerCurrentHP += attackerHealValue;

                rightPlayerCurrentHP = rightPlayerCurrentHP > rightPlayerMaxHP ? rightPlayerMaxHP : rightPlayerCurrentHP;
                rightPlayerCurrentHP = rightPlayerCurrentHP < 0 ? 0 : rightPlayerCurrentHP;
            }

            // Tells whether the buffer already holds text, so the first buff line adds a line
            // break only after an entry; unknown damage types write nothing.
            var newLine = true;

            if (record.DamageType == DamageType.Dodge)
            {
                battleLog.AppendFormat("{1}使用{2}，成功躲避{0}发起的攻击", attackerName, defenderName, Helper.GetColoredText("闪避", Colors.Blue));
            }
            else if (record.DamageType == DamageType.DaoFa)
            {
                // The DaoFa name is shown with its level and colored by DaoFaBigLevel; a ZhangAi
                // DaoFa with DaoFaRound 0 gets the failure wording.
                var daoFa = GameData.Instance.DaoFas.Find(d => d.Id == record.DaoFaId);
                var daoFaLevel = GetLevelName(record.DaoFaBigLevel, LevelType.Jie);
                var daoFaName = daoFa.Name + "【" + daoFaLevel + "】";
                daoFaName = Helper.GetColoredText(daoFaName, record.DaoFaBigLevel);

                if (daoFa.Type == (int)DaoFaType.ShangHai)
                {
                    battleLog.AppendFormat("{0}对{1}发动道法{2}，造成了{3}点伤害", attackerName, defenderName, daoFaName, Helper.GetColoredText(damageString, Colors.Red));
                }
                else if (daoFa.Type == (int)DaoFaType.ZhangAi)
                {
                    if (record.DaoFaRound == 0)
                    {
                        battleLog.AppendFormat("{0}强行对{1}发动道法{2}失败，自身道行和道法太弱", attackerName, defenderName, daoFaName);
                    }
                    else
                    {
                        battleLog.AppendFormat("{0}对{1}发动道法{2}成功，{3}持续{4}回合", attackerName, defenderName, daoFaName, Helper.GetColoredText(Constant.GetZhangAiDaoFaType((XiangXingType)daoFa.XiangXingType), Colors.Blue), Helper.GetColoredText((record.DaoFaRound).ToString(), Colors.Blue));
                    }
                }
                else if (daoFa.Type == (int)DaoFaType.FuZhu)
                {
                    battleLog.AppendFormat("{0}对{1}发动道法{2}成功,{3}持续{4}回合", attackerName, defenderName, daoFaName, Helper.GetColoredText(Constant.GetFuZhuDaoFaType((XiangXingType)daoFa.XiangXingType), Colors.Blue), Helper.GetColoredText((record.DaoFaRound).ToString(), Colors.Blue));
                }
            }
            else if (record.DamageType == DamageType.Crit)
            {
                var crit = Helper.GetColoredText("暴击", Colors.Red);
                battleLog.AppendFormat("{0}对{1}发动了一次{2}，造成了{3}点伤害", attackerName, defenderName, crit, Helper.GetColoredText(damageString, Colors.Red));
            }
            else if (record.DamageType == DamageType.Normal)
            {
                var normal = Helper.GetColoredText("普通攻击", Colors.Blue);
                battleLog.AppendFormat("{0}对{1}发动了一次{2}，造成了{3}点伤害", attackerName, defenderName, normal, Helper.GetColoredText(damageString, Colors.Red));
            }
            else
            {
                newLine = false;
            }

            // Each buff item is written on its own line. An unlisted DaoFaId writes nothing after
            // its break and clears newLine, so the next item reuses that break. Ids 12 and 20 name
            // the defender; the others name the attacker.
            foreach (var item in record.BuffItems)
            {
                if (newLine)
                {
                    battleLog.AppendLine();
                }
                else
                {
                    newLine = true;
                }

                var daoFaData = GameData.Instance.DaoFas.Find(d => d.Id == item.DaoFaId);
                var daoFaLevel = GetLevelName(item.DaoFaBigLevel, LevelType.Jie);
                var daoFa = daoFaData.Name + "【" + daoFaLevel + "】";
                daoFa = Helper.GetColoredText(daoFa, item.DaoFaBigLevel);
                var round = Helper.GetColoredText((item.DaoFaRound).ToString(), Colors.Blue);
                var value = Helper.GetColoredText(((long)item.DaoFaDamage).ToString(), Colors.Red);

                switch (item.DaoFaId)
                {
                    case 11:
                        battleLog.AppendFormat("{0}受道法{1}影响，攻击被削弱{2}，持续{3}回合", attackerName, daoFa, value, round);
                        break;
                    case 12:
                        battleLog.AppendFormat("{0}受道法{1}影响，防御被削弱{2}，持续{3}回合", defenderName, daoFa, value, round);
                        break;
                    case 13:
                        battleLog.AppendFormat("{0}受道法{1}影响，损失{2}点生命，持续{3}回合", attackerName, daoFa, value, round);
                        break;
                    case 14:
                        battleLog.AppendFormat("{0}受道法{1}控制，无法攻击和使用伤害类道法，持续{2}回合", attackerName, daoFa, round);
                        break;
                    case 15:
                        battleLog.AppendFormat("{0}受道法{1}控制，无法使用道法，持续{2}回合", attackerName, daoFa, round);
                        break;
                    case 16:
                        battleLog.AppendFormat("{0}受{1}道法{2}影响，受到攻击反弹{3}伤害，持续{4}回合", attackerName, defenderName, daoFa, value, round);
                        break;
                    case 17:
                        battleLog.AppendFormat("{0}受{1}道法{2}影响，伤害被减弱{3}，持续{4}回合", attackerName, defenderName, daoFa, value, round);
                        break;
                    case 18:
                        battleLog.AppendFormat("{0}受道法{1}影响，回复{2}生命，持续{3}回合", attackerName, daoFa, Helper.GetColoredText(((long)item.DaoFaDamage).ToString(), Colors.Green), round);
                        break;
                    case 19:
                        battleLog.AppendFormat("{0}受道法{1}影响，所有几率提升，持续{2}回合", attackerName, daoFa, round);
                        break;
                    case 20:
                        battleLog.AppendFormat("{0}受道法{1}影响，所有几率抗性提升，持续{2}回合", defenderName, daoFa, round);
                        break;
                    default:
                        newLine = false;
                        break;
                }
            }
     
            // The new entry is put above the existing log text, so the log reads newest first.
            return string.Join(Helper.NewLine, battleLog.ToString(), battleLogViewText.text);
        }

        /// <summary>
        /// The percentage is rounded down: 2500 of 6000 gives 41.67, shown as 【41%】 before the
        /// unit-formatted values.
        /// </summary>
        private string GetCurrentHPInfo(double currentHP, double maxHP)
        {
            var currentHPString = Helper.GetDoubleUnitString(currentHP);
            var maxHPString = Helper.GetDoubleUnitString(maxHP);
            var percentage = Math.Floor((currentHP * 100 / maxHP));
            return string.Format("【{0}%】{1}/{2}", percentage, currentHPString, maxHPString);
        }

        /// <summary>
        /// Allowed once the countdown ends or the limit is reached; it then requests the next JinDi
        /// floor by JinDiItemId, or warns that none is left, and closes either way.
        /// </summary>
        private void NextButtonClick()
        {
            if (playingRemainingTime > 0 && playingTime < battleLimitSeconds)
            {
                PopupMessageManager.AddWarning("战斗尚未结束，不能挑战下一关，请继续战斗");
            }
            else
            {
                if (this.BattleResponseModel.JinDiItemId > 0)
                {
                    this.SendCommonRequest(RequestType.TiaoZhanJinDi, BattleResponseModel.JinDiItemId);
                }
                else
                {
                    PopupMessageManager.AddWarning("当前禁地已全部挑战");
                }


                UIManager.HideIUI(this);
            }
        }

        private void CloseButtonClick()
        {
            if (playingRemainingTime > 0 && playingTime < battleLimitSeconds)
            {
                PopupMessageManager.AddWarning("战斗尚未结束，不能逃离战斗，请继续战斗");
            }
            else
            {
                // After the limit, the remaining records are applied without waiting, and only
                // their HP effect is kept before the result is shown. A logPointer above
                // Records.Count means the result step already ran, so the result is not shown
                // twice.
                if (playingTime >= battleLimitSeconds && logPointer <= BattleResponseModel.Records.Count)
                {
                    for (; logPointer < BattleResponseModel.Records.Count; logPointer++)
                    {
                        UpdateBattleLogs(BattleResponseModel.Records[logPointer]);
                    }
                    DisplayBattleResult();
                }

                UIManager.HideIUI(this);
            }
        }
    }
}
