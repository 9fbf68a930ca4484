namespace XiuZhen.Data
{
    public enum ResourceType
    {
        /// <summary>
        /// Starts at 1 with no zero member; values are implicit, so add new kinds only at the end.
        /// </summary>
        Exp = 1,
        DaoXin,
        XianYuan,
        DaoHang,
        ShiDaoJiFen,
        DunWuDian,
        /// <summary>
        /// 道引
        /// </summary>
        DaoYin,
        /// <summary>
        /// 潜能
        /// </summary>
        QianNeng,
        QiLing,
        /// <summary>
        /// 强化石
        /// </summary>
        QiangHuaShi,
        /// <summary>
        /// 处道
        /// </summary>
        ChuDao,
        /// <summary>
        /// 界元
        /// </summary>
        JieYuan,
        GongDe,
        /// <summary>
        /// 妖魂
        /// </summary>
        YaoHun,
        /// <summary>
        /// 内丹
        /// </summary>
        NeiDan,
        /// <summary>
        /// 铭格灵石
        /// </summary>
        LingShi,
        /// <summary>
        /// 魂元石
        /// </summary>
        HunYuanShi,
        /// <summary>
        /// The Universe resources continue the sequence: UniversePower is 18, UniverseJieLing 24.
        /// </summary>
        UniversePower,
        UniverseLife,
        UniverseHuman,
        UniverseCultivator,
        UniverseShang,
        UniverseFaith,
        UniverseJieLing
    }
}
