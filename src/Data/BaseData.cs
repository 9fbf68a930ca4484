/*
 * Common Id, Name, Unit and Description fields that every record type below inherits.
 */
using System;

namespace XiuZhen.Data {
    [Serializable]
    public class BaseData {
        public int Id;
        public string Name;
        public string Unit;
        public string Description;

    }
}
