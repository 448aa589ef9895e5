/*
 * Builds the RSI chart pane from a bar series, with three lines for periods 6, 12 and 24. Each
 * period has its own indicator and chart series. Each indicator is calculated over the shared
 * bars, and its series is filled only when that indicator reports it is valid. AddNewBar and
 * UpdateLastBar re-run all three indicators over the same bar list and then append or rewrite
 * points, checking each period's validity on its own.
 */
using System;
using System.Linq;
using System.Windows.Media;

using Abt.Controls.SciChart;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Example;
using Abt.Controls.SciChart.Example.Drawing;
using Abt.Controls.SciChart.Example.Tutorial;
using Abt.Controls.SciChart.Example.ViewModelFiles;
using Abt.Controls.SciChart.Example.Viewmodels;
using Abt.Controls.SciChart.Example.Viewmodels.SciChart2DExample;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.Annotations;
using Abt.Controls.SciChart.Visuals.Axes;
using System.Windows;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using Abt.Controls.SciChart.Visuals.Webcontrols;
using StockPC.Models;
using StockPC.ViewModelsKLine.Indicator;

namespace StockPC.ViewModelsKLine
{
    public class RsiPaneViewModel : BaseChartPaneViewModel
    {
        private BarSeries _barSeries;

        /// <summary>
        /// Unlike the MACD indicator, RSI values are read by forward bar index, so rsi6[i] belongs
        /// to prices[i].
        /// </summary>
        RSI rsi6;
        private XyDataSeries<DateTime, double> rsiSeries6;

        RSI rsi12;
        private XyDataSeries<DateTime, double> rsiSeries12;

        RSI rsi24;
        private XyDataSeries<DateTime, double> rsiSeries24;

        public RsiPaneViewModel(CreateMultiPaneStockChartsViewModel parentViewModel, BarSeries prices) : base(parentViewModel)
        {
            // With no prices, the pane is left with no series and none of the indicators are
            // created.
            if (prices == null)
            {
                return;
            }

            _barSeries = prices;

            rsi6 = new RSI(prices, 6);
            rsi6.Calculate();

            rsiSeries6 = new XyDataSeries<DateTime, double>();
            rsiSeries6.SeriesName = "RSI6";
            // Validity is checked per period, so one RSI line can be filled while another stays
            // empty.
            if (rsi6.IsValid)
            {
                for (int i = 0; i < prices.Count; ++i)
                {
                    rsiSeries6.Append(prices[i].BeginTime, rsi6[i]);
                }
            }

            // Shows this pane's list, which the base class hides by default.
            this.IsShowList = System.Windows.Visibility.Visible;

            rsi12 = new RSI(prices, 12);
            rsi12.Calculate();

            rsiSeries12 = new XyDataSeries<DateTime, double>();
            rsiSeries12.SeriesName = "RSI12";
            if (rsi12.IsValid)
            {
                for (int i = 0; i < prices.Count; ++i)
                {
                    rsiSeries12.Append(prices[i].BeginTime, rsi12[i]);
                }
            }

            rsi24 = new RSI(prices, 24);
            rsi24.Calculate();

            rsiSeries24 = new XyDataSeries<DateTime, double>();
            rsiSeries24.SeriesName = "RSI24";
            if (rsi24.IsValid)
            {
                for (int i = 0; i < prices.Count; ++i)
                {
                    rsiSeries24.Append(prices[i].BeginTime, rsi24[i]);
                }
            }

            // All three series are added even if some are empty, so an empty line can be filled in
            // later by AddNewBar.
            this.ChartSeriesViewModels.Add(new ChartSeriesViewModel(rsiSeries6, new FastLineRenderableSeries() { SeriesColor = Colors.Yellow }));
            this.ChartSeriesViewModels.Add(new ChartSeriesViewModel(rsiSeries12, new FastLineRenderableSeries() { SeriesColor = (Color)ColorConverter.ConvertFromString("#00e6e6") }));
            this.ChartSeriesViewModels.Add(new ChartSeriesViewModel(rsiSeries24, new FastLineRenderableSeries() { SeriesColor = Colors.Blue })); ;
   
            // The pane uses one decimal place on the y axis and a fixed height of 200.
            this.YAxisTextFormatting = "0.0";
            this.Height = 200.0;
        }

        /// <summary>
        /// The whole block is gated on RSI6's count alone. Inside it, the RSI12 and RSI24 loops
        /// each start from their own series count. A series that was empty because its indicator
        /// was not valid therefore fills in its whole history once the indicator becomes valid. For
        /// example, with 30 bars and an empty RSI24 line, that loop runs for i = 0 to 29.
        /// </summary>
        internal override void AddNewBar()
        {
            if (rsiSeries6.Count < _barSeries.Count)
            {
                rsi6.Calculate();
                rsi12.Calculate();
                rsi24.Calculate();

                if (rsi6.IsValid)
                {
                    for (int i = rsiSeries6.Count; i < _barSeries.Count; ++i)
                    {
                        rsiSeries6.Append(_barSeries[i].BeginTime, rsi6[i]);
                    }
                }

                if (rsi12.IsValid)
                {
                    for (int i = rsiSeries12.Count; i < _barSeries.Count; ++i)
                    {
                        rsiSeries12.Append(_barSeries[i].BeginTime, rsi12[i]);
                    }
                }

                if (rsi24.IsValid)
                {
                    for (int i = rsiSeries24.Count; i < _barSeries.Count; ++i)
                    {
                        rsiSeries24.Append(_barSeries[i].BeginTime, rsi24[i]);
                    }
                }
            }
        }

        /// <summary>
        /// The index is the newest bar. Each valid series has the point at that bar's time replaced
        /// with the recalculated value.
        /// </summary>
        internal override void UpdateLastBar()
        {
            rsi6.Calculate();
            rsi12.Calculate();
            rsi24.Calculate();

            int i = _barSeries.Count - 1;

            if (rsi6.IsValid)
            {
                rsiSeries6.Update(_barSeries[i].BeginTime, rsi6[i]);
            }

            if (rsi12.IsValid)
            {
                rsiSeries12.Update(_barSeries[i].BeginTime, rsi12[i]);
            }

            if (rsi24.IsValid)
            {
                rsiSeries24.Update(_barSeries[i].BeginTime, rsi24[i]);
            }
        }
    }
}
