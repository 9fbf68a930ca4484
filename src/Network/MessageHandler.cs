/*
 * Base for server message handlers: the public InitializeHandlers and HandleMessage pass their
 * arguments unchanged to abstract Core methods that each subclass implements.
 */
namespace XiuZhen.Network
{
    /// <summary>
    /// 服务器消息处理的基类
    /// </summary>
    public abstract class MessageHandler
    {
        public void InitializeHandlers()
        {
            InitializeHandlersCore();
        }

        public void HandleMessage(short type, byte[] bytes, object obj)
        {
            HandleMessageCore(type, bytes, obj);
        }

        protected abstract void InitializeHandlersCore();

        protected abstract void HandleMessageCore(short type, byte[] bytes, object obj);
    }
}
