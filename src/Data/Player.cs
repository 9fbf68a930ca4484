/*
 * Holds one game character's state: persistent counters, timestamps and a set of feature objects,
 * plus values that are derived from them rather than stored. Restore rebuilds the derived state
 * after loading. It sets the location-based limits, restores each feature, recomputes experience
 * speed and the side buffs through RestoreExp, and fills TotalBuffsString. RestoreAttributes
 * separately rebuilds combat Attributes from DaoHang, DaoGuo, YuDao pets, XiangXing, GongFa,
 * ZhongZu, TianFu and ZhuangBei. AddMaterial and UpdateMaterial route resource changes to the
 * owning feature and re-restore it where needed. Restore must run before RestoreFeature, because
 * only Restore creates TotalBuffsString.
 */
using System.Collections.Generic;
using XiuZhen.Data;

namespace XiuZhen.Data
{
    [System.Serializable]
    public class Player : IRestorable
    {
        /// <summary>
        /// New characters start at level 1. The Location and LunHuiLocation lookups turn Level into
        /// a 1-based location id.
        /// </summary>
        [Savable] public int Level = 1;
        [Savable] public double Age;
        [Savable] public int Deleted;
        [Savable] public int GongDe;
        [Savable] public int GongDeChangeNameCount;
        [Savable] public int GongDeChangeZhongZuCount;

        /// <summary>
        /// Reset to 0 by RestoreAttributes. Nothing else in this class changes it.
        /// </summary>
        public int Round;

        /// <summary>
        /// Kept with at most one entry per DaoFaItem Id by ApplyBuff, and emptied by
        /// RestoreAttributes.
        /// </summary>
        public List<DaoFaItem> Buff;
        public Attributes Attributes;
        /// <summary>
        /// Set by RestoreAttributes to the HP value reached after every attribute source has been
        /// added.
        /// </summary>
        public double MaxHP;

        [Savable] public bool IsModifiedByAdmin;
        [Savable] public string Name; //尊称
        [Savable] public string UniverseName; //道号
        [Savable] public int Gender;
        [Savable] public int Status;

        [Savable] public long ExpStartTime;
        [Savable] public Exp Exp; //修炼
        [Savable] public long OfflineTimestamp;
        [Savable] public long CreatedTimestamp;
        [Savable] public long RequestRuJieTimestamp;
        [Savable] public List<double[]> LogEvents;

        [Savable] public DaoXin DaoXin; //道心
        [Savable] public XianYuan XianYuan; //仙缘
        [Savable] public Materials Materials; //材料

        [Savable] public DanYao DanYao; //炼丹
        [Savable] public LianQi Equipment; //炼器
        [Savable] public ZiZhi ZiZhi; //资质
        [Savable] public Body Body; //体魄
        [Savable] public Soul Soul; //魂魄
        [Savable] public GongFa GongFa; //功法
        [Savable] public BenMing BenMing; //本命剑
        [Savable] public ZhenFa ZhenFa; //阵法
        [Savable] public FuZhou FuZhou; //符咒
        [Savable] public KuiLei KuiLei; //傀儡
        [Savable] public ChongWu ChongWu; //宠物
        [Savable] public LiLian LiLian; //历练
        [Savable] public ZongMen ZongMen; //宗门
        [Savable] public DaoTu DaoTu; //道图
        [Savable] public DaoLv DaoLv; //道侣
        [Savable] public ZhuanSheng ZhuanSheng; //转生
        [Savable] public bool IsTestGroup;
        [Savable] public List<MessageGift> MessageGifts;
        [Savable] public List<string> RewardedGiftIds;
        [Savable] public long AdDelay;
        [Savable] public int PoJie;
        [Savable] public DaoZhong DaoZhong;
        [Savable] public List<int[]> ChengHaos;
        [Savable] public ChengHao ChengHao;
        [Savable] public List<double[]> FullLevelLogs;
        [Savable] public int DunWuDian;
        [Savable] public MiJing MiJing;
        [Savable] public int MaxXianYuanTimes;
        [Savable] public int MinXianYuanTimes;
        [Savable] public DaoHang DaoHang; //道行
        [Savable] public ShiDao ShiDao; //师道
        [Savable] public WorldBoss WorldBoss; //世界boss
        [Savable] public LunHui LunHui; //轮回
        [Savable] public ZhongZu ZhongZu; // 种族
        [Savable] public DaoGuo DaoGuo; //道果
        [Savable] public ShengWang ShengWang; //声望
        [Savable] public JinDi JinDi;
        [Savable] public YuanLi YuanLi; //缘力
        [Savable] public DingZhiChengHao DingZhiChengHao; //定制称号
        [Savable] public TianFu TianFu; //天赋
        [Savable] public XiangXing XiangXing; //元神相性
        [Savable] public ZhuangBei ZhuangBei; // 装备
        [Savable] public int RongHeDaoGuoTimes; //切磋道果今日融合次数
        [Savable] public int GoodDaoGuoCount;//优质道果数量
        [Savable] public DaoYin DaoYin;
        [Savable] public int AutoUpgradeCount;
        [Savable] public long AutoUpgradeTimestamp;
        [Savable] public int Version;
        [Savable] public int TotalAdCount;
        [Savable] public string Password2; //二级密码
        [Savable] public int SetPassword2Count; 

        /// <summary>
        /// Percent bonus on top of the combined Exp buff: RestoreExp multiplies by 1 + ExpBuff /
        /// 100.0, so a value of 20 scales experience speed by 1.2. Nothing in this class assigns
        /// it.
        /// </summary>
        public int ExpBuff; //修为buff
        /// <summary>
        /// Copied from LunHuiLocation by Restore. It raises XunDaoCount, WenDaoCount and
        /// DaoYin.MaxDaoYin.
        /// </summary>
        public int ExtraDaoXin;
        /// <summary>
        /// Copied from LunHuiLocation by Restore. It widens XianYuan.Max.
        /// </summary>
        public int ExtraXianYuan;

        public int WenDaoCount;
        public int XunDaoCount;

        public ShenHun ShenHun;
        /// <summary>
        /// This count and the next two are rebuilt by RestoreShopItems from GongDe purchases and
        /// LunHui entries, minus what has been used.
        /// </summary>
        public int ChangeNameCount;
        public int ChangeZhongZuCount;
        public int ResetDaoFaCount;

        /// <summary>
        /// Base of 110. Restore and RestoreExp both recompute it as 110 + max(0, location id - 3) +
        /// WuXingBuff.
        /// </summary>
        public int WuXing = 110;
        public int WuXingBuff; //悟性buff
        public long ActivityTimestamp; //活跃度
        [Savable] public ConsumableVip ConsumableVip; //消费券会员
        [Savable] public MingGe MingGe; //命格
        [Savable] public YuDao YuDao;
        /// <summary>
        /// Multiplier taken from the combined Time buff in RestoreExp. The default of 1 applies
        /// until RestoreExp has run.
        /// </summary>
        public double TimeBuff = 1; //时光加速
        /// <summary>
        /// Null until Restore creates it, so RestoreFeature can only update it after Restore.
        /// </summary>
        public Dictionary<FeatureType, string> TotalBuffsString;

        /// <summary>
        /// Default character: name "修真", gender 1.
        /// </summary>
        public Player()
            : this("修真", 1)
        {
        }

        /// <summary>
        /// Creates every feature object and list up front, so the Restore chain finds them non-null
        /// on a fresh character. Exp starts at the current Level with 0 as its second argument and
        /// long.MaxValue as its third.
        /// </summary>
        public Player(string name, int gender)
        {
            Name = name;
            Gender = gender;
            Exp = new Exp(Level, 0, long.MaxValue);

            LogEvents = new List<double[]>();

            Materials = new Materials();
            DanYao = new DanYao();
            Equipment = new LianQi();
            ZiZhi = new ZiZhi();
            Body = new Body();
            Soul = new Soul();
            GongFa = new GongFa();
            BenMing = new BenMing();
            ZhenFa = new ZhenFa();
            FuZhou = new FuZhou();
            KuiLei = new KuiLei();
            ChongWu = new ChongWu();
            LiLian = new LiLian();
            ZongMen = new ZongMen();
            DaoTu = new DaoTu();
            DaoLv = new DaoLv();
            ZhuanSheng = new ZhuanSheng();
            DaoXin = new DaoXin();
            XianYuan = new XianYuan();
            MessageGifts = new List<MessageGift>();
            RewardedGiftIds = new List<string>();
            DaoZhong = new DaoZhong();
            ChengHaos = new List<int[]>();
            FullLevelLogs = new List<double[]>();
            MiJing = new MiJing();
            ChengHao = new ChengHao();
            DaoHang = new DaoHang();
            ShiDao = new ShiDao();
            WorldBoss = new WorldBoss();
            LunHui = new LunHui();
            Attributes = new Attributes();
            ZhongZu = new ZhongZu();
            DaoGuo = new DaoGuo();
            ShengWang = new ShengWang();
            JinDi = new JinDi();
            YuanLi = new YuanLi();
            DingZhiChengHao = new DingZhiChengHao();
            TianFu = new TianFu();
            XiangXing = new XiangXing();
            DaoYin = new DaoYin();
            Buff = new List<DaoFaItem>();
            ZhuangBei = new ZhuangBei();
            ConsumableVip = new ConsumableVip();
            ShenHun = new ShenHun();
            MingGe = new MingGe();
            YuDao = new YuDao();
        }

        /// <summary>
        /// Location of the level held before the latest LunHui while the character is in one, else
        /// the current location. Locations is indexed by id - 1, so it must hold ids 1, 2, 3… in
        /// order, and an id past its end throws.
        /// </summary>
        public LocationData LunHuiLocation
        {
            get
            {
                var xianJieId = GetLunHuiLocation();
                return GameData.Instance.Locations[xianJieId - 1];
            }
        }

        /// <summary>
        /// Current location derived from Level through Helper.GetLocationId. It uses the same id -
        /// 1 indexing rule as LunHuiLocation.
        /// </summary>
        public LocationData Location
        {
            get
            {
                var xianJieId = GetLocationId();
                return GameData.Instance.Locations[xianJieId - 1];
            }
        }

        /// <summary>
        /// Rebuilds all derived state. The order matters: the Extra values must be set before the
        /// limits that add them, and RestoreExp reads the features' TotalBuffs after their Restore
        /// calls. TianFu, ShengWang and JinDi take ZhongZu.Id after ZhongZu.Restore, and JinDi also
        /// receives the already restored ShengWang.
        /// </summary>
        public void Restore()
        {
            ExtraDaoXin = LunHuiLocation.ExtraDaoXin;
            ExtraXianYuan = LunHuiLocation.ExtraXianYuan;

            // At location 10 with ExtraXianYuan 2, Min is 10 and Max is 16.
            XianYuan.Min = GetLocationId();
            XianYuan.Max = GetLocationId() + 4 + ExtraXianYuan;

            // Integer division truncates toward zero. At location 10 with ExtraDaoXin 1,
            // WenDaoCount is (10 - 7 + 1) / 2 = 2 and XunDaoCount is 4. Below location 7 both can
            // come out negative, for example -2 and -4 at location 3.
            WenDaoCount = (GetLocationId() - 7 + ExtraDaoXin) / 2;
            XunDaoCount = GetLocationId() - 7 + ExtraDaoXin;
            // At location 10 with ExtraDaoXin 1, the DaoYin range is 4 to 9.
            DaoYin.MinDaoYin = GetLocationId() - 6;
            DaoYin.MaxDaoYin = GetLocationId() - 2 + ExtraDaoXin;

            // Shop counts depend on LunHui, ZhongZu and GongFa counters that are already loaded,
            // so they are computed before the feature restores.
            RestoreShopItems();
            DanYao.Restore();
            Equipment.Restore();
            ZiZhi.Restore();
            Body.Restore();
            Soul.Restore();
            GongFa.Restore();
            BenMing.Restore();
            ZhenFa.Restore();
            FuZhou.Restore();
            KuiLei.Restore();
            ChongWu.Restore();
            LiLian.Restore();
            ZongMen.Restore();
            DaoTu.Restore();
            DaoLv.Restore();
            ZhuanSheng.Restore();
            DaoXin.Restore();
            XianYuan.Restore();
            DaoGuo.Restore();
            YuanLi.Restore();
            DaoHang.Restore();
            ZhongZu.Restore();
            ZhuangBei.Restore();
            ConsumableVip.Restore();
            MingGe.Restore();
            YuDao.Restore();
            // Restore gives XiangXing a new instance if it is null before restoring it; no other
            // feature gets this guard here.
            if (XiangXing == null)
            {
                XiangXing = new XiangXing();
            }

            XiangXing.Restore();

            // Runs after the feature restores so that the combined experience, DaoXin, XianYuan,
            // DaoYin, WuXing and Time buffs reflect them.
            RestoreExp();

            TianFu.Restore(ZhongZu.Id);
            ShengWang.Restore(ZhongZu.Id);
            JinDi.Restore(ZhongZu.Id, ShengWang);
            // Same formula as at the end of RestoreExp, using the WuXingBuff it has just set. At
            // location 2 the result is 110 + buff, and at location 10 it is 117 + buff.
            WuXing = 110 + System.Math.Max(0, GetLocationId() - 3) + WuXingBuff;

            RestoreDingZhiChengHao();

            // Reads GongFa after GongFa.Restore above, then restores ShenHun with the new Count.
            ShenHun.Count = GongFa.GetDaoShuBuff(GongFa.ShenHun);
            ShenHun.Restore();

            // A fresh dictionary on every call. Add would throw on a repeated key, so each
            // FeatureType appears exactly once below.
            TotalBuffsString = new Dictionary<FeatureType, string>();
            TotalBuffsString.Add(FeatureType.LianDan, DanYao.TotalBuffStrings);
            TotalBuffsString.Add(FeatureType.LianQi, Equipment.TotalBuffStrings);
            TotalBuffsString.Add(FeatureType.ZiZhi, ZiZhi.TotalBuffStrings);
            TotalBuffsString.Add(FeatureType.Body, Body.TotalBuffStrings);
            TotalBuffsString.Add(FeatureType.Soul, Soul.TotalBuffStrings);
            TotalBuffsString.Add(FeatureType.GongFa, GongFa.TotalBuffStrings);
            TotalBuffsString.Add(FeatureType.BenMing, BenMing.TotalBuffStrings);
            TotalBuffsString.Add(FeatureType.ZhenFa, ZhenFa.TotalBuffStrings);
            TotalBuffsString.Add(FeatureType.FuZhou, FuZhou.TotalBuffStrings);
            TotalBuffsString.Add(FeatureType.KuiLei, KuiLei.TotalBuffStrings);
            TotalBuffsString.Add(FeatureType.ChongWu, ChongWu.TotalBuffStrings);
            TotalBuffsString.Add(FeatureType.LiLian, LiLian.TotalBuffStrings);
            TotalBuffsString.Add(FeatureType.ZongMen, ZongMen.TotalBuffStrings);
            TotalBuffsString.Add(FeatureType.DaoTu, DaoTu.TotalBuffStrings);
            TotalBuffsString.Add(FeatureType.DaoLv, DaoLv.TotalBuffStrings);
            TotalBuffsString.Add(FeatureType.ZhuanSheng, ZhuanSheng.TotalBuffStrings);
            // LunHui has no TotalBuffStrings, so its single Exp buff is formatted through
            // Helper.GetBuffAndString.
            TotalBuffsString.Add(FeatureType.LunHui, Helper.GetBuffAndString(new List<KVBuffTypeNumber>() { new KVBuffTypeNumber(BuffType.Exp, new Number(LunHui.Buff)) }, true).BuffString);
            TotalBuffsString.Add(FeatureType.MingGe, MingGe.TotalBuffStrings);
        }

        /// <summary>
        /// Each recorded LunHui grants one extra use of each item, on top of those bought with
        /// GongDe, and used ones are subtracted. With GongDeChangeNameCount 1, three LunHuis and
        /// two used, ChangeNameCount is 2.
        /// </summary>
        public void RestoreShopItems()
        {
            ChangeNameCount = GongDeChangeNameCount + LunHui.LunHuis.Count - LunHui.UsedLunHuiCount;
            ChangeZhongZuCount = GongDeChangeZhongZuCount + LunHui.LunHuis.Count - ZhongZu.ChangedCount;
            ResetDaoFaCount = LunHui.LunHuis.Count - GongFa.ResetCount;
        }

        /// <summary>
        /// Replaces any buff with the same Id instead of stacking, and the new one goes to the end
        /// of the list.
        /// </summary>
        public void ApplyBuff(DaoFaItem daoFaItem)
        {
            var buff = Buff.Find(d => d.Id == daoFaItem.Id);
            if (buff != null)
            {
                Buff.Remove(buff);
            }

            Buff.Add(daoFaItem);
        }

        public int GetLocationId()
        {
            return Helper.GetLocationId(Level);
        }

        /// <summary>
        /// True only when at least one LunHui is recorded and Level is still below the
        /// RequiredLevel of the latest one. Checking Count first keeps GetLevelBeforeLunHui from
        /// indexing an empty list.
        /// </summary>
        public bool IsInLunHui()
        {
            if (LunHui.LunHuis.Count > 0)
            {
                return Level < GetLevelBeforeLunHui();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// While in a LunHui, the level reached before it counts, so TianFu and XiangXing points
        /// are not lost while re-leveling.
        /// </summary>
        public int GetLevelOrLunHuiLevel()
        {
            if (IsInLunHui())
            {
                return GetLevelBeforeLunHui();
            }
            else
            {
                return Level;
            }
        }

        /// <summary>
        /// Uses the last LunHui entry and looks up its data by Id. Callers must make sure the list
        /// is non-empty, as IsInLunHui does.
        /// </summary>
        private int GetLevelBeforeLunHui()
        {
            var lunHuiValue = LunHui.LunHuis[LunHui.LunHuis.Count - 1];
            var lunHuiData = GameData.Instance.LunHuis.Find(l => l.Id == lunHuiValue);
            return lunHuiData.RequiredLevel;
        }

        /// <summary>
        /// In a LunHui, the pre-LunHui level maps to a location at 100 levels each. For example,
        /// RequiredLevel 250 gives (249 / 100) + 1 = 3. Otherwise it is the current location.
        /// </summary>
        public int GetLunHuiLocation()
        {
            var xianJieIdBeforeLunHui = GetLocationId();

            if (IsInLunHui())
            {
                xianJieIdBeforeLunHui = (GetLevelBeforeLunHui() - 1) / 100 + 1;
            }

            return xianJieIdBeforeLunHui;
        }

        /// <summary>
        /// One point per 10 levels above TianFu.ActivedLevel, minus those used, clamped at 0. At
        /// level 157 with ActivedLevel 100 and 3 used, the result is 5 - 3 = 2.
        /// </summary>
        public int GetAvilableTianFuDian()
        {
            var level = GetLevelOrLunHuiLevel();
            var maxDian = (level - TianFu.ActivedLevel) / 10;
            var dian = maxDian - TianFu.UsedTianFuDian;
            if (dian < 0)
            {
                dian = 0;
            }

            return dian;
        }

        /// <summary>
        /// Every item at level 1 costs nothing, and each level above that costs one point. Four
        /// points are granted at activation and four more per 10 levels. At level 125 with
        /// ActivedLevel 100 and items at levels 3, 2 and 1, the result is (2 + 1) * 4 - 3 = 9. It
        /// is not clamped and can go negative.
        /// </summary>
        public int GetAvilableXiangXingDian()
        {
            var usedDian = 0;
            foreach (var xiangXingItem in XiangXing.Items)
            {
                usedDian += xiangXingItem.Level - 1;
            }

            var level = GetLevelOrLunHuiLevel();
            return ((level - XiangXing.ActivedLevel) / 10 + 1) * 4 - usedDian;
        }

        /// <summary>
        /// Expects "Type:value" pairs separated by '|', where Type is a ResourceType name and value
        /// is an int. Segments without ':' are skipped, and text after a second ':' is ignored. An
        /// unknown name or non-numeric value throws from Enum.Parse or int.Parse.
        /// </summary>
        public void ApplyRewards(string rewards)
        {
            if (rewards.Contains("|"))
            {
                var splitRewards = rewards.Split('|');
                foreach (string reward in splitRewards)
                {
                    if (reward.Contains(":"))
                    {
                        var parts = reward.Split(':');
                        var type = (ResourceType)System.Enum.Parse(typeof(ResourceType), parts[0]);
                        var value = int.Parse(parts[1]);
                        AddMaterial(type, value);
                    }
                }
            }
            else if (rewards.Contains(":"))
            {
                var parts = rewards.Split(':');
                var resourceType = (ResourceType)System.Enum.Parse(typeof(ResourceType), parts[0]);
                var value = int.Parse(parts[1]);
                AddMaterial(resourceType, value);
            }
        }

        /// <summary>
        /// Adds to a Number-valued resource and returns the new total, not the delta. Only Exp and
        /// LingShi are handled. Other types change nothing and return Number.Zero.
        /// </summary>
        public Number AddMaterial(ResourceType resourceType, Number number)
        {
            var value = Number.Zero;
            switch (resourceType)
            {
                case ResourceType.Exp:
                    // The chained compound assignment stores the new total in value. The owner is
                    // then restored to react to it.
                    value = Exp.CurrentExp += number;
                    Exp.Restore();
                    break;
                case ResourceType.LingShi:
                    value = YuDao.LingShi += number;
                    YuDao.Restore();
                    break;
            }

            return value;
        }

        /// <summary>
        /// Adds to a long-valued resource and returns the new total. Types not in the switch return
        /// 0 with no change. Fields backed by int take an (int) cast, which in the default
        /// unchecked context wraps values outside the int range.
        /// </summary>
        public long AddMaterial(ResourceType resourceType, long value)
        {
            long number = 0;
            switch (resourceType)
            {
                // DaoXin, XianYuan and DaoYin are re-restored after changing; the other resources
                // are plain counters.
                case ResourceType.DaoXin:
                    number = DaoXin.TotalRequestedCount += (int)value;
                    DaoXin.Restore();
                    break;
                case ResourceType.XianYuan:
                    number = XianYuan.TotalCount += (int)value;
                    XianYuan.Restore();
                    break;
                case ResourceType.DaoHang:
                    number = DaoHang.Count += value;
                    break;
                case ResourceType.ShiDaoJiFen:
                    number = ShiDao.JiFen += (int)value;
                    break;
                case ResourceType.DunWuDian:
                    number = DunWuDian += (int)value;
                    break;
                case ResourceType.DaoYin:
                    number = DaoYin.TotalDaoYin += (int)value;
                    DaoYin.Restore();
                    break;
                case ResourceType.QianNeng:
                    number = DaoYin.TotalQianNeng += value;
                    break;
                case ResourceType.QiLing:
                    number = Materials.QiLing += value;
                    break;
                case ResourceType.QiangHuaShi:
                    number = Materials.QiangHuaShi += value;
                    break;
                case ResourceType.HunYuanShi:
                    number = Materials.HunYuanShi += value;
                    break;
                case ResourceType.ChuDao:
                    number = WorldBoss.ChuDao += (int)value;
                    break;
                case ResourceType.JieYuan:
                    number = WorldBoss.JieYuan += (int)value;
                    break;
            }
            return number;
        }

        /// <summary>
        /// Sets a Number resource to an absolute value and returns new minus old. For example,
        /// setting Exp from 120 to 100 returns -20. Types other than Exp and LingShi return
        /// Number.Zero.
        /// </summary>
        public Number UpdateMaterial(ResourceType resourceType, Number number)
        {
            var value = Number.Zero;
            switch (resourceType)
            {
                case ResourceType.Exp:
                    value = number - Exp.CurrentExp;
                    Exp.CurrentExp = number;
                    Exp.Restore();
                    break;
                case ResourceType.LingShi:
                    value = number - YuDao.LingShi;
                    YuDao.LingShi = number;
                    YuDao.Restore();
                    break;
            }

            return value;
        }

        /// <summary>
        /// Absolute-set counterpart of the long AddMaterial that returns the change. It also covers
        /// YaoHun and NeiDan on YuDao. The delta is computed in long before any (int) cast is
        /// applied to the stored field.
        /// </summary>
        public long UpdateMaterial(ResourceType resourceType, long value)
        {
            long number = 0;
            switch (resourceType)
            {
                case ResourceType.DaoXin:
                    number = value - DaoXin.TotalRequestedCount;
                    DaoXin.TotalRequestedCount = (int)value;
                    DaoXin.Restore();
                    break;
                case ResourceType.XianYuan:
                    number = value - XianYuan.TotalCount;
                    XianYuan.TotalCount = (int)value;
                    XianYuan.Restore();
                    break;
                case ResourceType.DaoHang:
                    number = value - DaoHang.Count;
                    DaoHang.Count = value;
                    break;
                case ResourceType.ShiDaoJiFen:
                    number = value - ShiDao.JiFen;
                    ShiDao.JiFen = (int)value;
                    break;
                case ResourceType.DunWuDian:
                    number = value - DunWuDian;
                    DunWuDian = (int)value;
                    break;
                case ResourceType.DaoYin:
                    number = value - DaoYin.TotalDaoYin;
                    DaoYin.TotalDaoYin = (int)value;
                    DaoYin.Restore();
                    break;
                case ResourceType.QianNeng:
                    number = value - DaoYin.TotalQianNeng;
                    DaoYin.TotalQianNeng = value;
                    break;
                case ResourceType.QiLing:
                    number = value - Materials.QiLing;
                    Materials.QiLing = value;
                    break;
                case ResourceType.QiangHuaShi:
                    number = value - Materials.QiangHuaShi;
                    Materials.QiangHuaShi = value;
                    break;
                case ResourceType.HunYuanShi:
                    number = value - Materials.HunYuanShi;
                    Materials.HunYuanShi = value;
                    break;
                case ResourceType.ChuDao:
                    number = value - WorldBoss.ChuDao;
                    WorldBoss.ChuDao = (int)value;
                    break;
                case ResourceType.JieYuan:
                    number = value - WorldBoss.JieYuan;
                    WorldBoss.JieYuan = (int)value;
                    break;
                case ResourceType.YaoHun:
                    number = value - YuDao.YaoHun;
                    YuDao.YaoHun = value;
                    break;
                case ResourceType.NeiDan:
                    number = value - YuDao.NeiDan;
                    YuDao.NeiDan = value;
                    break;
            }

            return number;
        }

        /// <summary>
        /// Refreshes one feature after it changes. RestoreExp follows because experience speed
        /// combines every feature's buffs. The indexer adds or replaces the entry, unlike Add in
        /// Restore.
        /// </summary>
        public void RestoreFeature(BaseFeature baseFeature)
        {
            baseFeature.Restore();
            RestoreExp();

            TotalBuffsString[baseFeature.FeatureType] = baseFeature.TotalBuffStrings;
        }

        /// <summary>
        /// Merges the TotalBuffs of 17 features with the DaoZhong, ChengHao, LunHui and
        /// DingZhiChengHao Exp multipliers. It then splits the combined result back out into Exp,
        /// DaoXin, XianYuan, DaoYin, WuXing and Time.
        /// </summary>
        public void RestoreExp()
        {
            var kvBuffBalances = new List<KVBuffTypeNumber>();
            kvBuffBalances.AddRange(DanYao.TotalBuffs);
            kvBuffBalances.AddRange(Equipment.TotalBuffs);
            kvBuffBalances.AddRange(ZiZhi.TotalBuffs);
            kvBuffBalances.AddRange(Body.TotalBuffs);
            kvBuffBalances.AddRange(Soul.TotalBuffs);
            kvBuffBalances.AddRange(GongFa.TotalBuffs);
            kvBuffBalances.AddRange(BenMing.TotalBuffs);
            kvBuffBalances.AddRange(ZhenFa.TotalBuffs);
            kvBuffBalances.AddRange(FuZhou.TotalBuffs);
            kvBuffBalances.AddRange(KuiLei.TotalBuffs);
            kvBuffBalances.AddRange(ChongWu.TotalBuffs);
            kvBuffBalances.AddRange(LiLian.TotalBuffs);
            kvBuffBalances.AddRange(ZongMen.TotalBuffs);
            kvBuffBalances.AddRange(DaoTu.TotalBuffs);
            kvBuffBalances.AddRange(DaoLv.TotalBuffs);
            kvBuffBalances.AddRange(ZhuanSheng.TotalBuffs);
            kvBuffBalances.AddRange(MingGe.TotalBuffs);

            double daoZhongBuff = 0;
            // The DaoZhong bonus applies only in the location it belongs to. Elsewhere, DaoZhong
            // is replaced with a fresh instance, which discards its progress.
            if (Location.Id == DaoZhong.Id)
            {
                var xianJieThreshold = Location.Id * 100;
                var count = System.Math.Min(DaoZhong.Count, Location.NeedDaoZhong);
                // The fill ratio is capped at 1, and (threshold - Level) / 10 is integer division,
                // so the bonus shrinks as Level nears the location's top. At location 3, Level 275
                // and 5 of 10 DaoZhong, it is 0.5 * (25 / 10 + 1) * 0.2 = 0.3. DaoZhong.Buff
                // becomes 30 and the Exp entry becomes 1.3.
                daoZhongBuff = (double)count / Location.NeedDaoZhong * ((xianJieThreshold - Level) / 10 + 1) * 0.2;
                DaoZhong.Buff = daoZhongBuff * 100;
                kvBuffBalances.Add(new KVBuffTypeNumber(BuffType.Exp, new Number(1 + daoZhongBuff)));
            }
            else
            {
                DaoZhong = new DaoZhong();
            }

            // LunHui and ChengHao are restored before their Buff values are read below.
            LunHui.Restore();
            ChengHao.Restore();

            kvBuffBalances.Add(new KVBuffTypeNumber(BuffType.Exp, new Number(ChengHao.Buff)));
            kvBuffBalances.Add(new KVBuffTypeNumber(BuffType.Exp, new Number(LunHui.Buff)));
            // Refreshes DingZhiChengHao.Buff from the current YuanLi before it is added.
            RestoreDingZhiChengHao();
            kvBuffBalances.Add(new KVBuffTypeNumber(BuffType.Exp, new Number(DingZhiChengHao.Buff)));

            var buffAndString = Helper.GetBuffAndString(kvBuffBalances, true);

            var kvBuffExp = buffAndString.BuffValues.Find(b => b.Key == BuffType.Exp);
            // Example: a combined Exp value of 2 with ExpBuff 20 gives SpeedBuff 2.4.
            Exp.SpeedBuff = kvBuffExp.Value * (1 + ExpBuff / 100.0);
            Exp.SpeedBuffString = buffAndString.BuffString;
            Exp.Restore();

            var kvBuffDaoXin = buffAndString.BuffValues.Find(b => b.Key == BuffType.DaoXin);
            // The combined DaoXin, XianYuan and DaoYin values are truncated to int counts before
            // each owner is restored.
            DaoXin.BuffCount = (int)kvBuffDaoXin.Value.ToDouble();
            DaoXin.Restore();

            var kvBuffXianYuan = buffAndString.BuffValues.Find(b => b.Key == BuffType.XianYuan);
            XianYuan.BuffCount = (int)kvBuffXianYuan.Value.ToDouble();
            XianYuan.Restore();

            var kvBuffDaoYin = buffAndString.BuffValues.Find(b => b.Key == BuffType.DaoYin);
            DaoYin.BuffCount = (int)kvBuffDaoYin.Value.ToDouble();
            DaoYin.Restore();

            var kvBuffWuXing = buffAndString.BuffValues.Find(b => b.Key == BuffType.WuXing);
            WuXingBuff = (int)kvBuffWuXing.Value.ToDouble();
            // Recomputed here because WuXingBuff has just changed.
            WuXing = 110 + System.Math.Max(0, GetLocationId() - 3) + WuXingBuff;

            var kvBuffTime = buffAndString.BuffValues.Find(b => b.Key == BuffType.Time);
            TimeBuff = kvBuffTime.Value.ToDouble();
        }

        /// <summary>
        /// Returns empty text when YuanLi.Total is below 1 or no tier is reached. The tier's Name
        /// is a format string, with the title as {0} and the YuanLi total as {1}.
        /// </summary>
        public string GetDingZhiChengHao(bool ignoreActived)
        {
            var str = string.Empty;
            if (YuanLi.Total < 1)
            {
                return str;
            }
            else
            {
                var dingZhiChengHaoData = GetCurrentDingZhiChengHaoData();
                if (dingZhiChengHaoData != null)
                {
                    var chengHao = DingZhiChengHao.ChengHao;
                    // Falls back to the active regular ChengHao when no custom title is set, or
                    // when activation matters (ignoreActived false) and the custom title is not
                    // active.
                    if (string.IsNullOrEmpty(chengHao) || (!ignoreActived && !DingZhiChengHao.IsActived))
                    {
                        chengHao = GetActivedChengHao(ChengHao.ActiveId, ChengHao.ActiveLocation);
                    }

                    str = Helper.GetColoredText(string.Format(dingZhiChengHaoData.Name, chengHao, YuanLi.Total), dingZhiChengHaoData.ColorId);
                }

                return str;
            }
        }

        /// <summary>
        /// Walks the tiers in list order and stops at the first one not reached, so tiers must be
        /// sorted by RequiredYuanLi. With requirements 1, 100 and 500 and a total of 250, the
        /// second tier wins. If none is reached, the id stays 0 and the lookup searches for Id 0.
        /// </summary>
        private DingZhiChengHaoData GetCurrentDingZhiChengHaoData()
        {
            var dingZhiChengHaos = GameData.Instance.DingZhiChengHaos;
            var dingZhiChengHaoDataId = 0;
            foreach (var dingZhiChengHaData in dingZhiChengHaos)
            {
                if (YuanLi.Total >= dingZhiChengHaData.RequiredYuanLi)
                {
                    dingZhiChengHaoDataId = dingZhiChengHaData.Id;
                }
                else
                {
                    break;
                }
            }

            return dingZhiChengHaos.Find(d => d.Id == dingZhiChengHaoDataId);
        }

        /// <summary>
        /// Titles with id 5 or lower insert the location's name into their format string. Higher
        /// ids append "·" and the location id when it is positive. An unknown id gives empty text.
        /// </summary>
        public string GetActivedChengHao(int chengHaoId, int chengHaoLocationId)
        {
            var str = string.Empty;
            var chengHaoData = GameData.Instance.ChengHaos.Find(c => c.Id == chengHaoId);
            if (chengHaoData != null)
            {
                if (chengHaoId <= 5)
                {
                    var locationData = GameData.Instance.Locations.Find(l => l.Id == chengHaoLocationId);
                    str = Helper.GetColoredText(string.Format(chengHaoData.Name, locationData.Name), chengHaoData.ColorId);
                }
                else
                {
                    if (chengHaoLocationId > 0)
                    {
                        str = Helper.GetColoredText(chengHaoData.Name + "·" + chengHaoLocationId, chengHaoData.ColorId);
                    }
                    else
                    {
                        str = Helper.GetColoredText(chengHaoData.Name, chengHaoData.ColorId);
                    }
                }
            }

            return str;
        }

        /// <summary>
        /// Buff is an Exp multiplier: with no tier it is 1, which is neutral, and the text is
        /// empty. Otherwise the display shows Buff - 1 as a percentage with 2 as the last argument,
        /// so a Buff of 1.15 is passed as 0.15.
        /// </summary>
        public void RestoreDingZhiChengHao()
        {
            var chengHaoData = GetCurrentDingZhiChengHaoData();
            if (chengHaoData != null)
            {
                DingZhiChengHao.Buff = chengHaoData.Buff;
                DingZhiChengHao.BuffString = new Number(DingZhiChengHao.Buff - 1).ToUnitString(Helper.GetColorById(chengHaoData.ColorId), "%", 2);
            }
            else
            {
                DingZhiChengHao.Buff = 1;
                DingZhiChengHao.BuffString = string.Empty;
            }
        }

        /// <summary>
        /// Builds combat attributes from scratch. It resets Round, clears Buff and restores GongFa,
        /// then layers the remaining sources on the DaoHang base.
        /// </summary>
        public void RestoreAttributes()
        {
            Round = 0;

            Buff.Clear();
            GongFa.Restore();

            // Float division scales the base: DaoHang.Count 146000 gives 2, so MinAttack is 3.03,
            // MaxAttack 3.33, HP 37.8, Defense 3.9, and Crit, Dodge and Speed are 2.
            var daoHangBuff = DaoHang.Count / 73000f;
            Attributes.MinAttack = (daoHangBuff + 1) * 1.01;
            Attributes.MaxAttack = (daoHangBuff + 1) * 1.11; //0.1为基础伤害

            Attributes.HP = (daoHangBuff + 1) * 12.6;
            Attributes.Defense = (daoHangBuff + 1) * 1.3;
            Attributes.Crit = daoHangBuff;
            Attributes.Dodge = daoHangBuff;
            Attributes.Speed = daoHangBuff;

            var keyValues = new Dictionary<AttributeType, float>();

            //计算道果属性
            foreach (var daoGuo in DaoGuo.Items)
            {
                // Only active DaoGuo count. Each adds level * quality buff + its location's
                // DaoGuoBuff to every attribute type it lists, and the amounts are summed per
                // type.
                if (daoGuo.IsActive)
                {
                    var daoGuoData = GameData.Instance.DaoGuos.Find(d => d.Id == daoGuo.Quality);
                    var daoXinData = GameData.Instance.DaoXins.Find(d => d.Id == daoGuo.LocationId);

                    var addBuff = (float)(daoGuo.Level * daoGuoData.Buff) + daoXinData.DaoGuoBuff;
                    foreach (var attributeType in daoGuo.AttributeTypes)
                    {
                        var key = (AttributeType)attributeType;
                        if (!keyValues.ContainsKey(key))
                        {
                            keyValues[key] = 0;
                        }

                        keyValues[key] += addBuff;
                    }
                }
            }

            // Active YuDao pets add their attribute buffs into the same per-type sums as DaoGuo.
            foreach (var chongWuItem in YuDao.ChongWus)
            {
                if (chongWuItem.Active)
                {
                    foreach (var attribute in chongWuItem.Attributes)
                    {
                        var key = attribute.Type;
                        if (!keyValues.ContainsKey(key))
                        {
                            keyValues[key] = 0;
                        }

                        keyValues[key] += (float)attribute.Buff;
                    }
                }
            }

            // The sums are applied once per attribute type, not once per item.
            foreach (var kv in keyValues)
            {
                Attributes += Attributes.GetAddBuff(kv.Key, kv.Value);
            }

            // The dictionary is cleared and reused for the next group of sources.
            keyValues.Clear();

            //计算功法属性
            if (XiangXing.ActiveXiangXingType != XiangXingType.NoResult)
            {
                // Only when a XiangXing type is active: each item contributes its primary and
                // secondary attribute buffs, and DaoFa items with a negative OrderId add theirs.
                foreach (var xiangXingItem in XiangXing.Items)
                {
                    var type = (AttributeType)xiangXingItem.PrimaryAttribute;
                    if (!keyValues.ContainsKey(type))
                    {
                        keyValues[type] = 0;
                    }

                    keyValues[type] += (float)xiangXingItem.PrimaryBuff;
                    type = (AttributeType)xiangXingItem.SecondaryAttribute;
                    if (!keyValues.ContainsKey(type))
                    {
                        keyValues[type] = 0;
                    }

                    keyValues[type] += (float)xiangXingItem.SecodaryBuff;
                }

                foreach (var daoFaItem in GongFa.DaoFaItems)
                {
                    if (daoFaItem.OrderId < 0)
                    {
                        var keyType = (AttributeType)daoFaItem.Attribute;
                        if (!keyValues.ContainsKey(keyType))
                        {
                            keyValues[keyType] = 0;
                        }

                        keyValues[keyType] += (float)daoFaItem.Buff;
                    }
                }
            }

            // Applies the XiangXing and DaoFa sums, again one call per type.
            foreach (var kv in keyValues)
            {
                Attributes += Attributes.GetAddBuff(kv.Key, kv.Value);
            }

            // The next step adds DaoGuo.DaoYuanBuff to every attribute through AttributeType.All.
            keyValues.Clear();
            //加上所有道缘
            Attributes.AddBuff(AttributeType.All, DaoGuo.DaoYuanBuff);

            //计算种族属性
            if (ZhongZu.Id > 0)
            {
                // A ZhongZu id above 0 adds its buff to each listed property. The active TianFu
                // adds its buff only when both the owned item and its data are found.
                var zhongZu = GameData.Instance.ZhongZus.Find(d => d.Id == ZhongZu.Id);
                foreach (var propertyId in zhongZu.BuffPropertyIds)
                {
                    Attributes.AddBuff((AttributeType)propertyId, zhongZu.Buff);
                }

                var tianFu = TianFu.Items.Find(i => i.Id == TianFu.ActiveId);
                var zhongzuTianfu = GameData.Instance.TianFus.Find(t => t.Id == TianFu.ActiveId);
                if (tianFu != null && zhongzuTianfu != null)
                {
                    Attributes.AddBuff((AttributeType)zhongzuTianfu.Property, tianFu.Buff);
                }
            }
 
            // ZhuangBei items are added last through AddAttribute rather than AddBuff.
            foreach (var zhuangBei in ZhuangBei.Items)
            {
                Attributes.AddAttribute(zhuangBei.AttributeType, zhuangBei.Attribute);
            }
            // Captured last so MaxHP includes every source above.
            MaxHP = Attributes.HP;
        }

        /// <summary>
        /// Copies the top-level ChengHaos list into ChengHao.ChengHaos only while the latter is
        /// empty, so repeated calls don't duplicate entries. It then fills in missing MingGe and
        /// YuDao items.
        /// </summary>
        public void PresetProperties()
        {
            if (ChengHaos.Count > 0 && ChengHao.ChengHaos.Count == 0)
            {
                ChengHao.ChengHaos.AddRange(ChengHaos);
            }

            PresetMingGe();
            PresetYuDao();
        }

        /// <summary>
        /// Adds a YaoYuItem for every location from the one containing ChongWu.YuDaoActiveLevel up
        /// to LunHuiLocation, and keeps existing ones. Example: active level 250 and LunHuiLocation
        /// 5 read Locations[2..4], which are ids 3, 4 and 5. Each item is created with only its Id
        /// set.
        /// </summary>
        private void PresetYuDao()
        {
            if (YuDao == null)
            {
                YuDao = new YuDao();
            }

            var start = ChongWu.YuDaoActiveLevel / 100;
            start++;
            var xianjieId = LunHuiLocation.Id;
            for (var i = start - 1; i < xianjieId; i++)
            {
                var location = GameData.Instance.Locations[i];
                var item = YuDao.YaoYuItems.Find(yaoYu => yaoYu.Id == location.Id);
                if (item == null)
                {
                    item = new YaoYuItem
                    {
                        Id = location.Id
                    };
                    YuDao.YaoYuItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Same range logic as PresetYuDao, but it starts from BenMing.MingGeActiveLevel and fills
        /// MingGe.Items with MingGeMainItem entries.
        /// </summary>
        private void PresetMingGe()
        {
            var start = BenMing.MingGeActiveLevel / 100;
            start++;
            var xianjieId = LunHuiLocation.Id;
            for (var i = start - 1; i < xianjieId; i++)
            {
                var location = GameData.Instance.Locations[i];
                var item = MingGe.Items.Find(mingGe => mingGe.Id == location.Id);
                if (item == null)
                {
                    item = new MingGeMainItem();
                    item.Id = location.Id;
                    MingGe.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Restores ConsumableVip first, then compares now against EndTimestamp in the same units.
        /// At exactly EndTimestamp the result is already false.
        /// </summary>
        public bool HasConsumableVip(long now)
        {
            ConsumableVip.Restore();

            return now < ConsumableVip.EndTimestamp;
        }
    }
}
