/*
 * Stores each message as a pair of text and color under a lock. ProcessMessages empties the whole
 * queue into PopupMessageUI instances that UIManager keeps as popups.
 */
using System.Collections.Generic;
using XiuZhen.Client.UI;
using XiuZhen.Data;

namespace XiuZhen.Client
{
    /// <summary>
    /// 飘字消息：任何线程都可加入，界面刷新时逐条用PopupMessageUI显示
    /// </summary>
    public static class PopupMessageManager
    {
        private static readonly Queue<string[]> messages = new Queue<string[]>();

        public static void AddMessage(string message, string color)
        {
            lock (messages)
            {
                messages.Enqueue(new[] { message, color });
            }
        }

        public static void AddWarning(string message)
        {
            AddMessage(message, Colors.Red);
        }

        public static void ProcessMessages()
        {
            // The index restarts at 0 on each call, so messages shown together get 0, 1, 2 and so
            // on as their "index".
            var index = 0;
            while (true)
            {
                string[] message;
                // The UI is built outside the lock, so threads adding messages are not held up.
                lock (messages)
                {
                    if (messages.Count == 0)
                    {
                        return;
                    }
                    message = messages.Dequeue();
                }

                var ui = UIManagerAdaptor.LoadUI<PopupMessageUI>();
                ui.Set("message", message[0]);
                ui.Set("color", message[1]);
                ui.Set("index", index++);
                ui.Start();
                UIManager.ShowPopup(ui);
            }
        }
    }
}
