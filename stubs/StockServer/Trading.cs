// Trading model of the StockServer stand-in for the broker's trade server: users and watchlists from data.json,
// orders matched against the market price, positions with T+1 sellable volume, trades with commission and stamp
// fees, funds, the funds journal and delivery records, the replies and pushes of the trade socket, and the
// history reports. Everything stays in memory, guarded by Market.Gate.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

class Session
{
    public Conn Conn;
    public User User;
}

class User
{
    public string userId, userName, password, nickName, mobile;
    public double Balance, Realized;
    public List<Session> Sessions = new List<Session>();
    public List<Watch> Watches = new List<Watch>();
    public Dictionary<string, Position> Positions = new Dictionary<string, Position>();
    public List<Order> Orders = new List<Order>();
    public List<Trade> Trades = new List<Trade>();
    public List<FundsRecord> Journal = new List<FundsRecord>();
    public List<Delivery> Deliveries = new List<Delivery>();
}

class Watch
{
    public string contractId { get; set; }
    public string id { get; set; }
    public string userId { get; set; }
}

class Order
{
    public string contractId { get; set; }
    public string contractName { get; set; }
    public string createTime { get; set; }
    public string delegateCode { get; set; }
    public string delegateId { get; set; }
    public int direction { get; set; }
    public int effectVolume { get; set; }
    public string exchangeId { get; set; }
    public string failMessage { get; set; } = "";
    public string remark { get; set; } = "";
    public double price { get; set; }
    public int priceType { get; set; }
    public int state { get; set; }
    public string stateName { get; set; }
    public string updateTime { get; set; }
    public int volume { get; set; }
    public int cancelVolume { get; set; }
    public double freezeFund { get; set; }
    public bool bLast { get; set; }
    /// <summary>Open for matching and cancelling: 1 unfilled, 2 reported, 4 partly filled.</summary>
    [JsonIgnore] public bool IsOpen => state == 1 || state == 2 || state == 4;
}

class Position
{
    [JsonIgnore] public Instrument S;
    /// <summary>Volume bought on BoughtDate, sellable from the next trading day (T+1).</summary>
    [JsonIgnore] public int BoughtToday;
    [JsonIgnore] public DateTime BoughtDate;
    public double averagePrice { get; set; }
    public string contractId => S.Code;
    public string contractName => S.Name;
    public string createTime { get; set; }
    public string delegateId { get; set; } = "";
    public int direction { get; set; } = 1;
    public string exchangeId => S.Ex;
    public string exchangeTradeId { get; set; } = "";
    public int freezeVolume { get; set; }
    public double openCost { get; set; }
    public string positionCode { get; set; }
    public string positionId { get; set; }
    public double price => S.Last;
    public int volume { get; set; }
    public int ableSellVolume => volume - freezeVolume - (BoughtDate == DateTime.Today ? BoughtToday : 0);
    public bool bLast { get; set; }
}

class Trade
{
    public string contractId { get; set; }
    public string contractName { get; set; }
    public string dealTime { get; set; }
    public int direction { get; set; }
    public string exchangeId { get; set; }
    public string exchangeTradeId { get; set; }
    public string positionId { get; set; }
    public double price { get; set; }
    public string tradeCode { get; set; }
    public string tradeId { get; set; }
    public int volume { get; set; }
    public double commissionFee { get; set; }
    public double infoMatchFee { get; set; }
    public double stampFee { get; set; }
    public double totalPrice { get; set; }
    public double transferFee { get; set; }
    public double closeProfit { get; set; }
    public List<object> children { get; set; }
    public bool bLast { get; set; }
}

class FundsRecord
{
    public double beforeMargin { get; set; }
    public double afterMargin { get; set; }
    public double beforeBalance { get; set; }
    public double afterBalance { get; set; }
    public double beforeAllocate { get; set; }
    public double afterAllocate { get; set; }
    public double beforeAllocateBalance { get; set; }
    public double afterAllocateBalance { get; set; }
    public int changeMoneyType { get; set; }
    public double changeMoney { get; set; }
    public int changeType { get; set; }
    public string changeName { get; set; }
    public string createTime { get; set; }
    public string institutionId { get; set; } = "";
    public string institutionName { get; set; } = "";
    public string remark { get; set; }
    public string nickName { get; set; }
    public string userId { get; set; }
    public string userName { get; set; }
}

class Delivery
{
    public double commissionFee { get; set; }
    public string contractId { get; set; }
    public string contractName { get; set; }
    public string createTime { get; set; }
    public string dealTime { get; set; }
    public int direction { get; set; }
    public string fundAccount { get; set; }
    public double happenMoney { get; set; }
    public double infoMatchFee { get; set; }
    public string institutionId { get; set; } = "";
    public string institutionName { get; set; } = "";
    public double lastMoney { get; set; }
    public string nickName { get; set; }
    public double price { get; set; }
    public double stampFee { get; set; }
    public double stockBalance { get; set; }
    public double totalPrice { get; set; }
    public string tradeCode { get; set; }
    public string tradeId { get; set; }
    public double transferFee { get; set; }
    public string userId { get; set; }
    public string userName { get; set; }
    public int volume { get; set; }
}

class Trading
{
    const double CommissionRate = 0.00025, MinCommission = 5, StampRate = 0.0005;
    static readonly string[] ChangeNames = { "", "证券买入", "证券卖出", "交易佣金", "印花税", "撤单解冻" };

    readonly Market market;
    readonly List<User> users = new List<User>();
    int nextId = 1;

    public Trading(Market market, JsonNode data)
    {
        this.market = market;
        foreach (var n in data["users"].AsArray())
        {
            var u = new User
            {
                userId = (string)n["userId"], userName = (string)n["userName"], password = (string)n["password"],
                nickName = (string)n["nickName"], mobile = (string)n["mobile"], Balance = (double)n["funds"]
            };
            foreach (var p in n["positions"]?.AsArray() ?? new JsonArray())
            {
                var pos = Pos(u, market.Stocks.First(s => s.Code == (string)p["code"]));
                pos.volume = (int)p["volume"];
                pos.openCost = Math.Round(pos.volume * (double)p["price"], 2);
                pos.averagePrice = (double)p["price"];
            }
            users.Add(u);
        }
    }

    static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

    static bool IsToday(string time) => DateTime.Parse(time, CultureInfo.InvariantCulture).Date == DateTime.Today;

    static string Reply(int code, int errorCode, string message, string serialNum, object data) =>
        JsonSerializer.Serialize(new { code, errorCode, message, serialNum, data }, Market.Json);

    void Push(User u, int code, object data)
    {
        string text = Reply(code, 0, "", null, data);
        foreach (var s in u.Sessions) s.Conn.Send(text);
    }

    string NewId() => (nextId++).ToString();

    Position Pos(User u, Instrument s)
    {
        if (!u.Positions.TryGetValue(s.Code, out var pos))
        {
            string id = NewId();
            u.Positions[s.Code] = pos = new Position { S = s, positionId = id, positionCode = "P" + id.PadLeft(8, '0'), createTime = Now() };
        }
        return pos;
    }

    object Funds(User u)
    {
        double frozen = u.Orders.Where(o => o.IsOpen).Sum(o => o.freezeFund);
        var held = u.Positions.Values.Where(p => p.volume > 0).ToList();
        double value = Math.Round(held.Sum(p => p.volume * p.price), 2), cost = held.Sum(p => p.openCost);
        double usable = Math.Round(u.Balance - frozen, 2), floating = Math.Round(value - cost, 2);
        return new
        {
            allocate = 0.0, allocateBalance = 0.0, allowGetFunds = usable, allowUseFunds = usable, balance = u.Balance,
            deferredCharges = 0.0, floatingFunds = floating, forceLine = 0.0, frozenFunds = Math.Round(frozen, 2), margin = 0.0,
            openCost = Math.Round(cost, 2), positionValue = value, totalFunds = Math.Round(u.Balance + value, 2), warningLine = 0.0,
            u.userName, marginUsed = 0.0, allocateUsed = 0.0, gainAndLossRate = 0.0, limitLine = 0.0, offsetGainAndLoss = 0.0,
            realWarningLine = 0.0, realForceLine = 0.0, realLimitLine = 0.0, totalProfitLoss = Math.Round(floating + u.Realized, 2),
            useAllocateT1 = 0.0, allocateUsedT1 = 0.0, selfFunds = usable, usePercent = 0, realUsePercent = 0, totalOutInGold = 0.0,
            profitableBalance = 0.0
        };
    }

    /// <summary>Writes a funds journal line; moves the balance unless it only records a release of frozen funds.</summary>
    void Book(User u, int type, double money, string remark, bool moves = true)
    {
        double before = u.Balance;
        if (moves) u.Balance = Math.Round(before + money, 2);
        u.Journal.Add(new FundsRecord
        {
            beforeBalance = before, afterBalance = u.Balance, changeMoney = money, changeMoneyType = money >= 0 ? 1 : 2,
            changeType = type, changeName = ChangeNames[type], createTime = Now(), remark = remark,
            userId = u.userId, userName = u.userName, nickName = u.nickName
        });
    }

    public void Leave(Session ses)
    {
        lock (market.Gate) ses.User?.Sessions.Remove(ses);
    }

    /// <summary>Answers one frame of the trade socket: {"code":int,"data":{...},"serialNum":...}.</summary>
    public void Handle(Session ses, string text)
    {
        JsonObject m = null;
        try { m = JsonNode.Parse(text) as JsonObject; } catch (JsonException) { }
        if (m == null)
        {
            ses.Conn.Send(Reply(0, 1, "请求格式错误", null, null));
            return;
        }
        int code = (int?)m["code"] ?? 0;
        string sn = m["serialNum"]?.ToString();
        var d = m["data"] as JsonObject ?? new JsonObject();
        lock (market.Gate)
        {
            var u = ses.User;
            if (code != 1000 && u == null)
            {
                ses.Conn.Send(Reply(code, 1, "请先登录", sn, null));
                return;
            }
            switch (code)
            {
                case 1000:
                    Login(ses, d, sn);
                    break;
                case 1007:
                    if ((string)d["oldPassword"] != u.password)
                        ses.Conn.Send(Reply(code, 1, "原密码错误", sn, null));
                    else if (string.IsNullOrEmpty((string)d["newPassword"]))
                        ses.Conn.Send(Reply(code, 1, "新密码不能为空", sn, null));
                    else
                    {
                        u.password = (string)d["newPassword"];
                        ses.Conn.Send(Reply(code, 0, "密码修改成功", sn, new { newPassword = u.password, oldPassword = (string)d["oldPassword"], u.userId }));
                    }
                    break;
                case 8001:
                case 4003:
                    var body = market.Stocks.Select((s, i) => new
                    {
                        contractId = s.Code, contractName = s.Name, exchangeId = s.Ex, isBlack = 0, lissectorcd = s.Board,
                        listsector = new[] { "", "主板", "创业板", "中小板", "科创板" }[s.Board], totalShares = s.Shares,
                        bLast = i == market.Stocks.Count - 1, pinyin = s.Pinyin
                    }).ToList();
                    ses.Conn.Send(Reply(code, 0, "", sn, new { totalCount = body.Count, body }));
                    break;
                case 4000:
                    ses.Conn.Send(Reply(code, 0, "", sn, u.Watches));
                    break;
                case 4001:
                case 4002:
                    WatchChange(ses, code, (string)d["contractId"], sn);
                    break;
                case 8010:
                    var held = u.Positions.Values.Where(p => p.volume > 0).ToList();
                    for (int i = 0; i < held.Count; i++) held[i].bLast = i == held.Count - 1;
                    ses.Conn.Send(Reply(code, 0, "", sn, held));
                    break;
                case 8009:
                    var orders = u.Orders.Where(o => IsToday(o.createTime)).ToList();
                    for (int i = 0; i < orders.Count; i++) orders[i].bLast = i == orders.Count - 1;
                    ses.Conn.Send(Reply(code, 0, "", sn, orders));
                    break;
                case 8011:
                    var trades = u.Trades.Where(t => IsToday(t.dealTime)).ToList();
                    for (int i = 0; i < trades.Count; i++) trades[i].bLast = i == trades.Count - 1;
                    ses.Conn.Send(Reply(code, 0, "", sn, trades));
                    break;
                case 1510:
                    ses.Conn.Send(Reply(code, 0, "", sn, Funds(u)));
                    break;
                case 4090:
                    PlaceOrder(ses, d, sn);
                    break;
                case 4091:
                    Cancel(ses, (string)d["delegateId"], sn);
                    break;
                default:
                    ses.Conn.Send(Reply(code, 1, "不支持的请求", sn, null));
                    break;
            }
        }
    }

    void Login(Session ses, JsonObject d, string sn)
    {
        var u = users.FirstOrDefault(x => x.userName == (string)d["userName"]);
        if (u == null || u.password != (string)d["password"])
        {
            ses.Conn.Send(Reply(1000, 1, "用户名或密码错误", sn, null));
            return;
        }
        ses.User?.Sessions.Remove(ses);
        ses.User = u;
        u.Sessions.Add(ses);
        ses.Conn.Send(Reply(1000, 0, "登录成功", sn, new
        {
            u.userId, u.userName, u.nickName, token = Guid.NewGuid().ToString("N"), u.mobile, parentId = "0",
            macAddress = (string)d["macAddress"], resource = (int?)d["resource"] ?? 0
        }));
    }

    void WatchChange(Session ses, int code, string contractId, string sn)
    {
        var u = ses.User;
        var w = u.Watches.FirstOrDefault(x => x.contractId == contractId);
        if (code == 4001)
        {
            if (!market.Stocks.Any(s => s.Code == contractId)) ses.Conn.Send(Reply(code, 1, "合约不存在", sn, null));
            else if (w != null) ses.Conn.Send(Reply(code, 1, "已在自选股中", sn, null));
            else
            {
                u.Watches.Add(w = new Watch { contractId = contractId, id = NewId(), userId = u.userId });
                ses.Conn.Send(Reply(code, 0, "", sn, w));
            }
        }
        else if (w == null) ses.Conn.Send(Reply(code, 1, "不在自选股中", sn, null));
        else
        {
            u.Watches.Remove(w);
            ses.Conn.Send(Reply(code, 0, "", sn, w));
        }
    }

    static double Commission(double amount) => Math.Max(MinCommission, Math.Round(amount * CommissionRate, 2));

    /// <summary>4090: checks funds (buy) or sellable volume (sell), freezes them, then fills what the market allows.</summary>
    void PlaceOrder(Session ses, JsonObject d, string sn)
    {
        var u = ses.User;
        string id = (string)d["contractId"];
        int direction = (int?)d["direction"] ?? 0, priceType = (int?)d["priceType"] ?? 0, volume = (int?)d["volume"] ?? 0;
        double price = (double?)d["price"] ?? 0;
        var s = market.Stocks.FirstOrDefault(x => x.Code == id);
        string error = null;
        double freeze = 0;
        Position pos = null;
        if (s == null) error = "合约不存在";
        else if (direction != 1 && direction != 2) error = "买卖方向错误";
        else if (volume <= 0) error = "委托数量错误";
        else if (priceType != 2 && (price < s.Down || price > s.Up)) error = "委托价格超出涨跌停范围";
        else if (direction == 1)
        {
            double amount = Math.Round((priceType == 2 ? s.Last : price) * volume, 2);
            freeze = amount + Commission(amount);
            if (freeze > Math.Round(u.Balance - u.Orders.Where(o => o.IsOpen).Sum(o => o.freezeFund), 2)) error = "可用资金不足";
        }
        else if (!u.Positions.TryGetValue(id, out pos) || pos.ableSellVolume < volume) error = "可卖数量不足";
        if (error != null)
        {
            ses.Conn.Send(Reply(4090, 1, error, sn, null));
            return;
        }
        string oid = NewId(), now = Now();
        var o = new Order
        {
            contractId = s.Code, contractName = s.Name, exchangeId = s.Ex, createTime = now, updateTime = now, delegateId = oid,
            delegateCode = DateTime.Today.ToString("yyyyMMdd") + oid.PadLeft(6, '0'), direction = direction, price = price,
            priceType = priceType, volume = volume, freezeFund = freeze, state = 2, stateName = "已报"
        };
        u.Orders.Add(o);
        ses.Conn.Send(Reply(4090, 0, "委托已提交", sn, o));
        if (direction == 1) Push(u, 1511, Funds(u));
        else
        {
            pos.freezeVolume += volume;
            Push(u, 8013, pos);
        }
        if (priceType == 2 || Crosses(o, s)) Fill(u, o, s);
    }

    static bool Crosses(Order o, Instrument s) => o.direction == 1 ? s.Last <= o.price : s.Last >= o.price;

    /// <summary>Fills the rest of an order at the market price and pushes the order, trade, position and funds.</summary>
    void Fill(User u, Order o, Instrument s)
    {
        double px = s.Last;
        int vol = o.volume - o.effectVolume - o.cancelVolume;
        double amount = Math.Round(px * vol, 2), fee = Commission(amount), stamp = o.direction == 2 ? Math.Round(amount * StampRate, 2) : 0, profit = 0;
        var pos = Pos(u, s);
        string now = Now(), tid = NewId();
        if (o.direction == 1)
        {
            o.freezeFund = 0;
            Book(u, 1, -amount, "买入" + s.Name + " " + vol + "股");
            Book(u, 3, -fee, "买入佣金");
            if (pos.BoughtDate != DateTime.Today) pos.BoughtToday = 0;
            pos.BoughtToday += vol;
            pos.BoughtDate = DateTime.Today;
            pos.volume += vol;
            pos.openCost = Math.Round(pos.openCost + amount + fee, 2);
        }
        else
        {
            profit = Math.Round(amount - fee - stamp - pos.averagePrice * vol, 2);
            u.Realized += profit;
            Book(u, 2, amount, "卖出" + s.Name + " " + vol + "股");
            Book(u, 3, -fee, "卖出佣金");
            Book(u, 4, -stamp, "卖出印花税");
            pos.freezeVolume -= vol;
            pos.volume -= vol;
            pos.openCost = pos.volume > 0 ? Math.Round(pos.openCost - pos.averagePrice * vol, 2) : 0;
        }
        pos.averagePrice = pos.volume > 0 ? Math.Round(pos.openCost / pos.volume, 3) : 0;
        o.effectVolume += vol;
        o.state = 5;
        o.stateName = "已成";
        o.updateTime = now;
        var t = new Trade
        {
            contractId = s.Code, contractName = s.Name, dealTime = now, direction = o.direction, exchangeId = s.Ex,
            exchangeTradeId = "E" + tid.PadLeft(8, '0'), positionId = pos.positionId, price = px, tradeCode = "T" + tid.PadLeft(8, '0'),
            tradeId = tid, volume = vol, totalPrice = amount, commissionFee = fee, stampFee = stamp, closeProfit = profit,
            children = new List<object>
            {
                new
                {
                    childrenTradeCode = "T" + tid.PadLeft(8, '0') + "-1", contractId = s.Code, contractName = s.Name, dealTime = now,
                    o.delegateId, o.direction, exchangeTradeId = "E" + tid.PadLeft(8, '0'), fundAccount = u.userName, parentId = tid,
                    positionType = 0, price = px, totalPrice = amount, volume = vol
                }
            }
        };
        u.Trades.Add(t);
        double happen = o.direction == 1 ? -(amount + fee) : amount - fee - stamp;
        Deliver(u, o, now, px, vol, amount, fee, stamp, happen, t.tradeCode, tid, pos.volume);
        Push(u, 8012, o);
        Push(u, 8014, t);
        Push(u, 8013, pos);
        Push(u, 1511, Funds(u));
    }

    void Deliver(User u, Order o, string now, double px, int vol, double amount, double fee, double stamp, double happen, string code, string tid, int stock)
    {
        u.Deliveries.Add(new Delivery
        {
            commissionFee = fee, contractId = o.contractId, contractName = o.contractName, createTime = now, dealTime = now,
            direction = o.direction, fundAccount = u.userName, happenMoney = Math.Round(happen, 2), lastMoney = u.Balance, nickName = u.nickName,
            price = px, stampFee = stamp, stockBalance = stock, totalPrice = amount, tradeCode = code, tradeId = tid,
            userId = u.userId, userName = u.userName, volume = vol
        });
    }

    /// <summary>4091: cancels the rest of an open order, releasing its funds or volume.</summary>
    void Cancel(Session ses, string delegateId, string sn)
    {
        var u = ses.User;
        var o = u.Orders.FirstOrDefault(x => x.delegateId == delegateId);
        if (o == null || !o.IsOpen)
        {
            ses.Conn.Send(Reply(4091, 1, o == null ? "委托不存在" : "该委托不可撤单", sn, null));
            return;
        }
        var s = market.Stocks.First(x => x.Code == o.contractId);
        double released = o.freezeFund;
        int rest = o.volume - o.effectVolume;
        string now = Now();
        o.cancelVolume = rest;
        o.freezeFund = 0;
        o.state = 9;
        o.stateName = "已撤";
        o.updateTime = now;
        Book(u, 5, released, "撤单 " + o.delegateCode, false);
        var pos = u.Positions.GetValueOrDefault(o.contractId);
        if (o.direction == 2) pos.freezeVolume -= rest;
        ses.Conn.Send(Reply(4091, 0, "撤单已提交", sn, o));
        Push(u, 8012, o);
        if (o.direction == 1) Push(u, 1511, Funds(u));
        else Push(u, 8013, pos);
    }

    /// <summary>Fills the open limit orders the market price has reached (caller holds Gate).</summary>
    public void Match()
    {
        foreach (var u in users)
            foreach (var o in u.Orders.Where(x => x.IsOpen).ToList())
            {
                var s = market.Stocks.First(x => x.Code == o.contractId);
                if (Crosses(o, s)) Fill(u, o, s);
            }
    }

    /// <summary>History reports, filtered by userId, beginTime/endTime (inclusive days) and changeType; null for an unknown report.</summary>
    public string Report(string name, string text)
    {
        JsonObject q = null;
        try { q = JsonNode.Parse(string.IsNullOrWhiteSpace(text) ? "{}" : text) as JsonObject; } catch (JsonException) { }
        if (q == null) return Reply(0, 1, "请求格式错误", null, null);
        DateTime from = DateTime.MinValue, to = DateTime.MaxValue;
        if (q["beginTime"] != null && !DateTime.TryParse((string)q["beginTime"], CultureInfo.InvariantCulture, out from)
            || q["endTime"] != null && !DateTime.TryParse((string)q["endTime"], CultureInfo.InvariantCulture, out to))
            return Reply(0, 1, "日期格式错误", null, null);
        var types = (q["changeType"] as JsonArray)?.Select(x => (int)x).ToList() ?? new List<int>();
        bool In(string time)
        {
            var day = DateTime.Parse(time, CultureInfo.InvariantCulture).Date;
            return day >= from.Date && day <= to.Date;
        }
        lock (market.Gate)
        {
            var u = users.FirstOrDefault(x => x.userId == (string)q["userId"]);
            if (u == null) return Reply(0, 1, "用户不存在", null, null);
            switch (name)
            {
                case "queryTradeDelegateRecordHistory":
                    var orders = u.Orders.Where(o => In(o.createTime)).ToList();
                    return Reply(0, 0, "", null, new { body = orders, totalCount = orders.Count });
                case "queryTradeDealRecordHistory":
                    var trades = u.Trades.Where(t => In(t.dealTime)).ToList();
                    return Reply(0, 0, "", null, new { body = trades, totalcount = trades.Count });
                case "queryFundsRecordHistory":
                    var records = u.Journal.Where(r => In(r.createTime) && (types.Count == 0 || types.Contains(r.changeType))).ToList();
                    return Reply(0, 0, "", null, new { body = records, totalCount = records.Count });
                case "queryDeliveryListHistoryReport":
                    var deliveries = u.Deliveries.Where(r => In(r.dealTime)).ToList();
                    return Reply(0, 0, "", null, new { body = deliveries, totalCount = deliveries.Count });
                default:
                    return null;
            }
        }
    }
}
