/*
 * Shows the JinDi screen: eight race toggles, a ShengWang summary line, an explored-layer total, a
 * scrolling list of JinDiItemUI rows and a ShouHu button. Turning a toggle on records its race id
 * in currentZhongZuId and rebuilds the list. UpdateCore then redraws the two summary lines for
 * that race. StartCore preselects the player's own race, requests the ShouHu status and subscribes
 * to three messages, which DestroyCore removes. ShouHu status and ShengWang messages only set
 * NeedUpdate or change the button text. A TiaoZhanJinDi battle message opens a battle record
 * screen.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class JinDiUI : BaseUI
    {
        private Text shengWangText;
        private Text jinDiExploreText;
        private Text shouHuText;
        private Toggle renZuButton;
        private Toggle moZuButton;
        private Toggle yuZuButton;
        private Toggle xueZuButton;
        private Toggle wuZuButton;
        private Toggle yaoZuButton;
        private Toggle manZuButton;
        private Toggle mingZuButton;
        private Button lueDuoButton;
        private Button shouHuButton;
        private Transform content;
        private string originalButtonValue;
        private int currentZhongZuId;
        private Player player;
        /// <summary>
        /// Maps race ids 1 to 8 to their toggles. ShengWangChanged and ShouHuButtonClick look up
        /// the selected race through this map.
        /// </summary>
        private Dictionary<int, Toggle> zhongZuButtons;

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
            shengWangText = this.GetChildComponent<Text>("TextBuff");
            jinDiExploreText = this.GetChildComponent<Text>("TextCount");
            renZuButton = this.GetChildComponent<Toggle>("ButtonAction");
            moZuButton = this.GetChildComponent<Toggle>("ButtonAction (1)");
            yuZuButton = this.GetChildComponent<Toggle>("ButtonAction (2)");
            xueZuButton = this.GetChildComponent<Toggle>("ButtonAction (3)");
            wuZuButton = this.GetChildComponent<Toggle>("ButtonAction (4)");
            yaoZuButton = this.GetChildComponent<Toggle>("ButtonAction (5)");
            manZuButton = this.GetChildComponent<Toggle>("ButtonAction (6)");
            mingZuButton = this.GetChildComponent<Toggle>("ButtonAction (7)");
            lueDuoButton = this.GetChildComponent<Button>("ButtonLueDuo");
            shouHuButton = this.GetChildComponent<Button>("ButtonShouHu");
            shouHuText = shouHuButton.GetChildComponent<Text>("Text");
            content = this.GetChildComponent<Transform>("ScrollViewVertical/Viewport/Content");

            zhongZuButtons = new Dictionary<int, Toggle>();

            // Only the switch to on is acted upon, so the toggle being turned off does not trigger
            // a second rebuild.
            renZuButton.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                    ClickZhongZuButton(1);
            });
            zhongZuButtons[1] = renZuButton;


            moZuButton.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                    ClickZhongZuButton(2);
            });
            zhongZuButtons[2] = moZuButton;


            yuZuButton.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                    ClickZhongZuButton(3);
            });
            zhongZuButtons[3] = yuZuButton;


            xueZuButton.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                    ClickZhongZuButton(4);
            });
            zhongZuButtons[4] = xueZuButton;


            wuZuButton.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                    ClickZhongZuButton(5);
            });
            zhongZuButtons[5] = wuZuButton;


            yaoZuButton.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                    ClickZhongZuButton(6);
            });
            zhongZuButtons[6] = yaoZuButton;


            manZuButton.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                    ClickZhongZuButton(7);
            });
            zhongZuButtons[7] = manZuButton;


            mingZuButton.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                    ClickZhongZuButton(8);
            });
            zhongZuButtons[8] = mingZuButton;


            shouHuButton.onClick.AddListener(ShouHuButtonClick);
            lueDuoButton.gameObject.SetActive(false);
            shouHuButton.gameObject.SetActive(true);
            originalButtonValue = shouHuText.text;

            // currentZhongZuId is set before isOn. Setting isOn can raise the listener above,
            // which rebuilds the list. FillZhongZuContent begins with RemoveChildren on the
            // content, so the explicit call that follows rebuilds rather than adding a second set
            // of rows.
            if (zhongZuButtons.ContainsKey(player.ZhongZu.Id))
            {
                currentZhongZuId = player.ZhongZu.Id;
                (zhongZuButtons[player.ZhongZu.Id]).isOn = true;

                FillZhongZuContent(player.ZhongZu.Id);
            }

            SendCommonRequest(RequestType.GetShouHuJinDiStatus);
            // Draws the button from the status already held on the player, without waiting for any
            // message.
            ShouHuJinDiStatus(null);

            MessageCenter.AddMsgListener("ShouHuJinDiStatusChanged", ShouHuJinDiStatus);
            MessageCenter.AddMsgListener("ShengWangChanged", ShengWangChanged);
            MessageCenter.AddMsgListener("BATTLE", BattleCallback);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("ShouHuJinDiStatusChanged", ShouHuJinDiStatus);
            MessageCenter.RemoveMsgListener("ShengWangChanged", ShengWangChanged);
            MessageCenter.RemoveMsgListener("BATTLE", BattleCallback);
        }

        protected override void UpdateCore()
        {
            shengWangText.text = GetZhongZuRelationship(currentZhongZuId);
            jinDiExploreText.text = GetJinDiSummary(currentZhongZuId);
            NeedUpdate = false;
        }

        private string GetJinDiSummary(int zhongZuId)
        {
            var jinDiCount = 0;
            // Sums the layers of every JinDi of the race, and separately the explored layers in
            // the player's records of that race. For example, two JinDis of 10 layers with 7 and 2
            // explored give "9/20".
            foreach (var jinDi in GameData.Instance.JinDis)
            {
                if (jinDi.ZhongZu == zhongZuId)
                {
                    jinDiCount += jinDi.LayersCount;
                }
            }

            var jinDiPassCount = 0;
            foreach (var jinDiItem in player.JinDi.Items)
            {
                if (jinDiItem.ZhongZuId == zhongZuId)
                {
                    jinDiPassCount += jinDiItem.ExploredLevel;
                }
            }
            return string.Format("{0}/{1}", jinDiPassCount, jinDiCount);
        }

        private void ShouHuJinDiStatus(object obj)
        {
            if (player.JinDi.ShouHuTask != null)
            {
                // For example, TotalTimes 3 passes 30000 as the countdown length.
                var coolDownTime = 10000 * player.JinDi.ShouHuTask.TotalTimes;
                UpdateCountDownText(player.JinDi.ShouHuTask.StartTime, coolDownTime, shouHuText);
            }
            else
            {
                shouHuText.text = originalButtonValue;
            }
            // Also schedules UpdateCore, so the summary lines are redrawn with the button.
            NeedUpdate = true;
        }

        private void BattleCallback(object obj)
        {
            var response = (BattleResponseModel)obj;
            if (response.BattleType == BattleResultType.TiaoZhanJinDi)
            {
                var ui = UIManagerAdaptor.LoadUI<BattleRecordUI>();
                ui.BattleResponseModel = response;
                ui.Start();
                UIManager.ShowIUI(ui);
            }
        }

        private void ShengWangChanged(object obj)
        {
            // The message payload is a race id; only a change for the race whose toggle is on
            // causes a redraw.
            var zhongZuId = (int)obj;

            if (zhongZuButtons[zhongZuId].isOn)
            {
                NeedUpdate = true;
            }
        }

        private void ShouHuButtonClick()
        {
            // The checks run in order: a running ShouHu task first, then the remaining count. No
            // request is sent if either check fails.
            if (player.JinDi.ShouHuTask != null)
            {
                PopupMessageManager.AddWarning("正在守护禁地");
                return;
            } 

            var times = player.JinDi.ShouHuTimes;

            if (times <= 0)
            {
                PopupMessageManager.AddWarning("今日已守护禁地，请明日再进行尝试");
                return;
            }

            // Uses the first toggle found on and falls back to the player's own race when none is
            // on.
            var zhongZuid = player.ZhongZu.Id;
            foreach (var t in zhongZuButtons)
            {
                if (t.Value.isOn)
                {
                    zhongZuid = t.Key;
                    break;
                }
            }

            SendCommonRequest(RequestType.ShouHuJinDi, zhongZuid);
        }

        private void ClickZhongZuButton(int zhongZuId)
        {
            currentZhongZuId = zhongZuId;

            FillZhongZuContent(zhongZuId);
            NeedUpdate = true;
        }

        private void FillZhongZuContent(int zhongZuId)
        {
            UIManager.RemoveChildren(content);

            var shouldClose = false;
            var shengWang = player.ShengWang.Items.Find(s => s.ZhongZu == zhongZuId).ShengWangValue;
            // The layer count and Id of the first JinDi listed for the race are used for every
            // JinDi of that race. The formulas below treat later Ids as consecutive offsets from
            // that first Id.
            var layer = GameData.Instance.JinDis.Find(j=>j.ZhongZu == zhongZuId).LayersCount;
            var firstJinDiId = GameData.Instance.JinDis.Find(j=>j.ZhongZu == zhongZuId).Id;
            foreach (var item in GameData.Instance.JinDis)
            {
                if (item.ZhongZu == zhongZuId)
                {
                    // For example, with 10 layers per JinDi the first needs 30 ShengWang and
                    // ActivedLevel. The next needs (1 * 10 + 1) * 30 = 330 and 10 + ActivedLevel.
                    // Each threshold matches the ShengWang at which JinDiItemUI.GetExploredLevel
                    // opens that entry's first layer.
                    var requireShengWang = ((item.Id - firstJinDiId) * layer + 1) * 30;
                    var requireLevel = (item.Id - firstJinDiId) * layer + JinDi.ActivedLevel;
                    var condition = shengWang >= requireShengWang && (requireLevel <= player.Level);
                    // Rows are added while requirements are met. The first unmet row is still
                    // added, shown locked by its own overlay. After that, only rows whose
                    // requirements are met are added.
                    if (condition || !shouldClose)
                    {
                        CreateChildUIFromPrefab<JinDiItemUI>(content, ui =>
                        {
                            ui.Set("jinDiData", item);
                            ui.Set("requireShengWang", requireShengWang);
                            ui.Set("requireLevel", requireLevel);
                        });
                        if (!condition)
                        {
                            shouldClose = true;
                        }
                    }
                }
            }
        }

        private string GetZhongZuRelationship(int activeZhongZuId)
        {
            var shengWang = player.ShengWang.Items.Find(s => s.ZhongZu == activeZhongZuId).ShengWangValue;
            var shengWangDataList = GameData.Instance.ShengWangs;
            string zhongZuRelationship = string.Empty;
            // Tier i - 1 is picked where tier i is the first whose NeedShengWang exceeds the
            // value, so the list is expected to ascend. For example, with needs 0, 100 and 500, a
            // value of 250 stops at i = 2 and picks tier 1, giving "name(250)".
            for (int i = 1; i < shengWangDataList.Count; i++)
            {
                if (shengWang < shengWangDataList[i].NeedShengWang)
                {
                    zhongZuRelationship = shengWangDataList[i - 1].Name.GetColoredText(shengWangDataList[i - 1].ColorId);
                    break;
                }
            }

            // Reached when no tier's NeedShengWang exceeds the value, including a single-tier list
            // where the loop never runs; the last tier is then used.
            if (string.IsNullOrEmpty(zhongZuRelationship))
            {
                zhongZuRelationship = shengWangDataList[shengWangDataList.Count - 1].Name.GetColoredText(shengWangDataList[shengWangDataList.Count - 1].ColorId);
            }

            return string.Format("{0}({1})", zhongZuRelationship, shengWang);

        }
    }
}
