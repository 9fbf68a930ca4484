/*
 * Tracks saved world boss and XinMo attack counters, results, request timestamps and a stock of
 * JiYuanItem entries. AddJiYuan keeps at most one entry per location and level pair by adding to
 * its Count, and ConsumeJiYuan takes one away and drops the entry once it reaches zero. Restore
 * only passes through to each JiYuanItem.
 */
using System.Collections.Generic;

namespace XiuZhen.Data
{
    public class WorldBoss : IRestorable
    {
        #region Fields

        [Savable]
        public int AttackCount;
        [Savable]
        public int TotalAttackCount;
        [Savable]
        public int TotalWinCount;
        [Savable]
        public int TotalDefeatCount;
        [Savable]
        public int XinMoAttackCount;
        [Savable]
        public int TotalXinMoAttackCount;
        [Savable]
        public int TotalXinMoWinCount;
        [Savable]
        public int TotalXinMoDefeatCount;
        [Savable]
        public int ChuDao;
        [Savable]
        public int JieYuan;
        [Savable]
        public List<JiYuanItem> JiYuan;
        [Savable]
        public long RequestTimestamp;
        [Savable]
        public long XinMoRequestTimestamp;
        /// <summary>
        /// A newly constructed record starts at XinMo level 1, not 0.
        /// </summary>
        [Savable]
        public int XinMoLevel = 1;

        public static int ActivedLevel = 401;

        #endregion Fields

        #region Constructors

        public WorldBoss()
        {
            this.JiYuan = new List<JiYuanItem>();
        }

        #endregion Constructors

        #region Methods

        public void Restore()
        {
            foreach (var item in this.JiYuan)
            {
                item.Restore();
            }
        }

        public void AddJiYuan(int location, int level, int count)
        {
            // Looks up by both location and level; a matching entry absorbs the new count instead
            // of a duplicate being added.
            var exist = this.JiYuan.Find(d => d.LocationId == location && d.Level == level);
            if (exist == null)
            {
                exist = new JiYuanItem();
                exist.LocationId = location;
                exist.Level = level;
                exist.Count = count;

                this.JiYuan.Add(exist);
            }
            else
            {
                exist.Count += count;
            }
        }

        public void ConsumeJiYuan(JiYuanItem jiYuanItem)
        {
            // Removal happens only when the decrement lands exactly on zero, so the caller must
            // pass an entry from this list with a positive Count.
            jiYuanItem.Count--;
            if (jiYuanItem.Count == 0)
            {
                this.JiYuan.Remove(jiYuanItem);
            }
        }

        #endregion Methods
    }
}
