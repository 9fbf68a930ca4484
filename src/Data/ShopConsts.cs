/*
 * Static change costs grouped under GongDe; both are mutable static fields defaulting to 200.
 */
namespace XiuZhen.Data
{
    public class ShopConsts
    {
        public ShopConsts()
        {
        }

        public class GongDe
        {
            public GongDe()
            {
            }

            public static int ChangeNameCost = 200;
            public static int ChangeZhongZuCost = 200;
        }
    }
}
