/*
 * Renders one row of a ranking list from a RankingRecord and a RankType stored on the component
 * under the keys record and rankType. StartCore fills four text fields once: the record's Id, the
 * name with any title above it, the level with any reincarnation tier above it, and a value column
 * whose content depends on the rank type, with the clan above it. UpdateCore only clears
 * NeedUpdate, so the row is not redrawn after start.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class RankingItemUI : BaseUI
    {
        private Text indexText;
        private Text nameText;
        private Text levelText;
        private Text valueText;

        protected override void StartCore()
        {
            indexText = this.GetChildComponent<Text>("TextIndex");
            nameText = this.GetChildComponent<Text>("TextName");
            levelText = this.GetChildComponent<Text>("TextLevel");
            // The value column is bound to the child named TextAge, although some rank types show
            // other values in it.
            valueText = this.GetChildComponent<Text>("TextAge");

            var record = this.Get<RankingRecord>("record");
            var rankType = this.Get<RankType>("rankType");
            indexText.text = record.Id.ToString();
            nameText.text = GetNameText(record);
            // The XianYuan suffix is shown only on SameArea rankings.
            levelText.text = GetLevelText(record, rankType==RankType.SameArea);
            valueText.text = GetValueText(record, rankType);
        }

        protected override void UpdateCore()
        {
            base.UpdateCore();
            
            NeedUpdate = false;
        }

        private string GetNameText(RankingRecord record)
        {
            var nameText = record.Name;
            var chengHaoText = string.Empty;
            // A ChengHaoId of 0 means no title. An Id with no matching title also leaves the name
            // unchanged.
            if (record.ChengHaoId != 0)
            {
                var chengHao = GameData.Instance.ChengHaos.Find(c=>c.Id==record.ChengHaoId);
                if (chengHao != null)
                {
                    // Titles with Id up to 5 use their Name as a format string filled with a
                    // location name, taking ChengHaoCount as the location Id. That location must
                    // exist.
                    if (record.ChengHaoId <= 5)
                    {
                        var location = GameData.Instance.Locations.Find(l => l.Id == record.ChengHaoCount);
                        chengHaoText = Helper.GetColoredText(string.Format(chengHao.Name, location.Name), chengHao.ColorId);
                    }
                    else
                    {
                        // Other titles append the count after a dot only when it is positive.
                        if (record.ChengHaoCount > 0)
                        {
                            chengHaoText = Helper.GetColoredText(chengHao.Name + "·" + record.ChengHaoCount.ToString(), chengHao.ColorId);
                        }
                        else
                        {
                            chengHaoText = Helper.GetColoredText(chengHao.Name,chengHao.ColorId);
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(chengHaoText))
            {
                // The title goes on its own line above the plain name.
                nameText = string.Join(Helper.NewLine, chengHaoText, record.Name);
            }

            return nameText;
        }

        private string GetLevelText(RankingRecord record, bool showXianYuan)
        {
            // LunHui is a JSON array of ints, and the largest one selects the tier shown.
            var lunHuis = JsonMapper.ToObject<List<int>>(record.LunHui);
            // Starting at -1 means an empty array looks up Id -1, which yields no tier line unless
            // such an entry exists.
            var maxLunHui = -1;
            foreach(var luHui in lunHuis)
            {
                if (maxLunHui < luHui)
                {
                    maxLunHui = luHui;
                }
            }

            var data = GameData.Instance.LunHuis.Find(l=>l.Id== maxLunHui);
            var lunHui = string.Empty;
            if (data != null)
            {
                lunHui = Helper.GetColoredText(data.Name, data.ColorId);
            }

            var levelData = GameData.Instance.Levels[record.Level - 1];

            var xianyuan = string.Empty;
            if (showXianYuan)
            {
                // Appended to the level name after a dot, in green.
                xianyuan = string.Format("·{0}", Helper.GetColoredText(record.XianYuan.ToString(), Colors.Green));
            }
            var levelText = Helper.GetPlayerLevelName(record.Level)+xianyuan;

            if (!string.IsNullOrEmpty(lunHui))
            {
                // The tier, if any, is placed on the line above the level.
                levelText = string.Join(Helper.NewLine, lunHui, levelText);
            }

            return levelText;
        }

        private string GetValueText(RankingRecord record, RankType rankType)
        {
            var valueText = string.Empty;
            var nameText = string.Empty;

            // The clan name, with a leader suffix when IsZuZhang is 1, goes above the value. No
            // matching clan means no clan line.
            var zhongzu = GameData.Instance.ZhongZus.Find(z => z.Id == record.ZhongZuId);
            if (zhongzu != null)
            {
                var zhongzuName = zhongzu.Name;
                if (record.IsZuZhang == 1)
                {
                    zhongzuName += "·族长";
                }
                nameText = Helper.GetColoredText(zhongzuName, Colors.Green);
            }


            // Any rank type without a case leaves the value empty, so only the clan line would
            // show.
            switch (rankType)
            {
                case RankType.DaoHang:
                    var daohang = DaoHang.GetDaoHangValue(record.DaoHang);
                    
                    // Above 10000 years, only the years are shown. Exactly 10000 or fewer shows
                    // years and days, so 10000 years and 3 days keeps both parts.
                    if (daohang.Years > 10000L)
                    {
                        valueText = string.Format("{0}年", daohang.Years);
                    }
                    else
                    {
                        valueText = string.Format("{0}年{1}天", daohang.Years, daohang.Days);
                    }
                    break;
                case RankType.ShiDao:
                    valueText = record.ShiDaoJiFen.ToString();
                    break;
                // These four rank types all show the age converted to years.
                case RankType.Total:
                case RankType.SameLevel:
                case RankType.SameArea:
                case RankType.ZhongZu:
                    valueText = Helper.GetAgeInYears(record.Age).ToString() + "年";
                    break;
                case RankType.JinDi:
                    valueText = record.JinDiLevel.ToString() + " 层";
                    break;
                case RankType.ChuDao:
                    valueText = record.ChuDao.ToString();
                    break;
            }

            if (!string.IsNullOrEmpty(nameText))
            {
                valueText = string.Join(Helper.NewLine, nameText, valueText);
            }

            return valueText;
        }
    }
}
