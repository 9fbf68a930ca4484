/*
 * Holds the Chinese display text for the client UI: fixed labels, and lookups that turn feature,
 * resource, attribute and element (XiangXing) values into names, colors and DaoFa descriptions.
 * Each lookup is a switch with a catch-all default, so an unlisted value still gets a label.
 * Several build on each other: the XiangXing names all start from GetXiangXingSimpleName, and
 * GetDaoFaDescription combines GetAttrName, the XiangXing effect names and Colors.
 */
using XiuZhen.Data;

namespace XiuZhen.Client
{
    /// <summary>
    /// 界面文字
    /// </summary>
    public static class Constant
    {
        #region Texts

        public const string Active = "已激活";
        public const string Inactive = "激活";
        public const string Hide = "隐藏";
        public const string Upgrade = "修炼";
        public const string Reward = "获得";
        public const string Cost = "消耗";
        public const string Piont = "·";
        public const string GoodDaoXin = "道心通明";
        public const string BadDaoXin = "道心蒙尘";
        public const string ExpNotEnough = "修为不足，请潜心修炼";
        public const string LevelNotEnough = "境界不足";
        public const string NoLevelName = "尚未修炼";
        public const string NoBuffDescription = "暂无加成";
        public const string FullBuffDescription = "已修炼圆满";
        public const string FaiedAd = "观看广告失败，请稍后再试";
        public const string UIZoom = "UIZoom";
        public const string XianYuanChanged = "XianYuanChanged";

        #endregion

        public static string GetLevelNotEnough(int level)
        {
            // The wording comes from DataValidation in the data layer, so the client shows the
            // same text the data layer produces.
            return DataValidation.NotEnoughLevel(level);
        }

        public static string GetFeatureName(FeatureType type)
        {
            switch (type)
            {
                case FeatureType.LianDan: return "炼丹";
                case FeatureType.LianQi: return "炼器";
                case FeatureType.ZiZhi: return "资质";
                case FeatureType.Body: return "体魄";
                case FeatureType.Soul: return "魂魄";
                case FeatureType.GongFa: return "功法";
                case FeatureType.BenMing: return "本命";
                case FeatureType.ZhenFa: return "阵法";
                case FeatureType.FuZhou: return "符咒";
                case FeatureType.KuiLei: return "傀儡";
                case FeatureType.ChongWu: return "宠物";
                case FeatureType.LiLian: return "历练";
                case FeatureType.ZongMen: return "宗门";
                case FeatureType.DaoTu: return "道图";
                case FeatureType.DaoLv: return "道侣";
                case FeatureType.ZhuanSheng: return "转生";
                case FeatureType.LunHui: return "轮回";
                // Every FeatureType value not listed above, and any out-of-range cast, is named
                // "命格".
                default: return "命格";
            }
        }

        public static string GetFeatureSubName(FeatureType type)
        {
            // For example LianDan gives "炼丹名称", and GetFeatureSubLevel below gives "炼丹进度".
            return GetFeatureName(type) + "名称";
        }

        public static string GetFeatureSubLevel(FeatureType type)
        {
            return GetFeatureName(type) + "进度";
        }

        public static string GetResourceName(ResourceType type)
        {
            switch (type)
            {
                case ResourceType.Exp: return "修为";
                case ResourceType.DaoXin: return "道心";
                case ResourceType.XianYuan: return "仙缘";
                case ResourceType.DaoHang: return "道行";
                case ResourceType.ShiDaoJiFen: return "试道积分";
                case ResourceType.DunWuDian: return "顿悟点";
                case ResourceType.DaoYin: return "道音";
                case ResourceType.QianNeng: return "潜能";
                case ResourceType.QiLing: return "器灵";
                case ResourceType.QiangHuaShi: return "强化石";
                case ResourceType.ChuDao: return "初道";
                case ResourceType.JieYuan: return "界源";
                case ResourceType.GongDe: return "功德";
                case ResourceType.YaoHun: return "妖魂";
                case ResourceType.NeiDan: return "内丹";
                case ResourceType.LingShi: return "灵石";
                case ResourceType.HunYuanShi: return "魂元石";
                case ResourceType.UniversePower: return "力量";
                case ResourceType.UniverseLife: return "生命";
                case ResourceType.UniverseHuman: return "人口";
                case ResourceType.UniverseCultivator: return "修真者";
                case ResourceType.UniverseShang: return "商";
                case ResourceType.UniverseFaith: return "信仰";
                // Any resource value not listed gets "界灵".
                default: return "界灵";
            }
        }

        /// <summary>
        /// Takes a raw int, as stored in DaoFaItem.Attribute, and casts it; an int with no
        /// AttributeType case gets "无".
        /// </summary>
        public static string GetAttrName(int attr)
        {
            switch ((AttributeType)attr)
            {
                case AttributeType.Attack: return "攻击";
                case AttributeType.Defense: return "防御";
                case AttributeType.HP: return "生命";
                case AttributeType.Crit: return "暴击";
                case AttributeType.Dodge: return "闪避";
                case AttributeType.Speed: return "速度";
                case AttributeType.All: return "全属性";
                default: return "无";
            }
        }

        #region XiangXing

        public static string GetXiangXingSimpleName(XiangXingType type)
        {
            switch (type)
            {
                case XiangXingType.Jin: return "金";
                case XiangXingType.Mu: return "木";
                case XiangXingType.Shui: return "水";
                case XiangXingType.Huo: return "火";
                case XiangXingType.Tu: return "土";
                default: return "无";
            }
        }

        public static string GetXiangXingName(XiangXingType type)
        {
            // For example Huo gives "火相"; None and unknown values give "无相".
            return GetXiangXingSimpleName(type) + "相";
        }

        public static string GetActivedXiangXingName(XiangXingType type)
        {
            // None is caught first, so an element that is not yet active shows "尚未激活相性" instead of
            // "无相".
            return type == XiangXingType.None ? "尚未激活相性" : GetXiangXingName(type);
        }

        public static string GetBloodName(XiangXingType type)
        {
            // For example Shui gives "水之血脉".
            return GetXiangXingSimpleName(type) + "之血脉";
        }

        public static string GetXiangXingColor(XiangXingType type)
        {
            // Reads the Colors fields at call time, and Game.Start fills those from GameData, so
            // this should run after Start.
            switch (type)
            {
                case XiangXingType.Jin: return Colors.Gold;
                case XiangXingType.Mu: return Colors.Green;
                case XiangXingType.Shui: return Colors.Blue;
                case XiangXingType.Huo: return Colors.Red;
                case XiangXingType.Tu: return Colors.Orange;
                default: return Colors.White;
            }
        }

        public static string GetZhangAiDaoFaType(XiangXingType type)
        {
            // Tu, None and any other value share the default "石化"; GetFuZhuDaoFaType below follows
            // the same pattern with "坚壁".
            switch (type)
            {
                case XiangXingType.Jin: return "破甲";
                case XiangXingType.Mu: return "缠绕";
                case XiangXingType.Shui: return "冰冻";
                case XiangXingType.Huo: return "灼烧";
                default: return "石化";
            }
        }

        public static string GetFuZhuDaoFaType(XiangXingType type)
        {
            switch (type)
            {
                case XiangXingType.Jin: return "金身";
                case XiangXingType.Mu: return "回春";
                case XiangXingType.Shui: return "护盾";
                case XiangXingType.Huo: return "狂暴";
                default: return "坚壁";
            }
        }

        public static string GetDaoFaDescription(DaoFaItem item)
        {
            // Buff is formatted with two decimals and colored green before the switch, so every
            // branch uses the same number: Buff 12.5 becomes "12.50".
            var buff = item.Buff.ToString("f2").GetColoredText(Colors.Green);
            switch (item.DaoFaType)
            {
                case DaoFaType.ShangHai:
                    // For example a ShangHai item with Buff 12.5 reads "造成12.50%伤害", with the
                    // number colored.
                    return "造成" + buff + "%伤害";
                case DaoFaType.BeiDong:
                    // The passive kind names the raised attribute: an Attribute of Attack gives
                    // "提升攻击", then the number and "%".
                    return "提升" + GetAttrName(item.Attribute) + buff + "%";
                case DaoFaType.ZhangAi:
                    return "使对手" + GetZhangAiDaoFaType(item.XiangXingType) + "，效果" + buff;
                // Any DaoFaType other than the three above is described as an effect on oneself,
                // using the support name for the item's XiangXing.
                default:
                    return "使自身" + GetFuZhuDaoFaType(item.XiangXingType) + "，效果" + buff;
            }
        }

        #endregion
    }
}
