/*
 * Builds the MACD pane under the price chart. It computes a MACD indicator over the shared bar
 * series and copies its histogram, DIF and DEA values into three chart series keyed by bar start
 * time. It then registers them as a column series and two line series. AddNewBar and UpdateLastBar
 * keep these series in step with the bars later; both recompute the indicator first, then either
 * append the missing points or overwrite the newest one. When prices is null the constructor
 * returns early and leaves every field unset, so the update methods depend on a non-null bar
 * series.
 */
using System;
using System.Windows;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using StockPC.ViewModels.Indicator;
using System.Windows.Media;

namespace StockPC.ViewModels
{
    public class MacdPaneViewModel : BaseChartPaneViewModel
    {
        private MACD macd;
        private BarSeries _barSeries;
        private XyDataSeries<DateTime, double> macdSeries;
        private XyDataSeries<DateTime, double> diffSeries;
        private XyDataSeries<DateTime, double> deaSeries;
        /// <summary>
        /// The three periods are passed to MACD as its short, long and signal arguments.
        /// </summary>
        private int _short = 12;
        private int _long = 26;
        private int _N = 9;
        
        public MacdPaneViewModel(CreateMultiPaneStockChartsViewModel parentViewModel, BarSeries prices) : base(parentViewModel)
        {
            if (prices == null)  return;

            _barSeries = prices;

            macd = new MACD(prices, _short, _long, _N);
            macd.Calculate();


            macdSeries = new XyDataSeries<DateTime, double> { SeriesName = "MACD" };

            diffSeries = new XyDataSeries<DateTime, double> { SeriesName = "DIF" };

            deaSeries = new XyDataSeries<DateTime, double> { SeriesName = "DEA" };

            IsShowList = Visibility.Visible;


            // If the indicator is not valid no points are added, but the three series are still
            // registered below, so the pane shows empty lines.
            if (macd.IsValid)
                for (int i = 0; i < prices.Count; i++)
                {
                    // Ago, DIF and DEA take an offset back from the newest bar: with 100 bars, i =
                    // 0 reads offset 99 (the oldest bar) and i = 99 reads offset 0.
                    macdSeries.Append(prices[i].BeginTime, macd.Ago(prices.Count-1-i));
                    diffSeries.Append(prices[i].BeginTime, macd.DIF(prices.Count-1-i));
                    deaSeries.Append(prices[i].BeginTime, macd.DEA(prices.Count-1-i));
                } 
            
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(macdSeries,
                                                               new FastColumnRenderableSeries
                                                               {
                                                                   SeriesColor = (Color) ColorConverter.ConvertFromString("#00e6e6"),
                                                                   DataPointWidth = 0.1
                                                               }));
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(diffSeries,
                                                               new FastLineRenderableSeries
                                                               {
                                                                   SeriesColor = Colors.White
                                                               }));
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(deaSeries,
                                                               new FastLineRenderableSeries
                                                                   {
                                                                       SeriesColor = Colors.Yellow,
                                                                   }));
            // Index 0 is the MACD column series because it was added first, so only the histogram
            // is coloured by the provider, split at zero.
            _paletteProvider.Threshold = 0;
            ChartSeriesViewModels[0].RenderSeries.PaletteProvider = _paletteProvider;
            YAxisTextFormatting = "0.00";
            XAxisTextFormatting = "yyyy-MM-dd";
            Height = 200;
        }

        /// <summary>
        /// Field initialisers run before the constructor body, so this provider already exists when
        /// the constructor sets its threshold.
        /// </summary>
        readonly RedIfOverThresholdPaletteProvider _paletteProvider = new RedIfOverThresholdPaletteProvider();//使大于阈值的数据显示为红色

        internal override void AddNewBar()
        {
            // Growth is judged by the MACD series count alone; DIF and DEA are appended in the
            // same loop, so all three counts stay equal.
            if (macdSeries.Count < _barSeries.Count)
            {
                macd.Calculate();
                if (macd.IsValid)
                for (int i = macdSeries.Count; i < _barSeries.Count; i++)
                {
                    macdSeries.Append(_barSeries[i].BeginTime, macd.Ago(_barSeries.Count - 1 - i));
                    diffSeries.Append(_barSeries[i].BeginTime, macd.DIF(_barSeries.Count - 1 - i));
                    deaSeries.Append(_barSeries[i].BeginTime, macd.DEA(_barSeries.Count - 1 - i));
                }
            }
        }

        internal override void UpdateLastBar()
        {
            macd.Calculate();
            if (macd.IsValid)
            {
                // Here the offset Count - 1 - i is always 0, so each series gets the newest
                // indicator values at the last bar's start time.
                int i = _barSeries.Count - 1;
                macdSeries.Update(_barSeries[i].BeginTime, macd.Ago(_barSeries.Count - 1 - i));
                diffSeries.Update(_barSeries[i].BeginTime, macd.DIF(_barSeries.Count - 1 - i));
                deaSeries.Update(_barSeries[i].BeginTime, macd.DEA(_barSeries.Count - 1 - i));
            }
        }
    }
}
