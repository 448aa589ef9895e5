/*
 * Places an order on the trade socket, then reads the order history back over HTTP twice. A
 * one-day range on today must contain the order, matched by delegateId. A range that ends
 * yesterday must leave it out. Query builds the request from UserInfoHelper.UserId and posts it as
 * JSON to the address in ServerHelper.SitePath.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using StockPC.Models;
using StockPC.ViewModelsKLine.Comm;
using Utilities;
using Xunit;

namespace StockPC.Tests
{
    /// <summary>
    /// The history report over HTTP as SelectInfoViewModel asks for it: an order placed on the trade
    /// socket comes back in the reply model the query tab reads, within an inclusive day range.
    /// </summary>
    [Collection("StockServer")]
    public class ReportTests
    {
        readonly StockServerFixture server;

        public ReportTests(StockServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void OrderHistory_ReadsBackTodaysOrder_RangeEndingYesterdayLeavesItOut()
        {
            // Login sets UserInfoHelper.UserId, which both the order and Query read, so it has to
            // run first.
            server.Login("test2", "654321");
            // WaitFor returns the earliest recorded match, so a code 4090 reply left by another
            // test would otherwise be taken as this order's reply.
            server.Posts.Clear();
            var order = new OrderInfo { contractId = "601398", direction = 1, price = 0, priceType = 2, userId = UserInfoHelper.UserId, volume = 100 };
            ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(new ReqOrderModel { code = 4090, data = order, serialNum = Guid.NewGuid().ToString() }));
            var placed = server.Posts.WaitFor<ResultOrderModel>(r => r.code == 4090);
            Assert.Equal(0, placed.errorCode);

            // Passing today as both begin and end only finds the order if the server treats the
            // range as inclusive.
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            var found = Query(today, today);
            Assert.Equal(0, found.errorCode);
            // The whole result comes back in one body, so its row count must equal totalCount.
            Assert.Equal(found.data.body.Count, found.data.totalCount);
            var row = found.data.body.Single(o => o.delegateId == placed.data.delegateId);
            Assert.Equal("601398", row.contractId);
            Assert.Equal(2, row.priceType);

            // The range runs from seven days back to yesterday, so it stops the day before the
            // order was placed. For example, on the 10th it covers the 3rd to the 9th.
            var earlier = Query(DateTime.Today.AddDays(-7).ToString("yyyy-MM-dd"), DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
            Assert.Equal(0, earlier.errorCode);
            Assert.DoesNotContain(earlier.data.body, o => o.delegateId == placed.data.delegateId);
        }

        ResultHisOrderInfoModel Query(string begin, string end)
        {
            var hrm = new HttpRequestModel { beginTime = begin, endTime = end, userId = UserInfoHelper.UserId };
            // The host and port are the trade entries that the fixture wrote into SitePath.
            string url = "http://" + ServerHelper.SitePath.IP + ":" + ServerHelper.SitePath.IPPort + "/http/report/queryTradeDelegateRecordHistory";
            return JsonConvert.DeserializeObject<ResultHisOrderInfoModel>(HttpHelper.HttpPost(url, JsonConvert.SerializeObject(hrm)));
        }
    }
}
