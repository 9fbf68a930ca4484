/*
 * Static client settings with defaults, all changeable at run time; the server address can come
 * from the XIUZHEN_SERVER_HOST and XIUZHEN_SERVER_PORT environment variables.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Client
{
    public static class Config
    {
        public static string Canvas = "Canvas";

        public static string Platform = "Android";

        public static int FreeAdCount = 3;

        public static bool LogToServer;

        public static List<string> LogUsers = new List<string>();

        public static string ServerHost = Environment.GetEnvironmentVariable("XIUZHEN_SERVER_HOST") ?? "127.0.0.1";

        /// <summary>
        /// A non-numeric port value makes int.Parse throw when Config is first used.
        /// </summary>
        public static int ServerPort = int.Parse(Environment.GetEnvironmentVariable("XIUZHEN_SERVER_PORT") ?? "7001");
    }
}
