/*
 * Item rows for each feature category, each a FeatureItemUI subclass that overrides only the text
 * it shows: the level caption, the action verb and, for the companion row, the display name. Most
 * rows keep a fixed 'not yet' caption for level 0 and pass any positive level to
 * BaseUI.GetLevelName with their own LevelType. The crafting, puppet and exploration rows instead
 * index a static table of eleven captions. Members a class does not override, such as GetName,
 * GetLevelName or ActionName, come from FeatureItemUI.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;


namespace XiuZhen.Client.UI
{
    public class DaoLvItemUI : FeatureItemUI
    {
        protected override string GetName(BuffFeatureData data)
        {
            // Looks up the name set whose Id matches the feature. An entry is expected to exist,
            // because nameData is dereferenced without a check.
            var nameData = GameData.Instance.DaoLvNames.Find(d => d.Id == data.Id);
            var gender = Global.Player.Gender;
            // Gender 2, the undisclosed choice at registration, has no name variant of its own and
            // uses variant 1, so Names.Get only receives 0 or 1.
            if (gender == 2) {
                gender = 1;
            }
            // Joins the feature name, the dot splitter and the gendered name, then wraps the
            // result in the feature's color.
            var name = data.Name + Helper.DotSplitter + nameData.Names.Get(gender).Value;
            return Helper.GetColoredText(name, data.ColorId);
        }

        protected override string GetLevelName(int level)
        {
            var s = "未修炼";
            // Level 0, and any negative level, keeps the unpracticed caption; only positive levels
            // are formatted.
            if (level > 0)
            {
                s = BaseUI.GetLevelName(level, LevelType.Ci);
            }
            return s;
        }

        protected override string ActionName
        {
            get
            {
                return "双修";
            }
        }
    }

    public class GongFaItemUI : FeatureItemUI
    {
        protected override string GetLevelName(int level)
        {
            var s = "未学习此功法";
            if (level > 0)
            {
                s = BaseUI.GetLevelName(level, LevelType.Ji);
            }
            return s;
        }

        protected override string ActionName
        {
            get
            {
                return "研习";
            }
        }
    }

    public class SoulItemUI : FeatureItemUI
    {
        protected override string GetLevelName(int level)
        {
            var s = "未修炼";
            if (level > 0)
            {
                s = BaseUI.GetLevelName(level, LevelType.Chong);
            }
            return s;
        }

        protected override string ActionName
        {
            get
            {
                return "修炼";
            }
        }
    }

    public class BodyItemUI : FeatureItemUI
    {
        protected override string GetLevelName(int level)
        {
            var s = "未修炼";
            if (level > 0)
            {
                s = BaseUI.GetLevelName(level, LevelType.Jie);
            }
            return s;
        }

        protected override string ActionName
        {
            get
            {
                return "修炼";
            }
        }
    }

    public class LianQiItemUI : FeatureItemUI
    {
        /// <summary>
        /// The index equals the number of crafted pieces. Entry 0 is the empty caption and entry n
        /// names n pieces joined by middle dots, with a line break after the fifth so longer lists
        /// wrap. The eleven entries cover levels 0 to 10.
        /// </summary>
        private static readonly string[] levelNames = new string[] { "未炼制装备", "武器", "武器·衣服", "武器·衣服·鞋子", "武器·衣服·鞋子·项链", "武器·衣服·鞋子·项链·戒指", "武器·衣服·鞋子·项链·戒指\r\n帽子", "武器·衣服·鞋子·项链·戒指\r\n帽子·披风", "武器·衣服·鞋子·项链·戒指\r\n帽子·披风·护腕", "武器·衣服·鞋子·项链·戒指\r\n帽子·披风·护腕·腰带", "武器·衣服·鞋子·项链·戒指\r\n帽子·披风·护腕·腰带·饰品" };
        protected override string GetLevelName(int level)
        {
            var s = NoLevelName;
            // Levels of 11 or more fall back to NoLevelName, and whichever caption is chosen is
            // colored green. For example, level 3 selects the entry listing three pieces.
            if (level < levelNames.Length)
            {
                s = levelNames[level];
            }
            return Helper.GetColoredText(s, Colors.Green);
        }

        protected override string ActionName
        {
            get
            {
                return "炼制";
            }
        }
    }

    public class KuiLeiItemUI : FeatureItemUI
    {
        /// <summary>
        /// Same layout as the crafting table, for puppet parts: entry n lists n parts and wraps
        /// after the fifth.
        /// </summary>
        private static readonly string[] levelNames = new string[] { "未炼制傀儡", "躯干", "躯干·头部", "躯干·头部·左手", "躯干·头部·左手·右手", "躯干·头部·左手·右手·披风", "躯干·头部·左手·右手·披风\r\n铠甲", "躯干·头部·左手·右手·披风\r\n铠甲·帽子", "躯干·头部·左手·右手·披风\r\n铠甲·帽子·左脚", "躯干·头部·左手·右手·披风\r\n铠甲·帽子·左脚·右脚", "躯干·头部·左手·右手·披风\r\n铠甲·帽子·左脚·右脚·附灵" };
        protected override string GetLevelName(int level)
        {
            var s = NoLevelName;
            if (level < levelNames.Length)
            {
                s = levelNames[level];
            }
            return Helper.GetColoredText(s, Colors.Green);
        }

        protected override string ActionName
        {
            get
            {
                return "炼制";
            }
        }
    }

    /// <summary>
    /// Only the action verb is overridden; the name and level caption come from FeatureItemUI.
    /// </summary>
    public class DanYaoItemUI : FeatureItemUI
    {
        protected override string ActionName
        {
            get
            {
                return "炼丹";
            }
        }
    }
    public class FuZhouItemUI : FeatureItemUI
    {
        protected override string GetLevelName(int level)
        {
            var s = "未炼制此符咒";
            if (level > 0)
            {
                // The rune suffix follows the formatted level, so a positive level reads as the
                // level name followed by that word.
                s = BaseUI.GetLevelName(level, LevelType.Xing) + "符文";
            }
            return s;
        }

        protected override string ActionName
        {
            get
            {
                return "制符";
            }
        }
    }

    public class BenMingItemUI : FeatureItemUI
    {
        protected override string GetLevelName(int level)
        {
            var s = "未炼制";
            if (level > 0)
            {
                s = BaseUI.GetLevelName(level, LevelType.Pin);
            }
            return s;
        }

        protected override string ActionName
        {
            get
            {
                return "炼制";
            }
        }
    }

    public class DaoTuItemUI : FeatureItemUI
    {
        protected override string GetLevelName(int level)
        {
            var s = "无道徒";
            if (level > 0)
            {
                s = BaseUI.GetLevelName(level, LevelType.Jie);
            }
            return s;
        }

        protected override string ActionName
        {
            get
            {
                return "传道";
            }
        }
    }

    /// <summary>
    /// Overrides only the level caption; the action verb is inherited.
    /// </summary>
    public class ChongWuItemUI : FeatureItemUI
    {
        protected override string GetLevelName(int level)
        {
            var s = "未拥有此宠物";
            if (level > 0)
            {
                s = BaseUI.GetLevelName(level, LevelType.Jie);
            }
            return s;
        }
    }

    public class LiLianItemUI : FeatureItemUI
    {
        /// <summary>
        /// Exploration progress: 0 is unexplored, 1 to 9 map to 10% to 90%, and 10 means fully
        /// explored.
        /// </summary>
        private static readonly string[] levelNames = new string[] { "未探索", "10%", "20%", "30%", "40%", "50%", "60%", "70%", "80%", "90%", "已探索完毕" };
        protected override string GetLevelName(int level)
        {
            // Unlike the crafting rows, this caption is returned uncolored; levels from 11 up get
            // NoLevelName.
            if (level < levelNames.Length)
            {
                return levelNames[level];
            }
            return NoLevelName;
        }

        protected override string ActionName
        {
            get
            {
                return "探索";
            }
        }
    }
}
