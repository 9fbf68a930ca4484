using System;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    public class UniverseTests : IDisposable
    {
        private readonly TextWriter console = Console.Out;
        private readonly StringWriter log = new StringWriter();

        public UniverseTests()
        {
            Console.SetOut(TextWriter.Synchronized(log));
        }

        public void Dispose()
        {
            Console.SetOut(console);
        }

        [Fact]
        public void J61_CreatingAnInnerWorld()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonNeiShiJie");
                client.Run("click CreateDialogUI/ButtonOK");
                client.WaitForPopup("请输入界名");

                client.Run("type CreateDialogUI/InputField 青云界");
                client.Run("click CreateDialogUI/ButtonOK");
                client.Run("click NormalDialogUI/ButtonOK");
                Assert.Equal("青云", client.Request<CommonRequestModel>(RequestType.CreateUniverse).Name);
                Assert.False(client.Shows("CreateDialogUI"));

                client.Push(UniverseInfo("\"Level\":1"));
                Assert.Equal("青云", client.Player.UniverseName);
                client.Run("click MainUI/ButtonNeiShiJie");
                Assert.Equal("青云", client.Request<CommonRequestModel>(RequestType.UniverseInfo).Name);
                Assert.Contains("青云", client.Text("UniverseUI/TextName"));
                AssertWhole();
            }
        }

        [Fact]
        public void TheInnerWorldButtonShowsAndCreatesFromLevel801()
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p => p["Level"] = 800);
                client.LogIn();
                Assert.False(client.Shows("MainUI/ButtonNeiShiJie"));
            }
            using (var client = new TestClient())
            {
                client.EditPlayer(p => p["Level"] = 801);
                client.LogIn();
                client.Run("click MainUI/ButtonNeiShiJie");
                Assert.True(client.Shows("CreateDialogUI"));
            }
        }

        private static CommonResponseModel UniverseInfo(string fields)
        {
            // a later field of the same name wins, so fields may name another owner
            var json = "{\"Name\":\"青云\",\"OwnerUserName\":\"qingyun\"," + fields + "}";
            return new CommonResponseModel(ResponseType.UniverseInfo) { Name = "青云", Message = Convert.ToBase64String(Encoding.UTF8.GetBytes(json)) };
        }

        private static void Enter(TestClient client, string fields)
        {
            client.LogIn();
            client.Push(UniverseInfo(fields));
            client.Run("click MainUI/ButtonNeiShiJie");
        }

        private void AssertWhole()
        {
            Assert.DoesNotMatch(@"\.(start|update)\(\) ", log.ToString());
        }
    }
}
