/*
 * Keeps one TCP connection to the server. Each connection gets a reader thread that splits the
 * stream into frames and queues them. Game.Update then calls HandleMessages, which gives each
 * frame to Handler on the main thread. Sends and connection changes share one lock. While logged
 * in, a timer callback reconnects and re-authenticates once the connection is gone; Disconnect
 * clears the login flag so the connection stays closed.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using XiuZhen.Data;
using XiuZhen.Network;

namespace XiuZhen.Client
{
    /// <summary>
    /// 与服务器的TCP连接：每条消息为4字节小端长度加DataModel.ToBytes()；
    /// 读取线程把收到的消息排队，由Game.Update在主线程交给Handler处理
    /// </summary>
    public static class NetworkManager
    {
        /// <summary>
        /// Guards client and reloginTimer; received has its own lock, so the reader thread never
        /// waits on a Send.
        /// </summary>
        private static readonly object locker = new object();
        private static readonly Queue<byte[]> received = new Queue<byte[]>();
        private static TcpClient client;
        private static Timer reloginTimer;

        public static MessageHandler Handler;

        public static void InitializeSocket()
        {
            lock (locker)
            {
                // Closing the old connection makes its reader fail, and that reader then finds
                // that client no longer points at it, so it leaves the new connection open.
                Close();
                var tcp = new TcpClient();
                try
                {
                    tcp.Connect(Config.ServerHost, Config.ServerPort);
                    client = tcp;
                    new Thread(() => Receive(tcp)) { IsBackground = true }.Start();
                }
                catch (SocketException ex)
                {
                    tcp.Dispose();
                    LogManager.Log(ex.Message);
                    PopupMessageManager.AddWarning("无法连接服务器，请稍后再试");
                }
            }
        }

        public static void Send(DataModel model)
        {
            var bytes = model.ToBytes();
            var length = new byte[4];
            // For example, a 10-byte payload goes out as 0A 00 00 00, followed by the 10 bytes.
            BinaryPrimitives.WriteInt32LittleEndian(length, bytes.Length);
            // Both writes happen under the lock, so frames from different threads never
            // interleave.
            lock (locker)
            {
                if (client == null)
                {
                    LogManager.Log("not connected, request " + model.Type + " not sent");
                    return;
                }
                try
                {
                    var stream = client.GetStream();
                    stream.Write(length);
                    stream.Write(bytes);
                }
                catch (IOException ex)
                {
                    LogManager.Log("request " + model.Type + " not sent: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// 在主线程处理收到的消息
        /// </summary>
        public static void HandleMessages()
        {
            while (true)
            {
                byte[] bytes;
                lock (received)
                {
                    if (received.Count == 0)
                    {
                        return;
                    }
                    bytes = received.Dequeue();
                }
                // The first two payload bytes, little-endian, give the message type; the whole
                // payload, type included, still goes to the handler.
                Handler.HandleMessage(BinaryPrimitives.ReadInt16LittleEndian(bytes), bytes, Global.Player);
            }
        }

        /// <summary>
        /// 登出：断开连接，不再是登录状态
        /// </summary>
        public static void Disconnect()
        {
            lock (locker)
            {
                Close();
                Game.Login = false;
            }
        }

        private static void Close()
        {
            // Callers hold locker.
            if (client != null)
            {
                client.Close();
                client = null;
            }
        }

        public static void StartReloginTimer()
        {
            lock (locker)
            {
                if (reloginTimer == null)
                {
                    // The timer is created once, and each call restarts it with 5000.
                    reloginTimer = new Timer(Relogin);
                }
                reloginTimer.Start(5000);
            }
        }

        public static void StopReloginTimer()
        {
            lock (locker)
            {
                if (reloginTimer != null)
                {
                    reloginTimer.Stop();
                }
            }
        }

        /// <summary>
        /// 登录状态下连接断开时重新连接并验证
        /// </summary>
        private static void Relogin(object state)
        {
            // Acts only after the reader has cleared client while the user is logged in; if the
            // connect fails, Send finds no client and only logs.
            if (Game.Login && client == null)
            {
                InitializeSocket();
                Send(new AuthenticateRequestModel(Game.Username, Game.Password, Config.Platform));
            }
        }

        private static void Receive(TcpClient tcp)
        {
            try
            {
                var stream = tcp.GetStream();
                var length = new byte[4];
                while (true)
                {
                    // EndOfStreamException, which is an IOException, ends the loop through the
                    // catch below when the server closes the connection.
                    stream.ReadExactly(length);
                    var bytes = new byte[BinaryPrimitives.ReadInt32LittleEndian(length)];
                    stream.ReadExactly(bytes);
                    lock (received)
                    {
                        received.Enqueue(bytes);
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                lock (locker)
                {
                    // Only the reader of the current connection may close it.
                    if (client == tcp)
                    {
                        Close();
                    }
                }
            }
        }
    }
}
