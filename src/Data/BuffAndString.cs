/*
 * Holds a list of buff type-value entries alongside a string, both initialised empty.
 */
using System.Collections.Generic;


namespace XiuZhen.Data
{
    public class BuffAndString
    {
        public List<KVBuffTypeNumber> BuffValues;

        public string BuffString = "";

        public BuffAndString()
        {
            BuffValues = new List<KVBuffTypeNumber>();
        }
    }
}
