/*
 * Second-password setting outcome: None, Failed or Succeeded, numbered 0 to 2.
 */
namespace XiuZhen.Data
{
    public enum SetPassword2Result
    {
        None = 0,
        Failed,
        Succeeded
    }
}
