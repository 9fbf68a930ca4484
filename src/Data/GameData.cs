/*
 * Root container for all loaded game configuration: one CommonConfig plus one list for each kind
 * of record, with a static Instance for shared access. The constructor gives every instance field
 * an empty list or object. LoadMoreData then appends the color strings, so the lists are filled by
 * appending after construction rather than by replacing them.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data {

    [Serializable]
    public class GameData {
        /// <summary>
        /// Static shared reference; nothing in this class assigns it, so it stays null until some
        /// caller sets it.
        /// </summary>
        public static GameData Instance;
        public List<string> Colors;
        public CommonConfig CommonConfig;
        public List<LocationData> Locations;
        public List<LevelData> Levels;
        /// <summary>
        /// DanYaos through ZhuanShengs are sixteen lists of the same BuffFeatureData record; the
        /// list an entry sits in is the only thing that tells those entries apart.
        /// </summary>
        public List<BuffFeatureData> DanYaos;
        public List<BuffFeatureData> Equipments;
        public List<BuffFeatureData> ZiZhis;
        public List<BuffFeatureData> Bodies;
        public List<BuffFeatureData> Souls;
        public List<BuffFeatureData> GongFas;
        public List<BuffFeatureData> BenMings;
        public List<BuffFeatureData> ZhenFas;
        public List<BuffFeatureData> FuZhous;
        public List<BuffFeatureData> KuiLeis;
        public List<BuffFeatureData> ChongWus;
        public List<BuffFeatureData> LiLians;
        public List<BuffFeatureData> ZongMens;
        public List<BuffFeatureData> DaoTus;
        public List<BuffFeatureData> DaoLvs;
        public List<BuffFeatureData> ZhuanShengs;
        public List<DaoLvNameData> DaoLvNames;
        public List<DaoXinData> DaoXins;
        public List<XianYuanData> XianYuans;
        public List<ChengHaoData> ChengHaos;
        public List<DaoHangData> DaoHangs;
        public List<LunHuiData> LunHuis;
        public List<DaoGuoData> DaoGuos;
        public List<ZhongZuData> ZhongZus;
        public List<ShengWangData> ShengWangs;
        public List<JinDiData> JinDis;
        public List<DingZhiChengHaoData> DingZhiChengHaos;
        public List<ZhongZuTianFuData> TianFus;
        public List<XiangXingData> XiangXings;
        public List<DaoShuData> DaoShus;
        public List<DaoFaData> DaoFas;
        public List<FaZheData> FaZhes;

        /// <summary>
        /// Every instance field gets an empty list or a fresh CommonConfig, so readers can
        /// enumerate any list before data arrives without null checks; Instance is left untouched.
        /// </summary>
        public GameData() {
            this.Colors = new List<string>();
            this.CommonConfig = new CommonConfig();
            Levels = new List<LevelData>();
            DanYaos = new List<BuffFeatureData>();
            Locations = new List<LocationData>();
            this.Equipments = new List<BuffFeatureData>();
            ZiZhis = new List<BuffFeatureData>();
            Bodies = new List<BuffFeatureData>();
            Souls = new List<BuffFeatureData>();
            GongFas = new List<BuffFeatureData>();
            BenMings = new List<BuffFeatureData>();
            ZhenFas = new List<BuffFeatureData>();
            FuZhous = new List<BuffFeatureData>();
            KuiLeis = new List<BuffFeatureData>();
            ChongWus = new List<BuffFeatureData>();
            LiLians = new List<BuffFeatureData>();
            ZongMens = new List<BuffFeatureData>();
            DaoTus = new List<BuffFeatureData>();
            DaoLvs = new List<BuffFeatureData>();
            ZhuanShengs = new List<BuffFeatureData>();
            DaoLvNames = new List<DaoLvNameData>();
            DaoXins = new List<DaoXinData>();
            XianYuans = new List<XianYuanData>();
            ChengHaos = new List<ChengHaoData>();
            DaoHangs = new List<DaoHangData>();
            LunHuis = new List<LunHuiData>();
            DaoGuos = new List<DaoGuoData>();
            ZhongZus = new List<ZhongZuData>();
            ShengWangs = new List<ShengWangData>();
            JinDis = new List<JinDiData>();
            DingZhiChengHaos = new List<DingZhiChengHaoData>();
            TianFus = new List<ZhongZuTianFuData>();
            XiangXings = new List<XiangXingData>();
            DaoShus = new List<DaoShuData>();
            DaoFas = new List<DaoFaData>();
            FaZhes = new List<FaZheData>();
        }

        /// <summary>
        /// Appends rather than replaces, so each call adds ten strings and two calls leave twenty.
        /// Indices 6 through 9 hold the same value, so a lookup by any of those positions returns
        /// the same string.
        /// </summary>
        public void LoadMoreData() {
            Colors.Add("#FAFAFA");
            Colors.Add("#66FF66");
            Colors.Add("#00CCFF");
            Colors.Add("#CC66FF");
            Colors.Add("#FF7F00");
            Colors.Add("#FF0000");
            Colors.Add("#FFD400");
            Colors.Add("#FFD400");
            Colors.Add("#FFD400");
            Colors.Add("#FFD400");
        }
    }
}
