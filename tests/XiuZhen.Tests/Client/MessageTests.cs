using System.Linq;
using Xunit;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    public class MessageTests
    {
        [Fact]
        public void J25_ServerGiftsAreListedAndClaimed()
        {
            using (var log = new UILog())
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonShare");
                client.Run("click XianYuanUI/ButtonReward");
                client.Request<CommonRequestModel>(RequestType.RetreiveMessageGifts);

                var gift = PushGifts(client, MessageType.ServerGift)[0];
                const string item = "RewardUI/Viewport/Content/RewardItemUI/";
                Assert.Equal("ServerGift", client.Text(item + "TextName"));
                Assert.Equal("道友请收下", client.Text(item + "TextDescription"));
                Assert.Equal("获得机缘 <color=#66FF66>仙缘*100</color>", client.Text(item + "TextReward"));

                client.Run("click " + item + "ButtonAction");
                Assert.Equal(gift.Ident, client.Request<CommonRequestModel>(RequestType.ConsumMessageGift).Name);
                client.Push(new CommonResponseModel(ResponseType.ConsumMessageGift) { Name = gift.Ident });
                Assert.Empty(client.Player.MessageGifts);
                Assert.False(client.Shows(item));
                log.AssertWhole();
            }
        }

        // every gift carries four of its five texts: MessageGiftRecord reads nine fields
        private static MessageGift[] PushGifts(TestClient client, params MessageType[] types)
        {
            var model = new MessageGiftsResponseModel();
            foreach (var type in types)
            {
                model.MessageGiftRecords.Add(new MessageGiftRecord(new MessageGift
                {
                    MessageType = type, Title = type.ToString(), Message = "道友请收下", Detials = "详情", UniverseName = "青云",
                    ResourceType = ResourceType.XianYuan, Count = 100
                }));
            }
            client.Push(model);
            return model.MessageGiftRecords.Select(r => r.MessageGift).ToArray();
        }
    }
}
