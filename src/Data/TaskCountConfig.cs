/*
 * Plain configuration of per-task counts; every field defaults to 1 and callers can overwrite it.
 */
namespace XiuZhen.Data
{
    public class TaskCountConfig
    {
        public TaskCountConfig()
        {
        }

        public int SweepFuDi = 1;
        public int RongHeTianDao = 1;
        public int DaoHangWuDao = 1;
        public int ZhuZaoMingGe = 1;
        public int SweepChongWuYaoYu = 1;
        public int SweepQiangNeng = 1;
    }
}
