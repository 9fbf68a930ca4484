/*
 * Holds a saved Id and Count, with an unsaved Buff value kept alongside them.
 */
using System;

namespace XiuZhen.Data
{
    [Serializable]
    public class DaoZhong
    {
        public DaoZhong()
        {
        }

        [Savable]
        public int Id;

        [Savable]
        public int Count;

        public double Buff;
    }
}
