/*
 * Computes Bollinger bands over a shared BarSeries with a BOLL(20, 2) indicator and plots them as
 * three lines keyed by bar start time. The constructor fills the lines through AddNewBar before
 * adding them to the pane. Later, AddNewBar appends points only for bars not yet plotted.
 * UpdateLastBar rewrites the newest point after that bar has been edited in place.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using StockPC.ViewModelsKLine.Indicator;

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// BOLL(20,2) pane: middle, upper and lower lines, one point per bar keyed by BeginTime.
    /// </summary>
    public class BollingPanelViewModel : BaseChartPaneViewModel
    {
        private BarSeries _barSeries;

        BOLL boll;

        private XyDataSeries<DateTime, double> midSeries = new XyDataSeries<DateTime, double> { SeriesName = "MID" };
        private XyDataSeries<DateTime, double> upperSeries = new XyDataSeries<DateTime, double> { SeriesName = "UPPER" };
        private XyDataSeries<DateTime, double> lowerSeries = new XyDataSeries<DateTime, double> { SeriesName = "LOWER" };

        public BollingPanelViewModel(CreateMultiPaneStockChartsViewModel parentViewModel, BarSeries prices) : base(parentViewModel)
        {
            // With a null series the constructor returns at once, leaving no indicator and no
            // lines.
            if (prices == null)
            {
                return;
            }

            _barSeries = prices;
            boll = new BOLL(prices, 20, 2);
            AddNewBar();

            this.IsShowList = Visibility.Visible;
            this.ChartSeriesViewModels.Add(new ChartSeriesViewModel(midSeries, new FastLineRenderableSeries() { SeriesColor = Colors.White }));
            this.ChartSeriesViewModels.Add(new ChartSeriesViewModel(upperSeries, new FastLineRenderableSeries() { SeriesColor = Colors.Yellow }));
            this.ChartSeriesViewModels.Add(new ChartSeriesViewModel(lowerSeries, new FastLineRenderableSeries() { SeriesColor = (Color)ColorConverter.ConvertFromString("#00e6e6") }));

            this.YAxisTextFormatting = "0.00";
            this.Height = 200.0;
        }

        internal override void AddNewBar()
        {
            boll.Calculate();
            // No points are written while IsValid is false.
            if (boll.IsValid)
            {
                // Starting at midSeries.Count appends only unplotted bars, so with 250 points and
                // 252 bars only indexes 250 and 251 are added. All three series are appended
                // together, so their counts stay equal.
                for (int i = midSeries.Count; i < _barSeries.Count; ++i)
                {
                    midSeries.Append(_barSeries[i].BeginTime, boll[i]);
                    upperSeries.Append(_barSeries[i].BeginTime, boll.Upper(i));
                    lowerSeries.Append(_barSeries[i].BeginTime, boll.Lower(i));
                }
            }
        }

        internal override void UpdateLastBar()
        {
            boll.Calculate();
            if (boll.IsValid)
            {
                // Only the newest bar is recomputed into the lines, and no point is appended here.
                int i = _barSeries.Count - 1;
                midSeries.Update(_barSeries[i].BeginTime, boll[i]);
                upperSeries.Update(_barSeries[i].BeginTime, boll.Upper(i));
                lowerSeries.Update(_barSeries[i].BeginTime, boll.Lower(i));
            }
        }
    }
}
