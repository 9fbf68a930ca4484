/*
 * Holds saved LianQi progress (level, LuDing level, challenge and sweep state, QiDao entries) and,
 * on Restore, derives upgrade costs and a colored rank title from them. The Need fields and
 * QiDaoLevelName are unsaved, so they are only current after Restore. The two count getters read
 * QiDaoItems by key.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
    [Serializable]
    public class LianQi : BaseFeature
    {
        public int NeedDaoYin;
        public long NeedQianNeng;
        public int NeedDunWuDian;
        public long LuDingNeedQiangHuaShi;
        public long LuDingNeedQiLing;

        public string QiDaoLevelName;

        [SavableAttribute]
        public int Level;
        [SavableAttribute]
        public int LuDingLevel;
        [SavableAttribute]
        public int TiaoZhanCount;
        [SavableAttribute]
        public List<KVIntInt> QiDaoItems;
        [SavableAttribute]
        public int SaoDangId;
        [SavableAttribute]
        public long SaoDangTimestamp;

        [SavableAttribute]
        public long TiaoZhanTimestamp;
        public override FeatureType FeatureType => FeatureType.LianQi;


        public LianQi()
        {
            QiDaoItems = new List<KVIntInt>();
        }

        public override void Restore()
        {
            base.Restore();
            // Up to level 60 no DaoYin or QianNeng is required.
            if (Level <= 60)
            {
                NeedDaoYin = 0;
                NeedQianNeng = 0;
            }
            else
            {
                // The power result plus Level is truncated before doubling; level 61 gives
                // (int)(4^3.2 + 61) = 145, so 290.
                NeedDaoYin = (int)(Math.Pow((Level - 60) * 4, 3.2) + Level) * 2;
                // Level 61 gives (long)(2^4.8 + 61) = 88, and 88 * 1200 = 105600.
                NeedQianNeng = (long)(Math.Pow((Level - 60) * 2, 4.8) + Level) * 20 * 60;
            }

            // Level 61 gives 65 * 13 = 845.
            NeedDunWuDian = ((Level + 4) * 13);

            // At LuDing level 0 both bases are 1, so the costs are 55 and 30.
            LuDingNeedQiangHuaShi = (long)(Math.Pow((LuDingLevel + 1), 3.5) * 55);
            LuDingNeedQiLing = (long)(Math.Pow((LuDingLevel + 1), 3.4) * 30);

            // Indexes Locations by position, one per ten levels: levels 1 to 10 read index 1 and
            // 11 to 20 read index 2.
            var tian = GameData.Instance.Locations[(Level - 1) / 10 + 1];
            string tianName = tian.Name;
            // Drops the last character of the location name before it is joined into the title.
            tianName = tianName.Remove(tianName.Length - 1);
            int subLevel = Helper.GetSubLevel(Level, 10);
            int jieIndex = subLevel / 2 + 1;
            string dao = "非炼器师";
            // A sub-level of 0 keeps the plain "非炼器师" title; otherwise the title shows the
            // location rank and a Jie name, whose color index rises every two sub-levels.
            if (subLevel > 0)
            {
                dao = Helper.GetColoredText($"【{Helper.GetLevelName(subLevel, LevelType.Jie)}】", jieIndex);
                dao = Helper.GetColoredText(tianName + "阶·炼器师", tian.ColorId) + "·" + dao;
            }
            QiDaoLevelName = dao;
        }

        public long GetQiangHuaShiCount(int id)
        {
            var qiangHuaShi = QiDaoItems.Find(a => a.Key == id);
            if (qiangHuaShi == null)
            {
                return 0;
            }
            // Value times Key times 4; a missing key gives 0, and key 3 with value 5 gives 60.
            return qiangHuaShi.Value * qiangHuaShi.Key * 4;
        }
        public long GetQiLingCount(int id)
        {
            var qiling = QiDaoItems.Find(a => a.Key == id);
            if (qiling == null)
            {
                return 0;
            }
            // Same as GetQiangHuaShiCount but with factor 2, so key 3 with value 5 gives 30.
            return qiling.Value * qiling.Key * 2;
        }

    }
}
