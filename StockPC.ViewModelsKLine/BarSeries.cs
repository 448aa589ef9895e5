/*
 * Holds candlestick bars and lets indicator code read any price field through a BarData selector.
 * A field can be read from one bar, by position in the series, or counted back with Ago. Lookups
 * by start time go through GetIndex, which Contains reuses. The Open to Volume properties expose
 * each field as a sequence over the bars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StockPC.ViewModelsKLine.Indicator;

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// 一根K线
    /// </summary>
    public class Bar
    {
        public DateTime BeginTime { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Close { get; set; }
        public double Volume { get; set; }
        public double Turnover { get; set; }

        public double this[BarData bardata]
        {
            get
            {
                switch (bardata)
                {
                    case BarData.Open: return Open;
                    case BarData.High: return High;
                    case BarData.Low: return Low;
                    case BarData.Volume: return Volume;
                    case BarData.Turnover: return Turnover;
                    // Any selector not matched above, Close included, falls through to the closing
                    // price.
                    default: return Close;
                }
            }
        }
    }

    /// <summary>
    /// K线序列，按时间从旧到新排列；Ago(0)为最新一根
    /// </summary>
    public class BarSeries : AtsList<Bar>
    {
        public double this[int index, BarData bardata]
        {
            get { return this[index][bardata]; }
        }

        public double Ago(int n, BarData bardata)
        {
            return Ago(n)[bardata];
        }

        public bool Contains(DateTime dateTime)
        {
            return GetIndex(dateTime) >= 0;
        }

        public DateTime GetDateTime(int index)
        {
            return this[index].BeginTime;
        }

        public int GetIndex(DateTime dateTime)
        {
            // Matches on exact DateTime equality, ticks included, and Contains treats any negative
            // result as not found.
            return FindIndex(x => x.BeginTime == dateTime);
        }

        /// <summary>
        /// These are deferred LINQ queries, so each enumeration reads the bars as they are at that
        /// moment.
        /// </summary>
        public IEnumerable<double> Open { get { return this.Select(x => x.Open); } }
        public IEnumerable<double> High { get { return this.Select(x => x.High); } }
        public IEnumerable<double> Low { get { return this.Select(x => x.Low); } }
        public IEnumerable<double> Close { get { return this.Select(x => x.Close); } }
        public IEnumerable<double> Volume { get { return this.Select(x => x.Volume); } }
    }
}
