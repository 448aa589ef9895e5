// StockServer: a stand-in for the broker's trade, quote and quote-data servers, which can't be had here.
// It answers what the StockPC client sends, with its own state (users and stocks from data.json, prices on a
// seeded random walk), on 127.0.0.1 only:
//   trade      (--trade-port, 18080):  WebSocket /ws, POST /http/report/*, POST /cache/getSystemSetting, GET /stock/sort/codeList
//   quotes     (--quotes-port, 18081): WebSocket /ws
//   quote data (--data-port, 18082):   GET /appstock/app/minute/query, /appstock/app/fqkline/get, /appstock/app/kline/mkline
using System.Globalization;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Channels;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
int tradePort = 18080, quotesPort = 18081, dataPort = 18082;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    int port = int.Parse(args[i + 1]);
    switch (args[i])
    {
        case "--trade-port": tradePort = port; break;
        case "--quotes-port": quotesPort = port; break;
        case "--data-port": dataPort = port; break;
        default: throw new ArgumentException("unknown option " + args[i]);
    }
}

var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
var market = new Market(data);
var trading = new Trading(market, data);

var trade = NewApp(tradePort);
trade.Map("/ws", async ctx =>
{
    if (!ctx.WebSockets.IsWebSocketRequest) { ctx.Response.StatusCode = 400; return; }
    var ses = new Session { Conn = new Conn(await ctx.WebSockets.AcceptWebSocketAsync()) };
    await ses.Conn.Run(text => trading.Handle(ses, text));
    trading.Leave(ses);
});
trade.MapGet("/", () => Results.Text("StockServer: a stand-in for the broker's web site; online registration is not offered here.", "text/plain; charset=utf-8"));
trade.MapPost("/http/report/{name}", async (HttpContext ctx, string name) =>
{
    string reply = trading.Report(name, await new StreamReader(ctx.Request.Body).ReadToEndAsync());
    return reply == null ? Results.NotFound() : Results.Text(reply, "application/json; charset=utf-8");
});
trade.MapPost("/cache/getSystemSetting", () => Results.Text(JsonSerializer.Serialize(new
{
    code = 0, errorCode = 0, message = "", serialNum = (string)null, data = new { placeOrderPriceType = "1", profitTime = 0 }
}), "application/json; charset=utf-8"));
trade.MapGet("/stock/sort/codeList", (HttpContext ctx) =>
{
    string field = ctx.Request.Query["field"], sortType = ctx.Request.Query["sortType"];
    var codes = market.Sort(field, sortType == "desc");
    return Results.Text(JsonSerializer.Serialize(codes == null
        ? new { retCode = 1, message = "unknown field " + field, data = new List<string>() }
        : new { retCode = 0, message = "", data = codes }), "application/json; charset=utf-8");
});

var quotes = NewApp(quotesPort);
quotes.Map("/ws", async ctx =>
{
    if (!ctx.WebSockets.IsWebSocketRequest) { ctx.Response.StatusCode = 400; return; }
    var qc = new QuoteConn { Conn = new Conn(await ctx.WebSockets.AcceptWebSocketAsync()) };
    market.Join(qc);
    await qc.Conn.Run(text => market.Subscribe(qc, text));
    market.Leave(qc);
});

var quoteData = NewApp(dataPort);
quoteData.MapGet("/appstock/app/minute/query", (HttpContext ctx) => Text(market.Minute(ctx.Request.Query["code"])));
quoteData.MapGet("/appstock/app/fqkline/get", (HttpContext ctx) => KLine(ctx, 4, p => p == "day" ? "qfqday" : "qfqweek"));
quoteData.MapGet("/appstock/app/kline/mkline", (HttpContext ctx) => KLine(ctx, 3, p => p));

_ = Task.Run(async () =>
{
    var random = new Random();
    while (true)
    {
        await Task.Delay(1000 + random.Next(1000));
        try
        {
            lock (market.Gate)
            {
                market.Step(DateTime.Now);
                trading.Match();
                market.PushQuotes();
            }
        }
        catch (Exception e) { Console.Error.WriteLine(e); }
    }
});

await Task.WhenAll(trade.StartAsync(), quotes.StartAsync(), quoteData.StartAsync());
Console.WriteLine($"StockServer on 127.0.0.1: trade {tradePort}, quotes {quotesPort}, quote data {dataPort}");
await Task.WhenAll(trade.WaitForShutdownAsync(), quotes.WaitForShutdownAsync(), quoteData.WaitForShutdownAsync());

static WebApplication NewApp(int port)
{
    var builder = WebApplication.CreateSlimBuilder();
    builder.Logging.SetMinimumLevel(LogLevel.Warning);
    builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
    var app = builder.Build();
    app.UseWebSockets();
    return app;
}

static IResult Text(string text) => text == null ? Results.NotFound() : Results.Text(text, "text/plain; charset=utf-8");

// param = code,period,,[,]count[,qfq]; the count is the 5th field for fqkline and the 4th for mkline.
IResult KLine(HttpContext ctx, int countField, Func<string, string> key)
{
    var p = ctx.Request.Query["param"].ToString().Split(',');
    if (p.Length <= countField || !int.TryParse(p[countField], out int n) || n <= 0) return Results.BadRequest();
    return Text(market.KLine(ctx.Request.Query["_var"], p[0], p[1], key(p[1]), n));
}

/// <summary>One WebSocket connection: frames queued by Send go out in order; each received text frame is handed on.</summary>
class Conn
{
    readonly WebSocket ws;
    readonly Channel<string> outbox = Channel.CreateUnbounded<string>();

    public Conn(WebSocket ws) { this.ws = ws; }

    public void Send(string text) => outbox.Writer.TryWrite(text);

    public async Task Run(Action<string> received)
    {
        var writer = Task.Run(async () =>
        {
            try
            {
                await foreach (var text in outbox.Reader.ReadAllAsync())
                    await ws.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception) { }
        });
        var buffer = new byte[8192];
        var message = new MemoryStream();
        try
        {
            while (true)
            {
                var r = await ws.ReceiveAsync(buffer, CancellationToken.None);
                if (r.MessageType == WebSocketMessageType.Close) break;
                message.Write(buffer, 0, r.Count);
                if (!r.EndOfMessage) continue;
                string text = Encoding.UTF8.GetString(message.ToArray());
                message.SetLength(0);
                try { received(text); } catch (Exception e) { Console.Error.WriteLine(e.Message); }
            }
        }
        catch (WebSocketException) { }
        outbox.Writer.TryComplete();
        await writer;
        try { await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None); } catch (Exception) { }
    }
}
