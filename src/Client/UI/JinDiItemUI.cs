/*
 * Shows one JinDi entry with its name, a challenged/explored layer count, bonus text for the
 * current and next layer, a lock overlay and a challenge button. StartCore reads the jinDiData,
 * requireShengWang and requireLevel values set by the parent list. It fills the labels from the
 * player's matching JinDi item, or from zero progress when there is none, and subscribes to two
 * messages. The message handlers only rebuild the cached count, sunShiContent and huoDeContent
 * strings and raise NeedUpdate. UpdateCore copies those strings into the labels and decides
 * whether the challenge button is visible. DestroyCore removes the same two listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class JinDiItemUI : BaseUI
    {
        private Text nameText;
        private Text countText;
        private Text description;
        private Text sunShiText;
        private Text huoDeText;
        private Button tiaoZhanButton;
        private Button sweepButton;
        private Transform hideItem;
        private JinDiData jinDiData;
        private Player player;
        /// <summary>
        /// Cached display strings. The handlers rebuild them and UpdateCore pushes them to the
        /// labels, so any code that changes them must also set NeedUpdate.
        /// </summary>
        private string count;
        private string sunShiContent;
        private string huoDeContent;
		/// <summary>
		/// Set by the parent through Set before StartCore runs. It is the ShengWang threshold for
		/// unlocking this entry and the baseline that GetExploredLevel counts from.
		/// </summary>
		private int requireShengWang;
		/// <summary>
		/// The player level needed to unlock this entry. It is also added to a layer number to give
		/// the boss level shown in GetNextLevelInfo.
		/// </summary>
		private int requireLevel;

        protected override void StartCore()
        {
            player = Global.Player;
            jinDiData = Get<JinDiData>("jinDiData");
            requireShengWang = Get<int>("requireShengWang");
			requireLevel = Get<int>("requireLevel");
            nameText = this.GetChildComponent<Text>("TextName");
            countText = this.GetChildComponent<Text>("TextCount");
            description = this.GetChildComponent<Text>("TextDescription");
            sunShiText = this.GetChildComponent<Text>("TextSunShi");
            huoDeText = this.GetChildComponent<Text>("TextHuoDe");
            tiaoZhanButton = this.GetChildComponent<Button>("ButtonBoss");
            sweepButton = this.GetChildComponent<Button>("ButtonSweep");
            hideItem = this.GetChildComponent<Transform>("HideItem");
           
			nameText.text = jinDiData.Name;
            tiaoZhanButton.onClick.AddListener(TiaoZhanButtonClick);

            var jinDiItem = player.JinDi.Items.Find(j => j.Id == jinDiData.Id);
            // With no progress record yet, the denominator is the layer count the current
            // ShengWang allows, not a stored value.
            if (jinDiItem == null)
            {
                sunShiContent = GetCurrentLevelInfo(0);
                huoDeContent = GetNextLevelInfo(0);
                var exploredLevel = GetExploredLevel();
                count = string.Format("{0}/{1}", 0, exploredLevel);
            }
            else
            {
                sunShiContent = GetCurrentLevelInfo(jinDiItem.TiaoZhanLevel);
                huoDeContent = GetNextLevelInfo(jinDiItem.TiaoZhanLevel);
                count = string.Format("{0}/{1}", jinDiItem.TiaoZhanLevel, jinDiItem.ExploredLevel);
            }

            countText.text = count;
            description.text = jinDiData.Description;
            sunShiText.text = sunShiContent;
            huoDeText.text = huoDeContent;

            var shengWang = player.ShengWang.Items.Find(s => s.ZhongZu == jinDiData.ZhongZu).ShengWangValue;
			// The overlay covers the entry when either threshold is unmet; both must hold for it
			// to be hidden.
			if (shengWang < requireShengWang || player.Level < requireLevel)
			{
				hideItem.gameObject.SetActive(true);
			}
			else
			{
				hideItem.gameObject.SetActive(false);
			}

            MessageCenter.AddMsgListener("TiaoZhanJinDi", TiaoZhanJinDiCallBack);
            MessageCenter.AddMsgListener("ShengWangChanged", ShengWangChanged);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("TiaoZhanJinDi", TiaoZhanJinDiCallBack);
            MessageCenter.RemoveMsgListener("ShengWangChanged", ShengWangChanged);
        }

        protected override void UpdateCore()
        {
            countText.text = count;   
            sunShiText.text = sunShiContent;
            huoDeText.text = huoDeContent;

            var jinDiItem = player.JinDi.Items.Find(i => i.Id == jinDiData.Id);
            if (jinDiItem != null)
            {
                // Hides the button once every explored layer is challenged, or when (challenged
                // layer + requireLevel) / 100 exceeds GetLunHuiLocation(), the same bound
                // GetNextLevelInfo reports. With no record, visibility is left unchanged.
                if (jinDiItem.TiaoZhanLevel >= jinDiItem.ExploredLevel ||
                    (jinDiItem.TiaoZhanLevel + requireLevel) / 100 > player.GetLunHuiLocation())
                {
                    tiaoZhanButton.gameObject.SetActive(false);
                }
                else
                {
                    tiaoZhanButton.gameObject.SetActive(true);
                }
            }

            // Re-enables the button that TiaoZhanButtonClick disabled, so a click stays blocked
            // until the next UpdateCore pass.
            tiaoZhanButton.enabled = true;
            NeedUpdate = false;
        }

        private void ShengWangChanged(object obj)
        {
            // A ShengWang change can raise the explorable layer count and remove the lock, so the
            // count and overlay are recomputed. The bonus texts depend only on the challenged
            // layer and are left as they are.
            var jinDiItem = player.JinDi.Items.Find(i => i.Id == jinDiData.Id);

            if (jinDiItem == null)
            {
                count = string.Format("{0}/{1}", 0, GetExploredLevel());
            }
            else
            {
                count = string.Format("{0}/{1}", jinDiItem.TiaoZhanLevel, jinDiItem.ExploredLevel);
            }

            var shengWang = player.ShengWang.Items.Find(s => s.ZhongZu == jinDiData.ZhongZu).ShengWangValue;
            hideItem.gameObject.SetActive(shengWang < requireShengWang || player.Level < requireLevel);
            NeedUpdate = true;
        }

        private void TiaoZhanButtonClick()
        {
            // Disabled on every click, including the warning path below; only UpdateCore turns it
            // back on.
            tiaoZhanButton.enabled = false;
            var jinDiItem = player.JinDi.Items.Find(i => i.Id == jinDiData.Id); 
            // No record means nothing is challenged yet, so the request is sent. Otherwise it is
            // sent only while challenged layers lag behind explored ones.
            if (jinDiItem == null || jinDiItem.TiaoZhanLevel < jinDiItem.ExploredLevel)
            {
                SendCommonRequest(RequestType.TiaoZhanJinDi, jinDiData.Id);
            }
            else
            {
                PopupMessageManager.AddWarning(jinDiData.Name + "已全部挑战");
            }
        }

        private void TiaoZhanJinDiCallBack(object obj)
        {
            var jinDiItem = player.JinDi.Items.Find(i => i.Id == jinDiData.Id);
            if (jinDiItem != null)
            {
                // Only refreshes when a record exists; a challenge response for an entry with no
                // record leaves the texts unchanged.
                count = string.Format("{0}/{1}", jinDiItem.TiaoZhanLevel, jinDiItem.ExploredLevel);
                sunShiContent = GetCurrentLevelInfo(jinDiItem.TiaoZhanLevel);
                huoDeContent = GetNextLevelInfo(jinDiItem.TiaoZhanLevel);
                NeedUpdate = true;
            }
        }

        /// <summary>
        /// 可探索的层数
        /// </summary>
        /// <returns>The explored level.</returns>
        private int GetExploredLevel()
        {
            var shengWang = player.ShengWang.Items.Find(s => s.ZhongZu == jinDiData.ZhongZu).ShengWangValue;

            // Each 30 ShengWang above the threshold opens one more layer, and meeting the
            // threshold exactly opens the first. For example, requireShengWang 30 and ShengWang 95
            // give (95 - 30 + 30) / 30 = 3. Integer division truncates toward zero, so ShengWang
            // 10 against 60 gives 0, while 0 against 60 gives -1, which the clamp below raises to
            // 0.
            var exploredLevel = (shengWang - requireShengWang + 30) / 30;
            exploredLevel = exploredLevel >= jinDiData.LayersCount ? jinDiData.LayersCount : exploredLevel;
            exploredLevel = exploredLevel < 0 ? 0 : exploredLevel;
            return exploredLevel;
        }

        /// <summary>
        /// 获取当前层的信息
        /// </summary>
        /// <returns>The current level info.</returns>
        /// <param name="level">Level.</param>
        private string GetCurrentLevelInfo(int level)
        {
            // Layer 5 shows -0.05% and +0.5%. G15 keeps double rounding noise such as 3 * 0.1 =
            // 0.30000000000000004 from appearing as extra digits.
            return string.Format("当前禁地：悟道扫荡耗时-{0:G15}%，道果几率+{1:G15}%", level * 0.01, level * 0.1);
        }

        /// <summary>
        /// 获取下一层的信息
        /// </summary>
        /// <returns>The next level info.</returns>
        /// <param name="level">Level.</param>
        private string GetNextLevelInfo(int level)
        {
            string content;
            // A level at or past LayersCount means every layer of this entry is done.
            if (!(level < jinDiData.LayersCount))
            {
                content = "当前禁地已经挑战完成";
            }
            else if ((level + requireLevel) / 100 > player.GetLunHuiLocation())
            {
                content = "当前位面的禁地已经挑战完成，请道友飞升后再次尝试";
            }
            else
            {
                // The boss level is the layer number plus requireLevel. It feeds both the DaoHang
                // reward and the level name in the text.
                var monsterLevel = level + requireLevel;
                var reward = Helper.GetBaseDaoHang(monsterLevel, true);
                content = string.Format("下一禁地：悟道扫荡耗时-{0:G15}%，道果几率+{1:G15}%\r\n下一Boss：道行{2}年，等级 {3}", (level + 1) * 0.01, (level + 1) * 0.1, reward, monsterLevel.GetPlayerLevelName());
            }
            return content;
        }
    }
}
