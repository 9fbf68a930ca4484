/*
 * Derives equipment stats and costs for ten slots. ZhuangBei.Restore creates slots 1 to 10 when
 * the list is empty, restores each and records the highest Level and QiangHuaLevel seen.
 * ZhuangBeiItem.Restore picks an attribute type from the slot Id, multiplies a level curve by 1.5
 * to the power of QiangHuaLevel and by a per-type factor, and computes the cost of the next
 * enhancement and of the next upgrade.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
    [Serializable]
    public class ZhuangBei : IRestorable
    {
        #region Fields

        [Savable]
        public List<ZhuangBeiItem> Items;
        public int MaxLevel;
        public int MaxQiangHuaLevel;

        #endregion Fields

        #region Constructors

        public ZhuangBei()
        {
            this.Items = new List<ZhuangBeiItem>();
        }

        #endregion Constructors

        #region Methods

        public void Restore()
        {
            if (this.Items.Count == 0)
            {
                for (int i = 1; i <= 10; i++)
                {
                    var item = new ZhuangBeiItem(i);
                    this.Items.Add(item);
                }
            }
            foreach (var item in this.Items)
            {
                item.Restore();
                // MaxLevel and MaxQiangHuaLevel are not reset first, so a repeated call can only
                // keep or raise them.
                if (item.Level > this.MaxLevel)
                {
                    this.MaxLevel = item.Level;
                }
                if (item.QiangHuaLevel > this.MaxQiangHuaLevel)
                {
                    this.MaxQiangHuaLevel = item.QiangHuaLevel;
                }
            }
        }

        #endregion Methods

        public static int ActivedLevel = 101;
    }

    [Serializable]
    public class ZhuangBeiItem : IRestorable
    {
        #region Fields

        [Savable]
        public int Id;
        [Savable]
        public int Level;
        [Savable]
        public int QiangHuaLevel;

        public long NeedQiangHuaShi;
        public int NeedDunWuEnhance;
        public long NeedQiLing;
        public int NeedDunWuUpgrade;

        public double Attribute;
        public double NextAttribute;
        public double QiangHuaAttribute;
        public double NextQiangHuaAttribute;
        public int BigLevel;
        public int SubLevel;

        public AttributeType AttributeType;

        #endregion Fields

        #region Constructors

        public ZhuangBeiItem() : this(0)
        {
        }

        public ZhuangBeiItem(int id)
        {
            this.Id = id;
            this.Level = 0;
        }

        #endregion Constructors

        #region Methods

        public void Restore()
        {
            // Integer division truncates toward zero, so Levels 0 to 10 all give BigLevel 1 and
            // Level 11 gives 2.
            this.BigLevel = (this.Level - 1) / 10 + 1;
            this.SubLevel = Helper.GetSubLevel(this.Level, 10);
            // Slot ids map to types in pairs except 7 and 10; any other id keeps the previous
            // AttributeType.
            switch (this.Id)
            {
                case 1:
                case 4:
                    this.AttributeType = AttributeType.Attack;
                    break;

                case 2:
                case 6:
                    this.AttributeType = AttributeType.Defense;
                    break;

                case 8:
                case 9:
                    this.AttributeType = AttributeType.HP;
                    break;

                case 7:
                    this.AttributeType = AttributeType.Dodge;
                    break;

                case 3:
                case 5:
                    this.AttributeType = AttributeType.Speed;
                    break;

                case 10:
                    this.AttributeType = AttributeType.Crit;
                    break;
            }

            // QiangHuaLevel 2 gives a 2.25 multiplier and the next level 3.375.
            this.QiangHuaAttribute = Math.Pow(1.5, this.QiangHuaLevel);
            this.NextQiangHuaAttribute = Math.Pow(1.5, this.QiangHuaLevel + 1);
            // Level 2 at QiangHuaLevel 2: (1^4.2 + 60) × 2.25 = 137.25, which the Attack factor
            // below raises to about 290.97.
            this.Attribute = (Math.Pow(this.Level / 2.0, 4.2f) + this.Level * 30) * this.QiangHuaAttribute;
            this.NextAttribute = (Math.Pow((this.Level + 1) / 2.0, 4.2f) + (this.Level + 1) * 30) * this.QiangHuaAttribute;
            // Dodge and Crit have no case, so they keep the unscaled value.
            switch (this.AttributeType)
            {
                case AttributeType.Attack:
                    this.Attribute *= 2.12f;
                    this.NextAttribute *= 2.12f;
                    break;

                case AttributeType.Defense:
                    this.Attribute *= 2.19f;
                    this.NextAttribute *= 2.19f;
                    break;

                case AttributeType.HP:
                    this.Attribute *= 20.1f;
                    this.NextAttribute *= 20.1f;
                    break;

                case AttributeType.Speed:
                    this.Attribute *= 1.5f;
                    this.NextAttribute *= 1.5f;
                    break;
            }

            // QiangHuaLevel 0 needs 1.6 × 20 = 32 and 9 DunWu points; level 1 needs 2.56 × 20 =
            // 51.2, truncated to 51, and 18.
            this.NeedQiangHuaShi = (long)(Math.Pow(1.6, this.QiangHuaLevel + 1) * 20);
            this.NeedDunWuEnhance = (this.QiangHuaLevel + 1) * 9;

            // Level 1 needs 2^2.3 × 4 ≈ 19.7, truncated to 19, and (1+1) × (1/2+1) = 2 DunWu
            // points; Level 11 needs 12 × (2/2+1) = 24.
            this.NeedQiLing = (long)(Math.Pow(this.Level + 1, 2.3) * 4);
            this.NeedDunWuUpgrade = (this.Level + 1) * (this.BigLevel / 2 + 1);
        }

        #endregion Methods
    }
}
