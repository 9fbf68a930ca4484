/*
 * Checks Number arithmetic across units, division by zero, ordering, and ToUnitString formatting
 * with units, colour, suffix, decimals and powers.
 */
using System.Threading.Tasks;
using Xunit;
using XiuZhen.Data;

namespace XiuZhen.Tests.Data
{
    public class NumberTests
    {
        [Fact]
        public void ArithmeticCarriesAcrossUnits()
        {
            var sum = new Number(9999) + new Number(2);
            Assert.Equal(1, sum.UnitId);
            Assert.Equal(10001, sum.ToDouble(), 6);

            // 30000 × 10000 = 3e8, a product two units above either operand.
            Assert.Equal(3e8, (new Number(30000) * new Number(10000)).ToDouble(), 6);
            Assert.Equal(15, (new Number(30000) / 2000).ToDouble(), 6);
            // The Equal method is used because the zero from subtraction has to match Number.Zero
            // itself.
            Assert.True((new Number(5) - new Number(5)).Equal(Number.Zero));
            Assert.Equal(-3, (new Number(2) - 5).ToDouble(), 6);
        }

        [Fact]
        public async Task DividingByZeroEndsWithAnInfiniteValue()
        {
            // The division runs on a task with a five-second limit, so a division that never ends
            // fails this test instead of hanging the run.
            var quotient = Task.Run(() => new Number(5) / Number.Zero);

            Assert.Same(quotient, await Task.WhenAny(quotient, Task.Delay(5000)));
            Assert.Equal(double.PositiveInfinity, (await quotient).ToDouble());
        }

        [Fact]
        public void ComparesByPowerThenUnitThenBase()
        {
            // 20000 has a higher unit than 9999, so the unit decides the order before the base
            // value does.
            Assert.True(new Number(20000) > new Number(9999));
            Assert.True(new Number(1) < new Number(2));
            Assert.True(new Number(-5) < new Number(1));
            Assert.True(new Number(100) >= new Number(100));
            Assert.False(new Number(0) > Number.Zero);
        }

        [Fact]
        public void UnitStringsNameTheUnitAndPower()
        {
            // 12345 is 1.2345万, and the default arguments show it with two decimals as 1.23万.
            Assert.Equal("1.23万", new Number(12345).ToUnitString());
            Assert.Equal("500", new Number(500).ToUnitString("", "", 0));
            // The colour wraps the text in a rich-text tag and the suffix follows the number; 12.5
            // with two decimals prints as 12.5, not 12.50.
            Assert.Equal("<color=#66FF66>12.5%</color>", new Number(12.5).ToUnitString("#66FF66", "%", 2));
            // With power 1 only the 极 name is printed, and power 2 adds ·2.
            Assert.Equal("1极", new Number(1, 0, 1).ToUnitString("", "", 0));
            Assert.Equal("1极·2", new Number(1, 0, 2).ToUnitString("", "", 0));
        }
    }
}
