/*
 * Arbitrary-magnitude number for game values, stored as BaseValue × 10000^(UnitId + Power ×
 * Helper.UnitIdLength). Refresh normally keeps BaseValue's magnitude in [1, 10000) and carries
 * UnitId into Power, except that values below 1 stay as a fraction at UnitId 0. Every arithmetic
 * operator returns a new instance instead of changing its operands. Addition aligns operands by
 * their unit gap and drops the smaller once the gap reaches 3, comparisons order by sign, then
 * Power, UnitId and BaseValue, and ToUnitString renders the value with a unit character per 10000
 * step.
 */
using System;

namespace XiuZhen.Data
{
    [Serializable]
    public class Number
    {
        /// <summary>
        /// Display unit characters, one per 10000 step; the last one also marks a Power above zero
        /// in ToUnitString.
        /// </summary>
        private static readonly string units = "万亿兆京垓秭穰沟涧正载极";

        /// <summary>
        /// Counts full wraps of UnitId over Helper.UnitIdLength; Refresh flushes the value to zero
        /// rather than leave it negative.
        /// </summary>
        [Savable]
        public int Power;

        /// <summary>
        /// Exponent of 10000 within one Power step, kept from 0 to Helper.UnitIdLength - 1 by
        /// Refresh.
        /// </summary>
        [Savable]
        public int UnitId;

        /// <summary>
        /// Mantissa; its sign is the sign of the whole number.
        /// </summary>
        [Savable]
        public double BaseValue;

        /// <summary>
        /// Shared instances: Minus changes its receiver in place, so calling it on one of these
        /// alters it for every user. The duration constants below are counts of seconds.
        /// </summary>
        public static readonly Number Zero = new Number(0);

        public static readonly Number OneMinute = new Number(60);

        public static readonly Number OneHour = new Number(3600);

        public static readonly Number OneDay = new Number(86400);

        public static readonly Number OneYear = new Number(86400 * 365);

        public Number() : this(0)
        {
        }

        public Number(double value) : this(value, 0, 0)
        {
        }

        public Number(double baseValue, int unitId, int power)
        {
            BaseValue = baseValue;
            UnitId = unitId;
            Power = power;
            Refresh();
        }

        /// <summary>
        /// Example: 123456 becomes BaseValue 12.3456 at UnitId 1, while 0.5 is first scaled to 5000
        /// at UnitId -1 and then restored to 0.5 at UnitId 0. Zero and infinite values are left as
        /// they are.
        /// </summary>
        private void Refresh()
        {
            if (BaseValue != 0 && !double.IsInfinity(BaseValue))
            {
                while (BaseValue >= 10000 || BaseValue <= -10000)
                {
                    BaseValue /= 10000;
                    UnitId++;
                }

                while (1 > BaseValue && BaseValue > 0 || BaseValue > -1 && BaseValue < 0)
                {
                    BaseValue *= 10000;
                    UnitId--;
                }

                // 万以下
                if (UnitId == -1 && Power == 0)
                {
                    // Only a single down-step from a Power-0 value is undone, so values from
                    // 1/10000 up to 1 stay as a plain fraction.
                    BaseValue /= 10000;
                    UnitId = 0;
                }
                // 往上进位
                while (UnitId >= Helper.UnitIdLength)
                {
                    UnitId -= Helper.UnitIdLength;
                    Power++;
                }

                // 指数单位回收
                while (UnitId < 0)
                {
                    UnitId += Helper.UnitIdLength;
                    Power--;
                }

                // 小于0 设为0
                if (Power < 0)
                {
                    // Example: 0.00005 needs two down-steps, so UnitId -2 wraps into a negative
                    // Power and the value is flushed to zero.
                    BaseValue = 0;
                    UnitId = 0;
                    Power = 0;
                }
            }
        }

        /// <summary>
        /// Copies fields directly without Refresh, so the copy keeps exactly the receiver's layout.
        /// </summary>
        public Number Clone()
        {
            var result = new Number();
            result.BaseValue = BaseValue;
            result.UnitId = UnitId;
            result.Power = Power;
            return result;
        }

        /// <summary>
        /// Negates in place and returns the same instance rather than a copy.
        /// </summary>
        public Number Minus()
        {
            BaseValue = -BaseValue;
            return this;
        }

        /// <summary>
        /// Multiplies out the combined exponent one 10000 step at a time, e.g. 12.3456 at UnitId 1
        /// gives 123456; very large values overflow to infinity.
        /// </summary>
        public double ToDouble()
        {
            var value = BaseValue;
            var length = UnitId + Power * Helper.UnitIdLength;
            for (var i = 0; i < length; i++)
            {
                value *= 10000;
            }

            return value;
        }

        /// <summary>
        /// Decimals default from BaseValue's integer digits so about four significant digits show
        /// (1000 or more gives 0, below 1 gives 4); -1 keeps that, 0 keeps it but forces 0 for
        /// values below 10000, and any other value overrides it. Example: 123456 with the default 2
        /// gives 12.35 plus the first unit character.
        /// </summary>
        public string ToUnitString(string color = "", string unit = "", int specifiedDecimals = 2)
        {
            int len = 4;
            if (BaseValue >= 1000)
            {
                len = 0;
            }
            else if (BaseValue >= 100)
            {
                len = 1;
            }
            else if (BaseValue >= 10)
            {
                len = 2;
            }
            else if (BaseValue >= 1)
            {
                len = 3;
            }

            if (specifiedDecimals == 0)
            {
                if (UnitId == 0 && Power == 0)
                {
                    len = 0;
                }
            }
            else if (specifiedDecimals != -1)
            {
                len = specifiedDecimals;
            }

            var round = Math.Round(BaseValue, len);
            var result = round.ToString();
            if (UnitId > 0)
            {
                // UnitId 0 has no unit character, hence the index minus one.
                var u = units[UnitId - 1];
                result += u;
            }

            if (Power > 0)
            {
                var u = units[units.Length - 1];
                result += u;
                // Power 1 shows only the last unit character; from 2 upward the Power count is
                // appended after Helper.DotSplitter.
                if (Power >= 2)
                {
                    result = result + Helper.DotSplitter + Power;
                }
            }

            result += unit;

            // Wraps the text in a rich-text color tag only when a color is given.
            if (!string.IsNullOrEmpty(color))
            {
                result = string.Format("<color={0}>{1}</color>", color, result);
            }

            return result;
        }

        /// <summary>
        /// Uses the unrefreshed Multiply and normalises only when BaseValue passes 1E+100 or every
        /// 100th step, including the first, so the double does not overflow between refreshes; a
        /// count of 0 or less yields 1.
        /// </summary>
        public Number Pow(int count)
        {
            var result = new Number(1);
            for (var i = 0; i < count; i++)
            {
                result = result.Multiply(this);

                if (result.BaseValue > 1E+100 || i % 100 == 0)
                {
                    result.Refresh();
                }
            }

            result.Refresh();
            return result;
        }

        public bool Equal(Number other)
        {
            // Two zero mantissas are equal whatever their UnitId and Power; otherwise all three
            // fields must match exactly, and null is never equal.
            if (other != null && BaseValue == other.BaseValue && BaseValue == 0)
            {
                return true;
            }

            if (other != null)
            {
                return BaseValue == other.BaseValue && UnitId == other.UnitId && Power == other.Power;
            }

            return false;
        }

        private Number Multiply(Number other)
        {
            // The zero short-circuit avoids adding exponents onto a zero mantissa.
            if (other.Equal(Zero) || Equal(Zero))
            {
                return Zero.Clone();
            }

            // Mantissas multiply and exponents add; callers must Refresh the result.
            var result = new Number();
            result.BaseValue = BaseValue * other.BaseValue;
            result.UnitId = UnitId + other.UnitId;
            result.Power = Power + other.Power;
            return result;
        }


        public static Number operator *(Number a, Number b)
        {
            var c = a.Multiply(b);
            c.Refresh();
            return c;
        }

        /// <summary>
        /// The double goes through the constructor, so it is normalised before multiplying.
        /// </summary>
        public static Number operator *(Number a, double b)
        {
            var c = new Number(b);
            return a * c;
        }

        public static Number operator /(Number a, Number b)
        {
            // Mantissas divide and exponents subtract, e.g. 5 at UnitId 2 divided by 2 at UnitId 1
            // gives 2.5 at UnitId 1.
            var result = new Number();
            result.BaseValue = a.BaseValue / b.BaseValue;
            result.UnitId = a.UnitId - b.UnitId;
            result.Power = a.Power - b.Power;
            result.Refresh();
            return result;
        }

        public static Number operator /(Number a, double b)
        {
            var c = new Number(b);
            return a / c;
        }

        public static Number operator +(Number a, Number b)
        {
            // Gap in 10000 steps between the operands' total exponents.
            var length = GetTotalUnitsLength(a) - GetTotalUnitsLength(b);
            // A gap of 3 or more treats the smaller operand as negligible and returns a copy of
            // the larger unchanged.
            if (length >= 3)
            {
                return a.Clone();
            }

            if (length <= -3)
            {
                return b.Clone();
            }

            if (length >= 0)
            {
                var result = a.Clone();
                // Example: 50000 (5 at UnitId 1) plus 3000 (3000 at UnitId 0) has gap 1, so 3000
                // scales to 0.3 and the sum is 5.3 at UnitId 1.
                var dec = b.BaseValue;
                for (var i = 0; i < length; i++)
                {
                    dec /= 10000;
                }

                result.BaseValue += dec;
                result.Refresh();
                return result;
            }

            var result2 = b.Clone();
            var dec2 = a.BaseValue;
            for (var i = 0; i < -length; i++)
            {
                dec2 /= 10000;
            }

            result2.BaseValue += dec2;
            result2.Refresh();
            return result2;
        }


        public static Number operator +(Number a, double b)
        {
            var c = new Number(b);
            return a + c;
        }

        public static Number operator -(Number a, Number b)
        {
            // Exactly equal operands give a fresh zero directly; otherwise a negated copy of b is
            // added, leaving b itself untouched.
            if (a.Equal(b))
            {
                return Zero.Clone();
            }

            var t = b.Clone();
            t.BaseValue = -t.BaseValue;
            return a + t;
        }

        public static Number operator -(Number a, double b)
        {
            var c = new Number(b);
            return a - c;
        }


        public static bool operator >(Number a, Number b)
        {
            // Signs are checked first, with zero counted as non-negative, so zero is greater than
            // any negative but not greater than zero or a positive.
            if ((a.BaseValue < 0 && b.BaseValue >= 0))
            {
                return false;
            }

            if (a.BaseValue >= 0 && b.BaseValue < 0)
            {
                return true;
            }

            if (a.BaseValue == 0 && b.BaseValue >= 0)
            {
                return false;
            }

            if (a.BaseValue > 0 && b.BaseValue == 0)
            {
                return true;
            }

            if (a.BaseValue > 0 && b.BaseValue > 0)
            {
                // Both positive: the larger Power wins, then the larger UnitId, then the larger
                // BaseValue.
                if (a.Power > b.Power)
                {
                    return true;
                }

                if (a.Power < b.Power)
                {
                    return false;
                }

                if (a.UnitId > b.UnitId)
                {
                    return true;
                }

                if (a.UnitId < b.UnitId)
                {
                    return false;
                }

                if (a.BaseValue > b.BaseValue)
                {
                    return true;
                }

                return false;
            }
            else
            {
                // Both negative: a larger exponent means a more negative value, so the exponent
                // tests are inverted, while a larger, less negative BaseValue still wins.
                if (a.Power > b.Power)
                {
                    return false;
                }

                if (a.Power < b.Power)
                {
                    return true;
                }

                if (a.UnitId > b.UnitId)
                {
                    return false;
                }

                if (a.UnitId < b.UnitId)
                {
                    return true;
                }

                if (a.BaseValue > b.BaseValue)
                {
                    return true;
                }

                return false;
            }
        }

        public static bool operator <(Number a, Number b)
        {
            return b > a;
        }

        public static bool operator >=(Number a, Number b)
        {
            // Both inclusive comparisons fall back to Equal, so two zeros compare as equal even
            // with different unit fields.
            return a > b || a.Equal(b);
        }

        public static bool operator <=(Number a, Number b)
        {
            return a < b || a.Equal(b);
        }

        /// <summary>
        /// Combined exponent in 10000 steps, used by addition to align operands.
        /// </summary>
        private static int GetTotalUnitsLength(Number a)
        {
            return a.UnitId + a.Power * Helper.UnitIdLength;
        }
    }
}
