/*
 * Static helpers that combine a player's own stats with optional universe-wide FaZhe buffs into
 * final values for experience speed, DaoXin ad counts, elapsed-time scaling, XianYuan, WuXing,
 * DaoHang, DaoYin, probability and space. Every method treats a null universe as having no buff:
 * additive helpers fall back to 0 or the player's base value, and multiplier helpers fall back to
 * 1. Methods that take a player dereference it unconditionally, so player must not be null.
 */
using XiuZhen;
using XiuZhen.Data;

namespace XiuZhen.Data
{
    public static class BuffHelper
    {
        public static Number GetExpBuff(Player player, Universe universe)
        {
            // The multiplier starts at 1 and becomes 1 plus the universe buff, so a buff of 0.5
            // gives 1.5 times Exp.Speed.
            var result = 1.0;

            if (universe != null)
            {
                result = universe.GetFaZheBuff(14) + 1;
            }

            return player.Exp.Speed * new Number(result);
        }

        /// <summary>
        /// Sums the configured daily ad count, the player's extra DaoXin and the ad count still
        /// remaining, for example 3 + 1 + 2 = 6, before any universe buff.
        /// </summary>
        public static int GetTianDaoBuff(Player player, Universe universe)
        {
            // 每日广告道心次数
            // 剩余时间看广告的道心次数
            var daoXinAd = GameData.Instance.CommonConfig.DailyAdCount
                + player.ExtraDaoXin
                + player.DaoXin.RemainAdCount;

            if (universe != null)
            {
                var buff = universe.GetFaZheBuff(Universe.TianDaoFaZhe);
                // The fractional buff is added before truncation, so 6 plus 1.7 yields 7.
                daoXinAd = (int)(daoXinAd + buff);
            }

            return daoXinAd;
        }

        public static long GetTimeBuff(Player player, Universe universe, double milliseconds)
        {
            // Test-group players have any duration above 5 seconds clamped to exactly 5000 ms and
            // returned without the scaling below; shorter durations still go through it.
            if (player.IsTestGroup)
            {
                if (milliseconds > 5 * 1000)
                    return 5 * 1000;
            }

            // The ShiJian value acts as a percentage: 200 halves the duration and 50 doubles it.
            var shijian = player.GongFa.GetDaoShuBuff(GongFa.ShiJian) / 100f;
            milliseconds /= shijian;

            var jindiBuff = player.JinDi.GetTimeRatio();
            milliseconds *= jindiBuff;

            milliseconds /= player.TimeBuff;

            if (universe != null)
            {
                // Worked example: 10000 ms with ShiJian 200, JinDi ratio 1, TimeBuff 1 and a
                // universe buff of 0.25 gives 10000 / 2 * 1 / 1 / 1.25 = 4000.
                var buff = universe.GetFaZheBuff(Universe.TimeFaZhe) + 1;
                milliseconds /= buff;
            }

            // The cast truncates any fractional milliseconds.
            return (long)milliseconds;
        }

        public static int GetXianYuanBuff(Universe universe)
        {
            if (universe != null)
            {
                return (int)universe.GetFaZheBuff(Universe.XianYuanFaZhe);
            }

            return 0;
        }

        public static int GetWuXingBuff(Player player, Universe universe)
        {
            if (universe != null)
            {
                // The universe buff is truncated before it is added to the player's base WuXing.
                return player.WuXing + (int)universe.GetFaZheBuff(Universe.WuXingFaZhe);
            }

            return player.WuXing;
        }

        public static double GetDaoHangBuff(Player player, Universe universe)
        {
            var result = 1.0;

            if (universe != null)
            {
                // Returns a multiplier rather than an amount, so no universe means 1.
                result = universe.GetFaZheBuff(Universe.DaoHangFaZhe) + 1;
            }

            return result;
        }

        public static int GetDaoYinBuff(Universe universe)
        {
            if (universe != null)
            {
                return (int)universe.GetFaZheBuff(Universe.DaoYinFaZhe);
            }

            return 0;
        }

        public static double GetProbabilityBuff(Player player, Universe universe)
        {
            var result = 1.0;

            if (universe != null)
            {
                result = universe.GetFaZheBuff(Universe.RatioFaZhe) + 1;
            }

            // The JinDi DaoGuo ratio applies even when universe is null.
            return result * player.JinDi.GetDaoGuoRatio();
        }


        public static int GetSpaceBuff(Player player, Universe universe)
        {
            if (universe != null)
            {
                return (int)universe.GetFaZheBuff(Universe.KongJianFaZhe);
            }

            return 0;
        }
    }
}
