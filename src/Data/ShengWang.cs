/*
 * Keeps the saved reputation offset for each ZhongZu and derives the effective value by adding the
 * default for the player's race. Restore(int) seeds the entries and must run before JinDi.Restore
 * reads ShengWangValue.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
    [Serializable]
    public class ShengWang: IRestorable
    {
        [SavableAttribute]
        public List<ShengWangItem> Items;
        public ShengWang()
        {
            Items = new List<ShengWangItem>();
        }
        public void Restore()
        {

        }

        public void Restore(int playerZhongZu)
        {
            // Seeds one entry per configured ZhongZu at offset 0, but only once the player has a
            // race and the list is still empty.
            if (playerZhongZu > 0 && Items.Count == 0)
            {
                foreach (var zhongZu in GameData.Instance.ZhongZus)
                {
                    var shengWangItem = new ShengWangItem(zhongZu.Id, 0);
                    Items.Add(shengWangItem);
                }
            }

            foreach (var item in Items)
            {
                item.Restore(playerZhongZu);
            }
        }
    }
    [Serializable]
    public class ShengWangItem: IRestorable
    {
        [SavableAttribute]
        public int ZhongZu;
        [SavableAttribute]
        public int ShengWang;
        /// <summary>
        /// Unsaved; Restore(int) computes it and callers read it.
        /// </summary>
        public int ShengWangValue;

        /// <summary>
        /// Without arguments an entry starts with ZhongZu 0 and offset -9000.
        /// </summary>
        public ShengWangItem() : this(0, -9000)
        {
        }
        public ShengWangItem(int id, int shengWang)
        {
            this.ZhongZu = id;
            this.ShengWang = shengWang;
        }

        public void Restore()
        {
        }

        public void Restore(int playerZhongZuId)
        {
            // A stored offset of 50 over a default of 100 gives 150.
            this.ShengWangValue = ShengWang + Helper.GetDefaultShengWang(this.ZhongZu, playerZhongZuId);
        }

    }
}
