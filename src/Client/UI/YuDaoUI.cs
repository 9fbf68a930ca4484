/*
 * Shows the player's YuDao stats and their ChongWu list. StartCore wires the YaoYu and XiuLian
 * buttons and finds the texts and the list container. UpdateCore copies the YuDao values into the
 * texts, and FillContentCore adds one YuDaoChongWuItemUI per ChongWu, passed under the key
 * "chongWu". ShowXiuLianDialog builds a cost prompt and hands it, with a client-side validation
 * result, to ProcessCommonRequest for an UpgradeYuDao request.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    /// <summary>
    /// 驭道界面
    /// </summary>
    public class YuDaoUI : BaseUI
    {
        private Button yaoYuButton;
        private Button xiuLianButton;
        private Text yuDaoLevelText;
        private Text chongWuStatusText;
        private Text yaoHunText;
        private Text neiDanText;
        private Text lingShiText;

        /// <inheritdoc />
        protected override bool IsReturnable => true;

        /// <inheritdoc />
        protected override string ContentUpdateMessage => "ChongWuChanged";

        protected override void StartCore()
        {			
            yaoYuButton = GetChildComponent<Button>("ButtonYaoYu");
            yaoYuButton.onClick.AddListener(() => UIManagerAdaptor.ShowUI<YaoYuUI>());

            xiuLianButton = GetChildComponent<Button>("ButtonXiuLian");
            xiuLianButton.onClick.AddListener(ShowXiuLianDialog);

            yuDaoLevelText = GetChildComponent<Text>("PanelYuDaoLevel/TextLevel");
            chongWuStatusText = GetChildComponent<Text>("PanelChongWuLevel/TextLevel");
            yaoHunText = GetChildComponent<Text>("PanelYaoHun/TextYaoHun");
            neiDanText = GetChildComponent<Text>("PanelYaoDan/TextYaoDan");
            lingShiText = GetChildComponent<Text>("PanelLingShi/TextLingShi");

            Content = GetChildComponent<Transform>("PanelContent/ScrollViewVertical/Viewport/Content");
        }

        protected override void UpdateCore()
        {
            yuDaoLevelText.text = Player.YuDao.LevelName;
            chongWuStatusText.text = Player.YuDao.ChongWus.Count.ToString();
            yaoHunText.text = Player.YuDao.YaoHun.ToString();
            neiDanText.text = Player.YuDao.NeiDan.ToString();
            lingShiText.text = Player.YuDao.LingShiText;

            NeedUpdate = false;
        }

        protected override void FillContentCore()
        {
            foreach (var item in Global.Player.YuDao.ChongWus)
            {
                // Null slots in ChongWus are skipped, so they get no row.
                if (item == null)
                {
                    continue;
                }

                this.CreateChildUIFromPrefab<YuDaoChongWuItemUI>(Content, ui =>
                {
                    ui.Set("chongWu", item);
                });
            }
        }

        private void ShowXiuLianDialog()
        {
            var costDunWuDian = GetCountValue(Player.YuDao.UpgradeNeedDunWuDian, Player.DunWuDian);            
            // Both extra costs default to empty strings so the prompt leaves them out. They are
            // filled only when UpgradeNeedDaoYin is positive, and that same test also gates the
            // QianNeng cost.
            var costDaoYin = string.Empty;
            var costQianNeng = string.Empty;
            if (Player.YuDao.UpgradeNeedDaoYin > 0)
            {
                costDaoYin = GetCountValue(Player.YuDao.UpgradeNeedDaoYin, Player.DaoYin.TotalDaoYin) + "道音";
                costQianNeng = GetCountValue(Player.YuDao.UpgradeNeedQianNeng, Player.DaoYin.TotalQianNeng) + "潜能";
            }

            // Validation runs against Global.Player before any prompt, and ProcessCommonRequest
            // receives its result together with the prompt text and the request type.
            var validationResut = DataValidation.ValidateUpgradeYuDao(Global.Player);
            ProcessCommonRequest(validationResut, $"是否消耗{costDunWuDian}顿悟{costDaoYin}{costQianNeng}修炼驭道?", RequestType.UpgradeYuDao);
        }
    }
}
