/*
 * Two saved records; Restore on YuanLi derives the unsaved Used field, while Restore on
 * YuanLiRecord does nothing.
 */
using System;

namespace XiuZhen.Data
{
    [Serializable]
    public class YuanLi : IRestorable
    {
        #region Fields

        [Savable]
        public double Total;
        [Savable]
        public int Current;
        public int Used;

        #endregion Fields

        #region Methods

        public void Restore()
        {
            // Total is truncated before subtracting, so Total 10.7 and Current 4 give Used 6.
            this.Used = (int)this.Total - this.Current;
        }

        #endregion Methods
    }

    [Serializable]
    public class YuanLiRecord : IRestorable
    {
        #region Fields

        [Savable]
        public long Ticks;
        [Savable]
        public int Value;

        #endregion Fields

        #region Methods

        public void Restore()
        {
        }

        #endregion Methods
    }
}
