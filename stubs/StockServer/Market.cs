// Market model of the StockServer stand-in for the broker's quote and quote-data servers: the stocks and
// indexes of data.json, a price per instrument that moves by a random walk seeded from its code, the quotes
// pushed to the quote socket, and the minute and K-line text of the quote-data paths. Past days are rebuilt
// from a seed per code and day, so each request sees the same history; today runs live.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>One minute point: open, high, low, close and volume in shares.</summary>
class Pt { public double O, H, L, C, V; }

class Bar { public DateTime T; public double O, H, L, C, V; }

class Instrument
{
    public string Code, Name, Ex, Pinyin;
    public int Board;
    public double Shares, PrevClose, Amount;
    public bool IsIndex;
    public int Seed;
    public Random Rng;
    /// <summary>Closes[k]: close of the k-th trading day before today (Closes[0] = PrevClose).</summary>
    public double[] Closes;
    public Bar[] DayBars;
    /// <summary>Today's minute points, index as Market.Index.</summary>
    public List<Pt> Today = new List<Pt>();
    public double[] BidVol = new double[5], AskVol = new double[5];

    public string Key => Ex + Code;
    public double Limit => Board == 2 || Board == 4 ? 0.2 : 0.1;
    public double Up => Math.Round(PrevClose * (1 + Limit), 2);
    public double Down => Math.Round(PrevClose * (1 - Limit), 2);
    public double Last => Today[^1].C;
    public double Open => Today[0].O;
    public double High => Today.Max(p => p.H);
    public double Low => Today.Min(p => p.L);
    public double Volume => Today.Sum(p => p.V);

    /// <summary>Bid (or ask) price of level i (1-5); 0 beyond the day's limits.</summary>
    public double Level(int i, bool bid)
    {
        double p = Math.Round(bid ? Last - 0.01 * (i - 1) : Last + 0.01 * i, 2);
        return p < Down || p > Up ? 0 : p;
    }
}

class QuoteConn
{
    public Conn Conn;
    public HashSet<string> Keys = new HashSet<string>();
}

class Market
{
    public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    const int HistoryDays = 2600;
    const double Sigma = 0.0013;

    /// <summary>Guards all market and trading state.</summary>
    public readonly object Gate = new object();
    public readonly List<Instrument> Stocks = new List<Instrument>(), Indexes = new List<Instrument>();
    public readonly Dictionary<string, Instrument> ByKey = new Dictionary<string, Instrument>();
    readonly List<QuoteConn> conns = new List<QuoteConn>();
    readonly DateTime today = DateTime.Today;
    /// <summary>days[k]: the k-th weekday before today.</summary>
    readonly DateTime[] days = new DateTime[HistoryDays];

    public IEnumerable<Instrument> All => Stocks.Concat(Indexes);

    public Market(JsonNode data)
    {
        var d = today;
        for (int k = 0; k < HistoryDays; k++)
        {
            do d = d.AddDays(-1); while (d.DayOfWeek == DayOfWeek.Saturday || d.DayOfWeek == DayOfWeek.Sunday);
            days[k] = d;
        }
        foreach (var n in data["stocks"].AsArray()) Stocks.Add(Add(n, false));
        foreach (var n in data["indexes"].AsArray()) Indexes.Add(Add(n, true));
    }

    Instrument Add(JsonNode n, bool index)
    {
        var s = new Instrument
        {
            Code = (string)n["code"], Name = (string)n["name"], Ex = (string)n["ex"], Pinyin = (string)n["pinyin"],
            Board = (int)n["board"], Shares = (double)n["shares"], PrevClose = (double)n["prevClose"], IsIndex = index
        };
        s.Seed = int.Parse(s.Code) * 2 + (s.Ex == "sh" ? 0 : 1);
        s.Closes = new double[HistoryDays + 1];
        s.Closes[0] = s.PrevClose;
        for (int k = 0; k < HistoryDays; k++)
            s.Closes[k + 1] = Math.Max(0.01, Math.Round(s.Closes[k] / (1 + DayReturn(s, DayRandom(s, days[k]))), 2));
        s.DayBars = new Bar[HistoryDays];
        var r = DayRandom(s, today);
        DayReturn(s, r);
        s.Today = Path(s, r, s.PrevClose, Index(DateTime.Now) + 1, 0);
        s.Amount = s.Today.Sum(p => p.V * p.C);
        s.Rng = new Random(s.Seed);
        Levels(s);
        ByKey[s.Key] = s;
        return s;
    }

    Random DayRandom(Instrument s, DateTime day) => new Random(unchecked(s.Seed * 7919 + DateOnly.FromDateTime(day).DayNumber));

    double DayReturn(Instrument s, Random r) => Math.Clamp(Gauss(r) * 0.02, -s.Limit * 0.9, s.Limit * 0.9);

    static double Gauss(Random r) => Math.Sqrt(-2 * Math.Log(1 - r.NextDouble())) * Math.Cos(2 * Math.PI * r.NextDouble());

    double MinuteVolume(Instrument s, Random r, double part) =>
        Math.Max(100, Math.Round(s.Shares * 0.01 / 240 * part * (0.3 + 1.4 * r.NextDouble()) / 100) * 100);

    /// <summary>
    /// Minute points of one day: a gap open from the previous close, then a walk within the day's limits.
    /// With a close given (past days) the walk is bent to end on it.
    /// </summary>
    List<Pt> Path(Instrument s, Random r, double prev, int count, double close)
    {
        double lo = Math.Round(prev * (1 - s.Limit), 2), hi = Math.Round(prev * (1 + s.Limit), 2);
        double open = Math.Clamp(prev * Math.Exp(Gauss(r) * 0.005), lo, hi);
        var w = new double[count];
        for (int i = 1; i < count; i++) w[i] = w[i - 1] + Gauss(r) * Sigma;
        var pts = new List<Pt>(count);
        for (int i = 0; i < count; i++)
        {
            double bend = close > 0 && count > 1 ? i / (double)(count - 1) * (Math.Log(close / open) - w[count - 1]) : 0;
            double c = Math.Round(Math.Clamp(open * Math.Exp(w[i] + bend), lo, hi), 2);
            double o = i == 0 ? c : pts[i - 1].C;
            pts.Add(new Pt { O = o, C = c, H = Math.Max(o, c), L = Math.Min(o, c), V = MinuteVolume(s, r, 1) });
        }
        return pts;
    }

    List<Pt> PastPath(Instrument s, int k)
    {
        var r = DayRandom(s, days[k]);
        DayReturn(s, r);
        return Path(s, r, s.Closes[k + 1], 241, s.Closes[k]);
    }

    /// <summary>Minute point of a time: 0 = 09:30, 1-120 = 09:31-11:30, 121-240 = 13:01-15:00.</summary>
    public static int Index(DateTime t)
    {
        double m = t.TimeOfDay.TotalMinutes;
        if (m < 570) return 0;
        if (m < 690) return (int)(m - 570);
        if (m < 780) return 120;
        if (m < 900) return 121 + (int)(m - 780);
        return 240;
    }

    static TimeSpan Label(int i) => TimeSpan.FromMinutes(i <= 120 ? 570 + i : 780 + i - 120);

    void Levels(Instrument s)
    {
        for (int i = 0; i < 5; i++)
        {
            s.BidVol[i] = s.Level(i + 1, true) > 0 ? (1 + s.Rng.Next(500)) * 100 : 0;
            s.AskVol[i] = s.Level(i + 1, false) > 0 ? (1 + s.Rng.Next(500)) * 100 : 0;
        }
    }

    /// <summary>One tick: every price takes a step of its walk, with some volume, in the current minute.</summary>
    public void Step(DateTime now)
    {
        int idx = Index(now);
        foreach (var s in All)
        {
            var p = s.Today[^1];
            while (s.Today.Count <= idx) s.Today.Add(p = new Pt { O = p.C, H = p.C, L = p.C, C = p.C });
            double c = Math.Round(Math.Clamp(p.C * Math.Exp(Gauss(s.Rng) * Sigma), s.Down, s.Up), 2);
            double v = MinuteVolume(s, s.Rng, 1.0 / 30);
            p.C = c;
            p.H = Math.Max(p.H, c);
            p.L = Math.Min(p.L, c);
            p.V += v;
            s.Amount += v * c;
            Levels(s);
        }
    }

    public string Quote(Instrument s, DateTime now)
    {
        string date = now.ToString("yyyy-MM-dd"), time = now.ToString("HH:mm:ss");
        if (s.IsIndex)
            return JsonSerializer.Serialize(new
            {
                sd = s.Code, ed = s.Ex, sn = s.Name, jk = s.Open, zs = s.PrevClose, cps = s.Last, zg = s.High, zd = s.Low,
                dsn = s.Volume, dsm = Math.Round(s.Amount, 2), Date = date, Time = time, type = 3, pinyin = s.Pinyin, lissectorcd = s.Board
            }, Json);
        return JsonSerializer.Serialize(new
        {
            sd = s.Code, ed = s.Ex, sn = s.Name, tp = s.Open, ytp = s.PrevClose, cp = s.Last, tmp = s.High, tip = s.Low,
            cbp = s.Level(1, true), csp = s.Level(1, false), dsn = s.Volume, dsm = Math.Round(s.Amount, 2),
            b1 = s.BidVol[0], b1p = s.Level(1, true), b2 = s.BidVol[1], b2p = s.Level(2, true), b3 = s.BidVol[2], b3p = s.Level(3, true),
            b4 = s.BidVol[3], b4p = s.Level(4, true), b5 = s.BidVol[4], b5p = s.Level(5, true),
            s1 = s.AskVol[0], s1p = s.Level(1, false), s2 = s.AskVol[1], s2p = s.Level(2, false), s3 = s.AskVol[2], s3p = s.Level(3, false),
            s4 = s.AskVol[3], s4p = s.Level(4, false), s5 = s.AskVol[4], s5p = s.Level(5, false),
            pul = s.Up, pdl = s.Down, Date = date, Time = time, st = date + " " + time, type = 1, pinyin = s.Pinyin, lissectorcd = s.Board
        }, Json);
    }

    // Quote socket: RequestDataEntity {"type":"1"|"2"|"3","data":"sh600000,sz000001"}.

    public void Join(QuoteConn c) { lock (Gate) conns.Add(c); }

    public void Leave(QuoteConn c) { lock (Gate) conns.Remove(c); }

    /// <summary>Type 1 subscribes stocks, 2 unsubscribes, 3 subscribes indexes; a new key gets its snapshot at once.</summary>
    public void Subscribe(QuoteConn c, string text)
    {
        JsonNode m;
        try { m = JsonNode.Parse(text); } catch (JsonException) { return; }
        string type = m?["type"]?.ToString(), keys = m?["data"]?.ToString() ?? "";
        lock (Gate)
        {
            foreach (var key in keys.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                if (type == "2") c.Keys.Remove(key);
                else if (ByKey.TryGetValue(key, out var s) && s.IsIndex == (type == "3") && c.Keys.Add(key))
                    c.Conn.Send(Quote(s, DateTime.Now));
            }
        }
    }

    /// <summary>Pushes each connection the quotes of its keys (caller holds Gate).</summary>
    public void PushQuotes()
    {
        var now = DateTime.Now;
        var quotes = new Dictionary<string, string>();
        foreach (var c in conns)
            foreach (var key in c.Keys)
            {
                if (!quotes.TryGetValue(key, out var q)) quotes[key] = q = Quote(ByKey[key], now);
                c.Conn.Send(q);
            }
    }

    // Quote data (the minute and K-line paths).

    /// <summary>Today's minutes: "min_data_{code}=" + {"code":0,"data":{code:{"data":{"date","data":["HHmm price cumVolume"]}}}}.</summary>
    public string Minute(string code)
    {
        lock (Gate)
        {
            if (code == null || !ByKey.TryGetValue(code, out var s)) return null;
            var lines = new JsonArray();
            double cum = 0;
            for (int i = 0; i < s.Today.Count; i++)
            {
                cum += s.Today[i].V;
                lines.Add($"{Label(i):hhmm} {s.Today[i].C:F2} {OutVolume(s, cum)}");
            }
            var day = new JsonObject { ["date"] = today.ToString("yyyyMMdd"), ["data"] = lines };
            var body = new JsonObject { ["code"] = 0, ["data"] = new JsonObject { [code] = new JsonObject { ["data"] = day } } };
            return "min_data_" + code + "=" + body.ToJsonString(Json);
        }
    }

    /// <summary>Volume as the feed gives it: shares on the STAR board (4), else lots of 100.</summary>
    static double OutVolume(Instrument s, double shares) => s.Board == 4 ? shares : Math.Round(shares / 100);

    /// <summary>
    /// K-line text: var + "=" + {"code":0,"data":{code:{key:[[time,open,close,high,low,volume]...]}}}, the newest
    /// n bars of the period (day, week, m5, m30, m60) in ascending time.
    /// </summary>
    public string KLine(string var, string code, string period, string key, int n)
    {
        lock (Gate)
        {
            if (code == null || !ByKey.TryGetValue(code, out var s)) return null;
            var bars = new List<Bar>();
            if (period == "day") bars.AddRange(Daily(s).Take(n));
            else if (period == "week")
            {
                DateTime week = default;
                Bar cur = null;
                foreach (var b in Daily(s))
                {
                    var w = b.T.AddDays(-(((int)b.T.DayOfWeek + 6) % 7));
                    if (cur == null || w != week)
                    {
                        if (bars.Count == n) break;
                        bars.Add(cur = new Bar { T = b.T, C = b.C, H = b.H, L = b.L });
                        week = w;
                    }
                    cur.O = b.O;
                    cur.H = Math.Max(cur.H, b.H);
                    cur.L = Math.Min(cur.L, b.L);
                    cur.V += b.V;
                }
            }
            else if (period == "m5" || period == "m30" || period == "m60")
            {
                int size = int.Parse(period[1..]);
                bars.AddRange(Buckets(today, s.Today, size));
                for (int k = 0; bars.Count < n && k < HistoryDays; k++) bars.AddRange(Buckets(days[k], PastPath(s, k), size));
                bars = bars.Take(n).ToList();
            }
            else return null;
            string format = period == "day" || period == "week" ? "yyyy-MM-dd" : "yyyyMMddHHmm";
            var rows = new JsonArray();
            for (int i = bars.Count - 1; i >= 0; i--)
            {
                var b = bars[i];
                rows.Add(new JsonArray(b.T.ToString(format), b.O.ToString("F2"), b.C.ToString("F2"), b.H.ToString("F2"),
                    b.L.ToString("F2"), OutVolume(s, b.V).ToString(CultureInfo.InvariantCulture)));
            }
            var body = new JsonObject { ["code"] = 0, ["msg"] = "", ["data"] = new JsonObject { [code] = new JsonObject { [key] = rows } } };
            return var + "=" + body.ToJsonString(Json);
        }
    }

    /// <summary>Day bars, newest first: today, then past days.</summary>
    IEnumerable<Bar> Daily(Instrument s)
    {
        yield return Aggregate(today, s.Today);
        for (int k = 0; k < HistoryDays; k++)
            yield return s.DayBars[k] ??= Aggregate(days[k], PastPath(s, k));
    }

    static Bar Aggregate(DateTime t, List<Pt> pts) => new Bar
    {
        T = t, O = pts[0].O, C = pts[^1].C, H = pts.Max(p => p.H), L = pts.Min(p => p.L), V = pts.Sum(p => p.V)
    };

    /// <summary>Minute bars of one day, newest first, each stamped with its start (09:30, 09:35 ... 14:55 for m5).</summary>
    static IEnumerable<Bar> Buckets(DateTime day, List<Pt> pts, int size)
    {
        var bars = new List<Bar>();
        for (int i = 0; i < pts.Count; i++)
        {
            int j = Math.Max(0, i - 1) / size, start = j * size;
            var p = pts[i];
            if (bars.Count <= j)
                bars.Add(new Bar { T = day + TimeSpan.FromMinutes(start < 120 ? 570 + start : 780 + start - 120), O = p.O, H = p.H, L = p.L });
            var b = bars[j];
            b.C = p.C;
            b.H = Math.Max(b.H, p.H);
            b.L = Math.Min(b.L, p.L);
            b.V += p.V;
        }
        bars.Reverse();
        return bars;
    }

    /// <summary>
    /// Every code, indexes included, ordered by a quote field; null for an unknown field. The client keeps the
    /// codes of the one list it sorts, by bare code, so a code held by a stock and an index (000001) goes out
    /// once, after the stocks and the indexes ranked before it, and the order holds within either list.
    /// </summary>
    public List<string> Sort(string field, bool desc)
    {
        Func<Instrument, double> f = field switch
        {
            "cgp" => s => (s.Last - s.PrevClose) / s.PrevClose,
            "cp" => s => s.Last,
            "cg" => s => s.Last - s.PrevClose,
            "dsn" => s => s.Volume,
            "ytp" => s => s.PrevClose,
            "tp" => s => s.Open,
            "tmp" => s => s.High,
            "tip" => s => s.Low,
            "dsm" => s => s.Amount,
            "b1p" => s => s.IsIndex ? 0 : s.Level(1, true),
            "s1p" => s => s.IsIndex ? 0 : s.Level(1, false),
            "b1" => s => s.IsIndex ? 0 : s.BidVol[0],
            "s1" => s => s.IsIndex ? 0 : s.AskVol[0],
            "ap" => s => (s.High - s.Low) / s.PrevClose,
            "tmc" => s => s.Last * s.Shares,
            _ => null
        };
        if (f == null) return null;
        lock (Gate)
        {
            Func<IEnumerable<Instrument>, List<string>> order = l => (desc ? l.OrderByDescending(f) : l.OrderBy(f)).Select(s => s.Code).ToList();
            List<string> list = new List<string>(), stocks = order(Stocks);
            foreach (var code in order(Indexes))
            {
                int at = stocks.IndexOf(code) + 1;
                list.AddRange(stocks.Take(at));
                stocks.RemoveRange(0, at);
                if (!list.Contains(code)) list.Add(code);
            }
            list.AddRange(stocks);
            return list;
        }
    }
}
