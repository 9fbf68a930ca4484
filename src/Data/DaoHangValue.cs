/*
 * Holds a year count and a day count exactly as given.
 */
namespace XiuZhen.Data
{
    public class DaoHangValue
    {
        public long Years;

        public int Days;

        public DaoHangValue(long years, int days)
        {
            Years = years;
            Days = days;
        }
    }
}
