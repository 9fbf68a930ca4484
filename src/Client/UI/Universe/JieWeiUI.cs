/*
 * Screen listing a universe's JieWei rows, with JieLing, JieWei count, faith and the LianHua
 * action. StartCore formats the description and decides whether the LianHua button is shown. It
 * then requests LianHua status so the timer data is current. UpdateCore redraws once per
 * NeedUpdate, and FillContentCore builds one JieWeiItemUI per item.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class JieWeiUI : BaseUI
    {
        private Text jieLingText;
        private Text jieWeiText;
        private Text xinYangText;
        private Text descriptionText;

        private Button lianHuaButton;
        private ProgressBarUI progressBar;
        private Text lianHuaCountText;

        protected override bool IsReturnable => true;

        protected override string ContentUpdateMessage => "JieWeiChanged";

        protected override void StartCore()
        {
            jieLingText = GetChildComponent<Text>("TextJieLing");
            jieWeiText = GetChildComponent<Text>("TextJieWei");
            xinYangText = GetChildComponent<Text>("TextXinYang");
            descriptionText = GetChildComponent<Text>("TextDescription");

            lianHuaButton = GetChildComponent<Button>("ButtonLianHua");
            lianHuaCountText = GetChildComponent<Text>("ButtonLianHua/TextSub");
            progressBar = AttachUIToChild<ProgressBarUI>("ProgressBar");

            Content = GetChildComponent<Transform>("Viewport/Content");

            // {0} receives the LianHua limit and {1} the JieWei limit.
            descriptionText.text = string.Format(descriptionText.text, Universe.MaxLianHuaJieLingTimes, Universe.MaxJieWeiCount);

            lianHuaButton.onClick.AddListener(LianHuaButtonClick);

            // Shown only at sufficient level and while the item count is below Level divided by
            // the ratio, using integer division. At Level 7 with a ratio of 3 the limit is 2, so
            // two items hide the button. This is decided only at start.
            lianHuaButton.gameObject.SetActive(Universe.Level>=UniverseConsts.UpgradeRequire.LianHuaJieLingLevel && Universe.jieWeiItems.Count < (Universe.Level/ UniverseConsts.UpgradeRequire.MaxJieWeiCountLevelRatio));

            SendCommonRequest(RequestType.LianHuaJieLingStatus);
        }

        protected override void UpdateCore()
        {
            jieLingText.text = Universe.TotalJieLing.ToString();
            jieWeiText.text = $"{Universe.jieWeiItems.Count} / {Universe.MaxJieWeiCount}";
            xinYangText.text = Universe.TotalFaith.ToString();

            lianHuaCountText.text = $"{Universe.LianHuaJieLingTimes}/{Universe.MaxLianHuaJieLingTimes}";

            // The LianHua timestamp and duration drive the bar. LianHuaFinished re-requests status
            // when it completes.
            UpdateProgressBar(progressBar, Universe.RequestLianHuaJieLingTimestamp, Universe.LianHuaJieLingMilliSeconds, LianHuaFinished);

            NeedUpdate = false;
        }

        private void LianHuaFinished()
        {
            SendCommonRequest(RequestType.LianHuaJieLingStatus);
        }

        private void LianHuaButtonClick()
        {
            var result = DataValidation.ValidatLianHuaJieLing(Player, Universe, Game.Username);
            ProcessCommonRequest(result, RequestType.LianHuaJieLing);
        }

        protected override void FillContentCore()
        {
            foreach (var item in Universe.jieWeiItems)
            {
                // Each item gets a row with no null check, unlike the FaZhe list.
                CreateChildUIFromPrefab<JieWeiItemUI>(Content, (JieWeiItemUI ui) =>
                {
                    ui.Set("jieWeiItem", item);
                });
            }
        }
    }
}
