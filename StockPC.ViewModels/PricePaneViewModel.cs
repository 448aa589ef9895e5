/*
 * Builds the main candlestick pane of a stock chart from a BarSeries and overlays six
 * moving-average lines with periods 5, 10, 20, 30, 60 and 120. Each line pairs an MA indicator
 * with its own XY data series. The constructor loads every bar once. Afterwards the owner calls
 * AddNewBar when the stored BarSeries has grown and UpdateLastBar when its last bar has changed.
 * Both methods recalculate every MA before reading it and use bar positions as indexes, so each
 * chart series stays in step with _barSeries by point count.
 */
using System;
using System.Linq;

using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using System.Windows.Media;
using StockPC.ViewModels.Indicator;
using System.Windows;
using StockPC.WebScoket;

namespace StockPC.ViewModels
{
    public class PricePaneViewModel : BaseChartPaneViewModel
    {
        OhlcPaletteProvider _paletteProvider;
        /// <summary>
        /// Candlestick data series; its Count is compared with _barSeries.Count to find bars that
        /// are not yet drawn.
        /// </summary>
        OhlcDataSeries<DateTime, double> stockPrices;
        /// <summary>
        /// Each MA is created over the pane's BarSeries and recomputed in place by Calculate. Its
        /// indexer gives the average at a bar position, and it is read only when IsValid is true.
        /// </summary>
        MA ma5;
        XyDataSeries<DateTime, double> ma5Series;
        MA ma10;
        XyDataSeries<DateTime, double> ma10Series;
        MA ma20;
        XyDataSeries<DateTime, double> ma20Series;
        MA ma30;
        XyDataSeries<DateTime, double> ma30Series;
        MA ma60;
        XyDataSeries<DateTime, double> ma60Series;
        MA ma120;
        XyDataSeries<DateTime, double> ma120Series;

        /// <summary>
        /// The BarSeries passed to the constructor; AddNewBar and UpdateLastBar read new and
        /// changed bars from it.
        /// </summary>
        BarSeries _barSeries;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="parentViewModel"></param>
        /// <param name="prices"></param>
        public PricePaneViewModel(CreateMultiPaneStockChartsViewModel parentViewModel, BarSeries prices)
            : base(parentViewModel)
        {
            // With no prices the pane gets no series and its fields stay unset.
            if (prices == null)
                return;
            _barSeries = prices;
            stockPrices = new OhlcDataSeries<DateTime, double> { SeriesName = "价格" };
            // Times and OHLC values are appended as parallel sequences, one candle per bar in bar
            // order.
            stockPrices.Append(prices.Select(x => x.BeginTime), prices.Open, prices.High, prices.Low, prices.Close);
            _paletteProvider = new OhlcPaletteProvider();
            _paletteProvider.Prices = prices;
            // The candle series comes first in ChartSeriesViewModels, and each MA line is added
            // after it.
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(
                                          stockPrices,
                                          new FastCandlestickRenderableSeries()
                                          {
                                              AntiAliasing = false,
                                              UpBodyBrush = new SolidColorBrush(Colors.Black),
                                              DownBodyBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00e6e6")),
                                              UpWickColor = Colors.Red,
                                              DownWickColor = (Color)ColorConverter.ConvertFromString("#00e6e6"),
                                          }));

            // Each MA block follows the same pattern: compute over all bars, then add one point
            // per bar at that bar's BeginTime. The MA series then has the same count as the price
            // series, which AddNewBar relies on. If the MA is not valid, its series starts empty.
            ma5 = new MA(prices, 5);
            ma5.Calculate();
            ma5Series =
                new XyDataSeries<DateTime, double>(
                ) { SeriesName = "MA5" };
            if (ma5.IsValid)
                for (int i = 0; i < prices.Count; i++)
                    ma5Series.Append(prices[i].BeginTime, ma5[i]);
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(
                                          ma5Series,
                                          new FastLineRenderableSeries()
                                          {
                                              SeriesColor = Colors.White,
                                              StrokeThickness = 1,
                                          }));

            ma10 = new MA(prices, 10);
            ma10.Calculate();
            ma10Series =
                new XyDataSeries<DateTime, double>(
                ) { SeriesName = "MA10" };
            if (ma10.IsValid)
                for (int i = 0; i < prices.Count; i++)
                    ma10Series.Append(prices[i].BeginTime, ma10[i]);
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(
                                          ma10Series,
                                          new FastLineRenderableSeries()
                                          {
                                              SeriesColor = Colors.Yellow,
                                              StrokeThickness = 1,
                                          }));


            ma20 = new MA(prices, 20);
            ma20.Calculate();
            ma20Series =
                new XyDataSeries<DateTime, double>(
                ) { SeriesName = "MA20" };
            if (ma20.IsValid)
                for (int i = 0; i < prices.Count; i++)
                    ma20Series.Append(prices[i].BeginTime, ma20[i]);
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(
                                          ma20Series,
                                          new FastLineRenderableSeries()
                                          {
                                              SeriesColor = Colors.Gray,
                                              StrokeThickness = 1,
                                          }));


            ma30 = new MA(prices, 30);
            ma30.Calculate();
            ma30Series =
                new XyDataSeries<DateTime, double>(
                ) { SeriesName = "MA30" };
            if (ma30.IsValid)
                for (int i = 0; i < prices.Count; i++)
                    ma30Series.Append(prices[i].BeginTime, ma30[i]);
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(
                                          ma30Series,
                                          new FastLineRenderableSeries()
                                          {
                                              SeriesColor = Colors.Green,
                                              StrokeThickness = 1,
                                          }));



            ma60 = new MA(prices, 60);
            ma60.Calculate();
            ma60Series =
                new XyDataSeries<DateTime, double>(
                ) { SeriesName = "MA60" };
            if (ma60.IsValid)
                for (int i = 0; i < prices.Count; i++)
                    ma60Series.Append(prices[i].BeginTime, ma60[i]);
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(
                                          ma60Series,
                                          new FastLineRenderableSeries()
                                          {
                                              SeriesColor = Colors.LightBlue,
                                              StrokeThickness = 1,
                                          }));



            ma120 = new MA(prices, 120);
            ma120.Calculate();
            ma120Series =
                new XyDataSeries<DateTime, double>(
                ) { SeriesName = "MA120" };
            if(ma120.IsValid)
            for (int i = 0; i < prices.Count; i++)
                ma120Series.Append(prices[i].BeginTime, ma120[i]);
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(
                                          ma120Series,
                                          new FastLineRenderableSeries()
                                          {
                                              SeriesColor = Colors.Gold,
                                              StrokeThickness = 1,
                                          }));

            // Prices are labelled with two decimals and the time axis by calendar day.
            YAxisTextFormatting = "0.00";
            XAxisTextFormatting = "yyyy-MM-dd";
        }

        /// <summary>
        /// Appends every bar beyond what the chart already shows, e.g. 100 drawn points and 102
        /// bars append positions 100 and 101.
        /// </summary>
        internal override void AddNewBar()
        {

            if (stockPrices.Count < _barSeries.Count)
            {
                // The MAs are recalculated before any of their values are read, so positions for
                // the new bars have values.
                ma5.Calculate();
                ma10.Calculate();
                ma20.Calculate();
                ma30.Calculate();
                ma60.Calculate();
                ma120.Calculate();

                for (int i = stockPrices.Count; i < _barSeries.Count; i++)
                    stockPrices.Append(_barSeries[i].BeginTime, _barSeries[i].Open, _barSeries[i].High, _barSeries[i].Low, _barSeries[i].Close);

                // Each MA loop starts from that MA series' own count, so an MA that was not valid
                // before is filled from position 0 once it becomes valid.
                if (ma5.IsValid)
                    for (int i = ma5Series.Count; i < _barSeries.Count; i++)
                        ma5Series.Append(_barSeries[i].BeginTime, ma5[i]);

                if (ma10.IsValid)
                    for (int i = ma10Series.Count; i < _barSeries.Count; i++)
                        ma10Series.Append(_barSeries[i].BeginTime, ma10[i]);

                if (ma20.IsValid)
                    for (int i = ma20Series.Count; i < _barSeries.Count; i++)
                        ma20Series.Append(_barSeries[i].BeginTime, ma20[i]);

                if (ma30.IsValid)
                    for (int i = ma30Series.Count; i < _barSeries.Count; i++)
                        ma30Series.Append(_barSeries[i].BeginTime, ma30[i]);

                if (ma60.IsValid)
                    for (int i = ma60Series.Count; i < _barSeries.Count; i++)
                        ma60Series.Append(_barSeries[i].BeginTime, ma60[i]);

                if (ma120.IsValid)
                    for (int i = ma120Series.Count; i < _barSeries.Count; i++)
                        ma120Series.Append(_barSeries[i].BeginTime, ma120[i]);
            }
        }

        /// <summary>
        /// Refreshes only the newest bar, whose OHLC values can change while it is still open.
        /// </summary>
        internal override void UpdateLastBar()
        {

            // The MAs are recomputed first because the last bar's close feeds into every average
            // that includes it.
            ma5.Calculate();
            ma10.Calculate();
            ma20.Calculate();
            ma30.Calculate();
            ma60.Calculate();
            ma120.Calculate();

            var i = _barSeries.Count - 1;
            // Update replaces the point at the last bar's BeginTime instead of adding one, so the
            // point count does not change.
            stockPrices.Update(_barSeries[i].BeginTime, _barSeries[i].Open, _barSeries[i].High, _barSeries[i].Low, _barSeries[i].Close);

            if (ma5.IsValid)
                ma5Series.Update(_barSeries[i].BeginTime, ma5[i]);

            if (ma10.IsValid)
                ma10Series.Update(_barSeries[i].BeginTime, ma10[i]);

            if (ma20.IsValid)
                ma20Series.Update(_barSeries[i].BeginTime, ma20[i]);

            if (ma30.IsValid)
                ma30Series.Update(_barSeries[i].BeginTime, ma30[i]);

            if (ma60.IsValid)
                ma60Series.Update(_barSeries[i].BeginTime, ma60[i]);

            if (ma120.IsValid)
                ma120Series.Update(_barSeries[i].BeginTime, ma120[i]);
        }

        internal override void SetNewDatas(BarSeries prices)
        {
        }
    }
}
