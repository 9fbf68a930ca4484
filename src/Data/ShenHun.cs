/*
 * Turns Count into per-task allowances: Restore divides Count by a fixed step for each
 * TaskCountConfig field and adds one, so a Count of 0 still grants one of each.
 */
using XiuZhen.Data;

namespace XiuZhen.Data
{
    public class ShenHun : IRestorable
    {
        public int Count;
        public TaskCountConfig TaskCountConfig = new TaskCountConfig();
        public void Restore()
        {
            // Example: Count 25 gives 25/6+1 = 5 here, 25/10+1 = 3 on the next line and 25/12+1 =
            // 3 for SweepChongWuYaoYu.
            this.TaskCountConfig.SweepFuDi = this.Count / 6 + 1;
            this.TaskCountConfig.RongHeTianDao = this.Count / 10 + 1;
            this.TaskCountConfig.DaoHangWuDao = this.Count / 6 + 1;
            this.TaskCountConfig.ZhuZaoMingGe = this.Count / 10 + 1;
            this.TaskCountConfig.SweepChongWuYaoYu = this.Count / 12 + 1;
            this.TaskCountConfig.SweepQiangNeng = this.Count / 8 + 1;
        }
    }
}
