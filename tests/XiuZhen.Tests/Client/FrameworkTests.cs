/*
 * Drives a TestClient through the upgrade button and the ad flow, checking that a confirm dialog
 * gates the upgrade request and that rewards follow what AdAdaptor reports.
 */
using Xunit;
using XiuZhen.Client;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    public class FrameworkTests
    {
        /// <summary>
        /// Level and Exp.Level are both set to 900 so the upgrade button raises a tip dialog. No
        /// UpgradePlayer request goes out until OK is pressed, and Cancel closes the dialog without
        /// sending one.
        /// </summary>
        [Fact]
        public void ProcessCommonRequestAsksFirstWhenThereIsATip()
        {
            using (var client = new TestClient())
            {
                client.EditPlayer(p =>
                {
                    p["Level"] = 900;
                    p["Exp"]["Level"] = 900;
                });
                client.LogIn();

                client.Run("click MainUI/ButtonUpgrade");
                Assert.StartsWith("即将飞升上一界", client.Text("NormalDialogUI/TextMessage"));
                Assert.Equal(0, client.Count(RequestType.UpgradePlayer));

                client.Run("click NormalDialogUI/ButtonCancel");
                Assert.False(client.Shows("NormalDialogUI"));
                client.Run("click MainUI/ButtonUpgrade");
                client.Run("click NormalDialogUI/ButtonOK");
                client.Request<CommonRequestModel>(RequestType.UpgradePlayer);
                Assert.Equal(1, client.Count(RequestType.UpgradePlayer));
            }
        }

        [Fact]
        public void AnAdIsLoadedShownAndClosedAndRewardsAsAdAdaptorSays()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                var rewarded = 0;
                // OnRewarded is static, so this counter sees every reward the test triggers.
                AdAdaptor.OnRewarded = () => rewarded++;

                Ad.RewardNextAd();
                AdAdaptor.ShowAd();
                client.Frames(5);
                Assert.Equal(1, rewarded);
                Assert.False(client.Shows("LoadingUI"));

                // Without a fresh RewardNextAd, this showing rewards nothing and raises the
                // failed-ad popup. The next showing rewards again, taking the count to 2.
                AdAdaptor.ShowAd();
                client.Frames(5);
                Assert.Equal(1, rewarded);
                client.WaitForPopup(Constant.FaiedAd);

                AdAdaptor.ShowAd();
                client.Frames(5);
                Assert.Equal(2, rewarded);
            }
        }
    }
}
