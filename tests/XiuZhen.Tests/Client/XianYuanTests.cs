/*
 * Tests the 仙缘 screen, opened from MainUI/ButtonShare. Opening it queries the 福地 and sweep status,
 * and each action then flows through a request, a pushed response and the row or label updates.
 * Explore and sweep share one timed-task pattern: a click sends a request, a status push with a
 * timestamp starts a task, a second click meanwhile is refused locally, and a completion push
 * fills in counts. Row points at the single 福地 row that the explore and sweep tests read.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;
using XiuZhen.Data;

namespace XiuZhen.Tests.Client
{
    public class XianYuanTests
    {
        private const string Row = "XianYuanUI/Viewport/Content/XianYuanItemUI/";

        [Fact]
        public void DailyXianYuanAsksTheServerUntilTheCountIsUsed()
        {
            using (var client = new TestClient())
            {
                // A daily count of 4 shows as (4/5), so one server request is left.
                client.EditPlayer(p => p["XianYuan"]["Count"] = 4);
                client.LogIn();
                client.Run("click MainUI/ButtonShare");
                Assert.Equal("3048", client.Text("XianYuanUI/TextXianYuan"));
                Assert.Equal("(4/5)", client.Text("XianYuanUI/ButtonXianYuan/TextCount"));
                client.Request<CommonRequestModel>(RequestType.FudiStatus);
                client.Request<CommonRequestModel>(RequestType.SweepFudiStatus);

                client.Run("click XianYuanUI/ButtonXianYuan");
                client.Request<CommonRequestModel>(RequestType.GetXianYuan);

                // The reply sets TotalCount to 3100 and Id 5 becomes the used count. The label
                // goes from 3048 to 3148, matching the 100 in the popup.
                client.Push(new CommonResponseModel(ResponseType.XianYuan) { Id = 5, ValueInt32 = 3100 });
                Assert.Equal(3100, client.Player.XianYuan.TotalCount);
                client.WaitForPopup("获得 100【仙缘】");
                Assert.Equal("3148", client.Text("XianYuanUI/TextXianYuan"));
                Assert.Equal("(5/5)", client.Text("XianYuanUI/ButtonXianYuan/TextCount"));

                // At 5/5 the client refuses locally, so GetXianYuan was sent once.
                client.Run("click XianYuanUI/ButtonXianYuan");
                client.WaitForPopup("没有获得任何仙缘，每百年增加1次机缘");
                Assert.Equal(1, client.Count(RequestType.GetXianYuan));
                client.AssertWhole();
            }
        }

        [Fact]
        public void ExploringAFuDiRunsATaskThenFillsTheRow()
        {
            using (var client = new TestClient())
            {
                client.LogIn();
                client.Run("click MainUI/ButtonShare");
                Assert.Equal("凡人界福地", client.Text(Row + "TextName"));
                Assert.Equal("0/10", client.Text(Row + "TextCount"));
                Assert.Equal("0/120", client.Text("XianYuanUI/TextPlace"));

                client.Run("click " + Row + "ButtonAction");
                Assert.Equal(1, client.Request<CommonRequestModel>(RequestType.ExploreFuDi).Id);

                // hour is one hour in milliseconds after the player's time buff. Setting the start
                // so that one second of it remains lets the task end during the test.
                var hour = BuffHelper.GetTimeBuff(client.Player, null, 3600 * 1000);
                client.Push(new CommonResponseModel(ResponseType.ExploreFudi) { Id = 1, ValueInt32 = 0, ValueInt64 = Helper.GetTimestamp() - hour + 1000 });
                Assert.Equal(1, client.Player.XianYuan.ExploreTask.Id);
                Assert.True(client.Shows("XianYuanUI/ProgressBar/ImageBg"));
                client.Run("click " + Row + "ButtonAction");
                client.WaitForPopup("当前正在探索福地");
                Assert.Equal(1, client.Count(RequestType.ExploreFuDi));
                // When the countdown runs out the client queries FudiStatus again, making two with
                // the one sent on opening.
                client.WaitFor(() => client.Count(RequestType.FudiStatus) == 2);

                // ValueInt32 1 marks the exploration finished and ValueInt64 5 fills the row. The
                // result shows as 5/10 places, 5/120 overall, and the task and progress bar are
                // cleared.
                client.Push(new CommonResponseModel(ResponseType.ExploreFudi) { Id = 1, ValueInt32 = 1, ValueInt64 = 5 });
                Assert.Null(client.Player.XianYuan.ExploreTask);
                Assert.False(client.Shows("XianYuanUI/ProgressBar/ImageBg"));
                Assert.Equal("5/10", client.Text(Row + "TextCount"));
                Assert.Contains("福地一·福地二", client.Text(Row + "TextBuff"));
                Assert.Equal("5/120", client.Text("XianYuanUI/TextPlace"));
                client.AssertWhole();
            }
        }

        [Fact]
        public void SweepingAnExploredFuDiRunsATaskAndCountsTheSweeps()
        {
            using (var client = new TestClient())
            {
                // Item 1 is seeded as already explored with MadeItems 5, so the sweep controls are
                // available and the row shows the 0/304 sweep cap.
                client.EditPlayer(p => p["XianYuan"]["Items"] = new JArray(new JObject { ["Id"] = 1, ["MadeItems"] = 5 }));
                client.LogIn();
                client.Run("click MainUI/ButtonShare");
                Assert.Equal("0/304", client.Text(Row + "TextSwapTime"));
                Assert.Matches("^扫荡消耗<color=#66FF66>10</color>仙缘，耗时.+秒，获得.+修为$", client.Text(Row + "TextCost"));
                Assert.Equal("0/1 (0/6)", client.Text("XianYuanUI/TextSweepStatus"));

                // The selector amount 3 travels as Count in the sweep request, next to the 福地 Id.
                client.Run("type " + Row + "NumberSelector/InputField 3");
                client.Run("click " + Row + "ButtonAll");
                var request = client.Request<CommonRequestModel>(RequestType.SweepFudi);
                Assert.Equal(new int?[] { 1, 3 }, new[] { request.Id, request.Count });

                client.Push(new CommonResponseModel(ResponseType.SweepFudiStatus) { Id = 1, ValueInt32 = 3, ValueInt64 = Helper.GetTimestamp() });
                // Two frames let the running task redraw the button text as a countdown containing
                // digits.
                client.Frames(2);
                Assert.Matches(@"\d", client.Text(Row + "ButtonAll/Text"));
                Assert.Equal("1/1 (0/6)", client.Text("XianYuanUI/TextSweepStatus"));
                client.Run("click " + Row + "ButtonAll");
                client.WaitForPopup("正在扫荡中");
                Assert.Equal(1, client.Count(RequestType.SweepFudi));

                // Completion adds 3 sweeps. Lowering the 仙缘 total to 2970 then cuts the cap from
                // 304 to 301, so the cap follows the total held.
                client.Push(new CommonResponseModel(ResponseType.SweepFudi) { Id = 1, ValueInt32 = 3 });
                Assert.Equal("3/304", client.Text(Row + "TextSwapTime"));
                client.Push(new CommonResponseModel(ResponseType.XianYuan) { ValueInt32 = 2970 });
                Assert.Equal("3/301", client.Text(Row + "TextSwapTime"));
                client.AssertWhole();
            }
        }
    }
}
