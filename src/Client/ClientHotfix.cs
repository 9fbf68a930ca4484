/*
 * Registers the server message handlers with NetworkManager before showing the login UI, so
 * incoming messages have a handler from the start.
 */
using XiuZhen.Client.UI;

namespace XiuZhen.Client
{
    public class ClientHotfix
    {
        public static void Init()
        {
            var handler = new ServerMessageHandler();
            handler.InitializeHandlers();
            NetworkManager.Handler = handler;
            UIManagerAdaptor.ShowUI<LoginUI>();
        }
    }
}
