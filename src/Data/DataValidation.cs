/*
 * Pre-checks for player actions, one static method per action. Each reads a Player and sometimes a
 * Universe, an item or ids, plus the shared GameData.Instance tables, and returns a
 * ValidationResult; it does not carry out the action. Checks run top to bottom and the first
 * failing one returns, so their order decides which message the player sees. Every result comes
 * from Response, where an empty message means the action may go ahead. Some methods chain others
 * (ValidateAutoRongHe, ValidateAutoZhuZaoMingGe, ValidateMingGeZhuZao), and many count limits are
 * skipped when player.IsTestGroup is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace XiuZhen.Data
{
    /// <summary>
    /// The class keeps no mutable state, only message constants, so its methods can be called from
    /// any caller without setup or ordering.
    /// </summary>
    public static class DataValidation
    {
        /// <summary>
        /// These messages are shared by several cost checks below and are returned unchanged.
        /// Unlike the interpolated messages elsewhere, they carry no required amount.
        /// </summary>
        const string NotEnoughExp = "修为不足，请潜心修炼";
        const string NotEnoughDunWuDian = "顿悟点不足，请潜心修炼";
        const string NotEnoughDaoXin = "道心不足，请潜心修炼";
        const string NotEnoughXianYuan = "仙缘不足，请潜心修炼";

        /// <summary>
        /// string.Format fills the {0} placeholder. Every use in this class passes the same fixed
        /// text rather than an actual owner name, including the branches where the universe is
        /// null.
        /// </summary>
        const string IncorrectUniverseOwner = "不是当前世界造物主，当前造物主是{0}";

        /// <summary>
        /// Appends the display name Helper.GetPlayerLevelName gives for the required level. Many
        /// level gates below use it as their failure text, and the pet checks pass item.Level + 1.
        /// </summary>
        public static string NotEnoughLevel(int reqiredLevel)
        {
            return "当前境界不足，需" + Helper.GetPlayerLevelName(reqiredLevel);
        }

        public static ValidationResult ValidateUpgradePlayerLevel(Player player)
        {
            // The comparison is strict, so CurrentExp exactly equal to UpgradeExp passes.
            if (player.Exp.CurrentExp < player.Exp.UpgradeExp)
                return Response("当前修为不足以抵挡天劫，需潜心修炼");

            return Response(string.Empty);
        }

        /// <summary>
        /// The account and password are only checked for presence (null, empty or whitespace-only
        /// fails). The display name goes through ValidateUserName, and its result is returned as
        /// is.
        /// </summary>
        public static ValidationResult ValidateUserAndName(string userName, string password, string name)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrWhiteSpace(userName))
            {
                return Response("请输入账号");
            }

            if (string.IsNullOrEmpty(password) || string.IsNullOrWhiteSpace(password))
            {
                return Response("请输入密码");
            }

            return ValidateUserName(name);
        }

        public static ValidationResult ValidateUserName(string name)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrWhiteSpace(name))
            {
                return Response("请输入道号");
            }

            // Length counts UTF-16 code units, so characters outside the Basic Multilingual Plane
            // count twice. Contains(" ") rejects only the ASCII space, not tabs or other space
            // characters.
            if (name.Length > 6)
            {
                return Response("道号限制在六个字符以内");
            }

            if (name.Contains(" "))
            {
                return Response("道号不能包含空格");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Order: level gate, not already in a universe, name of 1 to 3 characters without an ASCII
        /// space, then four resource thresholds. JieYuan and ChuDao come from WorldBoss, XianYuan
        /// uses TotalCount and DaoXin uses TotalRequestedCount. Each threshold passes when the
        /// player holds exactly the Universe.CreateNeed amount.
        /// </summary>
        public static ValidationResult ValidateCreateUniverse(Player player, string universeName)
        {
            if (player.Level < Universe.ActivedLevel)
            {
                return Response(NotEnoughLevel(Universe.ActivedLevel));
            }

            if (!string.IsNullOrEmpty(player.UniverseName))
            {
                return Response("已经造界或者加入内世界了，不能重复造界");
            }

            if (string.IsNullOrEmpty(universeName) || string.IsNullOrWhiteSpace(universeName))
            {
                return Response("请输入界名");
            }

            if (universeName.Length > 3)
            {
                return Response("界名限制在3个字符以内");
            }

            if (universeName.Contains(" "))
            {
                return Response("界名不能包含空格");
            }

            if (player.WorldBoss.JieYuan < Universe.CreateNeedJieYuan)
            {
                return Response("界源不足");
            }

            if (player.WorldBoss.ChuDao < Universe.CreateNeedChuDao)
            {
                return Response("初道不足");
            }

            if (player.XianYuan.TotalCount < Universe.CreateNeedXianYuan)
            {
                return Response("仙缘不足");
            }

            if (player.DaoXin.TotalRequestedCount < Universe.CreateNeedDaoXin)
            {
                return Response("道心不足");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// The caller looks up jieWeiItem and may pass null. The slot must have no CultivatorName
        /// yet. chengHao may be at most four characters with no ASCII space, while daoHao is only
        /// checked for presence here.
        /// </summary>
        public static ValidationResult ValidateAssignJieWei(Player player, JieWeiItem jieWeiItem, string chengHao, string daoHao)
        {
            if (player.Level < Universe.ActivedLevel)
            {
                return Response(NotEnoughLevel(Universe.ActivedLevel));
            }

            if (jieWeiItem == null)
            {
                return Response("界卫不存在，不能任命");
            }

            if (!string.IsNullOrEmpty(jieWeiItem.CultivatorName))
            {
                return Response("已经任命界卫，不能重复任命");
            }

            if (string.IsNullOrEmpty(chengHao) || string.IsNullOrWhiteSpace(chengHao))
            {
                return Response("请输入界卫称号");
            }

            if (chengHao.Length > 4)
            {
                return Response("界卫称号限制在4个字符以内");
            }

            if (chengHao.Contains(" "))
            {
                return Response("界卫称号不能包含空格");
            }

            if (string.IsNullOrEmpty(daoHao) || string.IsNullOrWhiteSpace(daoHao))
            {
                return Response("请输入修真者道号");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Passes only when the slot exists and currently names a cultivator, so removing from an
        /// empty slot is refused.
        /// </summary>
        public static ValidationResult ValidateRemoveJieWei(Player player, JieWeiItem jieWeiItem)
        {
            if (player.Level < Universe.ActivedLevel)
            {
                return Response(NotEnoughLevel(Universe.ActivedLevel));
            }

            if (jieWeiItem == null)
            {
                return Response("界卫不存在，不能任命");
            }

            if (string.IsNullOrEmpty(jieWeiItem.CultivatorName))
            {
                return Response("没有界卫，不需要卸任");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Gated on Universe.RuJieLevel rather than ActivedLevel, and names of up to four
        /// characters pass. The name checks come before membership, so a malformed name is reported
        /// even to a player who already belongs to a universe. Any positive RequestRuJieTimestamp
        /// blocks a new request.
        /// </summary>
        public static ValidationResult ValidatRequestRuJie(Player player, string universeName)
        {
            if (player.Level < Universe.RuJieLevel)
            {
                return Response(NotEnoughLevel(Universe.RuJieLevel));
            }

            if (string.IsNullOrEmpty(universeName) || string.IsNullOrWhiteSpace(universeName))
            {
                return Response("请输入界名");
            }

            if (universeName.Length > 4)
            {
                return Response("界名限制在3个字符以内");
            }

            if (universeName.Contains(" "))
            {
                return Response("界名不能包含空格");
            }

            if (!string.IsNullOrEmpty(player.UniverseName))
            {
                return Response("已经加入了" + player.UniverseName + "界，无法加入其他界");
            }

            if (player.RequestRuJieTimestamp > 0)
            {
                return Response("已经申请了其他界，请百年后尝试");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Same level and name rules as ValidatRequestRuJie but without the membership or timestamp
        /// checks, so players already in a universe can pass.
        /// </summary>
        public static ValidationResult ValidatGetUniverse(Player player, string universeName)
        {
            if (player.Level < Universe.RuJieLevel)
            {
                return Response(NotEnoughLevel(Universe.RuJieLevel));
            }

            if (string.IsNullOrEmpty(universeName) || string.IsNullOrWhiteSpace(universeName))
            {
                return Response("请输入界名");
            }

            if (universeName.Length > 4)
            {
                return Response("界名限制在3个字符以内");
            }

            if (universeName.Contains(" "))
            {
                return Response("界名不能包含空格");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// inviteId is compared with MessageGift.Ident using ordinal equality, and any MessageType
        /// passes. ValidateAcceptUniverseRequest, by contrast, also requires the request message
        /// type.
        /// </summary>
        public static ValidationResult ValidatConsumUniverseGift(Player player, string inviteId)
        {
            MessageGift gift = player.MessageGifts.Find(g => g.Ident == inviteId);
            if (gift == null)
            {
                return Response("界信或者天赐不存在");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// The message lookup runs first, so a player already in a universe who has no matching
        /// message gets the missing-request text, not the membership one.
        /// </summary>
        public static ValidationResult ValidatAcceptUniverseInvite(Player player, string id)
        {
            if (!player.MessageGifts.Exists(g => g.Ident == id))
            {
                return Response("无入界请求");
            }

            if (!string.IsNullOrEmpty(player.UniverseName))
            {
                return Response("已经加入了" + player.UniverseName + "界，无法加入其他界");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Only the ActivedLevel gate applies.
        /// </summary>
        public static ValidationResult ValidatUniverseInvite(Player player)
        {
            if (player.Level < Universe.ActivedLevel)
            {
                return Response(NotEnoughLevel(Universe.ActivedLevel));
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// The null test runs before BuffHelper.GetSpaceBuff, so the helper is only called with a
        /// non-null universe.
        /// </summary>
        public static ValidationResult ValidatUniverseInviteRuJie(Player player, Universe universe)
        {
            if (string.IsNullOrEmpty(player.UniverseName) || universe == null)
            {
                return Response("没有内世界，不能传道");
            }

            if (universe.InviteRuJieTimes >= universe.MaxInviteTimes && !player.IsTestGroup)
            {
                return Response($"每100年{universe.MaxInviteTimes}次传道机会");
            }

            // Capacity is MaxCultivator plus this space buff, and the message shows the same sum.
            // For example, MaxCultivator 20 with a buff of 5 is refused at 25 cultivators.
            // Test-group players skip both the per-period invite count and this capacity check.
            int buff = BuffHelper.GetSpaceBuff(player, universe);

            if (universe.TotalCultivator >= universe.MaxCultivator + buff && !player.IsTestGroup)
            {
                return Response($"当前界面只能拥有{universe.MaxCultivator + buff}修真者");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// GetLevelOrLunHuiLevel is used, so a reincarnation level can satisfy the gate. userName
        /// must equal OwnerUserName exactly, which is ordinal and case-sensitive. A nonzero
        /// RequestLingWuFaZheTimestamp blocks a second run. The check also stops once faZheItems
        /// holds as many entries as GameData.Instance.FaZhes.
        /// </summary>
        public static ValidationResult ValidatLingWuFaZhe(Player player, Universe universe, string userName)
        {
            if (player.GetLevelOrLunHuiLevel() < Universe.ActivedLevel)
            {
                return Response(NotEnoughLevel(Universe.ActivedLevel));
            }

            if (string.IsNullOrEmpty(player.UniverseName) || universe == null)
            {
                return Response("内世界不存在，不能炼化领悟法则");
            }

            if (userName != universe.OwnerUserName)
            {
                return Response("不是该内世界造物主，不能炼化领悟法则");
            }

            if (universe.RequestLingWuFaZheTimestamp != 0)
            {
                return Response("正在领悟法则中！请稍后尝试");
            }

            if (universe.faZheItems.Count >= GameData.Instance.FaZhes.Count)
            {
                return Response("领悟法则失败，已经获得所有内世界法则");
            }

            if (universe.LingWuFaZheTimes >= universe.MaxLingWuTimes && !player.IsTestGroup)
            {
                return Response($"领悟法则失败，请百年后再尝试，每百年增加{player.XunDaoCount}次机会");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Same sequence as ValidatLingWuFaZhe, with its own timestamp and per-period counter
        /// against MaxLianHuaJieLingTimes. It has no limit on items already held.
        /// </summary>
        public static ValidationResult ValidatLianHuaJieLing(Player player, Universe universe, string userName)
        {
            if (player.GetLevelOrLunHuiLevel() < Universe.ActivedLevel)
            {
                return Response(NotEnoughLevel(Universe.ActivedLevel));
            }

            if (string.IsNullOrEmpty(player.UniverseName) || universe == null)
            {
                return Response("内世界不存在，不能炼化界灵");
            }

            if (userName != universe.OwnerUserName)
            {
                return Response("不是该内世界造物主，不能炼化界灵");
            }

            if (universe.RequestLianHuaJieLingTimestamp != 0)
            {
                return Response("正在炼化界灵中！请稍后尝试");
            }

            if (universe.LianHuaJieLingTimes >= universe.MaxLianHuaJieLingTimes && !player.IsTestGroup)
            {
                return Response($"炼化界灵失败，请百年后再尝试，每百年增加{player.XunDaoCount}次机会");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Passes only when one JiYuan entry matches both locationId and level and still has a
        /// positive Count. An entry with Count 0 counts as absent.
        /// </summary>
        public static ValidationResult ValidateGetJiYuan(Player player, int locationId, int level)
        {
            JiYuanItem jiYuan = player.WorldBoss.JiYuan.Find(j => j.LocationId == locationId &&
                                                            j.Level == level && j.Count > 0);
            if (jiYuan != null)
            {
                return Response(string.Empty);
            }

            return Response("无此机缘");
        }

        /// <summary>
        /// The RongTian DaoShu entry is fetched before the level gate but only read after it. A
        /// missing entry or a value of 0 counts as not learned. Any RongHe task already present
        /// blocks, whatever the slot limit ValidateRongHeTianDao applies.
        /// </summary>
        public static ValidationResult ValidateAutoRongHeStatus(Player player)
        {
            var daoshu = player.GongFa.DaoShuItems.Find(i => i.Key == GongFa.RongTian);
            if (player.GetLevelOrLunHuiLevel() < GongFa.DaoShuActivedLevel)
            {
                return Response("当前等级无法使用自动融天");
            }

            if (daoshu == null || daoshu.Value == 0)
            {
                return Response("请下学习对应道术");
            }

            if (player.DaoXin.GetRongHeTasks().Count > 0)
            {
                return Response("正在融合天道！请稍后尝试");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Space for one more DaoNian is checked before the DaoGuo lookup, so a full space is
        /// reported even for an unknown id.
        /// </summary>
        public static ValidationResult ValidateHuaDao(Player player, int daoGuoId)
        {
            var validateDaoNianKongJianResult = ValidateDaoNianKongJian(player, 1);
            if (!validateDaoNianKongJianResult.IsValidated)
            {
                return validateDaoNianKongJianResult;
            }

            DaoGuoItem item = player.DaoGuo.Items.Find(d => d.Id == daoGuoId);
            if (item == null)
            {
                return Response("化道失败，道果不存在");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// DaoLing are kept in a dictionary keyed by the tier number as a string. A DaoGuo of
        /// Quality q needs at least q DaoLing of tier q − 1; Quality 4, for example, needs key "3"
        /// with a count of 4 or more. Qualities at or below DaoGuo.HuaLingLevel are refused first.
        /// ContainsKey runs before the indexer because the indexer throws on a missing key.
        /// </summary>
        public static ValidationResult ValidateSuDao(Player player, int daoGuoId)
        {
            DaoGuoItem item = player.DaoGuo.Items.Find(d => d.Id == daoGuoId);
            if (item == null)
            {
                return Response("塑道失败，道果不存在");
            }

            if (item.Quality <= DaoGuo.HuaLingLevel)
            {
                return Response("塑道失败，道果等级太低");
            }

            if (!player.DaoGuo.DaoLingItems.ContainsKey((item.Quality - 1).ToString()))
            {
                return Response($"塑道失败，缺少道灵，需要{item.Quality}个{item.Quality - 1}阶道灵");
            }

            var count = player.DaoGuo.DaoLingItems[(item.Quality - 1).ToString()];
            if (count < item.Quality)
            {
                return Response($"塑道失败，道灵数量不够，需要{item.Quality}个{item.Quality - 1}阶道灵");
            }

            // Costs scale with quality and the DaoGuo's location. For example, Quality 4 at
            // LocationId 2 costs 4 × (2 + NingDaoNeedDaoXin) DaoXin, and DunWuDian follows the
            // same pattern with NingDaoNeedDunWuDian.
            int consumeDaoXin = item.Quality * (item.LocationId + DaoNianItem.NingDaoNeedDaoXin);
            int consumeDunWuDian = item.Quality * (item.LocationId + DaoNianItem.NingDaoNeedDunWuDian);

            if (consumeDaoXin > player.DaoXin.TotalRequestedCount)
            {
                return Response($"道心不够，不能塑道,需要{consumeDaoXin}");
            }

            if (consumeDunWuDian > player.DunWuDian)
            {
                return Response($"顿悟点不够，不能塑道,需要{consumeDunWuDian}");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Only the ActivedLevel gate is applied.
        /// </summary>
        public static ValidationResult ValidateYuJie(Player player, Universe universe)
        {
            if (player.Level < Universe.ActivedLevel)
            {
                return Response(NotEnoughLevel(Universe.ActivedLevel));
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Costs come from the universe's own UpgradeNeed properties and are compared with the
        /// player's ChuDao, JieYuan and HunYuanShi. Holding exactly the required amount passes. A
        /// null universe yields the owner message with its fixed placeholder.
        /// </summary>
        public static ValidationResult ValidateUpgradeUniverse(Player player, Universe universe)
        {
            if (player.Level < Universe.ActivedLevel)
            {
                return Response(NotEnoughLevel(Universe.ActivedLevel));
            }

            if (universe == null)
            {
                return Response(string.Format(IncorrectUniverseOwner, "未知"));
            }

            if (universe.UpgradeNeedChuDao > player.WorldBoss.ChuDao)
            {
                return Response($"初道不够，不能育界，需要{universe.UpgradeNeedChuDao}初道");
            }

            if (universe.UpgradeNeedJieYuan > player.WorldBoss.JieYuan)
            {
                return Response($"界源不够，不能育界，需要{universe.UpgradeNeedJieYuan}界源");
            }

            if (universe.UpgradeNeedHunYuanShi > player.Materials.HunYuanShi)
            {
                return Response($"混元石不够，不能育界，需要{universe.UpgradeNeedHunYuanShi}混元石");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Upgrade costs are compared with universe totals (TotalPower, TotalLife, TotalHuman), not
        /// with player stock. The full-level test comes last and needs both IsFullLevel and
        /// IsFullBigLevel, so a maxed FaZhe that lacks resources reports the shortage instead.
        /// </summary>
        public static ValidationResult ValidateUpgradeUniverseFaZhe(Player player, Universe universe, FaZheItem faZheItem)
        {
            if (player.Level < Universe.ActivedLevel)
            {
                return Response(NotEnoughLevel(Universe.ActivedLevel));
            }

            if (universe == null)
            {
                return Response(string.Format(IncorrectUniverseOwner, "未知"));
            }

            if (faZheItem == null)
            {
                return Response(string.Format("该法则不存在"));
            }

            if (faZheItem.UpgradeNeedPower > universe.TotalPower)
            {
                return Response($"灵气不够，不能升级该法则，需要{faZheItem.UpgradeNeedPower}灵气");
            }

            if (faZheItem.UpgradeNeedLife > universe.TotalLife)
            {
                return Response($"生灵不够，不能升级该法则，需要{faZheItem.UpgradeNeedLife}生灵");
            }

            if (faZheItem.UpgradeNeedHuman > universe.TotalHuman)
            {
                return Response($"凡人不够，不能升级该法则，需要{faZheItem.UpgradeNeedHuman}凡人");
            }

            if (faZheItem.IsFullLevel && faZheItem.IsFullBigLevel)
            {
                return Response("升级法则失败，该法则已经满级");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Passes when TotalCultivator is at least TotalCultivatorWorker. faZheItem must be
        /// non-null because its DisplayName goes into the failure message.
        /// </summary>
        public static ValidationResult ValidateAdjustUniverseFaZhe(Player player, Universe universe, FaZheItem faZheItem)
        {
            if (player.Level < Universe.ActivedLevel)
            {
                return Response(NotEnoughLevel(Universe.ActivedLevel));
            }

            if (universe == null)
            {
                return Response(string.Format(IncorrectUniverseOwner, "未知"));
            }

            if (faZheItem == null)
            {
                return Response(string.Format("该法则不存在"));
            }

            if (universe.TotalCultivator < universe.TotalCultivatorWorker)
            {
                return Response("修真者不足以维持" + faZheItem.DisplayName);
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Costs come from the universe's TotalJieLing and TotalFaith. The level-9 cap is tested
        /// after them, so the cap message appears only when the resources would suffice.
        /// </summary>
        public static ValidationResult ValidateUpgradeUniverseJieWei(Player player, Universe universe,
                                                                     JieWeiItem jieWeiItem)
        {
            if (player.Level < Universe.ActivedLevel)
            {
                return Response(NotEnoughLevel(Universe.ActivedLevel));
            }

            if (universe == null)
            {
                return Response(string.Format(IncorrectUniverseOwner, "未知"));
            }

            if (jieWeiItem == null)
            {
                return Response(string.Format("该界卫不存在"));
            }

            if (jieWeiItem.UpgradeNeedJieLing > universe.TotalJieLing)
            {
                return Response($"界灵不够，不能升级该界卫，需要{jieWeiItem.UpgradeNeedJieLing}界灵");
            }

            if (jieWeiItem.UpgradeNeedFaith > universe.TotalFaith)
            {
                return Response($"信仰不够，不能升级该界卫，需要{jieWeiItem.UpgradeNeedFaith}信仰");
            }

            if (jieWeiItem.Level >= 9)
            {
                return Response("已达最高级");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// A null universe and a wrong owner share one message. Test-group players skip the
        /// per-period TaXu count but not the pending RequestTaXuTimestamp check.
        /// </summary>
        public static ValidationResult ValidateTaXu(Player player, Universe universe, string userName)
        {
            if (player.Level < Universe.ActivedLevel)
            {
                return Response(NotEnoughLevel(Universe.ActivedLevel));
            }

            if (universe == null || universe.OwnerUserName != userName)
            {
                return Response(string.Format(IncorrectUniverseOwner, "未知"));
            }

            if (universe.TaXuTimes >= universe.MaxTaXuTimes && !player.IsTestGroup)
            {
                return Response($"当前实力不足以踏碎虚空，请百年后重试，每百年{universe.MaxTaXuTimes}次机会");
            }

            if (universe.RequestTaXuTimestamp != 0)
            {
                return Response("当前正在踏碎虚空，请结束后再尝试");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Same DaoLing rule as ValidateSuDao, but it costs XianYuan instead of DaoXin. For
        /// example, Quality 3 at LocationId 1 needs three tier-2 DaoLing and 3 × (1 +
        /// NingDaoNeedXianYuan) XianYuan.
        /// </summary>
        public static ValidationResult ValidateYuDao(Player player, int daoGuoId)
        {
            DaoGuoItem item = player.DaoGuo.Items.Find(d => d.Id == daoGuoId);
            if (item == null)
            {
                return Response("育道失败，道果不存在");
            }

            if (item.Quality <= DaoGuo.HuaLingLevel)
            {
                return Response("育道失败，道果等级太低");
            }

            if (!player.DaoGuo.DaoLingItems.ContainsKey((item.Quality - 1).ToString()))
            {
                return Response($"育道失败，缺少道灵，需要{item.Quality}个{item.Quality - 1}阶道灵");
            }


            var count = player.DaoGuo.DaoLingItems[(item.Quality - 1).ToString()];
            if (count < item.Quality)
            {
                return Response($"育道失败，道灵数量不够，需要{item.Quality}个{item.Quality - 1}阶道灵");
            }

            int consumeXianYuan = item.Quality * (item.LocationId + DaoNianItem.NingDaoNeedXianYuan);
            int consumeDunWuDian = item.Quality * (item.LocationId + DaoNianItem.NingDaoNeedDunWuDian);

            if (consumeXianYuan > player.XianYuan.TotalCount)
            {
                return Response($"仙缘不够，不能育道，需要{consumeXianYuan}");
            }

            if (consumeDunWuDian > player.DunWuDian)
            {
                return Response($"顿悟点不够，不能育道，需要{consumeDunWuDian}");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Quality 9 and above cannot be smelted further. The item lookup runs before count is
        /// validated, so a bad count on a missing item reports the missing item.
        /// </summary>
        public static ValidationResult ValidateRongLianMingHun(Player player, int locationId, int quality, int count)
        {
            if (quality >= 9)
            {
                return Response("命魂已经最高级，无法熔炼");
            }
            MingHunItem item = player.MingGe.MingHunItems.Find(d => d.LocationId == locationId && d.Quality == quality);
            if (item == null)
            {
                return Response("熔炼失败，命魂不存在");
            }
            if (count <= 0)
            {
                return Response("熔炼失败，合成数量错误");
            }
            // Each output consumes quality + 1 MingHun of that tier. For example, 2 outputs at
            // quality 3 need 2 × 4 = 8.
            var needCount = count * (1 + quality);
            if (needCount > item.Count)
            {
                return Response("熔炼失败，命魂数量不足");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateHeDao(Player player, int locationId, int quality, int count)
        {
            if (quality >= 9)
            {
                return Response("道念已经最高级，无法合道");
            }
            DaoNianItem item = player.DaoGuo.DaoNianItems.Find(d => d.LocationId == locationId && d.Quality == quality);
            if (item == null)
            {
                return Response("合道失败，道念不存在");
            }
            if (count <= 0)
            {
                return Response("合道失败，合成数量错误");
            }
            // The per-output cost is HeDaoBaseCout + quality, so 3 outputs at quality 2 need 3 ×
            // (HeDaoBaseCout + 2) DaoNian of that location and quality.
            var needCount = count * (DaoNianItem.HeDaoBaseCout + quality);
            if (needCount > item.Count)
            {
                return Response("合道失败，道念数量不足");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// MingHun are consumed one for one. The MingGe main entry whose Id equals locationId must
        /// exist and hold fewer than MingGe.MaxMingGe items.
        /// </summary>
        public static ValidationResult ValidateRongZhuMingHun(Player player, int locationId, int quality, int count)
        {
            MingHunItem item = player.MingGe.MingHunItems.Find(d => d.LocationId == locationId && d.Quality == quality);
            if (item == null)
            {
                return Response("熔铸失败，命魂不存在");
            }

            if (count <= 0)
            {
                return Response("熔铸失败，熔铸数量错误");
            }

            if (item.Count < count)
            {
                return Response("熔铸失败，命魂数量不够");
            }

            var mingGeMainItem = player.MingGe.Items.Find(m => m.Id == locationId);
            if (mingGeMainItem == null)
            {
                return Response("未知错误");
            }

            if (mingGeMainItem.Items.Count >= MingGe.MaxMingGe)
            {
                return Response("熔铸失败，由于天道压制，目前已达该位面命格铸造上限");
            }

            // The location term is doubled. For example, count 2, quality 3 and locationId 4 cost
            // 6 × (8 + RongZhuNeedDunWuDian) DunWuDian.
            var needDunWu = count * quality * (locationId * 2 + MingHunItem.RongZhuNeedDunWuDian);

            if (needDunWu > player.DunWuDian)
            {
                return Response(NotEnoughDunWuDian);
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// The DaoNian must exist with at least count pieces before any cap is checked.
        /// </summary>
        public static ValidationResult ValidateNingDao(Player player, int locationId, int quality, int count)
        {
            DaoNianItem item = player.DaoGuo.DaoNianItems.Find(d => d.LocationId == locationId && d.Quality == quality);
            if (item == null)
            {
                return Response("凝道失败，道念不存在");
            }

            if (count <= 0)
            {
                return Response("凝道失败，凝道数量错误");
            }

            if (item.Count < count)
            {
                return Response("凝道失败，道念数量不够");
            }

            // The player-wide cap is HasDaoGuoCount of the location GetLunHuiLocation selects. A
            // separate cap follows for DaoGuo at this locationId.
            LocationData location = GameData.Instance.Locations.Find(l => l.Id == player.GetLunHuiLocation());
            if (player.DaoGuo.DaoGuoCount >= location.HasDaoGuoCount)
            {
                return Response("凝道失败，由于天道压制，目前已达个人道果领悟上限");
            }
            int daoGuoCount = 0;
            foreach (var d in player.DaoGuo.Items)
            {
                if (d.LocationId == locationId)
                {
                    daoGuoCount++;
                }
            }
            // Existing DaoGuo at this location plus the new ones must not exceed
            // MaxDaoGuoCountInSameLoction. For example, 3 existing and count 2 make 5, refused if
            // the cap were 4.
            if (daoGuoCount + count > DaoGuo.MaxDaoGuoCountInSameLoction)
            {
                return Response("凝道失败，由于天道压制，目前已达该位面道果领悟上限");
            }

            // All three costs scale with count × quality, and DunWuDian doubles the location term.
            // For example, count 1, quality 2 and locationId 3 need 2 × (3 + NingDaoNeedXianYuan)
            // XianYuan and 2 × (6 + NingDaoNeedDunWuDian) DunWuDian.
            var needXianYuan = count * quality * (locationId + DaoNianItem.NingDaoNeedXianYuan);
            var needDaoXin = count * quality * (locationId + DaoNianItem.NingDaoNeedDaoXin);
            var needDunWu = count * quality * (locationId * 2 + DaoNianItem.NingDaoNeedDunWuDian);

            if (needXianYuan > player.XianYuan.TotalCount)
            {
                return Response(NotEnoughXianYuan);
            }

            if (needDaoXin > player.DaoXin.TotalRequestedCount)
            {
                return Response(NotEnoughDaoXin);
            }

            if (needDunWu > player.DunWuDian)
            {
                return Response(NotEnoughDunWuDian);
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateHuaLing(Player player, int locationId, int quality, int count)
        {
            DaoNianItem item = player.DaoGuo.DaoNianItems.Find(d => d.LocationId == locationId && d.Quality == quality);
            if (item == null)
            {
                return Response("化灵失败，道念不存在");
            }

            if (count <= 0)
            {
                return Response("化灵失败，化灵数量错误");
            }

            if (item.Count < count)
            {
                return Response("化灵失败，道念数量不够");
            }

            // Below DaoGuo.HuaLingLevel conversion costs only the DaoNian. From that quality up it
            // costs count × quality × locationId × 2 DunWuDian, for example 1 × 5 × 3 × 2 = 30.
            // With locationId 0 that cost is zero.
            if (quality >= DaoGuo.HuaLingLevel)
            {
                var needDunWu = count * quality * locationId * 2;
                if (needDunWu > player.DunWuDian)
                {
                    return Response(NotEnoughDunWuDian);
                }
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// OrderId 1 is the top priority. Moving up is refused at 1 or below, and moving down at
        /// MaxShengYanOrder or beyond. A DaoFa with IsActiveNew set cannot be reordered in either
        /// direction. daoFaItem must be non-null.
        /// </summary>
        public static ValidationResult ValidateMoveDaoFa(Player player, DaoFaItem daoFaItem, bool moveUp)
        {
            if (daoFaItem.IsActiveNew)
            {
                return Response("当前道法激活状态中，无法修改圣言顺序");
            }

            if (daoFaItem.OrderId >= player.GongFa.MaxShengYanOrder && !moveUp)
            {
                return Response("无法再减低道法优先级");
            }

            if (daoFaItem.OrderId <= 1 & moveUp)
            {
                return Response("无法再提高道法优先级");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateJiHuoDaoGuo(Player player, int daoGuoId)
        {
            LocationData location = GameData.Instance.Locations.Find(l => l.Id == player.GetLunHuiLocation());

            DaoGuoItem daoGuo = player.DaoGuo.Items.Find(d => d.Id == daoGuoId);
            if (daoGuo == null)
            {
                return Response("当前道果不存在");
            }

            // The limits apply only to activating an inactive DaoGuo; one that is already active
            // passes straight through. The player-wide ActiveDaoGuoCount comes from the
            // reincarnation location.
            if (!daoGuo.IsActive)
            {
                if (player.DaoGuo.ActiveDaoGuoCount >= location.ActiveDaoGuoCount)
                {
                    return Response("由于天道压制，目前已达个人道果激活上限");
                }
                // The scan refuses as soon as two active DaoGuo share this one's LocationId, so at
                // most two can be active per location.
                int daoGuoCount = 0;
                foreach (var d in player.DaoGuo.Items)
                {
                    if (d.IsActive && d.LocationId == daoGuo.LocationId)
                    {
                        daoGuoCount++;
                    }
                    if (daoGuoCount >= 2)
                    {
                        return Response("由于天道压制，目前已达当前界面道果激活上限");
                    }
                }
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// TotalLevel must be positive before anything else about the DaoFa is checked.
        /// </summary>
        public static ValidationResult ValidateJiHuoDaoFa(Player player, DaoFaItem daoFaItem, int count)
        {
            if (player.GetLevelOrLunHuiLevel() < GongFa.DaoFaActivedLevel)
            {
                return Response("当前等级无法使用道法");
            }

            if (daoFaItem == null)
            {
                return Response("道法验证失败");
            }

            if (daoFaItem.TotalLevel <= 0)
            {
                return Response("道法不基于等级，无法使用");
            }

            // The count limits apply only when the DaoFa is not yet active.
            if (!daoFaItem.IsActiveNew)
            {
                if (count < 1)
                {
                    return Response("使用道法次数小于1，不能激活");
                }
                int activeCost = Helper.GetShengYanCost(daoFaItem.Id);

                // The ShengYan buff left after UsedShengYanCount is divided by the cost with
                // integer division. For example, buff 10, used 3 and cost 2 give (10 − 3) / 2 = 3,
                // so count 4 fails.
                int maxCount = (player.GongFa.GetDaoShuBuff(GongFa.ShengYan) - player.GongFa.UsedShengYanCount) /
                               activeCost;

                if (count > maxCount)
                {
                    return Response("使用道法次数超过圣言等级，不能激活");
                }
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// All three costs are compared before the max test, which needs both IsFull and
        /// IsFullBigLevel. A maxed DaoFa without resources therefore reports the shortage.
        /// </summary>
        public static ValidationResult ValidateUpgradeDaoFa(Player player, DaoFaItem daoFaItem)
        {
            if (player.GetLevelOrLunHuiLevel() < GongFa.DaoFaActivedLevel)
            {
                return Response("当前等级无法使用道法");
            }

            if (daoFaItem == null)
            {
                return Response("道法验证失败");
            }

            if (player.DaoYin.TotalDaoYin < daoFaItem.NeedDaoYin)
            {
                return Response("升级道法失败，道音不够");
            }

            if (player.DaoYin.TotalQianNeng < daoFaItem.NeedQianNeng)
            {
                return Response("升级道法失败，潜能不够");
            }

            if (player.DunWuDian < daoFaItem.NeedDunWuDian)
            {
                return Response(NotEnoughDunWuDian);
            }

            if (daoFaItem.IsFull && daoFaItem.IsFullBigLevel)
            {
                return Response("升级道法失败，道法已经满级");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// DaoNian and MingHun share one storage space sized by the KongJian DaoShu buff.
        /// daoNianCount is how many DaoNian the action would add. With space 50, 40 DaoNian plus 1
        /// new plus 9 MingHun passes, while 2 new would fail.
        /// </summary>
        public static ValidationResult ValidateDaoNianKongJian(Player player, int daoNianCount)
        {
            var daoNianItemsCount = player.DaoGuo.DaoNianCount;
            int spaceSize = player.GongFa.GetDaoShuBuff(GongFa.KongJian);
            int mingHunCount = player.MingGe.MingHunCount;
            if (daoNianItemsCount + daoNianCount + mingHunCount > spaceSize)
            {
                return Response("当前空间不足，请先升级空间法则");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Runs the status check, the per-DaoXin fusion check and the space check for rongHeCount
        /// new DaoNian, in that order, and tests the AutoRongHeStatus flag last. Each failing
        /// sub-result is returned unchanged.
        /// </summary>
        public static ValidationResult ValidateAutoRongHe(Player player, DaoXinData data, int rongHeCount)
        {
            var validateAutoRongHeStatus = ValidateAutoRongHeStatus(player);
            if (!validateAutoRongHeStatus.IsValidated)
            {
                return validateAutoRongHeStatus;
            }

            var validateRongHeTianDaoResult = ValidateRongHeTianDao(player, data);
            if (!validateRongHeTianDaoResult.IsValidated)
            {
                return validateRongHeTianDaoResult;
            }

            var validateDaoNianKongJianResult = ValidateDaoNianKongJian(player, rongHeCount);
            if (!validateDaoNianKongJianResult.IsValidated)
            {
                return validateDaoNianKongJianResult;
            }

            if (!player.DaoXin.AutoRongHeStatus)
            {
                return Response("请先开启融天状态");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Refused while a learning task runs, when RongHe tasks fill
        /// ShenHun.TaskCountConfig.RongHeTianDao slots, or when a task with this DaoXin id already
        /// exists.
        /// </summary>
        public static ValidationResult ValidateRongHeTianDao(Player player, DaoXinData data)
        {
            if (player.DaoXin.LearningTask != null)
            {
                return Response("正在悟道！请稍后尝试");
            }

            var tasks = player.DaoXin.GetRongHeTasks();
            if (tasks.Count >= player.ShenHun.TaskCountConfig.RongHeTianDao)
            {
                return Response("正在融合天道！请稍后尝试");
            }

            XiuZhenTask task = tasks.Find(t => t.Id == data.Id);
            if (task != null)
            {
                return Response("正在融合天道！请稍后尝试");
            }

            DaoXinItem item = player.DaoXin.DaoXinItems.Find(d => d.Id == data.Id);
            // A DaoXin with no entry is treated the same as one not yet full.
            if (item == null || !item.IsFull)
            {
                return Response("天道领悟尚未圆满，不能领悟道果");
            }

            // The RongHe limit is DaoXin.TotalCount / data.MixTianDao with integer division. For
            // example, TotalCount 25 and MixTianDao 10 allow 2.
            if (item.RongHeTimes >= player.DaoXin.TotalCount / data.MixTianDao)
            {
                return Response("融合次数已达当日上限！请次日尝试");
            }

            // Same two DaoGuo caps as ValidateNingDao, except that data.Id is compared with each
            // DaoGuo's LocationId, and an equal count already reaches the cap because no new count
            // is added.
            LocationData location = GameData.Instance.Locations.Find(l => l.Id == player.GetLunHuiLocation());
            if (player.DaoGuo.DaoGuoCount >= location.HasDaoGuoCount)
            {
                return Response("由于天道压制，目前已达个人道果领悟上限");
            }

            int daoGuoCount = 0;
            foreach (var d in player.DaoGuo.Items)
            {
                if (d.LocationId == data.Id)
                {
                    daoGuoCount++;
                }
            }
            if (daoGuoCount >= DaoGuo.MaxDaoGuoCountInSameLoction)
            {
                return Response("由于天道压制，目前已达该位面道果领悟上限");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateUpgradeDaoGuo(Player player, int daoGuoId)
        {
            var daoGuo = player.DaoGuo.Items.Find(d => d.Id == daoGuoId);
            if (daoGuo == null)
            {
                return Response("当前道果不存在");
            }

            // The static row is chosen by the DaoGuo's Quality used as an id, so every quality
            // needs a matching entry in GameData.Instance.DaoGuos.
            var data = GameData.Instance.DaoGuos.Find(d => d.Id == daoGuo.Quality);
            if (data == null)
            {
                return Response("道果等级异常");
            }

            if (daoGuo.Level >= data.MaxLevel)
            {
                return Response("当前道果已满级");
            }

            if (player.DunWuDian < data.UpgradeDunWuConsume)
            {
                return Response(NotEnoughDunWuDian);
            }

            // The Exp cost is a percentage of UpgradeExp that grows with level. For example,
            // UpgradeExpConsume 20, DaoGuoCost 5 and Level 2 give 30% of UpgradeExp. The division
            // by 100d runs in double, so fractions are kept.
            var needExp = player.Exp.UpgradeExp * (data.UpgradeExpConsume +
                                                   GameData.Instance.CommonConfig.DaoGuoCost * daoGuo.Level) / 100d;
            if (player.Exp.CurrentExp < needExp)
            {
                return Response(NotEnoughExp);
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateUpgradeXiangXing(Player player, int xiangXingId)
        {
            if (player.Level < XiangXing.ActivedLevel)
            {
                return Response(NotEnoughLevel(XiangXing.ActivedLevel));
            }

            XiangXingItem item = player.XiangXing.Items.Find(i => i.Id == xiangXingId);
            if (item == null)
            {
                return Response("该玩家暂时未拥有此相性");
            }
            // Each full 100 player levels past XiangXing.ActivedLevel raises the cap by MaxLevel.
            // For example, 150 levels past gives (150 / 100 + 1) × MaxLevel = 2 × MaxLevel.
            int maxLevel = ((player.Level - XiangXing.ActivedLevel) / 100 + 1) * XiangXing.MaxLevel;
            if (item.Level >= maxLevel)
            {
                return Response("此相性在当前位面已满级");
            }

            if (player.GetAvilableXiangXingDian() <= 0)
            {
                return Response("相性点不足");
            }

            // The cost grows linearly with the next level: going from level 4 to 5 takes 5 ×
            // CostXianYuan, and DunWuDian follows with CostDunWuDian.
            int needXianYuan = (item.Level + 1) * XiangXing.CostXianYuan;
            if (player.XianYuan.TotalCount < needXianYuan)
            {
                return Response(NotEnoughXianYuan);
            }

            int needDunWuDian = (item.Level + 1) * XiangXing.CostDunWuDian;
            if (player.DunWuDian < needDunWuDian)
            {
                return Response(NotEnoughDunWuDian);
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateUpgradeTianFu(Player player, int tianFuId)
        {
            if (player.Level < TianFu.ActivedLevel)
            {
                return Response(NotEnoughLevel(TianFu.ActivedLevel));
            }

            TianFuItem item = player.TianFu.Items.Find(i => i.Id == tianFuId);
            if (item == null)
            {
                return Response("该玩家暂时未拥有此天赋");
            }
            // Two caps apply: TianFu.MaxLevel overall, and tiers of LevelCount levels, with one
            // more tier per 100 player levels past ActivedLevel. For example, with LevelCount 10
            // and 50 levels past, item level 10 gives 10 / 10 = 1 ≥ 1 and is refused.
            if (item.Level / TianFu.LevelCount >= (player.Level - TianFu.ActivedLevel) / 100 + 1 || item.Level >= TianFu.MaxLevel)
            {
                return Response("此天赋在当前位面已满级");
            }

            if (player.GetAvilableTianFuDian() < 1)
            {
                return Response("天赋点不足");
            }

            // Costs are (Level + 1) times the per-level DaoXin and DunWuDian amounts, checked in
            // that order.
            int needDaoXin = (item.Level + 1) * TianFu.CostDaoXin;
            if (player.DaoXin.TotalRequestedCount < needDaoXin)
            {
                return Response(NotEnoughDaoXin);
            }

            int needDunWuDian = (item.Level + 1) * TianFu.CostDunWuDian;
            if (player.DunWuDian < needDunWuDian)
            {
                return Response(NotEnoughDunWuDian);
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateActiveTianFu(Player player, int tianFuId)
        {

            if (player.Level < TianFu.ActivedLevel)
            {
                return Response(NotEnoughLevel(TianFu.ActivedLevel));
            }

            TianFuItem item = player.TianFu.Items.Find(i => i.Id == tianFuId);
            if (item == null)
            {
                return Response("该玩家暂时未拥有此天赋");
            }

            // Only re-activating the TianFu already in ActiveId is refused; any other owned one
            // passes.
            if (player.TianFu.ActiveId == tianFuId)
            {
                return Response("当前天赋已经激活，不需要再次激活");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateUpgradeDaoShu(Player player, DaoShuData daoShuData)
        {
            if (player.Level < GongFa.DaoShuActivedLevel)
            {
                return Response(NotEnoughLevel(GongFa.DaoShuActivedLevel));
            }

            // A DaoShu with no entry counts as level 0.
            KVIntInt item = player.GongFa.DaoShuItems.Find(i => i.Key == daoShuData.Id);
            var level = item == null ? 0 : item.Value;

            // The cap is DaoShuMaxLevelRatio times the DaoShu data Level, so higher-level DaoShu
            // allow more ranks.
            var maxLevel = GongFa.DaoShuMaxLevelRatio * daoShuData.Level;
            if (level >= maxLevel)
            {
                return Response("此道术已经满级");
            }

            var nextLevel = level + 1;
            // The Exp cost is nextLevel × (data Level + DaoShuXiuWeiCost) percent of UpgradeExp.
            // For example, going to rank 3 with data Level 4 costs 3 × (4 + DaoShuXiuWeiCost)
            // percent.
            int needXiuWei = nextLevel * (daoShuData.Level + GongFa.DaoShuXiuWeiCost);
            var requiredExp = player.Exp.UpgradeExp * needXiuWei / 100d;
            if (player.Exp.CurrentExp < requiredExp)
            {
                return Response(NotEnoughExp);
            }

            // The DunWuDian cost weights the data Level by 10. For example, rank 3 with data Level
            // 4 needs 3 × (40 + DaoShuDunWuDianCost).
            int needDunWuDian = nextLevel * (daoShuData.Level * 10 + GongFa.DaoShuDunWuDianCost);
            if (player.DunWuDian < needDunWuDian)
            {
                return Response(NotEnoughDunWuDian);
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateWenDao(Player player)
        {
            // A running QianNeng task and a pending WenDao timestamp are checked before the level
            // gate. Only the per-period count honours IsTestGroup.
            if (player.DaoYin.QianNengTask != null)
            {
                return Response("正在闯荡当前位面！请稍后尝试");
            }

            if (player.DaoYin.WenDaoTimestamp != 0)
            {
                return Response("正在闻道中！请稍后尝试");
            }

            if (player.GetLevelOrLunHuiLevel() < DaoYin.ActivedLevel)
            {
                return Response("当前等级无法使用闻道功能");
            }

            if (player.DaoYin.WenDaoRequestCount >= player.WenDaoCount && !player.IsTestGroup)
            {
                return Response($"闻道失败，请百年后再尝试，每百年增加{player.WenDaoCount}次机会");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateXunDao(Player player)
        {

            if (player.GongFa.XunDaoTimestamp != 0)
            {
                return Response("正在寻道中！请稍后尝试");
            }

            if (player.GetLevelOrLunHuiLevel() < GongFa.DaoFaActivedLevel)
            {
                return Response("当前等级无法使用寻道功能");
            }

            // Refused once the player holds as many DaoFa items as GameData.Instance.DaoFas lists.
            if (player.GongFa.DaoFaItems.Count >= GameData.Instance.DaoFas.Count)
            {
                return Response("寻道失败，已经获得所有道法");
            }

            if (player.GongFa.XunDaoRequestedCount >= player.XunDaoCount && !player.IsTestGroup)
            {
                return Response($"寻道失败，请百年后再尝试，每百年增加{player.XunDaoCount}次机会");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateQainNeng(Player player, int locationId, int count)
        {
            XianYuanItem xianYuanItem = player.XianYuan.Items.Find(x => x.Id == locationId);
            if (xianYuanItem == null)
            {
                return Response("福地未探索完成");
            }
            // Allowed runs are DaoYin.Total divided by the DaoYin cost for this location, minus
            // the QianNengTimes already used. For example, Total 100, cost 20 and 3 used leave 2,
            // so count 3 fails.
            int maxCount = player.DaoYin.Total / player.DaoYin.GetNeedDaoYin(xianYuanItem.Id);

            if (player.DaoYin.QianNengTask != null)
            {
                return Response("正在闯荡当前位面！请稍后尝试");
            }

            if (player.DaoYin.WenDaoTimestamp != 0)
            {
                return Response("正在闻道中！请稍后尝试");
            }

            if (player.GetLevelOrLunHuiLevel() < DaoYin.ActivedLevel)
            {
                return Response("当前等级无法使用闻道功能");
            }

            if (count > maxCount - xianYuanItem.QianNengTimes)
            {
                return Response("扫荡次数不正确，超过最大扫荡次数");
            }

            // The upper bound is tested first, so a count of zero or less only reaches this check
            // when the remaining allowance is non-negative.
            if (count <= 0)
            {
                return Response("扫荡次数已满");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateUpgradeQiDao(Player player)
        {
            if (player.GetLevelOrLunHuiLevel() < ZhuangBei.ActivedLevel)
            {
                return Response(NotEnoughLevel(ZhuangBei.ActivedLevel));
            }

            // Equipment may reach at most player level / 10 − 10. At level 250 the cap is 15:
            // level 15 still passes and 16 is refused. At level 100 or below the cap is zero or
            // negative.
            if (player.Equipment.Level > player.GetLevelOrLunHuiLevel() / 10 - 10)
            {
                return Response("当前器道已经无法修炼，请先提升境界");
            }

            if (player.DunWuDian < player.Equipment.NeedDunWuDian)
            {
                return Response(NotEnoughDunWuDian);
            }

            if (player.DaoYin.TotalDaoYin < player.Equipment.NeedDaoYin)
            {
                return Response("修炼失败，道音不够");
            }

            if (player.DaoYin.TotalQianNeng < player.Equipment.NeedQianNeng)
            {
                return Response("修炼失败，潜能不够");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateUpgradeLuDing(Player player)
        {
            if (player.GetLevelOrLunHuiLevel() < ZhuangBei.ActivedLevel)
            {
                return Response(NotEnoughLevel(ZhuangBei.ActivedLevel));
            }

            // Both materials are checked before the level cap, which uses the same level / 10 − 10
            // rule as the Equipment level.
            if (player.Materials.QiangHuaShi < player.Equipment.LuDingNeedQiangHuaShi)
            {
                return Response("升级炼器炉失败，强化石不足");
            }

            if (player.Materials.QiLing < player.Equipment.LuDingNeedQiLing)
            {
                return Response("升级炼器炉失败，器灵不足");
            }

            if (player.Equipment.LuDingLevel > player.GetLevelOrLunHuiLevel() / 10 - 10)
            {
                return Response("当前炼器炉已经无法升级，请先提升境界");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateUpgradeZhuangBei(Player player, int zhuangBeiItemId)
        {
            if (player.GetLevelOrLunHuiLevel() < ZhuangBei.ActivedLevel)
            {
                return Response(NotEnoughLevel(ZhuangBei.ActivedLevel));
            }

            var item = player.ZhuangBei.Items.Find(z => z.Id == zhuangBeiItemId);
            if (item == null)
            {
                return Response("该装备异常，无法升级");
            }
            if (player.Materials.QiLing < item.NeedQiLing)
            {
                return Response("器灵不足，无法升级装备");
            }

            // The item level may not pass the Equipment level or the LuDing level.
            if (player.Equipment.Level < item.Level)
            {
                return Response("器道等级不足，请先修炼器道");
            }

            if (player.Equipment.LuDingLevel < item.Level)
            {
                return Response("炉鼎等级不足，请升级炉鼎");
            }

            if (player.DunWuDian < item.NeedDunWuUpgrade)
            {
                return Response(NotEnoughDunWuDian);
            }

            // There are two more caps, an absolute 140 and (player level − 200) / 10. At level 350
            // items at level 15 are refused.
            if (item.Level >= 140 || item.Level >= (player.GetLevelOrLunHuiLevel() - 200) / 10)
            {
                return Response("升级装备失败，受当前等级限制");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateEnhanceZhuangBei(Player player, int zhuangBeiItemId)
        {
            if (player.GetLevelOrLunHuiLevel() < ZhuangBei.ActivedLevel)
            {
                return Response(NotEnoughLevel(ZhuangBei.ActivedLevel));
            }

            var item = player.ZhuangBei.Items.Find(z => z.Id == zhuangBeiItemId);
            if (item == null)
            {
                return Response("该装备异常，无法强化");
            }

            // Level 0 means the item has not been forged yet, so it cannot be enhanced.
            if (item.Level == 0)
            {
                return Response("尚未炼制该装备，无法强化，请先炼制该装备");
            }

            if (player.Materials.QiangHuaShi < item.NeedQiangHuaShi)
            {
                return Response("强化石不足，无法强化该装备");
            }

            if (player.DunWuDian < item.NeedDunWuEnhance)
            {
                return Response(NotEnoughDunWuDian);
            }

            // Each two QiangHuaLevel need ten levels of both Equipment and LuDing, using integer
            // division. For example, QiangHuaLevel 5 gives 5 / 2 = 2, so both need at least 20.
            if (player.Equipment.Level / 10 < item.QiangHuaLevel / 2)
            {
                return Response("器道等级不足，请先修炼器道");
            }

            if (player.Equipment.LuDingLevel / 10 < item.QiangHuaLevel / 2)
            {
                return Response("炉鼎等级不足，请升级炉鼎");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateTiaoZhanQiLing(Player player, int qiDaoId, ZhuangBei zhuangBei)
        {
            KVIntInt item = player.Equipment.QiDaoItems.Find(a => a.Key == qiDaoId);
            XianYuanData data = GameData.Instance.XianYuans.Find(d => d.Id == qiDaoId);

            // item.Value counts cleared stages; reaching the data's SubItems.Count means the
            // location is done. A player with no entry has not started.
            if (item != null && item.Value >= data.SubItems.Count)
            {
                return Response("当前位面器灵已经挑战完成");
            }
            if (player.Equipment.SaoDangTimestamp != 0)
            {
                return Response("正在进行扫荡器灵，请结束扫荡再尝试");
            }

            // Five challenges are allowed unless the player is in the test group.
            if (player.Equipment.TiaoZhanCount >= 5 && !player.IsTestGroup)
            {
                return Response("挑战器灵次数已经用完，请明日再试");
            }

            // The item tier (MaxLevel − 1) / 10 + 1 must reach qiDaoId − 2. For example, MaxLevel
            // 25 gives tier 3, enough for qiDaoId 5 but not 6. Locations is then indexed by
            // position qiDaoId − 2, and the name loses its last character for the message.
            if ((zhuangBei.MaxLevel - 1) / 10 + 1 < qiDaoId - 2)
            {
                var location = GameData.Instance.Locations[qiDaoId - 2];
                var str = location.Name;
                str = str.Remove(str.Length - 1);
                return Response("装备品阶不够，需携带【" + str + "阶】装备才能挑战");
            }

            if (zhuangBei.MaxQiangHuaLevel < qiDaoId - 2)
            {
                return Response($"装备强化等级不够，需要强化大于【+{qiDaoId - 2}】才能挑战");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateGetQiLing(Player player, int qiDaoId)
        {
            // A sweep needs at least one cleared stage. A running sweep is refused only when it
            // targets a different positive SaoDangId, so re-requesting the same id passes.
            KeyValue<int, int> keyValue = player.Equipment.QiDaoItems.Get(qiDaoId);
            if (keyValue == null || keyValue.Value < 1)
            {
                return Response("请先挑战器灵再进行扫荡");
            }

            if (player.Equipment.SaoDangTimestamp > 0 && qiDaoId != player.Equipment.SaoDangId &&
                player.Equipment.SaoDangId > 0)
            {
                return Response("正在扫荡其他位面器灵，请先结束扫荡");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateWorldBossAttack(Player player)
        {
            int level = player.GetLevelOrLunHuiLevel();
            // The attack limit comes from CommonConfig.DailyWorldBossCount; test-group players
            // skip it.
            if (level < WorldBoss.ActivedLevel)
            {
                return Response("当前界面没有天魔，魔界开启伏魔");
            }

            if (player.WorldBoss.AttackCount >= GameData.Instance.CommonConfig.DailyWorldBossCount && !player.IsTestGroup)
            {
                return Response("当日挑战机会已用完，请道友百年后再来");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateAttackXinMo(Player player)
        {
            int level = player.GetLevelOrLunHuiLevel();
            // Same gate level as the WorldBoss attack, with a separate XinMoAttackCount limit from
            // CommonConfig.
            if (level < WorldBoss.ActivedLevel)
            {
                return Response("当前界面没有心魔，魔界开启心魔");
            }

            if (player.WorldBoss.XinMoAttackCount >= GameData.Instance.CommonConfig.DailyXinMoCount && !player.IsTestGroup)
            {
                return Response("当日挑战机会已用完，请道友百年后再来");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateShiDaoBuff(Player player)
        {
            // One buff per period, unless the player is in the test group.
            if (player.ShiDao.BuffCount >= 1 && !player.IsTestGroup)
            {
                return Response("当前增益机会已用完，请百年后再来");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateSetPassword2(Player player, string password)
        {
            // Passes only while SetPassword2Count is zero or less.
            if (player.SetPassword2Count > 0)
                return Response("无设置二级密码次数");

            if (string.IsNullOrEmpty(password) || string.IsNullOrWhiteSpace(password))
                return Response("密码不能为空");

            return Response(string.Empty);
        }

        public static ValidationResult ValidateDaoHangWuDao(Player player, int id)
        {
            // Slot limit from ShenHun.TaskCountConfig.DaoHangWuDao, and at most one task per id.
            var tasks = player.DaoXin.GetDaoHangWuDaoTasks();
            if (tasks.Count >= player.ShenHun.TaskCountConfig.DaoHangWuDao)
            {
                return Response("正在悟道");
            }

            XiuZhenTask task = tasks.Find(t => t.Id == id);
            if (task != null)
            {
                return Response("正在悟道");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateGongDeBuyChangeName(Player player)
        {
            // Compared with ShopConsts costs; equal GongDe passes.
            if (player.GongDe < ShopConsts.GongDe.ChangeNameCost)
            {
                return Response("功德不足");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateGongDeBuyChangeZhongZu(Player player)
        {
            if (player.GongDe < ShopConsts.GongDe.ChangeZhongZuCost)
            {
                return Response("功德不足");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateMingGeDaoXin(Player player, int locationId)
        {
            DaoXinItem daoXinItem = player.DaoXin.DaoXinItems.Find(d => d.Id == locationId);
            // A missing entry counts as not full.
            if (daoXinItem == null || !daoXinItem.IsFull)
            {
                return Response("大道未圆满");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateMingGeXianYuan(Player player, int locationId)
        {
            XianYuanItem xianYuanItem = player.XianYuan.Items.Find(i => i.Id == locationId);

            if (xianYuanItem == null || !xianYuanItem.IsFull)
            {
                return Response("福地未探索完成");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Every BenMing feature whose RequiredLevel maps to locationId through
        /// Helper.GetLocationId must have been made exactly MaxCount times. If no feature maps to
        /// that location, the loop never runs and the check passes.
        /// </summary>
        public static ValidationResult ValidateMingGeBengMing(Player player, int locationId)
        {
            var features = Helper.GetBuffFeatures(FeatureType.BenMing);
            List<BuffFeatureData> data = features.FindAll(d => Helper.GetLocationId(d.RequiredLevel) == locationId);

            foreach (BuffFeatureData b in data)
            {
                KeyValue<int, int> keyValue = player.BenMing.MadeItems.Get(b.Id);
                if (keyValue == null || keyValue.Value != b.MaxCount)
                {
                    return Response("本命未炼制完成");
                }
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateMingGeZhuZao(Player player, int locationId)
        {

            // The three prerequisites run first (DaoXin full, XianYuan full, BenMing complete).
            // Their messages are rewrapped through Response, which keeps the text and validity.
            var daoXinResult = ValidateMingGeDaoXin(player, locationId);
            if (!daoXinResult.IsValidated)
            {
                return Response(daoXinResult.Message);
            }

            var xianYuanResult = ValidateMingGeXianYuan(player, locationId);
            if (!xianYuanResult.IsValidated)
            {
                return Response(xianYuanResult.Message);
            }

            var bengMingResult = ValidateMingGeBengMing(player, locationId);
            if (!bengMingResult.IsValidated)
            {
                return Response(bengMingResult.Message);
            }

            var daoxinData = GameData.Instance.DaoXins.Find(d => d.Id == locationId);

            // Then come the forging slot limit from TaskCountConfig.ZhuZaoMingGe and one task per
            // location.
            var tasks = player.MingGe.GetZhuZaoTasks();
            if (tasks.Count >= player.ShenHun.TaskCountConfig.ZhuZaoMingGe)
            {
                return Response("正在铸造命格！请稍后尝试");
            }

            XiuZhenTask task = tasks.Find(t => t.Id == locationId);
            if (task != null)
            {
                return Response("正在铸造命格！请稍后尝试");
            }

            MingGeMainItem item = player.MingGe.Items.Find(m => m.Id == locationId);
            if (item == null)
            {
                return Response("未知错误");
            }

            // The per-location limit uses the same DaoXin.TotalCount / MixTianDao rule as
            // ValidateRongHeTianDao, with daoxinData looked up earlier by locationId.
            if (item.ZhuZaoTimes >= player.DaoXin.TotalCount / daoxinData.MixTianDao)
            {
                return Response("铸造次数已达当日上限！请次日尝试");
            }

            if (item.Items.Count >= MingGe.MaxMingGe)
            {
                return Response("由于天道压制，目前已达个人命格铸造上限");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Gated by BenMing.MingGeActiveLevel and a learned RongTian DaoShu. Then the full
        /// ValidateMingGeZhuZao check runs, then space for count new items in the shared
        /// DaoNian/MingHun space, and the AutoZhuZaoStatus flag is tested last.
        /// </summary>
        public static ValidationResult ValidateAutoZhuZaoMingGe(Player player, int locationId, int count)
        {
            var daoshu = player.GongFa.DaoShuItems.Find(i => i.Key == GongFa.RongTian);
            if (player.GetLevelOrLunHuiLevel() < BenMing.MingGeActiveLevel)
            {
                return Response("当前等级无法使用自动铸造");
            }

            if (daoshu == null || daoshu.Value == 0)
            {
                return Response("请先学习融天之道");
            }

            var validateZhuZaoResult = ValidateMingGeZhuZao(player, locationId);
            if (!validateZhuZaoResult.IsValidated)
            {
                return validateZhuZaoResult;
            }

            var validateDaoNianKongJianResult = ValidateDaoNianKongJian(player, count);

            if (!validateDaoNianKongJianResult.IsValidated)
            {
                return validateDaoNianKongJianResult;
            }

            if (!player.MingGe.AutoZhuZaoStatus)
            {
                return Response("请先开启自动铸造");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateAutoZhuZaoMingGeStatus(Player player)
        {
            var daoshu = player.GongFa.DaoShuItems.Find(i => i.Key == GongFa.RongTian);
            if (player.GetLevelOrLunHuiLevel() < BenMing.MingGeActiveLevel)
            {
                return Response("当前等级无法使用自动铸造");
            }

            if (daoshu == null || daoshu.Value == 0)
            {
                return Response("请先学习融天之道");
            }

            // Any existing forging task blocks, whatever the configured slot count.
            if (player.MingGe.GetZhuZaoTasks().Count >= 1)
            {
                return Response("正在铸造命格！请稍后尝试");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateActiveMingGe(Player player, int id, int locationId, long now)
        {
            var item = player.MingGe.Items.Find(i => i.Id == locationId);
            if (item == null)
            {
                return Response("命格不存在");
            }

            // The cooldown applies to the whole location entry, not to the single MingGe. 86400000
            // ms is 24 hours, so now must use the same millisecond unit as ActivateTimestamp. The
            // cooldown is tested before the specific id.
            if ((now - item.ActivateTimestamp) < 86400000L)
            {
                return Response("冷却中");
            }

            var mingGeItem = item.Items.Find(i => i.Id == id);
            if (mingGeItem == null)
            {
                return Response("命格不存在");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateRongLianMingGe(Player player, int id, int locationId)
        {
            var item = player.MingGe.Items.Find(i => i.Id == locationId);
            if (item == null)
            {
                return Response("命格不存在");
            }

            var mingGeItem = item.Items.Find(i => i.Id == id);
            if (mingGeItem == null)
            {
                return Response("命格不存在");
            }

            // An active MingGe must be deactivated before it can be smelted.
            if (mingGeItem.IsActive)
            {
                return Response("已激活不能熔炼");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateChongZhuMingGe(Player player, int id, int locationId)
        {
            var item = player.MingGe.Items.Find(i => i.Id == locationId);
            if (item == null)
            {
                return Response("命格不存在");
            }

            var mingGeItem = item.Items.Find(i => i.Id == id);
            if (mingGeItem == null)
            {
                return Response("命格不存在");
            }
            // The GongDe cost comes from the MingGe item itself.
            if (player.GongDe < mingGeItem.GetChongZhuGongDeCost())
            {
                return Response("功德不足");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateCuiLianMingGeBuffItem(Player player,
                                                                     int locationId,
                                                                     int mingGeItemId,
                                                                     int buffId)
        {
            var item = player.MingGe.Items.Find(i => i.Id == locationId);
            if (item == null)
            {
                return Response("命格不存在");
            }

            var mingGeItem = item.Items.Find(i => i.Id == mingGeItemId);
            if (mingGeItem == null)
            {
                return Response("命格不存在");
            }

            MingGeBuffItem buffItem = mingGeItem.BuffItems.Find(b => b.Id == buffId);
            if (buffItem == null)
            {
                return Response("能力不存在");
            }

            // Progress 100 marks a fully refined ability.
            if (buffItem.Progress >= 100)
            {
                return Response("已经淬炼满级");
            }

            // The Exp cost is GetCuiLianExpCostRate percent of UpgradeExp, computed in double. The
            // DunWuDian cost follows.
            var needExp = player.Exp.UpgradeExp * mingGeItem.GetCuiLianExpCostRate() / 100d;
            if (player.Exp.CurrentExp < needExp)
            {
                return Response("修为不足");
            }

            int needDunWuDian = mingGeItem.GetCuiLianDunWuDianCost();
            if (player.DunWuDian < needDunWuDian)
            {
                return Response("顿悟点不足");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateShengJieMingGe(Player player, int mingGeItemId, int locationId)
        {
            var item = player.MingGe.Items.Find(i => i.Id == locationId);
            if (item == null)
            {
                return Response("命格不存在");
            }

            var mingGeItem = item.Items.Find(i => i.Id == mingGeItemId);
            if (mingGeItem == null)
            {
                return Response("命格不存在");
            }

            // Quality 9 is the top tier.
            if (mingGeItem.Quality == 9)
            {
                return Response("已达最高阶");
            }

            // A MingGe of quality q needs q MingHun of the same location and quality. Quality 4,
            // for example, needs four.
            int needCount = mingGeItem.Quality;
            var mingHunItem = player.MingGe.MingHunItems.Find(
                i => i.LocationId == locationId && i.Quality == mingGeItem.Quality);

            if (mingHunItem == null || mingHunItem.Count < needCount)
            {
                return Response("命魂不足");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateUpgradeYuDao(Player player)
        {
            // Both resources are checked before the level gate and the cap. The cap uses the same
            // level / 10 − 10 rule as the Equipment level, so YuDao level 15 passes at player
            // level 250.
            if (player.YuDao.Level >= YuDao.MaxLevel)
            {
                return Response("已满级");
            }

            if (player.DaoYin.TotalDaoYin < player.YuDao.UpgradeNeedDaoYin)
            {
                return Response("修炼失败，道音不够");
            }

            if (player.DaoYin.TotalQianNeng < player.YuDao.UpgradeNeedQianNeng)
            {
                return Response("修炼失败，潜能不够");
            }

            if (player.GetLevelOrLunHuiLevel() < ChongWu.YuDaoActiveLevel)
            {
                return Response("当前等级无法升级驭道");
            }

            if (player.YuDao.Level > player.GetLevelOrLunHuiLevel() / 10 - 10)
            {
                return Response("当前驭道已经无法修炼，请先提升境界");
            }

            if (player.DunWuDian < player.YuDao.UpgradeNeedDunWuDian)
            {
                return Response(NotEnoughDunWuDian);
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateTiaoZhanYaoYu(Player player, int id)
        {
            var data = player.YuDao.YaoYuItems.Find(y => y.Id == id);
            if (data == null)
            {
                return Response("尚未开启该妖域");
            }

            // Progress 10 marks a cleared area.
            if (data.Progress == 10)
            {
                return Response("已挑战完成");
            }

            // The highest reachable id is (YuDao.Level − 1) / 10 + 3. Level 1 reaches id 3 and
            // level 11 reaches id 4. There is no test-group bypass for the single attack per
            // period.
            var val = (player.YuDao.Level - 1) / 10 + 3;
            if (val < id)
            {
                return Response("当前驭道等级不足，请修炼驭道");
            }

            if (data.AttackCount >= 1)
            {
                return Response("请明日再来挑战");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateSweepYaoYu(Player player, int id)
        {
            // Test-group players pass before the area lookup, so even an unopened id succeeds for
            // them.
            if (player.IsTestGroup)
                return Response(string.Empty);

            var data = player.YuDao.YaoYuItems.Find(y => y.Id == id);
            if (data == null)
            {
                return Response("尚未开启该妖域");
            }

            if (data.Progress == 0)
            {
                return Response("请先挑战守卫");
            }

            if (player.YuDao.GetSweepTasks().Count >= 1)
            {
                return Response("未扫荡完成");
            }

            if (data.Sweeped >= 1)
            {
                return Response("已扫荡完成，请明日再来");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateEnhanceChongWu(Player player, int id)
        {
            ChongWuItem item = player.YuDao.ChongWus.Find(c => c.Id == id);
            if (item == null)
            {
                return Response("无宠物");
            }

            if (player.YuDao.YaoHun < item.EnhanceNeedYaoHun)
            {
                return Response("妖魂不足");
            }

            if (player.YuDao.NeiDan < item.EnhanceNeedNeiDan)
            {
                return Response("内丹不足");
            }

            // Enhancing is allowed while any attribute is still below its MaxGrow.
            var can = item.Attributes.Exists(p => p.CurrentGrow < p.MaxGrow);
            if (!can)
            {
                return Response("已强化满");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidatePracticeChongWu(Player player, int id)
        {
            ChongWuItem item = player.YuDao.ChongWus.Find(c => c.Id == id);
            if (item == null)
            {
                return Response("无宠物");
            }

            if (player.YuDao.LingShi < item.PracticeNeedLingShi)
            {
                return Response("灵识不足");
            }

            // The pet level must stay below the player level, and the message asks for one level
            // above the pet.
            if (item.Level >= player.Level)
            {
                return Response(NotEnoughLevel(item.Level + 1));
            }

            // The pet level is also capped at (LocationId + FeiShengCount) × 100. For example,
            // LocationId 2 with one FeiSheng caps at 300.
            if (item.Level >= (item.LocationId + item.FeiShengCount) * 100)
            {
                return Response("不能超过宠物所属位面，请先飞升宠物");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateFeiShengChongWu(Player player, int id)
        {
            ChongWuItem item = player.YuDao.ChongWus.Find(c => c.Id == id);
            if (item == null)
            {
                return Response("无宠物");
            }

            if (item.Level >= player.Level)
            {
                return Response(NotEnoughLevel(item.Level + 1));
            }

            if (player.YuDao.LingShi < item.FeiShengNeedLingShi)
            {
                return Response("灵识不足");
            }


            if (player.YuDao.YaoHun < item.FeiShengNeedYaoHun)
            {
                return Response($"妖魂不足，需要{item.FeiShengNeedYaoHun}");
            }

            if (player.YuDao.NeiDan < item.FeiShengNeedNeiDan)
            {
                return Response($"内丹不足,需要{item.FeiShengNeedNeiDan}");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateChuanChengChongWu(Player player, int id)
        {
            ChongWuItem item = player.YuDao.ChongWus.Find(c => c.Id == id);
            if (item == null)
            {
                return Response("无宠物");
            }

            if (item.Level >= player.Level)
            {
                return Response(NotEnoughLevel(item.Level + 1));
            }
            // Uses the same level rule and FeiSheng costs as ValidateFeiShengChongWu.
            if (player.YuDao.LingShi < item.FeiShengNeedLingShi)
            {
                return Response("灵识不足");
            }


            if (player.YuDao.YaoHun < item.FeiShengNeedYaoHun)
            {
                return Response($"妖魂不足，需要{item.FeiShengNeedYaoHun}");
            }

            if (player.YuDao.NeiDan < item.FeiShengNeedNeiDan)
            {
                return Response($"内丹不足,需要{item.FeiShengNeedNeiDan}");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidatePoJieZhe(Player player)
        {
            // The level 101 threshold is written inline in this method and in
            // ValidateAttackPoJieZhe.
            if (player.Level < 101)
            {
                return Response(NotEnoughLevel(101));
            }

            if (player.IsInLunHui())
            {
                return Response("轮回中，不能抢夺破界者称号");
            }

            if (player.ChengHao.HasPoJieZhe(player.Location.Id))
            {
                return Response("已有此界破界者称号");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateAttackPoJieZhe(Player player)
        {
            if (player.IsInLunHui())
            {
                return Response("轮回中，不能抢夺破界者称号");
            }

            if (player.ChengHao.HasPoJieZhe(player.Location.Id))
            {
                return Response("已有此界破界者称号");
            }

            // Five attempts are allowed with no test-group bypass. The level gate comes last here,
            // unlike in ValidatePoJieZhe.
            if (player.ChengHao.AttackPoJieZhe >= 5)
            {
                return Response("挑战次数已经用完，请明日再试");
            }

            if (player.Level < 101)
            {
                return Response(NotEnoughLevel(101));
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateResetDaoFa(Player player)
        {
            // Test-group players can always reset; others need a positive ResetDaoFaCount.
            if (player.IsTestGroup)
                return Response(string.Empty);

            if (player.ResetDaoFaCount <= 0)
            {
                return Response("当前不能重修，请轮回后再重修");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateLunHui(Player player, int lunHuiId)
        {
            // lunHuiId is 1-based: id n reads LunHuis[n − 1], so ids outside 1..Count are rejected
            // before indexing.
            if (lunHuiId < 1 || lunHuiId > GameData.Instance.LunHuis.Count)
            {
                return Response("未知错误");
            }

            int lastLevel = GameData.Instance.LunHuis[lunHuiId - 1].RequiredLevel;
            // Max would throw on an empty list, so an empty history counts as 0.
            int maxLunHui = player.LunHui.LunHuis.Count == 0 ? 0 : player.LunHui.LunHuis.Max();

            if (player.Level < lastLevel)
            {
                return Response(NotEnoughLevel(lastLevel));
            }

            // Ids cannot repeat or go below the highest already taken. With {1, 3}, id 3 fails as
            // a repeat and id 2 as lower, while id 4 passes if the level suffices.
            if (player.LunHui.LunHuis.Contains(lunHuiId))
            {
                return Response("轮回失败，已经轮回过当前界面");
            }

            if (lunHuiId < maxLunHui)
            {
                return Response("轮回失败，已渡过更高阶轮回劫");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateWuDao(Player player, int id)
        {
            DaoXinData data = GameData.Instance.DaoXins.Find(d => d.Id == id);
            if (data == null)
            {
                return Response("未知错误");
            }

            if (player.DaoXin.LearningTask != null)
            {
                return Response("正在感悟");
            }

            DaoXinItem daoXinItem = player.DaoXin.DaoXinItems.Find(d => d.Id == id);
            if (daoXinItem == null)
            {
                // With no entry yet, a temporary item is built and Restore is called so the same
                // property checks can run on it. It stays local and is not added to the player's
                // list.
                daoXinItem = new DaoXinItem();
                daoXinItem.Id = id;
                daoXinItem.Restore();
            }

            if (daoXinItem.IsFull)
            {
                return Response("已感悟圆满");
            }

            // The player must meet both the item's RequiredLevel and its SubItemRequiredLevel.
            if (player.Level < daoXinItem.RequiredLevel || player.Level < daoXinItem.SubItemRequiredLevel)
            {
                return Response("境界不足");
            }

            if (player.DaoXin.TotalCount < daoXinItem.RequiredDaoXins)
            {
                return Response("道心不足");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateSweepFuDi(Player player, int id, int count)
        {
            var tasks = player.XianYuan.GetSweepTasks();
            if (tasks.Count >= player.ShenHun.TaskCountConfig.SweepFuDi)
            {
                return Response("正在扫荡中");
            }

            XianYuanItem item = player.XianYuan.Items.Find(i => i.Id == id);
            if (item == null || item.RequiredLevel > player.Level)
            {
                return Response("境界不足");
            }


            XianYuanData data = GameData.Instance.XianYuans.Find(d => d.Id == id);

            // Remaining sweeps are XianYuan.Total / SweepCost minus SweepedTimes. For example,
            // Total 100, SweepCost 20 and 3 done leave 2. A request for 5 is clamped to 2 and
            // passes; only a remainder of zero or less is refused.
            int val = player.XianYuan.Total / data.SweepCost - item.SweepedTimes;
            int realCount = Math.Min(val, count);
            if (realCount <= 0)
            {
                return Response("已无扫荡次数");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateExploreFudi(Player player, int id)
        {
            if (player.XianYuan.ExploreTask != null)
            {
                return Response("当前正在探索福地");
            }


            XianYuanData bigData = GameData.Instance.XianYuans.Find(d => d.Id == id);
            if (bigData == null)
            {
                return Response("未知错误");
            }

            if (bigData.RequiredLevel > player.Level)
            {
                return Response("境界不足");
            }

            // A missing entry is replaced by a restored local item, as in ValidateWuDao, so its
            // IsFull and RequiredLevel can be read.
            XianYuanItem item = player.XianYuan.Items.Find(d => d.Id == id);
            if (item == null)
            {
                item = new XianYuanItem();
                item.Id = id;
                item.Restore();
            }

            if (item.IsFull)
            {
                return Response("已完成探索");
            }

            if (player.Level < item.RequiredLevel)
            {
                return Response("境界不足");
            }

            return Response(string.Empty);
        }

        public static ValidationResult ValidateAcceptUniverseRequest(Player player, string id)
        {
            MessageGift item = player.MessageGifts.Find(g => g.Ident == id);
            // Only messages of type UniversRequestMessage qualify, and the accepting player must
            // already have a universe.
            if (item == null || item.MessageType != MessageType.UniversRequestMessage)
            {
                return Response("该界信不存在");
            }

            if (string.IsNullOrEmpty(player.UniverseName))
            {
                return Response("尚未创建内世界");
            }

            return Response(string.Empty);
        }

        /// <summary>
        /// Every result goes through this method. Validity is derived from the message alone: null
        /// or empty means valid. So each success path passes string.Empty and each failure a
        /// non-empty text.
        /// </summary>
        static ValidationResult Response(string message)
        {
            return new ValidationResult(string.IsNullOrEmpty(message), message);
        }
    }
}
