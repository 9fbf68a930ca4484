// Stand-in for the XiuZhen game server, not a rebuild of it: it listens on 127.0.0.1 with the
// client's framing (a 4-byte little-endian length, then DataModel.ToBytes()) and serves the
// account requests from a folder of JSON accounts (UserName, Password, Password2, Player).
// Every other request is printed with its type and fields and left unanswered: the game's rules
// are the real server's. Tests run it in-process and push any response model to the client.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using XiuZhen.Client;
using XiuZhen.Data;

namespace XiuZhen.Server
{
    public class Account
    {
        public string UserName;
        public string Password;
        public string Password2;
        public Player Player;
    }

    public class GameServer : IDisposable
    {
        private static readonly JsonSerializerSettings savedFields = new JsonSerializerSettings
        {
            ContractResolver = new SavableContractResolver(),
            Formatting = Formatting.Indented
        };

        private static readonly JsonSerializerSettings readFields = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        private readonly string accountsFolder;
        private readonly TcpListener listener;
        private readonly List<Connection> connections = new List<Connection>();
        private readonly HashSet<string> droppedUsers = new HashSet<string>();
        private readonly List<DataModel> requests = new List<DataModel>();

        public GameServer(string accountsFolder, int port)
        {
            this.accountsFolder = accountsFolder;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>Every request received so far, in order.</summary>
        public List<DataModel> Requests
        {
            get
            {
                lock (requests)
                {
                    return new List<DataModel>(requests);
                }
            }
        }

        /// <summary>Sends a response model to every connected client.</summary>
        public void Push(DataModel model)
        {
            foreach (var connection in Connections())
            {
                connection.Send(model);
            }
        }

        /// <summary>Closes every connection as a network failure would; their users log in again silently.</summary>
        public void DropConnections()
        {
            foreach (var connection in Connections())
            {
                lock (droppedUsers)
                {
                    if (connection.UserName != null)
                    {
                        droppedUsers.Add(connection.UserName);
                    }
                }
                connection.Close();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            foreach (var connection in Connections())
            {
                connection.Close();
            }
        }

        private List<Connection> Connections()
        {
            lock (connections)
            {
                return new List<Connection>(connections);
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var connection = new Connection(listener.AcceptTcpClient());
                    lock (connections)
                    {
                        connections.Add(connection);
                    }
                    new Thread(() => Serve(connection)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void Serve(Connection connection)
        {
            try
            {
                while (true)
                {
                    var bytes = connection.Receive();
                    var model = Decode(bytes);
                    lock (requests)
                    {
                        requests.Add(model);
                    }
                    Handle(connection, model);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                lock (connections)
                {
                    connections.Remove(connection);
                }
                connection.Close();
            }
        }

        private static DataModel Decode(byte[] bytes)
        {
            var type = BinaryPrimitives.ReadInt16LittleEndian(bytes);
            DataModel model;
            switch (type)
            {
                case RequestType.Authenticate:
                    model = new AuthenticateRequestModel();
                    break;
                case RequestType.Register:
                    model = new RegisterRequestModel();
                    break;
                case RequestType.ResetPassword:
                case RequestType.ResetPasswordByPwd2:
                    model = new InputValuesRequestModel(type, null, null);
                    break;
                default:
                    model = new CommonRequestModel(type);
                    break;
            }
            model.FromBytes(bytes);
            return model;
        }

        private void Handle(Connection connection, DataModel request)
        {
            lock (accountsFolder)
            {
                switch (request.Type)
                {
                    case RequestType.Register:
                        Register(connection, (RegisterRequestModel)request);
                        break;
                    case RequestType.Authenticate:
                        Authenticate(connection, (AuthenticateRequestModel)request);
                        break;
                    case RequestType.ResetPasswordByPwd2:
                        ResetPasswordByPwd2(connection, (InputValuesRequestModel)request);
                        break;
                    case RequestType.ResetPassword:
                        ResetPassword(connection, (InputValuesRequestModel)request);
                        break;
                    case RequestType.SetPassword2:
                        SetPassword2(connection, (CommonRequestModel)request);
                        break;
                    case RequestType.ChangeDaoHao:
                        ChangeDaoHao(connection, (CommonRequestModel)request);
                        break;
                    case RequestType.DeleteAccount:
                        DeleteAccount(connection, (CommonRequestModel)request);
                        break;
                    default:
                        Console.WriteLine("unanswered request {0}", Describe(request));
                        break;
                }
            }
        }

        #region Account requests

        private void Register(Connection connection, RegisterRequestModel request)
        {
            var result = RegisterResult.Succeeded;
            if (Load(request.UserName) != null)
            {
                result = RegisterResult.UserExists;
            }
            else if (LoadAll().Any(a => a.Player.Name == request.Name))
            {
                result = RegisterResult.PlayerNameExists;
            }
            else
            {
                var player = new Player(request.Name, request.Gender);
                player.CreatedTimestamp = Helper.GetTimestamp();
                Save(new Account { UserName = request.UserName, Password = request.Password, Player = player });
            }
            connection.Send(new CommonResponseModel(ResponseType.Register) { Id = (int)result });
        }

        private void Authenticate(Connection connection, AuthenticateRequestModel request)
        {
            var account = Load(request.UserName);
            var response = new CommonResponseModel(ResponseType.PlayerInfo) { Id = 0 };
            if (account != null && account.Password == request.Password)
            {
                connection.UserName = account.UserName;
                lock (droppedUsers)
                {
                    response.Id = droppedUsers.Remove(account.UserName) ? 2 : 1;
                }
                response.Name = Game.Version;
                response.Message = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(account.Player, savedFields)));
            }
            connection.Send(response);
        }

        private void ResetPasswordByPwd2(Connection connection, InputValuesRequestModel request)
        {
            var account = Load(request.Value1);
            var result = ResetPasswordResult.Succeeded;
            if (account == null)
            {
                result = ResetPasswordResult.UserNoExists;
            }
            else if (string.IsNullOrEmpty(account.Password2) || account.Password2 != request.Value2)
            {
                result = ResetPasswordResult.Password2Incorrect;
            }
            else
            {
                account.Password = "123456";
                Save(account);
            }
            connection.Send(new CommonResponseModel(ResponseType.ResetPasswordByPwd2) { Id = (int)result });
        }

        private void ResetPassword(Connection connection, InputValuesRequestModel request)
        {
            var account = Load(connection.UserName);
            var result = ResetPasswordResult.Succeeded;
            if (account == null)
            {
                result = ResetPasswordResult.UserNoExists;
            }
            else if (account.Password != request.Value1)
            {
                result = ResetPasswordResult.Failed;
            }
            else if (request.Value1 == request.Value2)
            {
                result = ResetPasswordResult.DuplicatePassword;
            }
            else
            {
                account.Password = request.Value2;
                Save(account);
            }
            connection.Send(new CommonResponseModel(ResponseType.ResetPassword) { Id = (int)result });
        }

        /// <summary>The client reads Id 1 as success.</summary>
        private void SetPassword2(Connection connection, CommonRequestModel request)
        {
            var account = Load(connection.UserName);
            var succeeded = account != null && account.Player.SetPassword2Count == 0 && !string.IsNullOrWhiteSpace(request.Name);
            if (succeeded)
            {
                account.Password2 = request.Name;
                account.Player.SetPassword2Count = 1;
                Save(account);
            }
            connection.Send(new CommonResponseModel(ResponseType.SetPassword2) { Id = succeeded ? 1 : 0 });
        }

        private void ChangeDaoHao(Connection connection, CommonRequestModel request)
        {
            var account = Load(connection.UserName);
            var result = ChangeDaoHaoResult.Successded;
            if (account == null)
            {
                result = ChangeDaoHaoResult.Failed;
            }
            else if (LoadAll().Any(a => a.Player.Name == request.Name))
            {
                result = ChangeDaoHaoResult.PlayerNameExists;
            }
            else
            {
                var player = account.Player;
                if (player.LunHui.UsedLunHuiCount < player.LunHui.LunHuis.Count)
                {
                    player.LunHui.UsedLunHuiCount += 1;
                }
                else if (player.GongDeChangeNameCount > 0)
                {
                    player.GongDeChangeNameCount -= 1;
                }
                else
                {
                    result = ChangeDaoHaoResult.Failed;
                }
                if (result == ChangeDaoHaoResult.Successded)
                {
                    player.Name = request.Name;
                    Save(account);
                }
            }
            connection.Send(new CommonResponseModel(ResponseType.ChangeDaoHao) { Id = (int)result });
        }

        private void DeleteAccount(Connection connection, CommonRequestModel request)
        {
            var account = Load(connection.UserName);
            if (account != null && !string.IsNullOrEmpty(account.Password2) && account.Password2 == request.Name)
            {
                File.Delete(PathOf(account.UserName));
                connection.Send(new CommonResponseModel(ResponseType.DeleteAccount));
            }
            else
            {
                connection.Send(new CommonResponseModel(ResponseType.ServerMessage) { Message = "二级密码错误，无法删除账号" });
            }
        }

        #endregion

        #region Accounts folder

        private string PathOf(string userName)
        {
            return Path.Combine(accountsFolder, userName + ".json");
        }

        private Account Load(string userName)
        {
            if (string.IsNullOrEmpty(userName) || !File.Exists(PathOf(userName)))
            {
                return null;
            }
            return JsonConvert.DeserializeObject<Account>(File.ReadAllText(PathOf(userName)), readFields);
        }

        private IEnumerable<Account> LoadAll()
        {
            return Directory.GetFiles(accountsFolder, "*.json")
                .Select(f => JsonConvert.DeserializeObject<Account>(File.ReadAllText(f), readFields));
        }

        private void Save(Account account)
        {
            File.WriteAllText(PathOf(account.UserName), JsonConvert.SerializeObject(account, savedFields));
        }

        #endregion

        private static string Describe(DataModel request)
        {
            var name = typeof(RequestType).GetFields().FirstOrDefault(f => (short)f.GetValue(null) == request.Type)?.Name;
            var fields = request.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => f.GetValue(request) != null)
                .Select(f => f.Name + "=" + f.GetValue(request));
            return string.Format("{0} {1}: {2}", request.Type, name, string.Join(", ", fields));
        }

        /// <summary>Writes the [Savable] fields of the game's data classes, all fields of other classes.</summary>
        private class SavableContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var savable = objectType.GetFields(BindingFlags.Public | BindingFlags.Instance)
                    .Where(f => f.IsDefined(typeof(SavableAttribute), true))
                    .Cast<MemberInfo>()
                    .ToList();
                return savable.Count > 0 ? savable : base.GetSerializableMembers(objectType);
            }
        }

        private class Connection
        {
            private readonly TcpClient client;
            private readonly NetworkStream stream;

            public string UserName;

            public Connection(TcpClient client)
            {
                this.client = client;
                stream = client.GetStream();
            }

            public byte[] Receive()
            {
                var length = new byte[4];
                stream.ReadExactly(length);
                var bytes = new byte[BinaryPrimitives.ReadInt32LittleEndian(length)];
                stream.ReadExactly(bytes);
                return bytes;
            }

            public void Send(DataModel model)
            {
                var bytes = model.ToBytes();
                var length = new byte[4];
                BinaryPrimitives.WriteInt32LittleEndian(length, bytes.Length);
                lock (stream)
                {
                    try
                    {
                        stream.Write(length);
                        stream.Write(bytes);
                    }
                    catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
                    {
                        Console.WriteLine("response {0} not sent: {1}", model.Type, ex.Message);
                    }
                }
            }

            public void Close()
            {
                client.Close();
            }
        }
    }
}
