/*
 * Restores players built in code against the shipped game data. The tests check the derived
 * location, exp speed and per-feature buff strings, a custom title's effect on exp speed, and that
 * DaoGuo's DaoYuan bonus resets once no fruit is active.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;
using XiuZhen.Data;

namespace XiuZhen.Tests.Data
{
    public class PlayerRestoreTests
    {
        /// <summary>
        /// xUnit builds this class anew for each test, but TestGameData.Load reads the file only
        /// when GameData.Instance is still null.
        /// </summary>
        public PlayerRestoreTests()
        {
            TestGameData.Load();
        }

        [Fact]
        public void NewPlayerRestoresAgainstTheShippedGameData()
        {
            var player = new Player("道友", 1);

            player.Restore();

            Assert.Equal("凡人界", player.Location.Name);
            Assert.True(player.Exp.Speed > Number.Zero);
            Assert.Equal(string.Empty, player.TotalBuffsString[FeatureType.LianDan]);
        }

        [Fact]
        public void HighLevelPlayerRestoresWithItsFeatureBuffs()
        {
            var player = new Player("道友", 1) { Level = 801 };
            player.ZhongZu.Id = 1;
            player.DanYao.MadeItems.Add(new KVIntInt(1, 10));
            player.DanYao.MadeItems.Add(new KVIntInt(2, 5));
            player.DaoXin.DaoXinItems.Add(new DaoXinItem { Id = 1, MadeItems = 9 });
            player.LunHui.LunHuis.Add(1);

            player.Restore();

            Assert.Equal("鸿蒙界", player.Location.Name);
            Assert.Equal("修为+10%", Plain(player.DanYao.LocationsBuffString[1]));
            Assert.Equal("修为+5%", Plain(player.DanYao.LocationsBuffString[2]));
            // The LianDan total is 15.5%, which is more than the two per-location buffs of 10% and
            // 5% added together.
            Assert.Equal("修为+15.5%", Plain(player.TotalBuffsString[FeatureType.LianDan]));
            Assert.Equal("修为+10%", Plain(player.DanYao.SingleBuffString[1]));
        }

        [Fact]
        public void CustomTitleMultipliesTheExpSpeed()
        {
            var player = new Player("道友", 1);
            player.Restore();
            var speedBuff = player.Exp.SpeedBuff.ToDouble();
            // The title goes into the shared singleton, and the finally block clears the list so
            // that later tests do not see it.
            GameData.Instance.DingZhiChengHaos.Add(new DingZhiChengHaoData { Id = 1, RequiredYuanLi = 1, Buff = 2 });
            try
            {
                // A total of 1 meets RequiredYuanLi 1, and RestoreExp alone recomputes the speed
                // buff without a full Restore.
                player.YuanLi.Total = 1;
                player.RestoreExp();

                Assert.Equal(speedBuff * 2, player.Exp.SpeedBuff.ToDouble(), 6);
            }
            finally
            {
                GameData.Instance.DingZhiChengHaos.Clear();
            }
        }

        [Fact]
        public void DaoYuanBonusEndsWhenNoFruitIsActiveAnyMore()
        {
            var daoGuo = new DaoGuo();
            // Two active fruits of types 1 and 4 give a DaoYuanBuff of 10; after all fruits are
            // deactivated, Restore must bring it back to 0.
            daoGuo.Items.Add(new DaoGuoItem { Id = 1, Quality = 1, Type = 1, IsActive = true });
            daoGuo.Items.Add(new DaoGuoItem { Id = 2, Quality = 1, Type = 4, IsActive = true });
            daoGuo.Restore();
            Assert.Equal(10, daoGuo.DaoYuanBuff);

            daoGuo.Items.ForEach(i => i.IsActive = false);
            daoGuo.Restore();

            Assert.Equal(0, daoGuo.DaoYuanBuff);
            Assert.Equal("暂无激活道源", daoGuo.DaoYuanSummary);
        }

        private static string Plain(string text)
        {
            // The pattern removes every <…> tag, so "<color=#66FF66>修为+10%</color>" becomes
            // "修为+10%".
            return Regex.Replace(text, "<[^>]*>", string.Empty);
        }
    }
}
