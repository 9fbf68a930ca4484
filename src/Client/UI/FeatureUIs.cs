/*
 * Defines the concrete feature screens and their item rows. Each FeatureUI<T> subclass only
 * reports its FeatureType and fixes the item row type it lists; everything else comes from the
 * base class. Each item row subclass decides how a numeric level becomes a label and what its
 * action button says. ZiZhiUI also adds a second function button, which reads the player cached at
 * start and checks the player's level before opening ShuXingUI.
 */
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class ZhenFaItemUI : FeatureItemUI
    {
        /// <summary>
        /// A level of 0 or below keeps the fixed unset label. Any positive level is formatted by
        /// the base overload using the Xing level type.
        /// </summary>
        protected override string GetLevelName(int level)
        {
            var levelName = "未布置此阵法";
            if (level > 0)
            {
                levelName = GetLevelName(level, LevelType.Xing);
            }
            return levelName;
        }

        protected override string ActionName {
            get {
                return "布阵";
            }
        }
    }
    public class ZhuanShengItemUI : FeatureItemUI
    {
        /// <summary>
        /// Eleven labels indexed by level: index 0 is the not-started label, 1 to 9 are ten-percent
        /// steps, and 10 is the finished label.
        /// </summary>
        private static string[] levelNames = new string[]
        {
            "未转生","10%","20%","30%","40%","50%","60%","70%","80%","90%","已转生完毕"
        };

        protected override string GetLevelName(int level)
        {
            // Levels 0 to 10 index the table directly. Level 11 or higher falls back to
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
                return "转生";
            }
        }
    }
    public class ZiZhiItemUI : FeatureItemUI
    {
        protected override string GetLevelName(int level)
        {
            // This follows the same pattern as the formation row but uses the Jie level type, so
            // non-positive levels keep the fixed label.
            var levelName = "未具有灵根";
            if (level > 0)
            {
                levelName = GetLevelName(level, LevelType.Jie);
            }
            return levelName;
        }

        protected override string ActionName {
            get {
                return "修炼";
            }
        }
    }
    public class ZongMenItemUI : FeatureItemUI
    {
        /// <summary>
        /// Rank titles by level. Index 0 is the not-joined label and index 10 is the highest title.
        /// </summary>
        private static string[] levelNames = new string[]
        {
            "未加入","外门弟子","内门弟子","核心弟子","真传弟子","执事","长老","护法","供奉","掌门","太上长老"
        };

        protected override string GetLevelName(int level)
        {
            var levelName = NoLevelName;
            if (level < levelNames.Length)
            {
                levelName = levelNames[level];
            }
            // Unlike the other rows, the result is always wrapped in green, including the
            // NoLevelName fallback for level 11 and up.
            return Helper.GetColoredText(levelName, Colors.Green);
        }

        protected override string ActionName {
            get {
                return "升职";
            }
        }
    }
    /// <summary>
    /// Each screen below differs only in the FeatureType it reports. LianDanUI lists DanYaoItemUI
    /// rows instead of a row type named after itself.
    /// </summary>
    public class BenMingUI : FeatureUI<BenMingItemUI>
    {
        protected override FeatureType FeatureType {
            get {
                return FeatureType.BenMing;
            }
        }
    }
    public class BodyUI : FeatureUI<BodyItemUI>
    {
        protected override FeatureType FeatureType {
            get {
                return FeatureType.Body;
            }
        }
    }
    public class ChongWuUI : FeatureUI<ChongWuItemUI>
    {

        protected override FeatureType FeatureType {
            get {
                return FeatureType.ChongWu;
            }
        }
    }
    public class DaoLvUI : FeatureUI<DaoLvItemUI>
    {
        protected override FeatureType FeatureType {
            get {
                return FeatureType.DaoLv;
            }
        }
    }
    public class DaoTuUI : FeatureUI<DaoTuItemUI>
    {
        protected override FeatureType FeatureType {
            get {
                return FeatureType.DaoTu;
            }
        }
    }
    public class FuZhouUI : FeatureUI<FuZhouItemUI>
    {
        protected override FeatureType FeatureType {
            get {
                return FeatureType.FuZhou;
            }
        }
    }
    public class GongFaUI : FeatureUI<GongFaItemUI>
    {

        protected override FeatureType FeatureType {
            get {
                return FeatureType.GongFa;
            }
        }
    }
    public class KuiLeiUI : FeatureUI<KuiLeiItemUI>
    {
        protected override FeatureType FeatureType {
            get {
                return FeatureType.KuiLei;
            }
        }
    }
    public class LianDanUI : FeatureUI<DanYaoItemUI>
    {
        protected override FeatureType FeatureType {
            get {
                return FeatureType.LianDan;
            }
        }
    }
    public class LianQiUI : FeatureUI<LianQiItemUI>
    {
        protected override FeatureType FeatureType {
            get {
                return FeatureType.LianQi;
            }
        }
    }
    public class LiLianUI : FeatureUI<LiLianItemUI>
    {

        protected override FeatureType FeatureType {
            get {
                return FeatureType.LiLian;
            }
        }
    }
    public class SoulUI : FeatureUI<SoulItemUI>
    {

        protected override FeatureType FeatureType {
            get {
                return FeatureType.Soul;
            }
        }
    }
    public class ZhenFaUI : FeatureUI<ZhenFaItemUI>
    {
        protected override FeatureType FeatureType {
            get {
                return FeatureType.ZhenFa;
            }
        }
    }
    public class ZhuanShengUI : FeatureUI<ZhuanShengItemUI>
    {
        protected override FeatureType FeatureType {
            get {
                return FeatureType.ZhuanSheng;
            }
        }
    }
    public class ZiZhiUI : FeatureUI<ZiZhiItemUI>
    {
        /// <summary>
        /// Cached in StartCore and read by the click handler, so a click before StartCore would
        /// find it null.
        /// </summary>
        private Player player;

        protected override FeatureType FeatureType {
            get {
                return FeatureType.ZiZhi;
            }
        }

        protected override void StartCore()
        {
            base.StartCore();
            player = Global.Player;
            // The second function button is hidden after the base setup has run. The click handler
            // below only matters while that button is active.
            Function2Button.gameObject.SetActive(false);
        }

        protected override string Function2Name
        {
            get {
                return "内视";
            }
        }

        protected override void Function2ButtonClick()
        {
            // Players below level 10000 only get a warning built from the same threshold. At 10000
            // and above, ShuXingUI opens.
            if (player.Level < 10000)
            {
                PopupMessageManager.AddWarning(Constant.GetLevelNotEnough(10000));
            }
            else
            {
                UIManagerAdaptor.ShowUI<ShuXingUI>();
            }
        }
    }
    public class ZongMenUI : FeatureUI<ZongMenItemUI>
    {

        protected override FeatureType FeatureType {
            get {
                return FeatureType.ZongMen;
            }
        }
    }
    
}
