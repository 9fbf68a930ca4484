/*
 * Manages the five-element XiangXing set. XiangXing.Restore creates one XiangXingItem per
 * GameData.Instance.XiangXings entry on first use, restores every item, picks the item with the
 * highest level as the active type and fills in which type it restrains and which assists it.
 * XiangXingItem.Restore maps its Id directly to a XiangXingType, sets the same restrain and assist
 * pair for its own type, and scales the data entry's primary and secondary buffs by level to the
 * power 1.8, for both the current and the next level.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
    [Serializable]
    public class XiangXing : IRestorable
    {
        #region Fields

        public const int CostXianYuan = 2;
        public const int CostDunWuDian = 7;
        public const int MaxLevel = 35;

        [Savable]
        public List<XiangXingItem> Items;
        [Savable]
        public bool CanReset;
        [Savable]
        public int UsedXiangXingDian;

        public XiangXingType ActiveXiangXingType;
        public XiangXingType RestrainedType;
        public XiangXingType AssitType;

        public static int ActivedLevel = 501;

        #endregion Fields

        #region Constructors

        public XiangXing()
        {
            Items = new List<XiangXingItem>();
        }

        #endregion Constructors

        #region Methods

        public void Restore()
        {
            // Seeding runs only on an empty list, so saved levels survive; the Find check skips a
            // data Id that was already added in this pass.
            if (this.Items.Count == 0)
            {
                foreach (var data in GameData.Instance.XiangXings)
                {
                    var item = this.Items.Find(i => i.Id == data.Id);
                    if (item == null)
                    {
                        this.Items.Add(new XiangXingItem(data.Id));
                    }
                }
            }

            // Only a strictly higher level takes over, so on a tie the earlier item in the list
            // wins, and when every item is at level 0 the active type stays None.
            int maxLevel = 0;
            this.ActiveXiangXingType = XiangXingType.None;
            foreach (var item in this.Items)
            {
                item.Restore();
                if (item.Level > maxLevel)
                {
                    maxLevel = item.Level;
                    this.ActiveXiangXingType = item.Type;
                }
            }

            // The cycle: Jin restrains Mu, Mu restrains Tu, Tu restrains Shui, Shui restrains Huo,
            // Huo restrains Jin; the assist chain is Jin to Shui, Shui to Mu, Mu to Huo, Huo to
            // Tu, Tu to Jin. There is no case for None, so RestrainedType and AssitType keep their
            // previous values then.
            switch (this.ActiveXiangXingType)
            {
                case XiangXingType.Jin:
                    this.RestrainedType = XiangXingType.Mu;
                    this.AssitType = XiangXingType.Shui;
                    break;

                case XiangXingType.Mu:
                    this.RestrainedType = XiangXingType.Tu;
                    this.AssitType = XiangXingType.Huo;
                    break;

                case XiangXingType.Shui:
                    this.RestrainedType = XiangXingType.Huo;
                    this.AssitType = XiangXingType.Mu;
                    break;

                case XiangXingType.Huo:
                    this.RestrainedType = XiangXingType.Jin;
                    this.AssitType = XiangXingType.Tu;
                    break;

                case XiangXingType.Tu:
                    this.RestrainedType = XiangXingType.Shui;
                    this.AssitType = XiangXingType.Jin;
                    break;
            }
        }

        #endregion Methods
    }

    [Serializable]
    public class XiangXingItem : IRestorable
    {
        #region Fields

        [Savable]
        public int Id;
        [Savable]
        public int Level;

        public XiangXingType Type;
        public XiangXingType RestrainedType;
        public XiangXingType AssitType;

        public int PrimaryAttribute;
        public double PrimaryBuff;
        public double NextPrimaryBuff;

        public int SecondaryAttribute;
        public double SecodaryBuff;
        public double NextSecodaryBuff;

        #endregion Fields

        #region Constructors

        public XiangXingItem() : this(0)
        {
        }

        public XiangXingItem(int id)
        {
            this.Id = id;
            this.Level = 0;
        }

        #endregion Constructors

        #region Methods

        public void Restore()
        {
            // The cast relies on data ids equalling the enum values; an Id with no matching case
            // leaves RestrainedType and AssitType unchanged.
            this.Type = (XiangXingType)this.Id;
            switch (this.Type)
            {
                case XiangXingType.Jin:
                    this.RestrainedType = XiangXingType.Mu;
                    this.AssitType = XiangXingType.Shui;
                    break;

                case XiangXingType.Mu:
                    this.RestrainedType = XiangXingType.Tu;
                    this.AssitType = XiangXingType.Huo;
                    break;

                case XiangXingType.Shui:
                    this.RestrainedType = XiangXingType.Huo;
                    this.AssitType = XiangXingType.Mu;
                    break;

                case XiangXingType.Huo:
                    this.RestrainedType = XiangXingType.Jin;
                    this.AssitType = XiangXingType.Tu;
                    break;

                case XiangXingType.Tu:
                    this.RestrainedType = XiangXingType.Shui;
                    this.AssitType = XiangXingType.Jin;
                    break;
            }

            var d = GameData.Instance.XiangXings.Find(i => i.Id == this.Id);
            this.PrimaryAttribute = d.PrimaryAttribute;
            // Level 0 gives 0; with a base PrimaryBuff of 10, Level 2 gives 10 × 2^1.8 / 10 ≈ 3.48
            // and the next level 10 × 3^1.8 / 10 ≈ 7.22.
            this.PrimaryBuff = d.PrimaryBuff * Math.Pow(this.Level, 1.8) / 10;
            this.NextPrimaryBuff = d.PrimaryBuff * Math.Pow(this.Level + 1, 1.8) / 10;

            this.SecondaryAttribute = d.SecondaryAttribute;
            // Same growth curve as the primary buff, applied to the data entry's SecodaryBuff.
            this.SecodaryBuff = d.SecodaryBuff * Math.Pow(this.Level, 1.8) / 10;
            this.NextSecodaryBuff = d.SecodaryBuff * Math.Pow(this.Level + 1, 1.8) / 10;
        }

        #endregion Methods
    }
}
