namespace XiuZhen.Client
{
    public class ClientHotfix
    {
        public static void Init()
        {

        }
    }
}
