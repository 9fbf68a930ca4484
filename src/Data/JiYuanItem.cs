/*
 * Describes one saved JiYuan entry (location, level, count) and maps it to reward resource types
 * and base amounts. GetRewardTypes depends only on the entry's Level. GetRewardBaseValue uses only
 * its arguments and never the entry's own fields, so callers pass the location and level they
 * want. The resource types the two methods handle overlap without matching: each handles some
 * types the other does not.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
    [Serializable]
    public class JiYuanItem: IRestorable
    {
        [SavableAttribute]
        public int LocationId;
        [SavableAttribute]
        public int Level;
        [SavableAttribute]
        public int Count;

        /// <summary>
        /// The entry has no derived state to rebuild.
        /// </summary>
        public void Restore()
        {
        }
        /// <summary>
        /// 获取奖励类型
        /// </summary>
        /// <returns></returns>
        public List<ResourceType> GetRewardTypes()
        {
            List<ResourceType> types = new List<ResourceType>();
            // Levels 1 to 9 each map to a fixed set of two to four types; any other level returns
            // an empty list.
            switch (this.Level)
            {
                case 1:
                    types.Add(ResourceType.Exp);
                    types.Add(ResourceType.DaoHang);
                    break;
                case 2:
                    types.Add(ResourceType.Exp);
                    types.Add(ResourceType.QianNeng);
                    break;
                case 3:
                    types.Add(ResourceType.Exp);
                    types.Add(ResourceType.QiLing);
                    break;
                case 4:
                    types.Add(ResourceType.DunWuDian);
                    types.Add(ResourceType.DaoXin);
                    types.Add(ResourceType.DaoYin);
                    break;
                case 5:
                    types.Add(ResourceType.DunWuDian);
                    types.Add(ResourceType.XianYuan);
                    types.Add(ResourceType.QiangHuaShi);
                    break;
                case 6:
                    types.Add(ResourceType.DunWuDian);
                    types.Add(ResourceType.DaoXin);
                    types.Add(ResourceType.XianYuan);
                    break;
                case 7:
                    types.Add(ResourceType.Exp);
                    types.Add(ResourceType.DunWuDian);
                    types.Add(ResourceType.DaoXin);
                    types.Add(ResourceType.DaoHang);
                    break;
                case 8:
                    types.Add(ResourceType.Exp);
                    types.Add(ResourceType.DunWuDian);
                    types.Add(ResourceType.XianYuan);
                    types.Add(ResourceType.QiangHuaShi);
                    break;
                case 9:
                    types.Add(ResourceType.Exp);
                    types.Add(ResourceType.DunWuDian);
                    types.Add(ResourceType.DaoXin);
                    types.Add(ResourceType.XianYuan);
                    break;
            }
            return types;
        }
        public int GetRewardBaseValue(ResourceType resourceType, int locationId, int level)
        {
            // Types with no case, such as JiYuan level-4 DaoXin's neighbour DunWuDian aside, fall
            // through with value 0.
            int value = 0;
            switch (resourceType)
            {
                case ResourceType.Exp:
                case ResourceType.DunWuDian:
                    // Location 3, level 2 gives 5.
                    value = locationId + level;
                    break;
                case ResourceType.DaoXin:
                case ResourceType.XianYuan:
                case ResourceType.DaoYin:
                    // Integer division steps the value every three levels: levels 1 to 3 give 1,
                    // levels 4 to 6 give 2.
                    value = 1 + (level - 1) / 3;
                    break;
                case ResourceType.DaoHang:
                    // Location 3, level 6 gives (1 + 2) * 365 * 15 = 16425; location 1 with levels
                    // 1 and 2 gives 0.
                    value = (locationId / 2 + level / 3) * 365 * 15;
                    break;
                case ResourceType.ShiDaoJiFen:
                    // Location 3, level 6 gives 12 / 3 = 4.
                    value = (3 + locationId + level) / 3;
                    break;
                case ResourceType.QianNeng:
                    // Location 3, level 2 gives 600 + 200 = 800.
                    value = 200 * locationId + level * 100;
                    break;
                case ResourceType.QiLing:
                case ResourceType.QiangHuaShi:
                    // Location 3, level 2 gives 300 + 100 = 400.
                    value = 100 * locationId + level * 50;
                    break;
                case ResourceType.ChuDao:
                case ResourceType.JieYuan:
                    // Steps every four locations: locations 1 to 4 give 1, location 5 gives 2.
                    value = 1 + (locationId - 1) / 4;
                    break;
            }
            return value;
        }

    }
}
