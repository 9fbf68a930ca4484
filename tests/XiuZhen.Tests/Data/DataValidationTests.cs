/*
 * Each case expects ValidateUserAndName to refuse with the exact message for one bad input,
 * ValidateUserName to accept a six-character name, and ValidateHuaLing to refuse a count of zero.
 */
using Xunit;
using XiuZhen.Data;

namespace XiuZhen.Tests.Data
{
    public class DataValidationTests
    {
        /// <summary>
        /// Each row leaves exactly one input bad, and the message says which one; the " " row shows
        /// that a blank account counts as empty.
        /// </summary>
        [Theory]
        [InlineData("", "pwd", "道友", "请输入账号")]
        [InlineData(" ", "pwd", "道友", "请输入账号")]
        [InlineData("user", "", "道友", "请输入密码")]
        [InlineData("user", "pwd", "", "请输入道号")]
        [InlineData("user", "pwd", "一二三四五六七", "道号限制在六个字符以内")]
        [InlineData("user", "pwd", "道 友", "道号不能包含空格")]
        public void ValidateUserAndNameRefusesWithItsMessage(string user, string password, string name, string message)
        {
            var result = DataValidation.ValidateUserAndName(user, password, name);

            Assert.False(result.IsValidated);
            Assert.Equal(message, result.Message);
        }

        [Fact]
        public void ValidateUserNameAcceptsSixCharacters()
        {
            Assert.True(DataValidation.ValidateUserName("一二三四五六").IsValidated);
            Assert.True(DataValidation.ValidateUserAndName("user", "pwd", "道友").IsValidated);
        }

        [Fact]
        public void ValidateHuaLingRefusesACountOfZero()
        {
            var player = new Player("道友", 1);
            // The DaoNianItem is built from the same 2 and 1 that are passed to ValidateHuaLing,
            // so the count of zero is the input under test.
            player.DaoGuo.DaoNianItems.Add(new DaoNianItem(2, 1));

            var result = DataValidation.ValidateHuaLing(player, 2, 1, 0);

            Assert.False(result.IsValidated);
            Assert.Equal("化灵失败，化灵数量错误", result.Message);
        }
    }
}
