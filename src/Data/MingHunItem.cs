/*
 * A stack of MingHun of one location and quality; MingGe.AddMingHun merges into existing stacks by
 * that pair and otherwise creates one with the three-argument constructor.
 */
namespace XiuZhen.Data
{
    public class MingHunItem : BaseItem
    {
        [SavableAttribute]
        public int LocationId;
        [SavableAttribute]
        public int Quality;
        [SavableAttribute]
        public int Count;


        public static readonly int RongZhuNeedDunWuDian = 68;

        public MingHunItem()
        {
        }

        public MingHunItem(int location, int quality, int count)
        {
            this.LocationId = location;
            this.Quality = quality;
            this.Count = count;
        }

        public override void Restore()
        {
        }
    }
}
