/*
 * Record with level, requirement, unit and boss settings; unlike most records here, it lacks the
 * Serializable attribute.
 */
using System.Collections.Generic;

namespace XiuZhen.Data {
    public class LocationData : BaseData {
        public int ColorId;
        public int Level;
        public string PojieDescription;
        public int NeedDaoZhong;
        public int NeedDaDao;
        public int ExtraDaoXin;
        public int ExtraXianYuan;
        public string UnitName;
        public int UnitLevel;
        /// <summary>
        /// Has no initializer, so Bosses is null until assigned, unlike the lists in other records.
        /// </summary>
        public List<string> Bosses;
        public int UnitPower;
        public int HasDaoGuoCount;
        public int ActiveDaoGuoCount;
        public int Buff;
        public string BossInfo;
    }

}
