/*
 * Builds the RSI pane. Three RSI indicators with periods 6, 12 and 24 are computed over the shared
 * bar series. Each indicator is copied into its own line series keyed by bar start time and drawn
 * in its own colour. AddNewBar appends points for bars added since the last call, and
 * UpdateLastBar rewrites the newest point. Both methods recompute all three indicators before
 * reading them. Unlike the MACD pane, values here are read by bar index counted from the oldest
 * bar, not by offset from the newest. A null prices argument leaves every field unset.
 */
using System;
using System.Windows;
using StockPC.ViewModels.Indicator;

namespace StockPC.ViewModels
{
    using System.Windows.Media;
    using Abt.Controls.SciChart;
    using Abt.Controls.SciChart.Model.DataSeries;
    using Abt.Controls.SciChart.Visuals.Axes;
    using Abt.Controls.SciChart.Visuals.TextFormatting;
    using Abt.Controls.SciChart.Visuals.RenderableSeries;


    public class RsiPaneViewModel : BaseChartPaneViewModel
    {
        private RSI rsi6;
        private BarSeries _barSeries;
        private XyDataSeries<DateTime, double> rsiSeries6;
        private RSI rsi12;
        private XyDataSeries<DateTime, double> rsiSeries12;
        private RSI rsi24;
        private XyDataSeries<DateTime, double> rsiSeries24;



        public RsiPaneViewModel(
             CreateMultiPaneStockChartsViewModel parentViewModel, 
             BarSeries prices) : base(parentViewModel)
        {
            if (prices == null) return;

            _barSeries = prices;

            rsi6 = new RSI(prices, 6);
            rsi6.Calculate();

            rsiSeries6 = new XyDataSeries<DateTime, double> { SeriesName ="RSI6" };

            // Validity is checked for each indicator on its own, so one line can stay empty while
            // the others fill.
            if (rsi6.IsValid)
                for (int i = 0; i < prices.Count; i++)
                {
                    // rsi6[i] counts from the oldest bar, the same as prices[i], so point i lines
                    // up with bar i's start time.
                    rsiSeries6.Append(prices[i].BeginTime, rsi6[i]);
                }
            IsShowList = Visibility.Visible;

            rsi12 = new RSI(prices, 12);
            rsi12.Calculate();

            rsiSeries12 = new XyDataSeries<DateTime, double> { SeriesName = "RSI12" };

            if (rsi12.IsValid)
                for (int i = 0; i < prices.Count; i++)
                {
                    rsiSeries12.Append(prices[i].BeginTime, rsi12[i]);
                }

            rsi24 = new RSI(prices, 24);
            rsi24.Calculate();

            rsiSeries24 = new XyDataSeries<DateTime, double> { SeriesName = "RSI24" };

            if (rsi24.IsValid)
                for (int i = 0; i < prices.Count; i++)
                {
                    rsiSeries24.Append(prices[i].BeginTime, rsi24[i]);
                }


            ChartSeriesViewModels.Add(new ChartSeriesViewModel(rsiSeries6,
                                                               new FastLineRenderableSeries
                                                               {
                                                                   SeriesColor = Colors.Yellow,
                                                               }));
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(rsiSeries12,
                                                               new FastLineRenderableSeries
                                                               {
                                                                   SeriesColor = (Color)ColorConverter.ConvertFromString("#00e6e6"),
                                                               }));
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(rsiSeries24,
                                                               new FastLineRenderableSeries
                                                               {
                                                                   SeriesColor = Colors.Blue,
                                                               }));
            
            // Values are shown with one decimal; no X-axis format is set in this pane.
            YAxisTextFormatting = "0.0";
            Height = 200;
        }

        internal override void AddNewBar()
        {

            // Only the RSI6 count decides whether there are new bars. Each loop below starts from
            // its own series count, so a series left empty earlier because its indicator was
            // invalid is filled from index 0 once that indicator becomes valid.
            if (rsiSeries6.Count < _barSeries.Count)
            {
                // All three indicators are recalculated before any is read, so the values taken by
                // index include the new bars.
                rsi6.Calculate();
                rsi12.Calculate();
                rsi24.Calculate();

                if (rsi6.IsValid)
                    for(int i = rsiSeries6.Count; i < _barSeries.Count; i++)
                    {
                        rsiSeries6.Append(_barSeries[i].BeginTime, rsi6[i]);
                    }
                if (rsi12.IsValid)
                    for(int i = rsiSeries12.Count; i < _barSeries.Count; i++ )
                    {
                        rsiSeries12.Append(_barSeries[i].BeginTime, rsi12[i]);
                    }
                if (rsi24.IsValid)
                    for(int i = rsiSeries24.Count; i < _barSeries.Count; i++ )
                    {
                        rsiSeries24.Append(_barSeries[i].BeginTime, rsi24[i]);
                    }
            }
        }

        internal override void UpdateLastBar()
        {
            rsi6.Calculate();
            rsi12.Calculate();
            rsi24.Calculate();
            // i is the newest bar, read from every indicator by the same index.
            int i = _barSeries.Count - 1;
            // Each series is overwritten only when its own indicator is valid, separately from the
            // other two.
            if (rsi6.IsValid)
                rsiSeries6.Update(_barSeries[i].BeginTime, rsi6[i]);
            if (rsi12.IsValid)
                rsiSeries12.Update(_barSeries[i].BeginTime, rsi12[i]);
            if (rsi24.IsValid)
                rsiSeries24.Update(_barSeries[i].BeginTime, rsi24[i]);
            

        }
    }
}
