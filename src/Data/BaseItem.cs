/*
 * Abstract base for saved items; each subclass implements Restore.
 */
using System;

namespace XiuZhen.Data
{
    [Serializable]
    public abstract class BaseItem : IRestorable
    {
        public abstract void Restore();
    }
}
