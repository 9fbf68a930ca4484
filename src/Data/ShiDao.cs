/*
 * Holds the persisted state of the ShiDao activity: attempt and challenge counters, win and defeat
 * totals, JiFen points, request timestamps, buff data and a list of ShiDaoLog battle records.
 * Restore derives nothing here, so every value comes straight from saved fields or from whatever
 * code updates them. ShiDaoLog is a plain record of one battle, filled through its full
 * constructor.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
    [Serializable]
    public class ShiDao : IRestorable
    {
        #region Fields

        [Savable]
        public int ShiDaoCount;
        [Savable]
        public int TotalShiDaoCount;
        [Savable]
        public int TotalShiDaoWinCount;
        [Savable]
        public int TotalShiDaoDefeatCount;
        [Savable]
        public int JiFen;
        [Savable]
        public int TiaoZhanCount;
        [Savable]
        public int TotalTiaoZhanCount;
        [Savable]
        public long RequestShiDaoTimestamp;
        [Savable]
        public long RequestTiaoZhanTimestamp;
        [Savable]
        public List<ShiDaoLog> BattleLog;
        [Savable]
        public long RequestBuffTimestamp;
        [Savable]
        public int BuffCount;
        [Savable]
        public int BuffPercent;
        /// <summary>
        /// Has no Savable mark, unlike the fields above, so it is not part of the saved set.
        /// </summary>
        public int TotalCount;

        /// <summary>
        /// Static and not readonly, so it is shared by every instance and can be changed at run
        /// time.
        /// </summary>
        public static int ActivedLevel = 201;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Starts BattleLog as an empty list so entries can be added before anything is loaded.
        /// </summary>
        public ShiDao()
        {
            this.BattleLog = new List<ShiDaoLog>();
        }

        #endregion Constructors

        #region Methods

        public void Restore()
        {
        }

        #endregion Methods
    }

    public class ShiDaoLog
    {
        [Savable]
        public long Age;
        [Savable]
        public int Times;
        [Savable]
        public int Level;
        [Savable]
        public int EnemeyLevel;
        [Savable]
        public string EnemeyName;
        [Savable]
        public long Rewards;
        [Savable]
        public ResourceType RewardsType;
        [Savable]
        public bool IsWinner;

        /// <summary>
        /// Leaves every field at its default; used when a record is built without arguments.
        /// </summary>
        public ShiDaoLog()
        {
        }

        public ShiDaoLog(bool isWinner, long age, int times, int level, int enemeyLevel, string enemeyName, long rewards, ResourceType rewardsType)
        {
            IsWinner = isWinner;
            Age = age;
            Times = times;
            Level = level;
            EnemeyLevel = enemeyLevel;
            EnemeyName = enemeyName;
            Rewards = rewards;
            RewardsType = rewardsType;
        }
    }
}
