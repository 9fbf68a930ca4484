/*
 * Holds the client's shared state (player, universe and related values) and the PlayerPrefs keys
 * used with Game's config methods, plus helpers for display and time.
 */
using System;
using System.Collections.Generic;
using XiuZhen.Data;

namespace XiuZhen.Client
{
    public static class Global
    {
        #region Player config keys

        public const string Settings = "Settings";

        public const string PrivacyAgreementStatus = "PrivacyAgreementStatus";

        public const string FeatureItemHiddenStatus = "FeatureItemHiddenStatus";

        public const string XiuXingItemHiddenStatus = "XiuXingItemHiddenStatus";

        #endregion

        public static Player Player;

        public static Universe Universe;

        public static int DunWuDianSelected;

        public static string OfflineMessage;

        public static Dictionary<int, int> Populations;

        public static int ServerDaoZhong;

        public static string GetExpDisplayString(Number exp, string color = null)
        {
            return exp.ToUnitString(color);
        }

        /// <summary>
        /// 以当前速度（每个修炼周期的修为）达到所需修为还要多少毫秒
        /// </summary>
        public static long GetExpCostMilliseconds(Number current, Number required, Number speed)
        {
            // Returns 0 once the requirement is met, before any division happens.
            if (current >= required)
            {
                return 0;
            }
            // Missing exp divided by speed gives the cycles left, which are then multiplied by
            // ExpInterval. For example, 1000 missing at speed 100 is 10 cycles times ExpInterval,
            // truncated to long.
            return (long)((required - current) / speed * GameData.Instance.CommonConfig.ExpInterval).ToDouble();
        }

        /// <summary>
        /// 本机时间不早于服务器记录的时间
        /// </summary>
        public static long GetRealTimestamp(long timestamp)
        {
            return Math.Max(timestamp, Helper.GetTimestamp());
        }
    }
}
