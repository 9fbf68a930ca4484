/*
 * Static helpers for the data layer: tagged binary writes and matching reads, mapping levels to
 * locations and to Chinese numeral names, wrapping text in rich-text color tags, converting
 * milliseconds to game years and clock strings, routing a FeatureType to the player's feature
 * object or its config list, folding buff lists into totals and display text, and a few game
 * formulas. Many of them read configuration from GameData.Instance. Levels are 1-based throughout:
 * a location spans 100 levels, and universe levels step in blocks of 10.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace XiuZhen.Data
{
    public static class Helper
    {
        #region Constants

        public const int UnitIdLength = 12;

        public const string DotSplitter = "·";

        public const string NewLine = "\n";

        /// <summary>
        /// Indexed by digit value, so position 0 is the numeral for zero and position 9 for nine.
        /// </summary>
        private const string LevelNumbers = "零一二三四五六七八九";

        #endregion

        #region Wire format

        /// <summary>
        /// The one-byte index goes before the value; the Read methods read only the value, so the
        /// caller must consume the index byte first.
        /// </summary>
        public static void WriteNumber(BinaryWriter writer, byte index, long value)
        {
            writer.Write(index);
            writer.Write(value);
        }

        public static long ReadNumber(BinaryReader reader)
        {
            return reader.ReadInt64();
        }

        public static void WriteDouble(BinaryWriter writer, byte index, double value)
        {
            writer.Write(index);
            writer.Write(value);
        }

        public static double ReadDouble(BinaryReader reader)
        {
            return reader.ReadDouble();
        }

        public static void WriteString(BinaryWriter writer, byte index, string value)
        {
            writer.Write(index);
            // A null string is written as empty, so it reads back as an empty string, not null;
            // BinaryWriter prefixes it with its length.
            writer.Write(value ?? string.Empty);
        }

        public static string ReadString(BinaryReader reader)
        {
            return reader.ReadString();
        }

        public static string DecryptString(string s)
        {
            // Base64 decoding followed by UTF-8; input that is not valid Base64 throws
            // FormatException.
            return Encoding.UTF8.GetString(Convert.FromBase64String(s));
        }

        #endregion

        #region Levels

        public static int GetLocationId(int level)
        {
            return GetMainLevel(level, 100);
        }

        public static int GetMainLevel(int level, int count)
        {
            // Integer division on level-1 makes the blocks 1-based: with count 100, levels 1 to
            // 100 give 1 and 101 gives 2; level 0 also gives 1 because -1/100 truncates to 0.
            return (level - 1) / count + 1;
        }

        public static int GetSubLevel(this int level, int count)
        {
            // Companion to GetMainLevel: with count 10, level 23 gives 3 and level 30 gives 10, so
            // a positive level never gives 0; level 0 gives 0.
            return (level - 1) % count + 1;
        }

        public static string GetLevelNumber(int level)
        {
            // Negative levels and levels of 100 or more fall back to Arabic digits.
            if (level < 0 || level >= 100)
            {
                return level.ToString();
            }
            var tens = level / 10;
            var ones = level % 10;
            if (tens == 0)
            {
                return LevelNumbers[ones].ToString();
            }
            // A tens digit of one drops its numeral, so 15 gives 十五, 20 gives 二十, 37 gives 三十七,
            // and 0 gives 零.
            var result = (tens == 1 ? string.Empty : LevelNumbers[tens].ToString()) + "十";
            return ones == 0 ? result : result + LevelNumbers[ones];
        }

        public static string GetLevelName(int level, LevelType type)
        {
            string levelName = string.Empty;
            // A LevelType with no case gives an empty string.
            switch (type)
            {
                case LevelType.Jie:
                    levelName = Helper.GetLevelNumber(level) + "阶";
                    break;
                case LevelType.Ji:
                    levelName = Helper.GetLevelNumber(level) + "级";
                    break;
                case LevelType.Pin:
                    levelName = Helper.GetLevelNumber(level) + "品";
                    break;
                case LevelType.Xing:
                    levelName = Helper.GetLevelNumber(level) + "星";
                    break;
                case LevelType.Chong:
                    levelName = Helper.GetLevelNumber(level) + "重";
                    break;
                case LevelType.Ci:
                    levelName = Helper.GetLevelNumber(level) + "次";
                    break;
            }
            return levelName;
        }

        /// <summary>
        /// 境界名，按小境界（每20级一轮）着色
        /// </summary>
        public static string GetPlayerLevelName(this int level)
        {
            var levelData = GameData.Instance.Levels.Find(l => l.Level == level);
            // The color id cycles every 100 levels in five bands of 20: level 1 to 20 gives 1, 45
            // gives 3, 120 gives 1 again.
            var round = (level - 1) % 100 / 20 + 1;
            return GetColoredText(levelData.Name, round);
        }

        public static string GetUniverseLevel(int level)
        {
            // Each universe location spans 10 levels and Locations is 0-based, so level 23 reads
            // Locations[2] and shows its name without a trailing 界, the dot, then 三阶.
            var location = GameData.Instance.Locations[GetMainLevel(level, 10) - 1];
            return GetColoredText(location.Name.TrimEnd('界'), location.ColorId) + DotSplitter + GetLevelName(GetSubLevel(level, 10), LevelType.Jie);
        }

        #endregion

        #region Colors

        public static string GetColorById(int colorId)
        {
            return GameData.Instance.Colors[colorId];
        }

        public static string GetColoredText(this string text, int colorId)
        {
            return GetColoredText(text, GetColorById(colorId));
        }

        public static string GetColoredText(this string text, string color)
        {
            // A null or empty color returns the text unwrapped.
            if (string.IsNullOrEmpty(color))
            {
                return text;
            }
            return string.Format("<color={0}>{1}</color>", color, text);
        }

        public static string GetColoredText(this long value, string color)
        {
            return GetColoredText(value.ToString(), color);
        }

        public static string GetColoredText(this int value, string color)
        {
            return GetColoredText(value.ToString(), color);
        }

        #endregion

        #region Time

        public static long GetTimestamp()
        {
            // Milliseconds since the Unix epoch, in UTC.
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public static int GetAgeInYears(this long milliseconds)
        {
            return GetAgeInYears((double)milliseconds);
        }

        public static int GetAgeInYears(double milliseconds)
        {
            // YearScale acts as real seconds per game year; the cast truncates, so with YearScale
            // 60, 150000 ms is 150 s, 2.5 years, and returns 2.
            return (int)(milliseconds / 1000 / GameData.Instance.CommonConfig.YearScale);
        }

        public static string GetTimeFormat(double seconds)
        {
            var total = (long)seconds;
            // Hours do not wrap at 24: 90061 seconds give 25:01:01; fractions of a second are
            // dropped.
            return string.Format("{0:00}:{1:00}:{2:00}", total / 3600, total % 3600 / 60, total % 60);
        }

        public static string GetTotalTimespan(long milliseconds)
        {
            var span = TimeSpan.FromMilliseconds(milliseconds);
            // Days come from truncated TotalDays, so 90000000 ms (25 hours) gives 1天1小时0分钟.
            return string.Format("{0}天{1}小时{2}分钟", (int)span.TotalDays, span.Hours, span.Minutes);
        }

        #endregion

        #region Features and buffs

        public static BaseFeature GetBaseFeature(Player player, FeatureType type)
        {
            switch (type)
            {
                case FeatureType.LianDan: return player.DanYao;
                case FeatureType.LianQi: return player.Equipment;
                case FeatureType.ZiZhi: return player.ZiZhi;
                case FeatureType.Body: return player.Body;
                case FeatureType.Soul: return player.Soul;
                case FeatureType.GongFa: return player.GongFa;
                case FeatureType.BenMing: return player.BenMing;
                case FeatureType.ZhenFa: return player.ZhenFa;
                case FeatureType.FuZhou: return player.FuZhou;
                case FeatureType.KuiLei: return player.KuiLei;
                case FeatureType.ChongWu: return player.ChongWu;
                case FeatureType.LiLian: return player.LiLian;
                case FeatureType.ZongMen: return player.ZongMen;
                case FeatureType.DaoTu: return player.DaoTu;
                case FeatureType.DaoLv: return player.DaoLv;
                case FeatureType.ZhuanSheng: return player.ZhuanSheng;
            }
            // A FeatureType with no case returns null.
            return null;
        }

        public static List<BuffFeatureData> GetBuffFeatures(FeatureType type)
        {
            var data = GameData.Instance;
            switch (type)
            {
                case FeatureType.LianDan: return data.DanYaos;
                case FeatureType.LianQi: return data.Equipments;
                case FeatureType.ZiZhi: return data.ZiZhis;
                case FeatureType.Body: return data.Bodies;
                case FeatureType.Soul: return data.Souls;
                case FeatureType.GongFa: return data.GongFas;
                case FeatureType.BenMing: return data.BenMings;
                case FeatureType.ZhenFa: return data.ZhenFas;
                case FeatureType.FuZhou: return data.FuZhous;
                case FeatureType.KuiLei: return data.KuiLeis;
                case FeatureType.ChongWu: return data.ChongWus;
                case FeatureType.LiLian: return data.LiLians;
                case FeatureType.ZongMen: return data.ZongMens;
                case FeatureType.DaoTu: return data.DaoTus;
                case FeatureType.DaoLv: return data.DaoLvs;
                case FeatureType.ZhuanSheng: return data.ZhuanShengs;
            }
            // A FeatureType with no case returns null.
            return null;
        }

        /// <summary>
        /// 修为、时光为倍率，相乘；其余为数值，相加
        /// </summary>
        public static BuffAndString GetBuffAndString(List<KVBuffTypeNumber> buffs, bool ignoreEmpty)
        {
            var result = new BuffAndString();
            var lines = new List<string>();
            // Every BuffType is visited even when the list lacks it, so BuffValues always has one
            // entry per enum value, in enum order.
            foreach (BuffType type in Enum.GetValues(typeof(BuffType)))
            {
                var isRatio = type == BuffType.Exp || type == BuffType.Time;
                // Exp and Time are factors starting at 1 and combine by product; other types start
                // at 0 and add: factors 1.1 and 1.2 give 1.32, whose excess 0.32 is shown as 32
                // percent, while flat 10 and 5 give 15.
                var value = new Number(isRatio ? 1 : 0);
                foreach (var buff in buffs)
                {
                    if (buff.Key == type)
                    {
                        value = isRatio ? value * buff.Value : value + buff.Value;
                    }
                }
                result.BuffValues.Add(new KVBuffTypeNumber(type, value));

                var shown = isRatio ? value - 1 : value;
                // With ignoreEmpty, a type whose shown value is zero, a factor of exactly 1 or a
                // sum of 0, is left out of the text but kept in BuffValues.
                if (!ignoreEmpty || !shown.Equal(Number.Zero))
                {
                    var text = isRatio ? (shown * 100).ToUnitString(Colors.Green, "%", 2) : shown.ToUnitString(Colors.Green, "", 0);
                    lines.Add(GetBuffName(type) + "+" + text);
                }
            }
            // No lines give an empty string.
            result.BuffString = string.Join(NewLine, lines);
            return result;
        }

        private static string GetBuffName(BuffType type)
        {
            switch (type)
            {
                case BuffType.Exp: return "修为";
                case BuffType.DaoXin: return "道心";
                case BuffType.XianYuan: return "仙缘";
                case BuffType.Time: return "时光";
                case BuffType.WuXing: return "悟性";
                // Any BuffType without its own case gets this default name.
                default: return "道音";
            }
        }

        /// <summary>
        /// 第current+1次修炼所需修为，超出配置时按最后一次计算
        /// </summary>
        public static Number GetUpgradeExp(List<BuffFeatureData> features, BuffFeatureData data, int dataId, int current)
        {
            // current is capped at the last configured cost, so with three entries current 5 uses
            // index 2; an empty UpgradeExp list or a negative current throws
            // ArgumentOutOfRangeException.
            var index = Math.Min(current, data.UpgradeExp.Count - 1);
            return data.UpgradeExp[index].Clone();
        }

        public static string GetDoubleUnitString(double value)
        {
            return new Number(value).ToUnitString();
        }

        #endregion

        #region Formulas

        public static int GetShengYanCost(int daoFaId)
        {
            // Cost rises by one every 10 ids: ids 1 to 10 cost 1, 11 to 20 cost 2.
            return (daoFaId - 1) / 10 + 1;
        }

        public static long GetBaseDaoHang(int level, bool isBoss)
        {
            // Level times the configured ratio; a boss doubles it.
            var daoHang = level * GameData.Instance.CommonConfig.DaoHangRatio;
            return isBoss ? daoHang * 2 : daoHang;
        }

        public static long CalcaulateDaoHangByLevel(long daoHang, Player player, double ratio)
        {
            // Scales by the ratio and the player's location id, then truncates toward zero.
            return (long)(daoHang * ratio * player.GetLocationId());
        }

        public static int GetDefaultShengWang(int zhongZuId, int playerZhongZuId)
        {
            // The player's own race starts at 3000, a race the player's race lists as hostile at
            // -3000, and any other at 0; an unknown player race id also gives 0.
            if (zhongZuId == playerZhongZuId)
            {
                return 3000;
            }
            var playerZhongZu = GameData.Instance.ZhongZus.Find(z => z.Id == playerZhongZuId);
            if (playerZhongZu != null && playerZhongZu.HostileRaceIds.Contains(zhongZuId))
            {
                return -3000;
            }
            return 0;
        }

        /// <summary>
        /// 妖域中已探索进度内可获得的宠物
        /// </summary>
        public static List<BuffFeatureData> GetAvailablePets(int id, int progress, Player player)
        {
            // Each progress step opens 10 more levels within the region's 100: region 2 at
            // progress 0 allows required levels 101 to 110, and at progress 3 up to 140.
            var maxLevel = (id - 1) * 100 + (progress + 1) * 10;
            return GameData.Instance.ChongWus.FindAll(c => GetLocationId(c.RequiredLevel) == id && c.RequiredLevel <= maxLevel);
        }

        #endregion
    }
}
