/*
 * Runs the QiDao screen: QiDao level, LuDing level, material counts, SaoDang status and a scroll
 * list with one QiDaoItemUI per qualifying XianYuan item. StartCore binds the labels and buttons
 * and sets Content, which FillContentCore uses as the parent for the item rows. The two upgrade
 * buttons build a cost prompt and pass it, with a validation result, to ProcessCommonRequest.
 * BATTLE messages open the battle record for QiLing challenges, and each message sets NeedUpdate
 * so the labels are rewritten.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class QiDaoUI : BaseUI
    {
        private Player player;

        private Text levelText;
        private Text luDingText;
        private Text saoDangText;
        private Text qiLingCountText;
        private Text qiangHuaShiCountText;

        private Button upgradeQiDaoButton;
        private Button upgradeLuDingButton;
        private Button zhuangBeiButton;

        protected override bool IsReturnable => true;

        protected override void StartCore()
        {
            player = Global.Player;

            levelText = this.GetChildComponent<Text>("TextLevel");
            luDingText = this.GetChildComponent<Text>("TextLuDing");
            saoDangText = this.GetChildComponent<Text>("TextSaoDang");
            qiLingCountText = this.GetChildComponent<Text>("TextQiLing");
            qiangHuaShiCountText = this.GetChildComponent<Text>("TextQiangHuaShi");
            Content = this.GetChildComponent<Transform>("ScrollViewVertical/Viewport/Content");
            upgradeQiDaoButton = this.GetChildComponent<Button>("ButtonXiuLian");
            upgradeLuDingButton = this.GetChildComponent<Button>("ButtonUpgradeLuDing");
            zhuangBeiButton = this.GetChildComponent<Button>("ButtonZhuangBei");

            // QiDao upgrade uses GetLevelOrLunHuiLevel, while the ZhuangBei button below uses
            // Player.Level. Both are compared against ZhuangBei.ActivedLevel.
            upgradeQiDaoButton.gameObject.SetActive(player.GetLevelOrLunHuiLevel() >= ZhuangBei.ActivedLevel);

            zhuangBeiButton.gameObject.SetActive(Player.Level >= ZhuangBei.ActivedLevel);

            upgradeQiDaoButton.onClick.AddListener(UpgradeQiDaoButtonClick);

            upgradeLuDingButton.onClick.AddListener(UpgradeLuDingButtonClick);

            zhuangBeiButton.onClick.AddListener(ZhuangBeiButtonClick);

            MessageCenter.AddMsgListener("BATTLE", BattleCallback);
        }

        protected override void DestroyCore()
        {
            MessageCenter.RemoveMsgListener("BATTLE", BattleCallback);
        }

        protected override void UpdateCore()
        {
            levelText.text = player.Equipment.QiDaoLevelName;
            luDingText.text = this.GetLuDingLevelName(player.Equipment.LuDingLevel);
            qiLingCountText.text = player.Materials.QiLing.ToString();
            qiangHuaShiCountText.text = player.Materials.QiangHuaShi.ToString();
            // The SaoDang label shows only when a timestamp and a SaoDangId are both set.
            // SaoDangId indexes Locations from 1.
            if (player.Equipment.SaoDangTimestamp > 0 && player.Equipment.SaoDangId > 0)
            {
                saoDangText.gameObject.SetActive(true);
                var ld = GameData.Instance.Locations[player.Equipment.SaoDangId - 1];
                saoDangText.text = Helper.GetColoredText($"扫荡{ld.Name}中...", ld.ColorId);
            }
            else
            {
                saoDangText.gameObject.SetActive(false);
            }

            NeedUpdate = false;
        }

        protected override void FillContentCore()
        {
            foreach (var item in player.XianYuan.Items)
            {
                // The key "xianYuanItem" must match the one QiDaoItemUI.StartCore reads.
                if (item.RequiredLevel >= ZhuangBei.ActivedLevel)
                {
                    CreateChildUIFromPrefab<QiDaoItemUI>(Content, (ui) => { ui.Set("xianYuanItem", item); });
                }
            }
        }

        private void ZhuangBeiButtonClick()
        {
            // The level is checked again on click, and a warning is shown instead of opening
            // ZhuangBeiUI.
            if (Player.Level < ZhuangBei.ActivedLevel)
            {
                PopupMessageManager.AddWarning(Constant.GetLevelNotEnough(ZhuangBei.ActivedLevel));
                return;
            }
            UIManagerAdaptor.ShowUI<ZhuangBeiUI>();
        }

        private void UpgradeQiDaoButtonClick()
        {
            var needDunWuDianValue = this.GetCountValue(player.Equipment.NeedDunWuDian, player.DunWuDian);
            var needDaoYinValue = string.Empty;
            var needQianNengValue = string.Empty;
            // The DaoYin and QianNeng parts stay empty strings unless NeedDaoYin is positive, so
            // the prompt then lists only DunWuDian.
            if (player.Equipment.NeedDaoYin > 0)
            {
                needDaoYinValue = $"{this.GetCountValue(player.Equipment.NeedDaoYin, player.DaoYin.TotalDaoYin)}道音";
                needQianNengValue = $"{this.GetCountValue(player.Equipment.NeedQianNeng, player.DaoYin.TotalQianNeng)}潜能";
            }
            var message = $"是否消耗{needDunWuDianValue}顿悟{needDaoYinValue}{needQianNengValue}修炼器道?";
            var validationResult = DataValidation.ValidateUpgradeQiDao(this.player);
            this.ProcessCommonRequest(validationResult, message, RequestType.UpgardeQiDao);
        }

        private void UpgradeLuDingButtonClick()
        {
            var needQiangHuaShiValue = this.GetCountValue(player.Equipment.LuDingNeedQiangHuaShi, player.Materials.QiangHuaShi);
            var needQiLingValue = this.GetCountValue(player.Equipment.LuDingNeedQiLing, player.Materials.QiLing);
            var message = $"是否消耗{needQiangHuaShiValue}强化石,{needQiLingValue}器灵升级炼器炉?";
            var validationResult = DataValidation.ValidateUpgradeLuDing(player);
            this.ProcessCommonRequest(validationResult, message, RequestType.UpgardeLuDing);
        }

        private void BattleCallback(object obj)
        {
            var brm = (BattleResponseModel)obj;
            var ui = UIManagerAdaptor.LoadUI<BattleRecordUI>();
            // Only TiaoZhanQiLing results open the record. Every BATTLE message still sets
            // NeedUpdate.
            switch (brm.BattleType)
            {
                case BattleResultType.TiaoZhanQiLing:
                    {
                        ui.BattleResponseModel = brm;
                        ui.Start();
                        UIManager.ShowIUI(ui);
                    }
                    break;
            }

            NeedUpdate = true;
        }

        private string GetLuDingLevelName(int level)
        {
            // Ten levels make up one location step. Level 15 gives index 2, and level 0 gives
            // index 1 because integer division truncates toward zero.
            var ld = GameData.Instance.Locations[(level - 1) / 10 + 1];
            var locationName = ld.Name;
            locationName = locationName.Remove(locationName.Length - 1);
            var subLevel = Helper.GetSubLevel(level, 10);
            var daoColor = subLevel / 2 + 1;

            // Level 0 or below returns this text without using the name or color computed above.
            var levelValue = "无炼器炉";
            if (level > 0)
            {
                levelValue = Helper.GetColoredText($"【{GetLevelName(subLevel, LevelType.Pin)}】", daoColor);
                levelValue = Helper.GetColoredText($"{locationName}阶·炼器炉", ld.ColorId) + "·" + levelValue;
            }
            return levelValue;
        }
    }
}
