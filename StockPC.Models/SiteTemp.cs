/*
 * Holds a site name with trade, quote and history quote addresses, each split into IP and port
 * strings, plus a URL.
 */
namespace StockPC.Models
{
    public class SiteTemp
    {
        public string Site { get; set; }

        public string IP { get; set; }

        public string IPPort { get; set; }

        public string QuotesIP { get; set; }

        public string QuotesIPPort { get; set; }

        public string HistoryQuotesIP { get; set; }

        public string HistoryQuotesIPPort { get; set; }

        public string StockeUrl { get; set; }
    }
}
