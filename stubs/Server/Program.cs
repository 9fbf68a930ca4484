// Stand-in for the XiuZhen game server: a console program serving the account requests on
// 127.0.0.1 from a folder of JSON accounts. It is not the game server: every other request is
// printed and left unanswered.
using System;
using System.IO;
using System.Threading;

namespace XiuZhen.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = int.Parse(Environment.GetEnvironmentVariable("XIUZHEN_SERVER_PORT") ?? "7001");
            var accounts = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "Accounts");
            using (var server = new GameServer(accounts, port))
            {
                server.Start();
                Console.WriteLine("XiuZhen server stand-in on 127.0.0.1:{0}, accounts in {1}", server.Port, accounts);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.WaitOne();
            }
        }
    }
}
