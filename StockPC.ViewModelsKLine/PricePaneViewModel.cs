/*
 * Builds the main price pane: a candlestick series from a BarSeries plus moving-average lines over
 * 5, 10, 20, 30, 60 and 120 bars, added to ChartSeriesViewModels in that order. The BarSeries
 * given to the constructor is kept and read again later. AddNewBar appends bars and MA values the
 * chart series do not yet hold, and UpdateLastBar rewrites the final point of every series. Each
 * MA is recalculated before its values are read, so indexes for new bars exist. A palette provider
 * that colours points above a threshold sits alongside.
 */
using System;
using System.Linq;
using StockPC.ViewModelsKLine.Indicator;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using System.Windows.Media;

namespace StockPC.ViewModelsKLine
{
    public class PricePaneViewModel : BaseChartPaneViewModel
    {

        private OhlcPaletteProvider _paletteProvider;
        
        #region 实例化指标
        /// <summary>
        /// These are the chart-side copies of the data. Their Count is compared with
        /// _barSeries.Count to find which bars are still missing.
        /// </summary>
        OhlcDataSeries<DateTime, double> stockPrices = null;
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
        BarSeries _barSeries;
        #endregion
        public PricePaneViewModel(CreateMultiPaneStockChartsViewModel parentViewModel, BarSeries prices)
            : base(parentViewModel)
        {
            // With null prices the pane gets no series, and all these fields stay null.
            if (prices == null) return;

            this._barSeries = prices;

            #region K线
            // Create a Stock prices dataserie and append some stock prices data
            stockPrices = new OhlcDataSeries<DateTime, double> { SeriesName = "价格" };
            // Appends every bar at once, taking X from each bar's BeginTime and OHLC from
            // prices.Open, High, Low and Close. Those must line up index by index with the bars.
            stockPrices.Append(
                prices.Select(x => x.BeginTime),
                prices.Open,
                prices.High,
                prices.Low,
                prices.Close
                );

            _paletteProvider = new OhlcPaletteProvider();
            _paletteProvider.Prices = prices;

            // Up candles use one colour for both body and wick, and down candles use another. The
            // volume pane's palette uses the same two colours, so up and down bars match across
            // panes.
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(stockPrices, new FastCandlestickRenderableSeries { AntiAliasing = false, UpBodyBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF384F")), DownBodyBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#11F311")), UpWickColor = (Color)ColorConverter.ConvertFromString("#FF384F"), DownWickColor = (Color)ColorConverter.ConvertFromString("#11F311") }));
            #endregion

            #region MA5
            // MA values are read by bar index, so ma5[count] belongs to prices[count]. If IsValid
            // is false, the line series is still added to the chart but stays empty.
            ma5 = new MA(prices, 5);
            ma5.Calculate();
            ma5Series = new XyDataSeries<DateTime, double>() { SeriesName = "MA5" };
            if (ma5.IsValid)
            {
                for (int count = 0; count < prices.Count; count++)
                {
                    ma5Series.Append(prices[count].BeginTime, ma5[count]);
                }
            }
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(ma5Series, new FastLineRenderableSeries { SeriesColor = (Color)ColorConverter.ConvertFromString("#DD8D21"), StrokeThickness = 1 }));
            #endregion
            #region MA10
            ma10 = new MA(prices, 10);
            ma10.Calculate();
            ma10Series = new XyDataSeries<DateTime, double>() { SeriesName = "MA10" };
            if (ma10.IsValid)
            {
                for (int count = 0; count < prices.Count; count++)
                {
                    ma10Series.Append(prices[count].BeginTime, ma10[count]);
                }
            }
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(ma10Series, new FastLineRenderableSeries { SeriesColor = (Color)ColorConverter.ConvertFromString("#10AEC9"), StrokeThickness = 1 }));
            #endregion
            #region MA20
            ma20 = new MA(prices, 20);
            ma20.Calculate();
            ma20Series = new XyDataSeries<DateTime, double>() { SeriesName = "MA20" };
            if (ma20.IsValid)
            {
                for (int count = 0; count < prices.Count; count++)
                {
                    ma20Series.Append(prices[count].BeginTime, ma20[count]);
                }
            }
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(ma20Series, new FastLineRenderableSeries { SeriesColor = (Color)ColorConverter.ConvertFromString("#E970DC"), StrokeThickness = 1 }));
            #endregion
            #region MA30
            ma30 = new MA(prices, 30);
            ma30.Calculate();
            ma30Series = new XyDataSeries<DateTime, double>() { SeriesName = "MA30" };
            if (ma30.IsValid)
            {
                for (int count = 0; count < prices.Count; count++)
                {
                    ma30Series.Append(prices[count].BeginTime, ma30[count]);
                }
            }
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(ma30Series, new FastLineRenderableSeries { SeriesColor = (Color)ColorConverter.ConvertFromString("#0080FF"), StrokeThickness = 1 }));
            #endregion
            #region MA60
            ma60 = new MA(prices, 60);
            ma60.Calculate();
            ma60Series = new XyDataSeries<DateTime, double>() { SeriesName = "MA60" };
            if (ma60.IsValid)
            {
                for (int count = 0; count < prices.Count; count++)
                {
                    ma60Series.Append(prices[count].BeginTime, ma60[count]);
                }
            }
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(ma60Series, new FastLineRenderableSeries { SeriesColor = (Color)ColorConverter.ConvertFromString("#00FF60"), StrokeThickness = 1 }));
            #endregion
            #region MA120
            ma120 = new MA(prices, 120);
            ma120.Calculate();
            ma120Series = new XyDataSeries<DateTime, double>() { SeriesName = "MA120" };
            if (ma120.IsValid)
            {
                for (int count = 0; count < prices.Count; count++)
                {
                    ma120Series.Append(prices[count].BeginTime, ma120[count]);
                }
            }
            ChartSeriesViewModels.Add(new ChartSeriesViewModel(ma120Series, new FastLineRenderableSeries { SeriesColor = (Color)ColorConverter.ConvertFromString("#FFF3A9"), StrokeThickness = 1 }));
            #endregion
            // Prices show two decimals, and the time axis shows dates only.
            this.YAxisTextFormatting = "0.00";
            this.XAxisTextFormatting = "yyyy-MM-dd";
        }

        /// <summary>
        /// Catches the chart up with bars added to _barSeries since the last call. It recalculates
        /// every MA, appends missing candles, then appends missing MA points; it does nothing
        /// unless the bars outnumber the candles shown.
        /// </summary>
        internal override void AddNewBar()
        {
            if(stockPrices.Count < _barSeries.Count)
            {
                #region 计算指标
                // Recalculation must come first, because the append loops below index each MA at
                // positions that exist only after it has seen the new bars.
                ma5.Calculate();
                ma10.Calculate();
                ma20.Calculate();
                ma30.Calculate();
                ma60.Calculate();
                ma120.Calculate();
                #endregion
                #region 追加新的Bar

                
                // Starts at the current candle count, so each bar is appended once even if several
                // arrived between calls. For example, 98 candles and 100 bars appends indexes 98
                // and 99.
                for (int i = stockPrices.Count; i < _barSeries.Count; i++)
                {
                    stockPrices.Append(
                        _barSeries[i].BeginTime, 
                        _barSeries[i].Open,
                        _barSeries[i].High,
                        _barSeries[i].Low,
                        _barSeries[i].Close                        
                        );
                }

                if (ma5.IsValid)
                {
                    // Each line resumes from its own Count rather than the candle count. A line
                    // that stayed empty while IsValid was false is therefore filled from index 0
                    // the first time it becomes valid.
                    for (int count = ma5Series.Count; count < _barSeries.Count; count++)
                    {
                        ma5Series.Append(_barSeries[count].BeginTime, ma5[count]);
                    }
                }
                
                if (ma10.IsValid)
                {
                    for (int count = ma10Series.Count; count < _barSeries.Count; count++)
                    {
                        ma10Series.Append(_barSeries[count].BeginTime, ma10[count]);
                    }
                }
                if (ma20.IsValid)
                {
                    for (int count = ma20Series.Count; count < _barSeries.Count; count++)
                    {
                        ma20Series.Append(_barSeries[count].BeginTime, ma20[count]);
                    }
                }
                if (ma30.IsValid)
                {
                    for (int count = ma30Series.Count; count < _barSeries.Count; count++)
                    {
                        ma30Series.Append(_barSeries[count].BeginTime, ma30[count]);
                    }
                }
                if (ma60.IsValid)
                {
                    for (int count = ma60Series.Count; count < _barSeries.Count; count++)
                    {
                        ma60Series.Append(_barSeries[count].BeginTime, ma60[count]);
                    }
                }
                if (ma120.IsValid)
                {
                    for (int count = ma120Series.Count; count < _barSeries.Count; count++)
                    {
                        ma120Series.Append(_barSeries[count].BeginTime, ma120[count]);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Refreshes the newest bar in place when its prices change without a new bar being added.
        /// It expects at least one bar, and it recalculates the MAs before reading their last
        /// value.
        /// </summary>
        internal override void UpdateLastBar()
        {
            #region 计算指标
            ma5.Calculate();
            ma10.Calculate();
            ma20.Calculate();
            ma30.Calculate();
            ma60.Calculate();
            ma120.Calculate();
            #endregion
            #region 更新最后一根K线
            int Index = _barSeries.Count - 1;
            
            // Update is keyed by the bar's BeginTime as X, so this only refreshes a candle that
            // the constructor or AddNewBar has already appended.
            stockPrices.Update(
                    _barSeries[Index].BeginTime,
                    _barSeries[Index].Open,
                    _barSeries[Index].High,
                    _barSeries[Index].Low,
                    _barSeries[Index].Close
                    );

            // A line whose MA is not valid is left unchanged.
            if (ma5.IsValid)
            {
                ma5Series.Update(_barSeries[Index].BeginTime, ma5[Index]);
            }
            if (ma10.IsValid)
            {
                ma10Series.Update(_barSeries[Index].BeginTime, ma10[Index]);
            }
            if (ma20.IsValid)
            {
                ma20Series.Update(_barSeries[Index].BeginTime, ma20[Index]);
            }
            if (ma30.IsValid)
            {
                ma30Series.Update(_barSeries[Index].BeginTime, ma30[Index]);
            }
            if (ma60.IsValid)
            {
                ma60Series.Update(_barSeries[Index].BeginTime, ma60[Index]);
            }
            if (ma120.IsValid)
            {
                ma120Series.Update(_barSeries[Index].BeginTime, ma120[Index]);
            }

            #endregion
        }
    }


    #region PaletteProvider
    /// <summary>
    /// Colours any point whose Y value exceeds Threshold opaque red, and returns null for the rest
    /// so they keep the series' own colour. Threshold starts at 0, so until it is set every
    /// positive value is red.
    /// </summary>
    public class RedIfOverThresholdPaletteProvider : PaletteProviderBase
    {
        public double Threshold { get; set; }
        public override Color? GetColor(IRenderableSeries series, double xValue, double yValue)
        {
            if (yValue > Threshold)
            {
                return Color.FromArgb(0xFF, 0xFF, 0x33, 0x33); // Red
            }
            return null;
        }
    }
    
    #endregion
}
