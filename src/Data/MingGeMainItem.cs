/*
 * Groups MingGe items under one main slot with ZhuZao state. Restore rebuilds the children and
 * looks up MixTianDao. Only the first active child supplies the slot's buffs.
 */
using System;
using System.Collections.Generic;


namespace XiuZhen.Data
{
    [Serializable]
    public class MingGeMainItem : IRestorable
    {
        [SavableAttribute]
        public int Id;
        [SavableAttribute]
        public int ZhuZaoTimes;
        [SavableAttribute]
        public List<MingGeItem> Items;
        [SavableAttribute]
        public long ActivateTimestamp;
        [SavableAttribute]
        public XiuZhenTask ZhuZaoTask;

        public int MixTianDao;

        public MingGeMainItem()
        {
            Items = new List<MingGeItem>();
        }


        public void Restore()
        {
            foreach (var childMingGeItem in Items)
            {
                childMingGeItem.Restore();
            }

            var daoxinData = GameData.Instance.DaoXins.Find(d => d.Id == this.Id);
            if (daoxinData != null)
            {
                this.MixTianDao = daoxinData.MixTianDao;
            }
            else
            {
                // Ids with no DaoXin config get 1000.
                this.MixTianDao = 1000;
            }
        }

        public double GetBuff(BuffType buffType)
        {
            // Only the first active child counts; with none active, every BuffType gives 0.
            var activedItem = Items.Find(i => i.IsActive);
            if (activedItem != null)
            {
                return activedItem.GetBuff(buffType);
            }
            return 0;
        }

    }
}
