/*
 * Starts the StockServer build output once per xUnit collection on three ports that the OS
 * reported free, then waits until each port accepts TCP. Only then does it point
 * ServerHelper.SitePath at the server and install a PostRecorder as AppUtils' main loop context.
 * From then on, reply helpers hand their models to the recorder instead of running callbacks.
 * Login connects the trade client and waits for the reply carrying its own serialNum. Dispose
 * destroys the trade client and then stops the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using StockPC.Models;
using StockPC.Models.Request;
using StockPC.Models.Result;
using StockPC.ViewModelsKLine.Comm;
using StockPC.WebScoketKLine;
using Newtonsoft.Json;
using Utilities;
using Xunit;

namespace StockPC.Tests
{
    /// <summary>
    /// Starts stubs/StockServer from its build output on free ports, points ServerHelper.SitePath at
    /// it and hands AppUtils a context that records what the reply helpers post.
    /// </summary>
    public sealed class StockServerFixture : IDisposable
    {
        public readonly SiteTemp Site;
        public readonly PostRecorder Posts = new PostRecorder();
        readonly Process server;

        public StockServerFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder to the folder holding StockPC.sln, because the
            // server's dll path below is relative to it.
            while (!File.Exists(Path.Combine(root, "StockPC.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            int trade = FreePort(), quotes = FreePort(), data = FreePort();
            server = Process.Start(new ProcessStartInfo("dotnet",
                $"stubs/StockServer/bin/Debug/net10.0/StockServer.dll --trade-port {trade} --quotes-port {quotes} --data-port {data}")
            { WorkingDirectory = root, UseShellExecute = false });
            // All three ports must accept connections before Site is built and any test can
            // connect.
            foreach (int port in new[] { trade, quotes, data })
                WaitForPort(port);
            Site = new SiteTemp
            {
                Site = "Local", IP = "127.0.0.1", IPPort = trade.ToString(), QuotesIP = "127.0.0.1", QuotesIPPort = quotes.ToString(),
                HistoryQuotesIP = "127.0.0.1", HistoryQuotesIPPort = data.ToString(), StockeUrl = "http://127.0.0.1:" + trade
            };
            ServerHelper.SitePath = Site;
            // After this call, every model the reply helpers post is stored in Posts for WaitFor.
            AppUtils.GetInstance().setMainLoopHandle(Posts);
        }

        /// <summary>Connects the trade client and logs in as LoginViewModel does; returns the posted reply.</summary>
        public ResultLoginModel Login(string user, string password)
        {
            // Each login creates the trade client again through Instance with Site and a MAC
            // string, so a later login replaces the connection.
            ServerHelper.tSClient = TradeServerWSClient.Instance(Site, "AA:BB:CC:DD:EE:FF");
            Assert.True(ServerHelper.tSClient.startServer(false));
            var model = new RequestLoginModel
            {
                code = 1000, serialNum = Guid.NewGuid().ToString(),
                data = new LoginDataModel { macAddress = "AA:BB:CC:DD:EE:FF", password = password, resource = 0, userName = user }
            };
            ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(model));
            // Matching on serialNum keeps an older login reply still in the recorder from being
            // returned.
            var reply = Posts.WaitFor<ResultLoginModel>(r => r.serialNum == model.serialNum);
            if (reply.errorCode == 0)
                UserInfoHelper.UserId = reply.data.userId;
            return reply;
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            // Binding to port 0 lets the OS pick the port, and Stop releases it so the server can
            // bind it.
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        void WaitForPort(int port)
        {
            // Tries up to 300 times with 100 ms pauses, about 30 seconds. It gives up early if the
            // server process has already exited.
            for (int i = 0; i < 300; i++)
            {
                try
                {
                    // A successful connect returns at once, and the using closes the probe
                    // connection.
                    using (new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException) { Thread.Sleep(100); }
                if (server.HasExited) break;
            }
            throw new InvalidOperationException("StockServer did not start on port " + port);
        }

        public void Dispose()
        {
            TradeServerWSClient.Instance().destroy();
            if (!server.HasExited)
                server.Kill();
            server.Dispose();
        }
    }

    /// <summary>Records the states posted to the main loop handle without running the callbacks.</summary>
    public sealed class PostRecorder : SynchronizationContext
    {
        readonly List<object> posted = new List<object>();

        /// <summary>
        /// The callback d is never invoked; only the posted state is kept.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            lock (posted)
            {
                posted.Add(state);
                // PulseAll wakes every WaitFor blocked on the list so it can rescan.
                Monitor.PulseAll(posted);
            }
        }

        public T WaitFor<T>(Func<T, bool> match) where T : class
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            lock (posted)
            {
                while (true)
                {
                    // Each pass scans from the start, so the earliest match wins, including posts
                    // made before WaitFor was called.
                    foreach (object o in posted)
                        if (o is T t && match(t))
                            return t;
                    TimeSpan left = end - DateTime.Now;
                    if (left <= TimeSpan.Zero)
                        throw new TimeoutException("nothing posted as " + typeof(T).Name);
                    // Wait releases the lock so Post can add items. It returns on a pulse or when
                    // the time left runs out, and then the loop rescans.
                    Monitor.Wait(posted, left);
                }
            }
        }

        public void Clear()
        {
            lock (posted) posted.Clear();
        }
    }

    /// <summary>
    /// Every class marked with this collection name shares one fixture instance, and xUnit does not
    /// run their tests in parallel with each other.
    /// </summary>
    [CollectionDefinition("StockServer")]
    public class StockServerCollection : ICollectionFixture<StockServerFixture> { }
}
