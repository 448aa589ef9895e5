/*
 * Builds the volume pane: one column series of per-bar volume, with each column coloured by
 * whether its bar closed above or below its open. Like the price pane, it keeps the BarSeries it
 * was given. AddNewBar appends bars beyond its own count, and UpdateLastBar rewrites the last
 * point.
 */
using System;
using System.Linq;
using System.Windows;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using MicroMvvm;
using System.Windows.Media;

namespace StockPC.ViewModelsKLine
{
    public class VolumePaneViewModel : BaseChartPaneViewModel
    {
        private BarSeries _barSeries;
        XyDataSeries<DateTime, double> volumePrices;
        VolumeColumnPaletteProvider _paletteProvider = new VolumeColumnPaletteProvider();

        public VolumePaneViewModel(CreateMultiPaneStockChartsViewModel parentViewModel, BarSeries prices)
            : base(parentViewModel)
        {
            if (prices == null) return;

            this._barSeries = prices;
            // Create a Volume dataserie and append some stock prices data
            volumePrices = new XyDataSeries<DateTime, double> { SeriesName = "总手" };
            // X comes from each bar's BeginTime and Y from prices.Volume, which must line up index
            // by index.
            volumePrices.Append(prices.Select(x => x.BeginTime), prices.Volume);

            // The palette provider reads the same BarSeries to choose each column's colour.
            _paletteProvider.Prices = prices;
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(volumePrices, new FastColumnRenderableSeries { PaletteProvider = _paletteProvider }));

            // Volume axis labels show whole numbers.
            YAxisTextFormatting = "#";
            
            this.Height = 200.0;
            IsShowList = Visibility.Visible;
        }

        internal override void AddNewBar()
        {
            if(volumePrices.Count < _barSeries.Count)
            {
                #region 追加新的Bar
                // Appends only from the current point count upward, so repeated calls never add a
                // bar twice.
                for (int i = volumePrices.Count; i < _barSeries.Count; i++)
                {
                    volumePrices.Append(_barSeries[i].BeginTime, _barSeries[i].Volume);                    
                }
                #endregion
            }
        }

        internal override void UpdateLastBar()
        {
            #region 更新最后一根K线
            // Expects at least one bar. The last bar's volume replaces the point at its BeginTime.
            int Index = _barSeries.Count - 1;            

            volumePrices.Update(
                    _barSeries[Index].BeginTime,
                    _barSeries[Index].Volume
                    );

            #endregion
        }
    }


    #region PaletteProvider
    public class VolumeColumnPaletteProvider : PaletteProviderBase
    {
        public BarSeries Prices { get; set; }

        public override Color? GetColor(IRenderableSeries series, double xValue, double yValue)
        {
            // Uses xValue, truncated to int, as the bar index. Anything at or beyond Prices.Count
            // gets null, which leaves the default colour.
            if ((int)xValue >= Prices.Count)
                return null;

            var stick = Prices[(int)xValue];
            // A close above the open gets the up colour and a close below gets the down colour;
            // for example, open 10.0 with close 10.5 is up. An unchanged bar gets null.
            if (stick.Open < stick.Close)
                return (Color)ColorConverter.ConvertFromString("#FF384F");//Up

            else if (stick.Open > stick.Close)
                return (Color)ColorConverter.ConvertFromString("#11F311");//Down

            return null;

        }
    }
    #endregion
}
