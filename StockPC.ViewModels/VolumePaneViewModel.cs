/*
 * Builds a stock chart's volume pane as one column series with a value for each bar's Volume at
 * its BeginTime. Columns are colored through a VolumeColumnPaletteProvider that reads the same
 * BarSeries. As in the price pane, the owner calls AddNewBar after the stored BarSeries grows and
 * UpdateLastBar after its last bar changes. Both methods read the new values straight from that
 * series.
 */
using System;
using System.Linq;

using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using System.Windows;

namespace StockPC.ViewModels
{
    public class VolumePaneViewModel : BaseChartPaneViewModel
    {
        /// <summary>
        /// Created with the pane, but it gets its Prices only if the constructor receives a
        /// non-null BarSeries.
        /// </summary>
        VolumeColumnPaletteProvider _paletteProvider = new VolumeColumnPaletteProvider();
        BarSeries _barSeries;
        XyDataSeries<DateTime, double> volumePrices;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="prices"></param>
        public VolumePaneViewModel(CreateMultiPaneStockChartsViewModel parentViewModel, BarSeries prices)
            : base(parentViewModel)
        {            
            if (prices == null)
                return;
            _barSeries = prices;
            volumePrices =
                new XyDataSeries<DateTime, double>() { SeriesName = "总手" };
            // Times and volumes are appended as parallel sequences, one column per bar.
            volumePrices.Append(prices.Select(x => x.BeginTime), prices.Volume);
            
            _paletteProvider.Prices = prices;
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(
                                          volumePrices,
                                          new FastColumnRenderableSeries()
                                          {
                                              PaletteProvider = _paletteProvider,
                                          }
                                ));         

            // Volume is labelled as a whole number. The pane is shorter than the default 500
            // height, and its list is shown, which the base hides by default.
            YAxisTextFormatting = "#";
            Height = 200;
            IsShowList = Visibility.Visible;
        }

        internal override void AddNewBar()
        {
            // Only bars past the current column count are appended, e.g. 50 columns and 51 bars
            // append position 50.
            if (volumePrices.Count < _barSeries.Count)
            {
                for (int i = volumePrices.Count; i < _barSeries.Count; i++)                                    
                    volumePrices.Append(_barSeries[i].BeginTime, _barSeries[i].Volume);                
            }
        }

        internal override void UpdateLastBar()
        {
            var i = _barSeries.Count - 1;
            // Replaces the column at the last bar's BeginTime with that bar's current volume; the
            // column count does not change.
            volumePrices.Update(_barSeries[i].BeginTime, _barSeries[i].Volume);               
        }

        internal override void SetNewDatas(BarSeries prices)
        {
        }
    }
}
