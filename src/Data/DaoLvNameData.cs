/*
 * Serializable record pairing integer keys with names, in a list that starts empty.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data {
    [Serializable]
    public class DaoLvNameData : BaseData {
        public List<KVIntString> Names = new List<KVIntString>();
    }

}
