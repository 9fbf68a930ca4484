/*
 * A publish/subscribe hub keyed by message-type string: each key holds a multicast delegate, and
 * SendMessage calls every handler for that key with the same body, or with null.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Client
{
    public static class MessageCenter
    {
        private static readonly Dictionary<string, Action<object>> listeners = new Dictionary<string, Action<object>>();

        public static void AddMsgListener(string messageType, Action<object> handler)
        {
            listeners.TryGetValue(messageType, out var current);
            // Adding one handler twice makes it run twice per message; each removal takes off one
            // copy.
            listeners[messageType] = current + handler;
        }

        public static void RemoveMsgListener(string messageType, Action<object> handler)
        {
            if (listeners.TryGetValue(messageType, out var current))
            {
                listeners[messageType] = current - handler;
            }
        }

        public static void SendMessage(string messageType, object body = null)
        {
            // Removing the last handler leaves null stored under the key, which this check skips.
            if (listeners.TryGetValue(messageType, out var handler) && handler != null)
            {
                handler(body);
            }
        }
    }
}
