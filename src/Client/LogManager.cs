/*
 * Sends every client log message to Unity's Debug.Log.
 */
using UnityEngine;

namespace XiuZhen.Client
{
    public static class LogManager
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }
    }
}
