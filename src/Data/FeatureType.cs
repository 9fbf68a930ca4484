namespace XiuZhen.Data
{
    /// <summary>
    /// 炼丹 1	Alchemy
    /// 炼气 2	Breathing
    /// 资质 3	AptitudeTrain
    /// 根骨 4	BodyExercise
    /// 神魂 5  MentalExercise
    /// 功法 6	Practice
    /// 本命 7	Natural
    /// 阵法 8	FormationPractice
    /// 符咒 9	TalismanPractice
    /// 器类 10	WeaponPractice 
    /// 宠物 11	PetPractice
    /// 历练 12	Adventure
    /// 宗门 13	SectPractice
    /// 道图 14	DaoTu
    /// 道率 15	DaoLv
    /// 转生 16 Transmigrate
    /// 轮回 19
    /// 铭格 20
    /// </summary>
    public enum FeatureType
    {
        /// <summary>
        /// Implicit from 1, so ZhuanSheng is 16.
        /// </summary>
        LianDan = 1,
        LianQi,
        ZiZhi,
        Body,
        Soul,
        GongFa,
        BenMing,
        ZhenFa,
        FuZhou,
        KuiLei,
        ChongWu,
        LiLian,
        ZongMen,
        DaoTu,
        DaoLv,
        ZhuanSheng,
        /// <summary>
        /// 17 and 18 are skipped; pinning LunHui to 19 makes MingGe 20, as the summary lists.
        /// </summary>
        LunHui = 19,
        MingGe
    }
}
