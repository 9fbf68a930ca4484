using System;

namespace XiuZhen.Data
{
    /// <summary>
    /// 标记需要保存的字段
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SavableAttribute : Attribute
    {
    }
}
