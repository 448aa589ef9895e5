/*
 * Drives the client's socket code (TradeServerWSClient, ServerHelper, ScoketManager and
 * QuotaTabControlViewModel) against the server the fixture starts. It checks the reply models that
 * land in the shared PostRecorder. Each test logs in or opens the quote socket, clears the
 * recorder, sends requests, then waits for a reply type that matches a predicate. The tests share
 * one server process, ServerHelper.tSClient and the user accounts, so a test that changes an
 * account puts it back. The Send overloads serialize request models onto the trade socket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using StockPC.Models;
using StockPC.Models.Result;
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.Comm;
using StockPC.WebScoketKLine;
using Utilities;
using Xunit;

namespace StockPC.Tests
{
    /// <summary>
    /// The trade and quote sockets against the stand-in server, as the view models send: each reply
    /// must reach its helper as the StockPC.Models model that the helper posts to the main loop.
    /// </summary>
    [Collection("StockServer")]
    public class SocketClientTests
    {
        readonly StockServerFixture server;
        readonly PostRecorder posts;

        public SocketClientTests(StockServerFixture server)
        {
            this.server = server;
            posts = server.Posts;
        }

        [Fact]
        public void Login_ConnectsAndPostsTheReply_WrongPasswordGivesAnError()
        {
            var status = new List<string>();
            // The handler takes a lock because the status event may be raised on a socket thread
            // while the test thread reads the list.
            WebScoketHelper.EventStringHandler record = s => { lock (status) status.Add(s); };
            WebScoketHelper.GetInstance().TradeServerServerStatus += record;
            try
            {
                // Nothing is expected to listen on port 1, so startServer must return false. The
                // status assertion below expects this failed start and the later login to raise
                // the two strings in that order.
                Assert.False(TradeServerWSClient.Instance(new SiteTemp { IP = "127.0.0.1", IPPort = "1" }).startServer(false));

                var ok = server.Login("test1", "123456");
                Assert.Equal(0, ok.errorCode);
                Assert.Equal("10001", ok.data.userId);
                Assert.Equal("test1", ok.data.userName);
                Assert.Equal(new[] { "已断开", "已连接" }, status);

                var bad = server.Login("test1", "wrong");
                Assert.NotEqual(0, bad.errorCode);
                Assert.False(string.IsNullOrEmpty(bad.message));
            }
            finally
            {
                // Removing the handler in finally keeps it from recording status changes in later
                // tests, even when an assertion fails.
                WebScoketHelper.GetInstance().TradeServerServerStatus -= record;
            }
        }

        [Fact]
        public void SendCommCode_PositionsOrdersTradesAndFunds_ReachTheirHelpers()
        {
            server.Login("test1", "123456");
            // Clearing after login means only replies to the four requests below can match, since
            // the position and login waits accept any instance of their type.
            posts.Clear();
            ServerHelper.SendCommCode(8010);
            ServerHelper.SendCommCode(8009);
            ServerHelper.SendCommCode(8011);
            ServerHelper.SendCommCode(1510);

            // WaitFor scans everything recorded so far, so the four replies can arrive in any
            // order.
            var positions = posts.WaitFor<ResultPostionModel>(r => true);
            Assert.Equal(0, positions.errorCode);
            // Single fails if 600000 is missing or appears twice.
            var held = positions.data.Single(p => p.contractId == "600000");
            Assert.Equal("sh", held.exchangeId);
            Assert.Equal(2000, held.volume);
            Assert.NotNull(posts.WaitFor<ResultOrderInfoModel>(r => r.errorCode == 0).data);
            Assert.NotNull(posts.WaitFor<ResultTradeModel>(r => r.errorCode == 0).data);
            var funds = posts.WaitFor<ResultFoundModel>(r => r.code == 1510);
            Assert.Equal("test1", funds.data.userName);
            Assert.True(funds.data.totalFunds > 0);
        }

        [Fact]
        public void Watchlist_AddAndRemove_ReachTheWatchlistHandlers()
        {
            server.Login("test1", "123456");
            posts.Clear();
            var quotes = QuotaTabControlViewModel.Instance();
            // Running Add and Del with no selected item must finish without throwing before the
            // real add is tried.
            quotes.StockSelectItem = null;
            quotes.AddCommand.Execute(null);
            quotes.DelCommand.Execute(null);
            quotes.StockSelectItem = new StockViewModel(new QuotationEntity { sd = "600036" });
            quotes.AddCommand.Execute(null);
            // The add goes out through AddCommand, and its reply must reach the watchlist handler
            // as a code 4001 model for the same contract.
            var added = posts.WaitFor<ResultContractBllModel1>(r => r.code == 4001);
            Assert.Equal(0, added.errorCode);
            Assert.Equal("600036", added.data.contractId);

            ServerHelper.SendCommCode1(4002, "600036");
            Assert.Equal(0, posts.WaitFor<ResultContractBllModel1>(r => r.code == 4002).errorCode);
            // Without this Clear, the next wait would return the first, successful 4002 reply
            // again.
            posts.Clear();
            ServerHelper.SendCommCode1(4002, "600036");
            // A second removal of a contract that was already removed must come back with a
            // nonzero errorCode.
            Assert.NotEqual(0, posts.WaitFor<ResultContractBllModel1>(r => r.code == 4002).errorCode);
        }

        [Fact]
        public void Quotes_StockAndIndexSubscriptions_ReachTheQuoteHandlers()
        {
            Assert.True(ScoketManager.GetInstance().StartQuotesSocket(server.Site, "AA:BB:CC:DD:EE:FF"));
            posts.Clear();
            // Type 1 takes a list of exchange-prefixed codes and type 3 takes a single one. The
            // replies carry the bare code in sd and the exchange in ed.
            ScoketManager.GetInstance().SendSubscribeInfo(1, new List<string> { "sh600000", "sz000001" });
            ScoketManager.GetInstance().SendSubscribeInfo(3, "sh000001");

            var stock = posts.WaitFor<QuotationEntity>(q => q.sd == "600000");
            Assert.Equal("sh", stock.ed);
            Assert.Equal("浦发银行", stock.sn);
            Assert.True(stock.cp > 0 && stock.pdl < stock.pul);
            Assert.Equal("sz", posts.WaitFor<QuotationEntity>(q => q.sd == "000001").ed);
            // Code 000001 is both the sz stock above and the sh index here, so the two replies are
            // told apart only by model type.
            Assert.Equal("上证指数", posts.WaitFor<QuotationEntityIdex>(q => q.sd == "000001").sn);
        }

        [Fact]
        public void OrderAndCancel_ReachOrderViewModelHelper_RejectedOrderGivesAnError()
        {
            Assert.True(ScoketManager.GetInstance().StartQuotesSocket(server.Site, "AA:BB:CC:DD:EE:FF"));
            ScoketManager.GetInstance().SendSubscribeInfo(1, "sh600036");
            // The lower limit (pdl) from the live quote is used as the order price, as the comment
            // below relies on.
            double limitDown = posts.WaitFor<QuotationEntity>(q => q.sd == "600036").pdl;
            server.Login("test1", "123456");
            posts.Clear();

            // A buy at the limit-down price rests unfilled, so it can be cancelled.
            Send(4090, new OrderInfo { contractId = "600036", direction = 1, price = limitDown, priceType = 1, userId = UserInfoHelper.UserId, volume = 100 });
            var placed = posts.WaitFor<ResultOrderModel>(r => r.code == 4090);
            Assert.Equal(0, placed.errorCode);
            Assert.Equal(2, placed.data.state);
            Assert.Equal(DateTime.Today, Convert.ToDateTime(placed.data.createTime).Date);

            Send(4091, new CannelOrderInfo { delegateId = placed.data.delegateId, userId = UserInfoHelper.UserId });
            var cancelled = posts.WaitFor<ResultOrderModel>(r => r.code == 4091);
            Assert.Equal(0, cancelled.errorCode);
            Assert.Equal(placed.data.delegateId, cancelled.data.delegateId);
            Assert.Equal(9, cancelled.data.state);
            // Cancelling also pushes a code 8012 update. Filtering on delegateId skips updates
            // that belong to other orders.
            Assert.Equal(9, posts.WaitFor<ResultOrderModel>(r => r.code == 8012 && r.data.delegateId == placed.data.delegateId).data.state);

            posts.Clear();
            Send(4090, new OrderInfo { contractId = "600036", direction = 2, price = limitDown, priceType = 1, userId = UserInfoHelper.UserId, volume = 100 });
            // A direction 2 order for the same contract must be refused with a nonzero errorCode.
            Assert.NotEqual(0, posts.WaitFor<ResultOrderModel>(r => r.code == 4090).errorCode);
        }

        [Fact]
        public void MarketBuy_FillPushesTradePositionAndFunds_BoughtVolumeNotSellableToday()
        {
            server.Login("test3", "888888");
            posts.Clear();
            ServerHelper.SendCommCode(1510);
            // The funds reply is read after Clear, so it reflects this login before the buy.
            double before = posts.WaitFor<ResultFoundModel>(r => r.code == 1510).data.allowUseFunds;

            Send(4090, new OrderInfo { contractId = "000002", direction = 1, price = 0, priceType = 2, userId = UserInfoHelper.UserId, volume = 100 });
            var trade = posts.WaitFor<SentTradeModel>(r => r.code == 8014).data;
            Assert.Equal("000002", trade.contractId);
            Assert.Equal(100, trade.volume);
            Assert.True(trade.commissionFee >= 5);
            Assert.Equal(0, trade.stampFee);
            var position = posts.WaitFor<SendPostionModel>(r => r.code == 8013 && r.data.contractId == "000002").data;
            Assert.Equal(100, position.volume);
            // The position shows the bought 100 with none sellable, which is why the sell below
            // must be refused.
            Assert.Equal(0, position.ableSellVolume);
            var funds = posts.WaitFor<ResultFoundModel>(r => r.code == 1511).data;
            // Funds must fall by the trade value plus commission, checked to 2 decimal places. For
            // example, 100000 − 1500 − 5 gives 98495.00.
            Assert.Equal(before - trade.totalPrice - trade.commissionFee, funds.allowUseFunds, 2);

            posts.Clear();
            Send(4090, new OrderInfo { contractId = "000002", direction = 2, price = 0, priceType = 2, userId = UserInfoHelper.UserId, volume = 100 });
            Assert.NotEqual(0, posts.WaitFor<ResultOrderModel>(r => r.code == 4090).errorCode);
        }

        [Fact]
        public void ChangePassword_ReachesLoginHelper_NewPasswordLogsIn_WrongOldPasswordGivesAnError()
        {
            server.Login("test2", "654321");
            posts.Clear();
            Send(new PswModel { oldPassword = "wrong", newPassword = "111111" });
            // A wrong old password must fail and leave the stored password as it was.
            Assert.NotEqual(0, posts.WaitFor<ResultUpdatePswModel>(r => true).errorCode);

            // UpdatePswViewModel sends this model; its checks show WPF message boxes, so it can't run here.
            posts.Clear();
            Send(new PswModel { oldPassword = "654321", newPassword = "111111" });
            var changed = posts.WaitFor<ResultUpdatePswModel>(r => true);
            Assert.Equal(0, changed.errorCode);
            Assert.Equal("111111", changed.data.newPassword);
            // Login reconnects through the fixture and must accept the new password.
            Assert.Equal(0, server.Login("test2", "111111").errorCode);

            // test2's password goes back for the other tests.
            posts.Clear();
            Send(new PswModel { oldPassword = "111111", newPassword = "654321" });
            Assert.Equal(0, posts.WaitFor<ResultUpdatePswModel>(r => true).errorCode);
        }

        /// <summary>
        /// Only order requests get a fresh serialNum. Password and cancel requests are sent without
        /// one.
        /// </summary>
        static void Send(PswModel psw) =>
            ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(new ReqUpdatePswModel { code = 1007, data = psw }));

        static void Send(int code, OrderInfo order) =>
            ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(new ReqOrderModel { code = code, data = order, serialNum = Guid.NewGuid().ToString() }));

        static void Send(int code, CannelOrderInfo cancel) =>
            ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(new RequestCannelOrdelModel { code = code, data = cancel }));

        [Fact]
        public void MinuteChart_LoadBarSeries_ReadsTheQuoteDataService()
        {
            // loadBarSeries is called directly on a new ChartViewModel, and every returned point
            // must have a positive price.
            var minutes = new ChartViewModel().loadBarSeries("sh", "600000", 1);
            Assert.NotEmpty(minutes);
            Assert.All(minutes, m => Assert.True(m.Price > 0));
            // Assert.Equal compares the two sequences element by element. Matching a sorted copy
            // therefore means RealTime is already ascending, with ties allowed.
            Assert.Equal(minutes.Select(m => m.RealTime).OrderBy(t => t), minutes.Select(m => m.RealTime));
        }
    }
}
