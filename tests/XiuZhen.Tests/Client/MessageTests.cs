/*
 * Drives the client through its two message-gift views and checks the request each click sends and
 * how the server's answers change the player and the rows. Both tests log in, open a view, take
 * the RetreiveMessageGifts request it sends, then push a MessageGiftsResponseModel built by
 * PushGifts. The MessageGift array that PushGifts returns lets each later request's Name be
 * matched against the Ident of the gift that was clicked. Each answer is pushed only after the
 * request it answers has been read, so every step follows one server round trip.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using XiuZhen.Client;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    public class MessageTests
    {
        [Fact]
        public void ServerGiftsAreListedAndClaimed()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                // The share button and then the XianYuan reward button lead to the reward list,
                // which sends RetreiveMessageGifts; the request is taken here but its fields are
                // not checked.
                client.Run("click MainUI/ButtonShare");
                client.Run("click XianYuanUI/ButtonReward");
                client.Request<CommonRequestModel>(RequestType.RetreiveMessageGifts);

                // Only one gift is pushed, so the single RewardItemUI row is this ServerGift, and
                // the unindexed path below finds it.
                var gift = PushGifts(client, MessageType.ServerGift)[0];
                const string item = "RewardUI/Viewport/Content/RewardItemUI/";
                Assert.Equal("ServerGift", client.Text(item + "TextName"));
                Assert.Equal("道友请收下", client.Text(item + "TextDescription"));
                // The reward line comes from ResourceType.XianYuan and Count 100, which PushGifts
                // sets on every gift.
                Assert.Equal("获得机缘 <color=#66FF66>仙缘*100</color>", client.Text(item + "TextReward"));

                client.Run("click " + item + "ButtonAction");
                Assert.Equal(gift.Ident, client.Request<CommonRequestModel>(RequestType.ConsumMessageGift).Name);
                // The ConsumMessageGift answer names the gift by Ident; after it the player's gift
                // list is empty and the row is gone.
                client.Push(new CommonResponseModel(ResponseType.ConsumMessageGift) { Name = gift.Ident });
                Assert.Empty(client.Player.MessageGifts);
                Assert.False(client.Shows(item));
                client.AssertWhole();
            }
        }

        [Fact]
        public void TheInboxAcceptsInvitesAndRequestsAndClaimsOrDismissesTheRest()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonFeatures");
                // The JieXin button on the features screen is hidden until gifts arrive; pushing
                // them below makes it clickable.
                Assert.False(client.Shows("FeaturesUI/ButtonJieXin"));
                // Six types are pushed but only four rows appear. By the Idents checked below,
                // rows 0 to 3 hold the invite, the request, the UniverseGift and the
                // ServerMessage, so ServerGift and ShareLostSoulGift stay out of this list.
                var gifts = PushGifts(client, MessageType.UniverseInviteMessage, MessageType.UniversRequestMessage, MessageType.UniverseGift,
                    MessageType.ServerMessage, MessageType.ServerGift, MessageType.ShareLostSoulGift);
                client.Run("click FeaturesUI/ButtonJieXin");
                client.Request<CommonRequestModel>(RequestType.RetreiveMessageGifts);
                var content = client.Host.Find("MessageUI/Viewport/Content");
                Assert.Equal(4, content.childCount);
                Assert.Equal("UniverseInviteMessage", client.Text(content.GetChild(0), "TextName"));
                // The invite row shows the gift's Detials text in place of a reward.
                Assert.Equal("详情", client.Text(content.GetChild(0), "TextReward"));
                Assert.Equal("获得机缘 <color=#66FF66>仙缘*100</color>", client.Text(content.GetChild(2), "TextReward"));

                // Yes on the invite row sends AcceptUniverseInvite and Yes on the request row
                // sends AcceptUniverseRequest, each carrying its own gift's Ident.
                client.Click(content.GetChild(0), "ButtonYes");
                Assert.Equal(gifts[0].Ident, client.Request<CommonRequestModel>(RequestType.AcceptUniverseInvite).Name);
                client.Click(content.GetChild(1), "ButtonYes");
                Assert.Equal(gifts[1].Ident, client.Request<CommonRequestModel>(RequestType.AcceptUniverseRequest).Name);
                // The accept-invite answer carries the world's name, which becomes
                // Player.UniverseName and appears in the popup.
                client.Push(new CommonResponseModel(ResponseType.AcceptUniverseInvite) { Name = "青云" });
                Assert.Equal("青云", client.Player.UniverseName);
                client.WaitForPopup("已经同意传道，你现已加入青云");
                client.Push(JieMianTests.OwnWorld());
                // Count 4 in this answer becomes Global.Universe.TotalCultivator and is also the
                // member count shown in the popup.
                client.Push(new CommonResponseModel(ResponseType.AcceptUniverseRequest) { Name = "道友", Count = 4, CountInt64 = 100 });
                Assert.Equal(4, Global.Universe.TotalCultivator);
                client.WaitForPopup("道友已经接受邀请，成为<color=#66FF66>青云</color>修真者，当前共4修真者");

                // Neither accept answer removed a row, so the UniverseGift is still at index 2.
                // Claiming it drops the count from 4 to 3 and moves the ServerMessage row up to
                // index 2.
                client.Click(content.GetChild(2), "ButtonAction");
                Assert.Equal(gifts[2].Ident, client.Request<CommonRequestModel>(RequestType.ConsumMessageGift).Name);
                client.Push(new CommonResponseModel(ResponseType.ConsumMessageGift) { Name = gifts[2].Ident });
                Assert.Equal(3, content.childCount);
                client.Click(content.GetChild(2), "ButtonConfirm");
                // Confirm on the ServerMessage row also sends ConsumMessageGift. Waiting until two
                // such requests have been counted lets the next Request read this second one.
                client.WaitFor(() => client.Count(RequestType.ConsumMessageGift) == 2);
                Assert.Equal(gifts[3].Ident, client.Request<CommonRequestModel>(RequestType.ConsumMessageGift).Name);
                client.AssertWhole();
            }
        }

        // every gift carries four of its five texts: MessageGiftRecord reads nine fields
        private static MessageGift[] PushGifts(TestClient client, params MessageType[] types)
        {
            // One record per type, in argument order. All records share the same texts, resource
            // and count, so only MessageType and Title tell them apart.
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
            // The returned array follows the order of types, so callers index it by each type's
            // position in the argument list.
            return model.MessageGiftRecords.Select(r => r.MessageGift).ToArray();
        }
    }
}
