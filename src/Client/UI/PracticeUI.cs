/*
 * Builds the practice hub screen. On start it finds each named child button and binds it to open
 * the matching feature screen, plus the settings and title screens. It then sets every feature
 * button's visibility and label and writes the player's progress log. Feature buttons are
 * evaluated again on every UpdateCore pass, after which NeedUpdate is cleared. A feature button
 * stays hidden until the player reaches the RequiredLevel of the first entry in its data list. Its
 * label turns blue with an exclamation mark while the made items lag behind what the current level
 * allows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class PracticeUI : BaseUI
    {
        /// <summary>
        /// Captured from Global.Player at start. Every status and log method reads it, so StartCore
        /// must run before them.
        /// </summary>
        private Player player;

        private Text logText;

        private Button liandanButton;
        private Button lianqiButton;
        private Button ziZhiButton;
        private Button bodyButton;
        private Button soulButton;
        private Button gongfaButton;
        private Button benmingButton;
        private Button zhenfaButton;
        private Button fuzhouButton;
        private Button kuileiButton;
        private Button chongwuButton;
        private Button lilianButton;
        private Button zongmenButton;
        private Button daotuButton;
        private Button daolvButton;
        private Button zhuanshengButton;
        private Button settingButton;
        private Button chengHaoButton;

        protected override bool IsReturnable
        {
            get
            {
                return true;
            }
        }

        protected override void StartCore()
        {
            player = Global.Player;

            liandanButton = this.GetChildComponent<Button>("ButtonLianDan");
            liandanButton.onClick.AddListener(()=>UIManagerAdaptor.ShowUI<LianDanUI>());

            lianqiButton = this.GetChildComponent<Button>("ButtonLianQi");
            lianqiButton.onClick.AddListener(()=>UIManagerAdaptor.ShowUI<LianQiUI>());

            ziZhiButton = this.GetChildComponent<Button>("ButtonZiZhi");
            ziZhiButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<ZiZhiUI>());

            bodyButton = this.GetChildComponent<Button>("ButtonRouTi");
            bodyButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<BodyUI>());

            soulButton = this.GetChildComponent<Button>("ButtonLingHun");
            soulButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<SoulUI>());

            gongfaButton = this.GetChildComponent<Button>("ButtonGongFa");
            gongfaButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<GongFaUI>());

            benmingButton = this.GetChildComponent<Button>("ButtonBenMing");
            benmingButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<BenMingUI>());

            zhenfaButton = this.GetChildComponent<Button>("ButtonZhenFa");
            zhenfaButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<ZhenFaUI>());

            fuzhouButton = this.GetChildComponent<Button>("ButtonZhiFu");
            fuzhouButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<FuZhouUI>());

            kuileiButton = this.GetChildComponent<Button>("ButtonKuiLei");
            kuileiButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<KuiLeiUI>());

            chongwuButton = this.GetChildComponent<Button>("ButtonChongWu");
            chongwuButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<ChongWuUI>());

            lilianButton = this.GetChildComponent<Button>("ButtonLiLian");
            lilianButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<LiLianUI>());

            zongmenButton = this.GetChildComponent<Button>("ButtonZongMen");
            zongmenButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<ZongMenUI>());

            daotuButton = this.GetChildComponent<Button>("ButtonDaoTu");
            daotuButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<DaoTuUI>());

            daolvButton = this.GetChildComponent<Button>("ButtonDaoLv");
            daolvButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<DaoLvUI>());

            zhuanshengButton = this.GetChildComponent<Button>("ButtonZhuanSheng");
            zhuanshengButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<ZhuanShengUI>());

            settingButton = this.GetChildComponent<Button>("ButtonSetting");
            settingButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<SettingUI>());

            chengHaoButton = this.GetChildComponent<Button>("ButtonPlayerTitle");
            chengHaoButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<ChengHaoUI>());
            // The title button appears only once the player holds at least one title. This is
            // checked only at start, and SetButtonsStatus never touches it.
            chengHaoButton.gameObject.SetActive(player.ChengHao.ChengHaos.Count > 0);

            // This runs after all buttons are assigned, because SetButtonStatus dereferences each
            // one.
            SetButtonsStatus();

            BuildLog();
        }

        protected override void UpdateCore()
        {
            base.UpdateCore();
            
            // Feature buttons are evaluated again on each update so that a level gain can reveal
            // or highlight them.
            SetButtonsStatus();

            NeedUpdate = false;
        }

        /// <summary>
        /// Each call pairs a data list with its button and FeatureType. A new feature needs an
        /// entry here as well as a button lookup in StartCore.
        /// </summary>
        private void SetButtonsStatus()
        {
            SetButtonStatus(GameData.Instance.DanYaos, liandanButton, FeatureType.LianDan);
            SetButtonStatus(GameData.Instance.Equipments, lianqiButton, FeatureType.LianQi);
            SetButtonStatus(GameData.Instance.ZiZhis, ziZhiButton, FeatureType.ZiZhi);
            SetButtonStatus(GameData.Instance.Bodies, bodyButton, FeatureType.Body);
            SetButtonStatus(GameData.Instance.Souls, soulButton, FeatureType.Soul);
            SetButtonStatus(GameData.Instance.GongFas, gongfaButton, FeatureType.GongFa);
            SetButtonStatus(GameData.Instance.BenMings, benmingButton, FeatureType.BenMing);
            SetButtonStatus(GameData.Instance.ZhenFas, zhenfaButton, FeatureType.ZhenFa);
            SetButtonStatus(GameData.Instance.FuZhous, fuzhouButton, FeatureType.FuZhou);
            SetButtonStatus(GameData.Instance.KuiLeis, kuileiButton, FeatureType.KuiLei);
            SetButtonStatus(GameData.Instance.ChongWus, chongwuButton, FeatureType.ChongWu);
            SetButtonStatus(GameData.Instance.LiLians, lilianButton, FeatureType.LiLian);
            SetButtonStatus(GameData.Instance.ZongMens, zongmenButton, FeatureType.ZongMen);
            SetButtonStatus(GameData.Instance.DaoTus, daotuButton, FeatureType.DaoTu);
            SetButtonStatus(GameData.Instance.DaoLvs, daolvButton, FeatureType.DaoLv);
            SetButtonStatus(GameData.Instance.ZhuanShengs, zhuanshengButton, FeatureType.ZhuanSheng);
        }

        /// <summary>
        /// Expects allBuffs to be non-empty, because entry 0 decides visibility: the button is
        /// hidden while that entry's RequiredLevel is above the player level.
        /// </summary>
        private void SetButtonStatus(List<BuffFeatureData> allBuffs,Button button,FeatureType featureType)
        {
            var firstBuff = allBuffs[0];
            if (firstBuff.RequiredLevel > player.Level)
            {
                button.gameObject.SetActive(false);
            }
            else
            {
                button.gameObject.SetActive(true);
                var feature = Helper.GetBaseFeature(player, featureType);
                // The Value of the most recently made item, or 0 when nothing has been made yet.
                var itemValue = 0;
                if (feature.MadeItems.Count > 0)
                {
                    itemValue = feature.MadeItems[feature.MadeItems.Count - 1].Value;
                }

                // The button is only shown when entry 0 is within reach. When Global.Player is the
                // cached player, this list therefore holds at least that entry, and indexing its
                // last element is valid.
                var currentBuffs = allBuffs.FindAll(b => b.RequiredLevel <= Global.Player.Level);

                var featureName = Constant.GetFeatureName(featureType);
                // Highlight in either of two cases. The first is when fewer items are made than
                // buffs are unlocked. The second is when the last unlocked buff still has room
                // (itemValue below its MaxCount) and its RequiredLevel plus itemValue does not
                // exceed the player level. Example: 3 buffs unlocked, 3 made, itemValue 2,
                // MaxCount 5, RequiredLevel 100. At level 101 the sum 102 is too high, so the
                // plain name shows; at level 102 the label turns blue.
                if ((feature.MadeItems.Count  <  currentBuffs.Count) 
                    || ((itemValue < currentBuffs[currentBuffs.Count-1].MaxCount)
                    &&!(currentBuffs[currentBuffs.Count-1].RequiredLevel+itemValue>Global.Player.Level)))
                {
                    button.GetChildComponent<Text>("Text").text = Helper.GetColoredText(featureName + "！", Colors.Blue);
                }
                else
                {
                    button.GetChildComponent<Text>("Text").text = featureName;
                }
            }
        }

        private void BuildLog()
        {
            logText = this.GetChildComponent<Text>("TextXiuZhenLog");
            var logBuilder = new StringBuilder();
            // Walks the log backwards so the newest event is printed first.
            for(int i = player.LogEvents.Count-1; i >= 0; i--)
            {
                var logEvent = player.LogEvents[i];
                // Entry 0 is converted to years. Entry 1 is 0 for the starting event and otherwise
                // holds a level code.
                var age = Helper.GetAgeInYears(logEvent[0]);
                if(logEvent[1] == 0)
                {
                    logBuilder.AppendLine(string.Format("第<color={2}>{0}</color>年,<color={2}>{1}</color>开始修真之旅", age, player.Name, Colors.Green));
                }
                else
                {
                    // The level code is multiplied by ten and increased by one before the lookup,
                    // so a code of 2 becomes level 21.
                    logBuilder.AppendLine(string.Format("第<color={3}>{0}</color>年,<color={3}>{1}</color>历经千辛万苦，突破至<color={3}>{2}</color>境界",
                        age, player.Name, GetPlayerLocationName((int)(logEvent[1]*10)+1),Colors.Green));
                }
            }

            logText.text = logBuilder.ToString();
        }

        /// <summary>
        /// Splits an overall level into a location of 100 levels and a colour round of 20 levels.
        /// Example: level 124 gives location 2, level 24 within it, and round 2. Level 100 gives
        /// location 1, value 100 and round 5.
        /// </summary>
        private string GetPlayerLocationName(int level)
        {
            // Both Find calls must hit an entry, since their results are dereferenced without a
            // check.
            var levelData = GameData.Instance.Levels.Find(l => l.Level == level);
            var locationId = ((level - 1) / 100 + 1);
            var locationData = GameData.Instance.Locations.Find(l=>l.Id==locationId);
            var locationName = Helper.GetColoredText(locationData.Name, locationData.ColorId);
            var levelValue = ((level - 1) % 100 + 1);
            var round = (levelValue - 1) / 20 + 1;
            // The round number, 1 to 5, is passed as the colour argument, so the level name
            // changes colour every 20 levels.
            var roundName = Helper.GetColoredText(levelData.Name, round);
            return locationName + "·" + roundName;
        }
    }
}
