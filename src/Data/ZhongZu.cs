/*
 * Holds the saved race choice, change count, leader name and challenge state; Restore only fills
 * ZhongZuName from GameData.Instance.ZhongZus.
 */
using System;

namespace XiuZhen.Data
{
    [Serializable]
    public class ZhongZu : IRestorable
    {
        #region Fields

        public const int ActivedLevel = 301;

        [Savable]
        public int Id;
        [Savable]
        public int ChangedCount;
        [Savable]
        public string ZuZhang;
        [Savable]
        public int TiaoZhanCount;
        [Savable]
        public long RequestTiaoZhanTimestamp;

        public string ZhongZuName;

        #endregion Fields

        #region Constructors

        public ZhongZu()
        {
        }

        #endregion Constructors

        #region Methods

        public void Restore()
        {
            // Set first so an Id of 0 or below keeps this default text.
            this.ZhongZuName = "无种族";
            if (this.Id > 0)
            {
                var zhongZu = GameData.Instance.ZhongZus.Find(z => z.Id == this.Id);
                this.ZhongZuName = zhongZu.Name;
            }
        }

        #endregion Methods
    }
}
