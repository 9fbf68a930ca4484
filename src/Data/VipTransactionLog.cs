/*
 * Records one payment: its value, timestamp, pay type stored as an int, and an IsProcessed flag
 * that every new entry starts as false.
 */
using System;

namespace XiuZhen.Data
{
    [Serializable]
    public class VipTransactionLog
    {
        #region Fields

        [Savable]
        public int Value;
        [Savable]
        public long Timestamp;
        [Savable]
        public bool IsProcessed;
        [Savable]
        public int Type;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Chains to the full constructor with value 0, timestamp 0 and PayType.Normal.
        /// </summary>
        public VipTransactionLog() : this(0, 0, PayType.Normal)
        {
        }

        public VipTransactionLog(int value, long timestamp, PayType type)
        {
            this.Value = value;
            this.Timestamp = timestamp;
            this.IsProcessed = false;
            this.Type = (int)type;
        }

        #endregion Constructors
    }
}
