namespace StockPC.Models
{
    /// <summary>
    /// Live quote for one contract. The short property names are the feed keys and must stay as
    /// they are.
    /// </summary>
    public class QuotationEntity
    {
        /// <summary>
        /// 交易时间段 可能有多节
        /// </summary>
        public string sd { set; get; }
        /// <summary>
        /// 交易结束时间段
        /// </summary>
        public string ed { set; get; }
        /// <summary>
        /// 合约
        /// </summary>
        public string sn { set; get; }
        /// <summary>
        /// 新
        /// </summary>
        public double tp { set; get; }
        /// <summary>
        /// 昨日收盘
        /// </summary>
        public double ytp { set; get; }
        /// <summary>
        /// 现价
        /// </summary>
        public double cp { set; get; }
        /// <summary>
        /// 今成交量
        /// </summary>
        public double tmp { set; get; }
        /// <summary>
        /// 今成交额
        /// </summary>
        public double tip { set; get; }
        /// <summary>
        /// 结算均价
        /// </summary>
        public double cbp { set; get; }
        /// <summary>
        /// 今结算价
        /// </summary>
        public double csp { set; get; }
        /// <summary>
        /// 持买单数
        /// </summary>
        public double dsn { set; get; }
        /// <summary>
        /// 持卖单数
        /// </summary>
        public double dsm { set; get; }
        /// <summary>
        /// Five bid and five ask fields, each with a matching p-suffixed partner. They are all
        /// doubles and are not checked here.
        /// </summary>
        public double b1 { set; get; }
        public double b1p { set; get; }
        public double b2 { set; get; }
        public double b2p { set; get; }
        public double b3 { set; get; }
        public double b3p { set; get; }
        public double b4 { set; get; }
        public double b4p { set; get; }
        public double b5 { set; get; }
        public double b5p { set; get; }
        public double s1 { set; get; }
        public double s1p { set; get; }
        public double s2 { set; get; }
        public double s2p { set; get; }
        public double s3 { set; get; }
        public double s3p { set; get; }
        public double s4 { set; get; }
        public double s4p { set; get; }
        public double s5 { set; get; }
        public double s5p { set; get; }
        /// <summary>
        /// 今涨停板价
        /// </summary>
        public double pul { set; get; }
        /// <summary>
        /// 今跌停板价
        /// </summary>
        public double pdl { set; get; }
        /// <summary>
        /// 日期
        /// </summary>
        public string Date { set; get; }
        /// <summary>
        /// 时间
        /// </summary>
        public string Time { set; get; }
        /// <summary>
        /// 行情服务器时间
        /// </summary>
        public string st { set; get; }
        /// <summary>
        /// An int tag. Its values are set outside this class.
        /// </summary>
        public int type { set; get; }
        public string pinyin { set; get; }
        public int lissectorcd { set; get; }
    }
    /// <summary>
    /// Index quote. It uses different keys from QuotationEntity, so one entity cannot read both
    /// kinds of feed.
    /// </summary>
    public class QuotationEntityIdex
    {
        /// <summary>
        /// 交易时间段 可能有多节
        /// </summary>
        public string sd { set; get; }
        /// <summary>
        /// 交易结束时间段
        /// </summary>
        public string ed { set; get; }
        /// <summary>
        /// 合约
        /// </summary>
        public string sn { set; get; }
        /// <summary>
        /// 新
        /// </summary>
        public double jk { set; get; }
        /// <summary>
        /// 昨日领先
        /// </summary>
        public double zs { set; get; }
        /// <summary>
        /// 现价
        /// </summary>
        public double cps { set; get; }
        /// <summary>
        /// 最高领先
        /// </summary>
        public double zg { set; get; }
        /// <summary>
        /// 最低领先
        /// </summary>
        public double zd { set; get; }
        /// <summary>
        /// 持买单数
        /// </summary>
        public double dsn { set; get; }
        /// <summary>
        /// 持卖单数
        /// </summary>
        public double dsm { set; get; }
        /// <summary>
        /// 日期
        /// </summary>
        public string Date { set; get; }
        /// <summary>
        /// 时间
        /// </summary>
        public string Time { set; get; }
        public int type { set; get; }
        public string pinyin { get; set; }
        public int lissectorcd { set; get; }
    }

    /// <summary>
    /// A site list whose entries give a name and several addresses.
    /// </summary>
    public class ResultStockSiteModel
    {
        public System.Collections.Generic.List<StockSiteModel> sites { get; set; }
    }
    public class StockSiteModel
    {
        public string name { get; set; }

        public string quote { get; set; }

        public string trade { get; set; }

        public string report { get; set; }

        public string data { get; set; }
    }
}
