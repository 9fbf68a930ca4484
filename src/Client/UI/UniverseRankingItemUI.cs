/*
 * Fills one row of the universe ranking list. It reads the "record" and "rankType" values that the
 * parent set through Set before StartCore runs, and writes index, name, level and value texts
 * once. Afterwards UpdateCore only clears NeedUpdate, because the row never changes.
 */
using UnityEngine;

using UnityEngine.UI;

using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class UniverseRankingItemUI : BaseUI
    {
        private Text indexText;
        private Text nameText;
        private Text levelText;
        private Text valueText;

        protected override void StartCore()
        {
            indexText = GetChildComponent<Text>("TextIndex");
            nameText = GetChildComponent<Text>("TextName");
            levelText = GetChildComponent<Text>("TextLevel");
            valueText = GetChildComponent<Text>("TextAge");

            UniverseRankingRecord record = Get<UniverseRankingRecord>("record");
            UniverseRankType rankType = Get<UniverseRankType>("rankType");

            indexText.text = record.Id.ToString();
            nameText.text = GetNameText(record);
            levelText.text = GetLevelText(record);
            valueText.text = GetValueText(record, rankType);
        }

        protected override void UpdateCore()
        {
            base.UpdateCore();

            NeedUpdate = false;
        }

        private string GetNameText(UniverseRankingRecord record)
        {
            // The name colour comes from the location matching the record's main level, which is
            // shifted down by one to form an index. This expects GetMainLevel to return at least
            // 1; for example, 3 selects Locations[2].
            LocationData locationData = GameData.Instance.Locations[Helper.GetMainLevel(record.Level, 10) - 1];
            string nameText = Helper.GetColoredText(record.Name, locationData.ColorId);
            // Produces two lines: the owner name on top, then the coloured universe name.
            return string.Join(Helper.NewLine, record.OnwerName, nameText);
        }

        private string GetLevelText(UniverseRankingRecord record)
        {
            // Combines the universe level text and Shang with a middle dot.
            return string.Format("{0}·{1}", Helper.GetUniverseLevel(record.Level), record.Shang);
        }

        private string GetValueText(UniverseRankingRecord record, UniverseRankType rankType)
        {
            string result = string.Empty;
            // Total and Level both show age in years. XinYang, FaZhe and TianDao show their counts
            // with a unit suffix. Any other rank type gives an empty string.
            switch (rankType)
            {
                case UniverseRankType.Total:
                    result = Helper.GetAgeInYears(record.Age).ToString() + "年";
                    break;
                case UniverseRankType.Level:
                    result = Helper.GetAgeInYears(record.Age).ToString() + "年";
                    break;
                case UniverseRankType.XinYang:
                    result = record.XinYang.ToString() + "信仰";
                    break;
                case UniverseRankType.FaZhe:
                    result = record.FaZheCount.ToString() + "法则";
                    break;
                case UniverseRankType.TianDao:
                    result = record.TianDaoCount.ToString() + " 修真者";
                    break;
            }
            return result;
        }
    }
}
