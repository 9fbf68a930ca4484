/*
 * Saved MiJing timing fields with no derived state and no Restore step.
 */
using System;

namespace XiuZhen.Data
{
    [Serializable]
    public class MiJing
    {
        [SavableAttribute]
        public long LastRequestTimestamp;
        [SavableAttribute]
        public long StartTime;
        [SavableAttribute]
        public int TotalTimestamp;
    }
}
