/*
 * Builds short bar series by hand and checks MACD, RSI and BOLL against values worked out from
 * their closes, then changes the last close and calls Calculate again to show the newest bar is
 * recomputed in place.
 */
using System;
using System.Linq;
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.Indicator;
using Xunit;

namespace StockPC.Tests
{
    /// <summary>
    /// The K-line indicators as the chart panes read them, over bars made here; expected values
    /// are worked out by hand.
    /// </summary>
    public class IndicatorTests
    {
        /// <summary>
        /// Each bar is flat, with open, high, low and close all equal to the given value, so only
        /// the closes drive the indicators.
        /// </summary>
        static BarSeries Bars(params double[] closes)
        {
            var bars = new BarSeries();
            bars.AddRange(closes.Select((c, i) => new Bar { BeginTime = new DateTime(2024, 1, 1).AddDays(i), Open = c, High = c, Low = c, Close = c, Volume = 100 }));
            return bars;
        }

        [Fact]
        public void Macd_DifDeaAndHistogram_FollowTheEmasAndTheLiveLastBar()
        {
            var bars = Bars(10, 10, 13);
            var macd = new MACD(bars, 12, 26, 9);
            macd.Calculate();
            // EMA12 = 10 + 3*2/13, EMA26 = 10 + 3*2/27; DEA = 0 + DIF*2/10; bar = 2*(DIF-DEA).
            double dif = 6.0 / 13 - 6.0 / 27;
            // Index 0 is the newest bar, and DIF(1) is the bar before it, where closes 10 and 10
            // leave both EMAs at 10.
            Assert.Equal(0, macd.DIF(1), 6);
            Assert.Equal(dif, macd.DIF(0), 5);
            Assert.Equal(dif * 0.2, macd.DEA(0), 5);
            // The histogram is 2*(DIF-DEA) = 2*0.8*DIF.
            Assert.Equal(1.6 * dif, macd.Ago(0), 5);

            bars[2].Close = 16;
            macd.Calculate();
            dif = 12.0 / 13 - 12.0 / 27;
            Assert.Equal(dif, macd.DIF(0), 5);
            Assert.Equal(1.6 * dif, macd.Ago(0), 5);
        }

        [Fact]
        public void Rsi_IsReadPerBarAndFollowsTheLiveLastBar()
        {
            var bars = Bars(10, 12, 11, 14);
            var rsi = new RSI(bars, 3);
            rsi.Calculate();
            // Gains/losses over the last 3 changes: (2,0,0)/(0,0,1) at bar 2, (2,0,3)/(0,1,0) at bar 3.
            Assert.Equal(50, rsi[1], 6);
            Assert.Equal(200.0 / 3, rsi[2], 5);
            Assert.Equal(250.0 / 3, rsi[3], 5);

            bars[3].Close = 8;
            rsi.Calculate();
            // The last change becomes -3, so gains of 2 and losses of 1+3 give 2/6 of 100.
            Assert.Equal(100.0 / 3, rsi[3], 5);
        }

        [Fact]
        public void Boll_MiddleIsTheMovingAverageAndBandsAreTwoDeviations()
        {
            var boll = new BOLL(Bars(1, 3), 3, 2);
            boll.Calculate();
            // Two bars are fewer than the period of 3.
            Assert.False(boll.IsValid);

            var bars = Bars(1, 3, 5, 7);
            boll = new BOLL(bars, 3, 2);
            boll.Calculate();
            // Before a full period the bars so far are used: bar 1 has mean 2 and deviation 1.
            Assert.Equal(1, boll.Upper(0), 6);
            Assert.Equal(2, boll[1], 6);
            Assert.Equal(4, boll.Upper(1), 6);
            Assert.Equal(0, boll.Lower(1), 6);
            Assert.Equal(5, boll[3], 6);
            // Closes 3, 5 and 7 give mean 5 and population variance (4+0+4)/3.
            Assert.Equal(5 + 2 * Math.Sqrt(8.0 / 3), boll.Upper(3), 5);

            bars[3].Close = 10;
            boll.Calculate();
            Assert.Equal(6, boll[3], 6);
            // Closes 3, 5 and 10 give mean 6 and variance (9+1+16)/3.
            Assert.Equal(6 - 2 * Math.Sqrt(26.0 / 3), boll.Lower(3), 5);
        }
    }
}
