using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using XiuZhen.Client;
using XiuZhen.Data;
using UnityPlayer;
using XiuZhen.Server;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XiuZhen.Tests
{
    /// <summary>
    /// The program as a user runs it: the host's start (examples/Player) talking to the in-process
    /// server stand-in, which serves a copy of the shipped accounts.
    /// </summary>
    public sealed class TestClient : IDisposable
    {
        /// <summary>
        /// The shipped account every test logs in with; EditPlayer changes this account's file.
        /// </summary>
        public const string UserName = "qingyun";
        public const string Password = "123456";

        private readonly string accounts;
        private readonly TextWriter console = Console.Out;
        private readonly StringWriter log = new StringWriter();

        public TestClient()
        {
            // Output is captured for AssertWhole. It is synchronized because network threads write
            // too.
            Console.SetOut(TextWriter.Synchronized(log));
            // A fresh temporary copy per client, so edits never touch the shipped accounts or
            // another test.
            accounts = Path.Combine(Path.GetTempPath(), "xiuzhen-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(accounts);
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Accounts")))
            {
                File.Copy(file, Path.Combine(accounts, Path.GetFileName(file)));
            }
            // Port 0 lets the server pick one; the client reads it after Start.
            Server = new GameServer(accounts, 0);
            Server.Start();
            Config.ServerPort = Server.Port;

            // a new start of the program keeps nothing of the one before
            Game.Login = false;
            Global.Player = null;
            Global.Universe = null;
            Global.Populations = null;
            Global.ServerDaoZhong = 0;
            Global.DunWuDianSelected = 0;
            // Prevents a remembered login from the last run being reused; the Host is created only
            // after all these resets.
            PlayerPrefs.DeleteAll();
            Host = new Host();
        }

        public GameServer Server { get; }

        public Host Host { get; }

        public Player Player
        {
            get { return Global.Player; }
        }

        /// <summary>Ticks frames until the condition holds (network answers arrive on another thread).</summary>
        public void WaitFor(Func<bool> condition, int seconds = 10)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            // Each loop ticks a frame so answers from the network thread get handled. A final
            // frame after success lets the screen catch up.
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "timed out; the screen:\n" + Host.Screen());
                Host.Frame(0.05f);
                Thread.Sleep(5);
            }
            Host.Frame(0.05f);
        }

        public void Frames(int count = 1)
        {
            for (var i = 0; i < count; i++)
            {
                Host.Frame(0.05f);
            }
        }

        /// <summary>Runs a host command (click, type, toggle) and the frame after it.</summary>
        public void Run(string command)
        {
            // Execute returns an empty string on success, and any other text is its error.
            Assert.Equal(string.Empty, Host.Execute(command));
            Frames();
        }

        public bool Shows(string path)
        {
            return Host.Find(path) != null;
        }

        public string Text(string path)
        {
            // Checked first so a failure prints the screen instead of a null dereference.
            Assert.True(Shows(path), path + " is not shown; the screen:\n" + Host.Screen());
            return Host.Find(path).GetComponent<Text>().text;
        }

        /// <summary>The i-th row of a list: rows of one kind share a name, and a path reaches only the first.</summary>
        public Transform Row(string list, int index)
        {
            return Host.Find(list).GetChild(index);
        }

        public string Text(Transform row, string path)
        {
            return row.Find(path).GetComponent<Text>().text;
        }

        /// <summary>Clicks a shown button of a row (the row itself when the path is null).</summary>
        public void Click(Transform row, string button)
        {
            var target = button == null ? row : row.Find(button);
            Assert.True(target.gameObject.activeInHierarchy, button + " is not shown");
            target.GetComponent<Button>().onClick.Invoke();
            Frames();
        }

        /// <summary>Waits for a popup message (PopupMessageUI) holding the text.</summary>
        public void WaitForPopup(string text)
        {
            WaitFor(() =>
            {
                var screen = Host.Screen();
                // Requires both the popup and the text, so the same text elsewhere on the screen
                // does not count.
                return screen.Contains("PopupMessageUI/Text: <color=") && screen.Contains(text);
            });
        }

        /// <summary>The last request of that type the server received, waiting for it.</summary>
        public T Request<T>(short type) where T : DataModel
        {
            WaitFor(() => Server.Requests.Any(r => r.Type == type));
            // Earlier requests of that type stay in the list; Count sees them all.
            return (T)Server.Requests.Last(r => r.Type == type);
        }

        public int Count(short type)
        {
            return Server.Requests.Count(r => r.Type == type);
        }

        /// <summary>Pushes a response, as the real server would, and waits until the client handled it.</summary>
        public void Push(DataModel model)
        {
            var handled = false;
            // The listener is added before the push so a fast answer is not missed. It is removed
            // afterwards so later updates cannot touch this flag.
            MessageCenter.AddMsgListener("UINeedUpdated", Handled);
            Server.Push(model);
            WaitFor(() => handled);
            MessageCenter.RemoveMsgListener("UINeedUpdated", Handled);

            void Handled(object obj)
            {
                handled = true;
            }
        }

        /// <summary>Changes the shipped account's player before logging in.</summary>
        public void EditPlayer(Action<JObject> edit)
        {
            var path = Path.Combine(accounts, UserName + ".json");
            var account = JObject.Parse(File.ReadAllText(path));
            edit((JObject)account["Player"]);
            // Only takes effect if called before LogIn, which reads the file.
            File.WriteAllText(path, account.ToString());
        }

        public void LogIn(string userName = UserName, string password = Password)
        {
            // The option toggle is switched on before the fields are typed.
            Run("toggle LoginUI/ToggleOption on");
            Run("type LoginUI/LoginPanel/PanelUserName/InputFieldUserName " + userName);
            Run("type LoginUI/LoginPanel/PanelPassowrd/InputFieldPassword " + password);
            Run("click LoginUI/ButtonLogin");
            WaitFor(() => Shows("MainUI"));
        }

        /// <summary>No screen broke: BaseUI logged no exception from Start, Update or Destroy.</summary>
        public void AssertWhole()
        {
            // Matches ".start() ", ".update() " or ".destroy() " anywhere in the captured output.
            Assert.DoesNotMatch(@"\.(start|update|destroy)\(\) ", log.ToString());
        }

        public void Dispose()
        {
            // The console is restored first; the account folder is deleted only after the server
            // serving it is disposed.
            Console.SetOut(console);
            NetworkManager.StopReloginTimer();
            NetworkManager.Disconnect();
            Server.Dispose();
            UnityEngine.Object.Destroy(Host.Canvas);
            Directory.Delete(accounts, true);
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
    }
}
