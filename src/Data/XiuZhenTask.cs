/*
 * A saved server timed task holding its id, start time and a total count, all three marked
 * Savable.
 */
using System;

namespace XiuZhen.Data
{
    /// <summary>
    /// 服务器计时任务
    /// </summary>
    [Serializable]
    public class XiuZhenTask
    {
        [Savable]
        public int Id;

        [Savable]
        public long StartTime;

        [Savable]
        public int TotalTimes;

        public XiuZhenTask()
        {
        }

        public XiuZhenTask(int id, long startTime)
        {
            Id = id;
            StartTime = startTime;
        }
    }
}
