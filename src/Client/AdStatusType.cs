/*
 * Ad states numbered 0 to 7, with Preparing last after Closed.
 */
namespace XiuZhen.Client
{
    public enum AdStatusType
    {
        None = 0,
        StartLoading,
        Loading,
        Ready,
        Displaying,
        Error,
        Closed,
        Preparing,
    }
}
