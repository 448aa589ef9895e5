/*
 * Builds the MACD chart pane from a bar series. It holds three chart series (MACD columns, DIF
 * line and DEA line), fills them from an indicator calculated over the shared bars, and keeps them
 * current as bars arrive. AddNewBar appends points for bars the series have not yet seen, and
 * UpdateLastBar rewrites the newest point. Both methods re-run the indicator over the same bar
 * list the pane was built with.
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
using StockPC.ViewModelsKLine.Indicator;
using StockPC.Models;

namespace StockPC.ViewModelsKLine
{
    public class MacdPaneViewModel: BaseChartPaneViewModel
    {
        private BarSeries _barSeries;

        /// <summary>
        /// Reads the same BarSeries that is held in _barSeries, so each Calculate call sees bars
        /// that were added after construction.
        /// </summary>
        MACD macd;

        private XyDataSeries<DateTime, double> macdSeries;
        private XyDataSeries<DateTime, double> diffSeries;
        private XyDataSeries<DateTime, double> deaSeries;

        /// <summary>
        /// Short, long and signal periods passed to the indicator.
        /// </summary>
        private int _short = 12;
        private int _long = 26;
        private int _N = 9;

        private readonly RedIfOverThresholdPaletteProvider _paletteProvider = new RedIfOverThresholdPaletteProvider();

        public MacdPaneViewModel(CreateMultiPaneStockChartsViewModel parentViewModel, BarSeries prices) : base(parentViewModel)
        {
            // With no prices, the pane is left with no series and none of the fields are set.
            if (prices == null)
            {
                return;
            }

            _barSeries = prices;

            macd = new MACD(prices, _short, _long, _N);
            macd.Calculate();

            macdSeries = new XyDataSeries<DateTime, double>();
            macdSeries.SeriesName = "MACD";

            diffSeries = new XyDataSeries<DateTime, double>();
            diffSeries.SeriesName = "DIF";

            deaSeries = new XyDataSeries<DateTime, double>();
            deaSeries.SeriesName = "DEA";

            // Shows this pane's list; the base class hides it by default.
            this.IsShowList = System.Windows.Visibility.Visible;

            if (macd.IsValid)
            {
                // The indicator is read by bars-ago offset, so chart index i maps to (Count - 1) -
                // i. With 100 bars, i = 0 reads offset 99 (the oldest bar) and i = 99 reads offset
                // 0 (the newest). If the indicator is not valid, all three series stay empty but
                // are still added below.
                for (int i = 0; i < prices.Count; ++i)
                {
                    macdSeries.Append(prices[i].BeginTime, macd.Ago((prices.Count - 1) - i));
                    diffSeries.Append(prices[i].BeginTime, macd.DIF((prices.Count - 1) - i));
                    deaSeries.Append(prices[i].BeginTime, macd.DEA((prices.Count - 1) - i));
                }
            }

            // Order matters: the MACD columns must be added first, because the palette provider is
            // attached to index 0 below.
            this.ChartSeriesViewModels.Add(new ChartSeriesViewModel(macdSeries, new FastColumnRenderableSeries() { SeriesColor = (Color)ColorConverter.ConvertFromString("#00e6e6"), DataPointWidth = 0.1 }));
            this.ChartSeriesViewModels.Add(new ChartSeriesViewModel(diffSeries, new FastLineRenderableSeries() { SeriesColor = Colors.White}));
            this.ChartSeriesViewModels.Add(new ChartSeriesViewModel(deaSeries, new FastLineRenderableSeries() { SeriesColor = Colors.Yellow}));

            // A threshold of zero splits the MACD columns around the zero line for coloring.
            _paletteProvider.Threshold = 0.0;
            this.ChartSeriesViewModels[0].RenderSeries.PaletteProvider = this._paletteProvider;

            this.YAxisTextFormatting = "0.00";
            this.XAxisTextFormatting = "yyyy-MM-dd";
            this.Height = 200.0;
        }

        /// <summary>
        /// Only bars past the current point count are appended, so existing points are kept. With
        /// 120 points and 122 bars, the loop runs for i = 120 and 121. If the indicator is not
        /// valid, nothing is appended and the next call tries the whole gap again.
        /// </summary>
        internal override void AddNewBar()
        {
            if (macdSeries.Count < _barSeries.Count)
            {
                macd.Calculate();
                if (macd.IsValid)
                {
                    for (int i = macdSeries.Count; i < _barSeries.Count; ++i)
                    {
                        macdSeries.Append(_barSeries[i].BeginTime, macd.Ago((_barSeries.Count - 1) - i));
                        diffSeries.Append(_barSeries[i].BeginTime, macd.DIF((_barSeries.Count - 1) - i));
                        deaSeries.Append(_barSeries[i].BeginTime, macd.DEA((_barSeries.Count - 1) - i));
                    }
                }
            }
        }

        /// <summary>
        /// The index is the last bar, so the bars-ago offset is always 0 (the newest value). Update
        /// replaces the point at that bar's time rather than adding a new one.
        /// </summary>
        internal override void UpdateLastBar()
        {
            macd.Calculate();

            if (macd.IsValid)
            {
                int i = _barSeries.Count - 1;
                macdSeries.Update(_barSeries[i].BeginTime, macd.Ago((_barSeries.Count - 1) - i));
                diffSeries.Update(_barSeries[i].BeginTime, macd.DIF((_barSeries.Count - 1) - i));
                deaSeries.Update(_barSeries[i].BeginTime, macd.DEA((_barSeries.Count - 1) - i));
            }   
        }
    }
}
