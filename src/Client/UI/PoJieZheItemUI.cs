/*
 * One challenger row built from the RankingRecord set as "record". It shows the record's title
 * above its name, together with its level name. Its button validates the player and sends an
 * AttackPoJieZhe request naming that record.
 */
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class PoJieZheItemUI : BaseUI
    {
        private RankingRecord record;
        private Text nameText;
        private Text levelText;
        private Button attackButton;

        protected override void StartCore()
        {
            this.record = this.Get<RankingRecord>("record");

            this.nameText = this.GetChildComponent<Text>("TextName");
            this.levelText = this.GetChildComponent<Text>("TextLevel");

            this.attackButton = this.GetChildComponent<Button>("ButtonActive");
            this.attackButton.onClick.AddListener(this.Attack);
        }

        protected override void UpdateCore()
        {
            var chengHaoData = GameData.Instance.ChengHaos.Find(c => c.Id == this.record.ChengHaoId);
            // ChengHaoCount serves as the location id that fills the title's name format, the same
            // way ChengHaoItemUI fills location-bound titles.
            var locationData = GameData.Instance.Locations.Find(l => l.Id == this.record.ChengHaoCount);
            var chengHao = Helper.GetColoredText(string.Format(chengHaoData.Name, locationData.Name), chengHaoData.ColorId);

            this.nameText.text = chengHao + Helper.NewLine + record.Name;
            this.levelText.text = Helper.GetPlayerLevelName(this.record.Level);
        }

        private void Attack()
        {
            var result = DataValidation.ValidateAttackPoJieZhe(Global.Player);
            // The target is identified by the record's name, and the request goes together with
            // the validation result.
            this.ProcessCommonRequest(result, RequestType.AttackPoJieZhe, this.record.Name);
        }
    }
}
