/*
 * Drives a multi-pane candlestick chart for one stock. It downloads bar arrays from a quote
 * service as JSON, turns them into a BarSeries, and rebuilds a collection of price, volume and
 * indicator pane view models. The constructor does the first fetch and starts a 30-second timer
 * that refetches the whole series while the newest bar lies in today's trading session. Each
 * in-session fetch also starts a 3-second timer that patches the newest bar in place, and pushed
 * quotes can patch it too. FetchBarArray records the stock and period it last requested, and the
 * timers reuse those fields, so a fetch must come first.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals;
using Newtonsoft.Json.Linq;
using Utilities;
using StockPC.Models;
using System.Windows.Threading;
using StockPC.ViewModelsKLine.Comm;
using System.Globalization;

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// ChartPaneViewModels supplies the panes. XVisibleRange, the zoom and pan flags, the label
    /// provider and the Is*Selected period flags are exposed for binding.
    /// </summary>
    public class CreateMultiPaneStockChartsViewModel : BaseModel
    {
        /// <summary>
        /// Ordered pane list. Index 0 is the price pane. The last index is the indicator pane,
        /// which IndicatorType and SetMacdShow replace by removing the final element.
        /// </summary>
        private ObservableCollection<BaseChartPaneViewModel> _chartPaneViewModels = new ObservableCollection<BaseChartPaneViewModel>();
        /// <summary>
        /// Backing field for XVisibleRange. GetBarDataKChar and the period setters set it so that
        /// roughly the newest 100 bars are shown.
        /// </summary>
        private IndexRange _xAxisVisibleRange;
        private readonly ICommand _closePaneCommand;
        private bool _isPanEnabled;
        private bool _isZoomEnabled;
        private string _verticalChartGroupId;
        private readonly IViewportManager _viewportManager;
        /// <summary>
        /// Names offered for the indicator choice; IndicatorType and SetMacdShow compare against
        /// these same strings.
        /// </summary>
        private List<string> _indicatorList;
        private string _indicatorType;
        private string _instrumentID;
        /// <summary>
        /// A single provider instance whose format string GetBarDataKChar switches between the day
        /// and minute formats before each fetch.
        /// </summary>
        private CategoryDateTimeAxisLabelProvider _xAxisLableProvider = new CategoryDateTimeAxisLabelProvider();

        /// <summary>
        /// Period flags. The period setters write these fields directly, so no change notification
        /// fires there; only the constructor goes through IsOneDaySelected.
        /// </summary>
        private bool _isFiveMinuteSelected;
        private bool _isThirtyMinuteSelected;
        private bool _isSixtyMinuteSelected;
        private bool _isOneDaySelected;
        private bool _isOneWeekSelected;
       

        /// <summary>
        /// Used for daily and weekly bars, whose times carry no time of day.
        /// </summary>
        private const string dayFormatString = @"yyyy/MM/dd"; // use universal (culture invariant) date format 
        private const string minuteFormatString = @"yyyy/MM/dd HH:mm"; // use universal (culture invariant) date format 
        private StockViewModel _stock;

        /// <summary>
        /// Backing field for IsVisibility; SetPricessValue turns it Visible once more than one pane
        /// exists.
        /// </summary>
        Visibility _IsVisibility = Visibility.Hidden;
        /// <summary>
        /// Prefix of the price pane title; each period setter replaces it before rebuilding the
        /// panes.
        /// </summary>
        string barTypeName = "日线";
        /// <summary>
        /// The 3-second timer that patches the newest bar. GetBarDataKChar replaces it on each
        /// in-session fetch, and UpdateKLineTimer_Tick stops and releases it once the fetched bar
        /// falls outside the session.
        /// </summary>
        DispatcherTimer UpdateKLineTimer;
        /// <summary>
        /// Stays 0 until the 30-second refresh runs in session. While it is 0, GetBarDataKChar
        /// resets XVisibleRange to the newest bars; once it is 1, fetches leave the current range
        /// alone.
        /// </summary>
        int keepXRange = 0;//增量刷新时记得重置
        /// <summary>
        /// Stock from the latest FetchBarArray call, reused by UpdateKLineTimer_Tick; null until the
        /// first request.
        /// </summary>
        StockViewModel lastRequestedStock = null;//当前插针的线
        /// <summary>
        /// Period of the latest FetchBarArray call, reused by UpdateKLineTimer_Tick for its one-bar
        /// request.
        /// </summary>
        EnumBarType lastRequestedType;//当前变化的插针图
        public string StockCode = "";
        /// <summary>
        /// Stock name taken in the constructor and appended to the price pane title.
        /// </summary>
        string stockName = "";
        /// <summary>
        /// Ticks every 30 seconds from construction until StopUpdate; see dispatcherTimer_Tick.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();//定时器
        /// <summary>
        /// The constructor gives this timer a 100 ms interval and the dispatcherTimer1_Tick
        /// handler, but does not start it.
        /// </summary>
        public DispatcherTimer dispatcherTimer1 = new DispatcherTimer();//定时器
        /// <summary>
        /// Series currently shown. SetPricessValue assigns it, and the update paths edit its last
        /// bar in place.
        /// </summary>
        BarSeries _barSeries;
        /// <summary>
        /// Holds the same reference as _barSeries after SetPricessValue; AddThrid rebuilds the
        /// panes from it.
        /// </summary>
        BarSeries _paneSeries;
        /// <summary>
        /// Period of the latest request, recorded by FetchBarArray and used by both refresh timers;
        /// _nope until the first fetch.
        /// </summary>
        EnumBarType refreshBarType = EnumBarType._nope;

        System.Timers.Timer myTimer;
        /// <summary>
        /// Guards the clearing of the panes and the adding of the first two panes in
        /// SetPricessValue.
        /// </summary>
        object objLock = new object();
        /// <summary>
        /// Builds the commands and stores the stock, including the static
        /// BaseChartPaneViewModel._stock, which is shared by every instance of that type. It then
        /// fetches bars for the given period, builds the panes, selects zoom mode and starts the
        /// 30-second refresh.
        /// </summary>
        public CreateMultiPaneStockChartsViewModel(StockViewModel stock,EnumBarType type)
        {
            try
            {
                // Only the daily period marks its button selected here; any other period leaves
                // all five flags false.
                if (type == EnumBarType._1day)
                {
                    IsOneDaySelected = true;
                }
                _chartPaneViewModels.Clear();
                _indicatorList = new List<string>() { "VOL", "MACD", "BOLL", "RSI" };
                _indicatorType = "VOL";
                // The close command receives the pane to close and removes that exact instance
                // from ChartPaneViewModels.
                _closePaneCommand = new ActionCommand<IChildPane>(pane => ChartPaneViewModels.Remove((BaseChartPaneViewModel)pane));
                _viewportManager = new DefaultViewportManager();
                ZoomModeCommand = new ActionCommand(SetZoomMode);
                PanModeCommand = new ActionCommand(SetPanMode);
                ZoomExtentsCommand = new ActionCommand(ZoomExtends);
                FiveMinuteCommand = new ActionCommand(SetPeriodToFiveMinutes);
                ThirtyMinuteCommand = new ActionCommand(SetPeriodToThirtyMinutes);
                SixtyMinuteCommand = new ActionCommand(SetPeriodToSixtyMinutes);
                OneDayCommand = new ActionCommand(SetPeriodToOneDay);
                OneWeekCommand = new ActionCommand(SetPeriodToOneWeek);
                BaseChartPaneViewModel._stock = stock;
                _stock = stock;
                InstrumentID = stock.StockCode;
                stockName = stock.StockName;
                // On failure GetBarDataKChar returns null. SetPricessValue then leaves no panes
                // and _barSeries null, which makes the 30-second tick return early.
                SetPricessValue(GetBarDataKChar(type, stock));
                SetZoomMode();
              
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                dispatcherTimer.Interval = new TimeSpan(0, 0, 30);
                dispatcherTimer.Start();

                dispatcherTimer1.Tick += new EventHandler(dispatcherTimer1_Tick);
                dispatcherTimer1.Interval = new TimeSpan(0, 0, 0, 0, 100);
            }
            catch (Exception e)
            {
                return;
            }
        }
     

        /// <summary>
        /// Refetches the series for refreshBarType. When the new count is exactly one less than the
        /// shown count, it returns and keeps ticking every 100 ms. Otherwise it rebuilds the panes
        /// and stops itself, so after a rebuild it acts as a one-shot.
        /// </summary>
        private void dispatcherTimer1_Tick(object sender, EventArgs e)
        {
            BarSeries ps = GetBarDataKChar(refreshBarType, _stock);
            if (ps.Count == _barSeries.Count-1)
            {
                return;
            }
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                SetPricessValue(ps);
            })
          );
            dispatcherTimer1.Stop();
        }
        /// <summary>
        /// Every 30 seconds, refreshes the full series, but only while the newest bar starts inside
        /// today's windows 9:30–11:30 or 13:00–15:00. With no series or an empty one loaded, or
        /// with the newest bar outside these windows, it does nothing.
        /// </summary>
        private void dispatcherTimer_Tick(object sender,EventArgs e)
        {
            if (_barSeries == null || _barSeries.Count == 0)
            {
                return;
            }
            // Lower bounds are inclusive and upper bounds exclusive, so a bar starting at 11:30 or
            // at 15:00 counts as outside the session.
            TimeSpan amstart = TimeSpan.Parse("9:30");
            TimeSpan amclose = TimeSpan.Parse("11:30:00");
            TimeSpan pmstart = TimeSpan.Parse("13:00");
            TimeSpan pmclose = TimeSpan.Parse("15:00");

            //同步历史数据与更新历史数据
            if ((_barSeries[_barSeries.Count - 1].BeginTime >= DateTime.Today + amstart && _barSeries[_barSeries.Count - 1].BeginTime < DateTime.Today + amclose) ||
                (_barSeries[_barSeries.Count - 1].BeginTime >= DateTime.Today + pmstart && _barSeries[_barSeries.Count - 1].BeginTime < DateTime.Today + pmclose))
            {
                // Setting keepXRange to 1 stops GetBarDataKChar from resetting XVisibleRange on this
                // and later fetches, so the refresh keeps the user's current zoom.
                keepXRange = 1;//刷新时重置
                BarSeries ps = GetBarDataKChar(refreshBarType, _stock);
                // A null result (failed fetch) or a series exactly one bar shorter than the shown
                // one leaves the chart as it is; for example, 300 shown and 299 fetched returns
                // here.
                if (ps == null || ps.Count == _barSeries.Count - 1)
                {
                    return;
                }
                // Rebuilds every pane from the new series, which also assigns a new
                // VerticalChartGroupId.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    SetPricessValue(ps);
                })
              );
            }
        }
      
        /// <summary>
        /// 获取K线图数据源
        /// </summary>
        /// <param name="_stock"></param>
        /// <param name="type"></param>
        /// <param name="barCount"></param>
        /// <returns></returns>
        private JArray FetchBarArray(StockViewModel _stock, EnumBarType type, int barCount=500)
        {
            // Requests up to barCount bars for the period. It removes the variable-assignment text
            // named by the request's _var parameter (such as kline_dayqfq=) so the reply parses as
            // JSON, and returns the bar array found under data and the prefix-plus-code key. It
            // also records the stock and period in lastRequestedStock, lastRequestedType and
            // refreshBarType for the timers. Periods without a case, such as _1month, return null.
            // Network and parse failures are not caught here.
            string url = "";
            JArray total = null;
            JObject jObj = null;
            lastRequestedStock = _stock;
            lastRequestedType = type;
            refreshBarType = type;
            string exchancode = "";
            // The three index names listed here always use the sz prefix. Every other stock uses
            // its ExchangeCD, and the data key is that prefix followed by StockCode.
            if (_stock.StockName == "深证成指" || _stock.StockName == "中小板指" || _stock.StockName == "创业板指")
            {
                exchancode = "sz";
            }
            else
            {
                exchancode = _stock.ExchangeCD;
            }
            switch (type)
            {
                case EnumBarType._1day:
                    // For this one index name, both the daily request and the lookup key use the
                    // sh prefix regardless of ExchangeCD.
                    if (_stock.StockName == "上证指数")
                    {
                        url = @" http://" + ServerHelper.SitePath.HistoryQuotesIP + ":" + ServerHelper.SitePath.HistoryQuotesIPPort + @"/appstock/app/fqkline/get?_var=kline_dayqfq&param=sh" + _stock.StockCode + @",day,,,"+barCount+",qfq&r=0.5855119274929166";
                    }
                    else
                    {
                       url = @" http://" + ServerHelper.SitePath.HistoryQuotesIP + ":" + ServerHelper.SitePath.HistoryQuotesIPPort + @"/appstock/app/fqkline/get?_var=kline_dayqfq&param=" + exchancode + _stock.StockCode + @",day,,,"+barCount+",qfq&r=0.5855119274929166";
                    }
                    // The daily reply is read from the qfqday array when present and from the day
                    // array otherwise.
                    jObj = JObject.Parse(HttpHelper.GetInfo(url).Replace("kline_dayqfq=",""));
                    if (_stock.StockName== "上证指数")
                    {
                        if (jObj["data"]["sh" + _stock.StockCode]["qfqday"] != null)
                        {
                            total = JArray.Parse(jObj["data"]["sh" + _stock.StockCode]["qfqday"].ToString());
                        }
                        else
                        {
                            total = JArray.Parse(jObj["data"]["sh" + _stock.StockCode]["day"].ToString());
                        }
                    }
                    else if (jObj["data"][exchancode + _stock.StockCode]["qfqday"] != null)
                    {
                        total = JArray.Parse(jObj["data"][exchancode + _stock.StockCode]["qfqday"].ToString());
                    }
                    else
                    {
                        total = JArray.Parse(jObj["data"][exchancode + _stock.StockCode]["day"].ToString());
                    }
                    break;
                case EnumBarType._5mins:
                    // Minute periods read a single key named after the period (m5, m30 or m60) and
                    // return null when it is missing.
                    url = @" http://" + ServerHelper.SitePath.HistoryQuotesIP + ":" + ServerHelper.SitePath.HistoryQuotesIPPort + @"/appstock/app/kline/mkline?param="+exchancode + _stock.StockCode + @",m5,,"+barCount+ @"&_var=m5_today&r=0.14058365104207815";
                    jObj = JObject.Parse(HttpHelper.GetInfo(url).Replace("m5_today=", ""));
                    if (jObj["data"][exchancode + _stock.StockCode]["m5"] != null)
                    {
                        total = JArray.Parse(jObj["data"][exchancode + _stock.StockCode]["m5"].ToString());
                    }
                    else
                    {
                        total = null;
                    }
                    break;
                case EnumBarType._30mins:
                    url = @" http://" + ServerHelper.SitePath.HistoryQuotesIP + ":" + ServerHelper.SitePath.HistoryQuotesIPPort + @"/appstock/app/kline/mkline?param=" + exchancode + _stock.StockCode + @",m30,,"+barCount+ @"&_var=m30_today&r=0.14058365104207815";
                    jObj = JObject.Parse(HttpHelper.GetInfo(url).Replace("m30_today=", ""));
                    if (jObj["data"][exchancode + _stock.StockCode]["m30"] != null)
                    {
                        total = JArray.Parse(jObj["data"][exchancode + _stock.StockCode]["m30"].ToString());
                    }
                    else
                    {
                        total = null;
                    }
                    break;
                case EnumBarType._60mins:
                    url = @" http://" + ServerHelper.SitePath.HistoryQuotesIP + ":" + ServerHelper.SitePath.HistoryQuotesIPPort + @"/appstock/app/kline/mkline?param=" + exchancode + _stock.StockCode + @",m60,,"+barCount+ @"&_var=m60_today&r=0.14058365104207815";
                    jObj = JObject.Parse(HttpHelper.GetInfo(url).Replace("m60_today=", ""));
                    if (jObj["data"][exchancode + _stock.StockCode]["m60"] != null)
                    {
                        total = JArray.Parse(jObj["data"][exchancode + _stock.StockCode]["m60"].ToString());
                    }
                    else
                    {
                        total = null;
                    }
                    break;
                case EnumBarType._1week:
                    // Weekly data tries qfqweek, then week, and returns null when neither key
                    // exists.
                    url = @" http://" + ServerHelper.SitePath.HistoryQuotesIP + ":" + ServerHelper.SitePath.HistoryQuotesIPPort + @"/appstock/app/fqkline/get?_var=kline_weekqfq&param=" + exchancode + _stock.StockCode + @",week,,,"+barCount+",qfq&r=0.5855119274929166";
                    jObj = JObject.Parse(HttpHelper.GetInfo(url).Replace("kline_weekqfq=", ""));
                    if (jObj["data"][exchancode + _stock.StockCode]["qfqweek"] != null)
                    {
                        total = JArray.Parse(jObj["data"][exchancode + _stock.StockCode]["qfqweek"].ToString());
                    }
                    else if (jObj["data"][exchancode + _stock.StockCode]["week"] != null)
                    {
                        total = JArray.Parse(jObj["data"][exchancode + _stock.StockCode]["week"].ToString());
                    }
                    else
                    {
                        total = null;
                    }
                    break;
            }
            return total;
        }
        /// <summary>
        /// 实施订阅数据
        /// </summary>
        /// <param name="bars"></param>
        public void SetPricessValue(BarSeries bars)
        {
            // Replaces the displayed series with bars and rebuilds the panes. Price and volume
            // are always added, and MACD is added as a third pane when ServerHelper.IsShowTh is
            // set. It then marks the first and last panes. A null series clears all panes and
            // stops. Exceptions are logged, not rethrown.
            try
            {
                _barSeries = bars; 
                _paneSeries = bars;
                // A fresh group id is made on each rebuild. It is written to the field, so no
                // VerticalChartGroupId change notification fires here.
                _verticalChartGroupId = Guid.NewGuid().ToString();
                lock (this.objLock)
                {
                    // Removes items from the end, so the indexes of items still to be removed stay
                    // valid.
                    for (int i = ChartPaneViewModels.Count - 1; i >= 0; i--)
                    {
                        ChartPaneViewModels.RemoveAt(i);
                    }
                    // This check comes after clearing, so a null series leaves an empty chart
                    // rather than the old panes.
                    if (ChartPaneViewModels == null || _paneSeries == null)
                    {
                        return;
                    }
                    ChartPaneViewModels.Add(new PricePaneViewModel(this, _paneSeries) { ChartName = barTypeName + " " + stockName + " " });
                    ChartPaneViewModels.Add(new VolumePaneViewModel(this, _paneSeries) { ChartName = "成交量 " });
                }
              
                if (ServerHelper.IsShowTh)
                {
                    ChartPaneViewModels.Add(new MacdPaneViewModel(this, _paneSeries) { ChartName = "MACD(12,26,9)" });
                }

                // With price, volume and MACD, index 0 is first, index 1 is neither and index 2 is
                // last. With only two panes, index 0 is first and index 1 is last.
                if (ChartPaneViewModels.Count == 1)
                {
                    ChartPaneViewModels[0].IsFirstChartPane = true;
                    ChartPaneViewModels[0].IsLastChartPane = true;
                }
                else if (ChartPaneViewModels.Count > 1)
                {
                    for (int i = 0; i < ChartPaneViewModels.Count; i++)
                    {
                        if (i == 0)
                        {
                            ChartPaneViewModels[i].IsFirstChartPane = true;
                            ChartPaneViewModels[i].IsLastChartPane = false;
                        }
                        else if (i == ChartPaneViewModels.Count - 1)
                        {
                            ChartPaneViewModels[i].IsFirstChartPane = false;
                            ChartPaneViewModels[i].IsLastChartPane = true;
                        }
                        else
                        {
                            ChartPaneViewModels[i].IsFirstChartPane = false;
                            ChartPaneViewModels[i].IsLastChartPane = false;
                        }
                    }
                    // Since price and volume are always added, this branch runs whenever bars is
                    // non-null.
                    _IsVisibility = Visibility.Visible;
                    OnPropertyChanged("IsVisibility");
                }
            }
            catch (Exception e)
            {
                LogHelper.Info(e.ToString());
            }
        }

        //提供给PresentationMain调用
        public void AddThrid()
        {
            try
            {
            // Rebuilds the panes from the current series on the UI thread, which adds the MACD
            // pane if ServerHelper.IsShowTh is now set. Any exception is swallowed.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                SetPricessValue(_paneSeries);
            })
          );
            }
            catch (Exception e)
            {
            }
        }
        //提供给PresentationMain调用
        public void RemoveThrid()
        {
            // Drops the third pane only when exactly three are present, so calling it again, or
            // with two panes, changes nothing.
            if (this._chartPaneViewModels.Count == 3)
            {
                this._chartPaneViewModels.RemoveAt(2);
            }
        }
        /// <summary>
        /// Called when the view shows another stock: stops the refresh timers, so a chart no
        /// longer shown stops fetching and can be freed.
        /// </summary>
        public void StopUpdate()
        {
            dispatcherTimer.Stop();
            if (UpdateKLineTimer != null)
            {
                UpdateKLineTimer.Stop();
                UpdateKLineTimer = null;
            }
        }
        /// <summary>
        /// 获取K线数据
        /// </summary>
        public BarSeries GetBarDataKChar( EnumBarType type, StockViewModel stock)
        {
            // Sets the axis label format for the period, fetches up to 500 bars and converts each
            // JSON row into a Bar. Each row is read by position: 0 time, 1 open, 2 close, 3 high,
            // 4 low, 5 volume. For example, a row with 10.0, 10.5, 10.8, 9.9 in slots 1 to 4 gives
            // open 10.0, close 10.5, high 10.8 and low 9.9. On any exception it logs the message
            // and returns null.
            try
            {
                if (type == EnumBarType._1day || type == EnumBarType._1week)
                {
                    _xAxisLableProvider.SetFormatString(dayFormatString);
                }
                else
                {
                    _xAxisLableProvider.SetFormatString(minuteFormatString);
                }
                BarSeries bars = new BarSeries();
                JArray total = FetchBarArray(stock, type);
                if (total != null)
                {
                    for (int k = 0; k < total.Count; k++)
                    {
                        Bar bar = new Bar();
                        List<JToken> oneBar = total[k].ToList();
                        bar.Open = double.Parse(oneBar[1].ToString(), CultureInfo.InvariantCulture);
                        bar.High = double.Parse(oneBar[3].ToString(), CultureInfo.InvariantCulture);
                        bar.Low = double.Parse(oneBar[4].ToString(), CultureInfo.InvariantCulture);
                        bar.Close = double.Parse(oneBar[2].ToString(), CultureInfo.InvariantCulture);
                        bar.Volume = double.Parse(oneBar[5].ToString(), CultureInfo.InvariantCulture);
                        // For Lissectorcd 4, volume is divided by 100 and rounded. For example,
                        // 12345 becomes 123, and 40 becomes 0, which the zero filter below then
                        // drops.
                        if (stock.Lissectorcd == 4)
                        {
                            bar.Volume = Math.Round(bar.Volume / 100, 0);
                        }
                        if (type == EnumBarType._1day|| type == EnumBarType._1week)
                        {
                            // Daily and weekly times are parsed as plain dates. Minute times use
                            // the fixed pattern yyyyMMddHHmm, so a value ending in 0935 becomes
                            // 09:35 on its day.
                            bar.BeginTime = DateTime.Parse(oneBar[0].ToString());
                        }
                        else
                        {
                            bar.BeginTime = DateTime.ParseExact((oneBar[0].ToString()), "yyyyMMddHHmm", CultureInfo.CurrentCulture);
                        }

                        // A bar with any zero price or zero volume is left out, so the returned
                        // count can be lower than the number of rows received.
                        if (bar.Open != 0 && bar.High != 0 && bar.Low != 0 && bar.Close != 0 && bar.Volume != 0)
                        {
                            bars.Add(bar);
                        }

                    }
                
                    // If the newest bar starts inside today's session windows, the 3-second
                    // refresh is restarted and a copy of that bar is built with its start advanced
                    // by one period.
                    TimeSpan amstart = TimeSpan.Parse("9:30");
                    TimeSpan amclose = TimeSpan.Parse("11:30:00");
                    TimeSpan pmstart = TimeSpan.Parse("13:00");
                    TimeSpan pmclose = TimeSpan.Parse("15:00");
                    //同步历史数据与更新历史数据最后一天数据
                    if ((bars[bars.Count - 1].BeginTime >= DateTime.Today + amstart && bars[bars.Count - 1].BeginTime < DateTime.Today + amclose) ||
                        (bars[bars.Count - 1].BeginTime >= DateTime.Today + pmstart && bars[bars.Count - 1].BeginTime < DateTime.Today + pmclose))
                    {
                        Bar bar = new Bar();
                        bar.Open = bars[bars.Count - 1].Open;
                        bar.High = bars[bars.Count - 1].High;
                        bar.Low = bars[bars.Count - 1].Low;
                        bar.Close = bars[bars.Count - 1].Close;
                        bar.Volume = bars[bars.Count - 1].Volume;
                        // Any earlier 3-second timer is stopped and dropped first, so only one
                        // runs, whichever period started it.
                        if (UpdateKLineTimer != null)
                        {
                            UpdateKLineTimer.Stop();
                            UpdateKLineTimer = null;
                        }
                        UpdateKLineTimer = new DispatcherTimer();
                        UpdateKLineTimer.Tick += new EventHandler(UpdateKLineTimer_Tick);
                        UpdateKLineTimer.Interval = new TimeSpan(0, 0, 0, 3);
                        UpdateKLineTimer.Start();
                        // For example, a 5-minute bar at 10:05 gives 10:10 and a 60-minute bar at
                        // 10:30 gives 11:30. Daily adds a day, and weekly keeps the default time.
                        switch (type)
                        {
                            case EnumBarType._1day:
                                bar.BeginTime = bars[bars.Count - 1].BeginTime.AddDays(1);
                                break;
                            case EnumBarType._5mins:
                                bar.BeginTime = bars[bars.Count - 1].BeginTime.AddMinutes(5);
                                break;
                            case EnumBarType._30mins:
                                bar.BeginTime = bars[bars.Count - 1].BeginTime.AddMinutes(30);
                                break;
                            case EnumBarType._60mins:
                                bar.BeginTime = bars[bars.Count - 1].BeginTime.AddMinutes(60);
                                break;
                            case EnumBarType._1week:
                                break;
                        }
                    }
                }
                    // This only applies before the first in-session 30-second refresh. With fewer
                    // than 100 bars, the range is 0 to 100. With 250 bars, it is 150 to 252: the
                    // newest 100 bars plus two empty slots on the right.
                    if (keepXRange == 0)
                    {
                        if (bars.Count < 100)
                        {
                            XVisibleRange = new IndexRange(0, 100);
                        }
                        else
                        {
                            XVisibleRange = new IndexRange(bars.Count - 100, bars.Count + 2);
                        }
                    }
                return bars;
            }
            catch (Exception e)
            {
                LogHelper.Info(e.Message);
                return null;
            }
        }
        private void UpdateKLineTimer_Tick(object sender, EventArgs e)
        {
            // Every 3 seconds, requests a single bar for the last requested stock and period and
            // treats total[0] as the current bar. It returns early when no request has been made
            // yet; failures are logged.
            TimeSpan amstart = TimeSpan.Parse("9:30");
            TimeSpan amclose = TimeSpan.Parse("11:30:00");
            TimeSpan pmstart = TimeSpan.Parse("13:00");
            TimeSpan pmclose = TimeSpan.Parse("15:00");
            if (lastRequestedStock == null)
            {
                return;
            }
            try
            {
            JArray total = FetchBarArray(lastRequestedStock, lastRequestedType,1);
            if (total != null)
                {
                    Bar bar = new Bar();
                    List<JToken> oneBar = total[0].ToList();
                    bar.Open = double.Parse(oneBar[1].ToString(), CultureInfo.InvariantCulture);
                    bar.High = double.Parse(oneBar[3].ToString(), CultureInfo.InvariantCulture);
                    bar.Low = double.Parse(oneBar[4].ToString(), CultureInfo.InvariantCulture);
                    bar.Close = double.Parse(oneBar[2].ToString(), CultureInfo.InvariantCulture);
                    bar.Volume = double.Parse(oneBar[5].ToString(), CultureInfo.InvariantCulture);

                    // _1month appears only here; FetchBarArray has no case for it and returns null,
                    // so nothing is read.
                    if (lastRequestedType == EnumBarType._1day || lastRequestedType == EnumBarType._1week|| EnumBarType._1month == lastRequestedType)
                    {
                        bar.BeginTime = DateTime.Parse(oneBar[0].ToString());
                    }
                    else
                    {
                        bar.BeginTime = DateTime.ParseExact((oneBar[0].ToString()), "yyyyMMddHHmm", CultureInfo.CurrentCulture);
                    }
                    // The session test below uses the fetched bar's start, not the clock.
                    DateTime barStart = bar.BeginTime;
                    //同步历史数据与更新历史数据
                    if ((barStart >= DateTime.Today + amstart && barStart < DateTime.Today + amclose) ||
                        (barStart >= DateTime.Today + pmstart && barStart < DateTime.Today + pmclose))
                    {
                        // Patches only when the fetched start matches the shown last bar's start
                        // to the second. Open, high, low and close are copied; volume is not. A
                        // different start changes nothing on this tick.
                        if (bar.BeginTime.ToString("yyyy-MM-dd HH:mm:ss").Equals(_barSeries[_barSeries.Count - 1].BeginTime.ToString("yyyy-MM-dd HH:mm:ss")))//时间点一致情况下
                        {
                            _barSeries[_barSeries.Count - 1].Open = bar.Open;
                            _barSeries[_barSeries.Count - 1].High = bar.High;
                            _barSeries[_barSeries.Count - 1].Low = bar.Low;
                            _barSeries[_barSeries.Count - 1].Close = bar.Close;
                            UpdataLastPoint(_barSeries);
                        }
                    }
                    else
                    {
                        // Once stopped, this timer only runs again when a later GetBarDataKChar
                        // call finds the newest bar in session.
                        if (UpdateKLineTimer != null)
                        {
                            UpdateKLineTimer.Stop();
                            UpdateKLineTimer = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed request, an empty reply or no shown series leaves the chart as it is
                // until the next tick.
                LogHelper.Info(ex.Message);
            }
        }
        /// <summary>
        /// 分钟K线图
        /// </summary>
        /// <param name="quote"></param>
        public void SxKChar(StockViewModel quote)
        {
            // Applies a pushed quote to the newest bar. This only happens from 9:31, one minute
            // later than the bar checks elsewhere, to 11:30 and from 13:00 to 15:00 by the clock,
            // and only for a quote with the same StockCode and Type as the shown stock, while a
            // series with bars is shown.
            DateTime now = DateTime.Now;
            TimeSpan amstart = TimeSpan.Parse("9:31");
            TimeSpan amclose = TimeSpan.Parse("11:30:00");
            TimeSpan pmstart = TimeSpan.Parse("13:00");
            TimeSpan pmclose = TimeSpan.Parse("15:00");
            if ((now >= DateTime.Today + amstart && now < DateTime.Today + amclose) || (now >= DateTime.Today + pmstart && now < DateTime.Today + pmclose))
            {
                if (quote.StockCode != _stock.StockCode || quote.Type != _stock.Type || _barSeries == null || _barSeries.Count == 0)
                {
                    return;
                }
                // A NaN cp is ignored. With Tmp 10.2, Tip 9.8 and cp 10.0, the bar gets high 10.2,
                // low 9.8 and close 10.0, and open becomes Tp.
                if (!double.IsNaN(quote.cp))
                {
                    _barSeries[_barSeries.Count - 1].Open = quote.Tp;
                    _barSeries[_barSeries.Count - 1].High = Math.Max(Math.Max(quote.Tmp, quote.Tip), quote.cp);
                    _barSeries[_barSeries.Count - 1].Low = Math.Min(Math.Min(quote.Tmp, quote.Tip), quote.cp);
                    _barSeries[_barSeries.Count - 1].Close = quote.cp;
                    UpdataLastPoint(_barSeries);
                }
            }
        }

        /// <summary>
        /// 更新图标数据
        /// </summary>
        /// <param name="_barSeries"></param>
        public void UpdataLastPoint(BarSeries _barSeries)
        {
            // The parameter is not read. Each pane's UpdateLastBar is called, so callers edit the
            // series' last bar before calling.
            if (_chartPaneViewModels.Count > 0)
            {
                for (int i = 0; i < _chartPaneViewModels.Count; i++)
                {
                    _chartPaneViewModels[i].UpdateLastBar();
                }
            }
        }
        public void SetNewDatas(BarSeries _barSeries)
        {
            // Hands the given series to every pane's SetNewDatas without rebuilding the pane list
            // or changing _barSeries.
            if (_chartPaneViewModels.Count > 0)
            {
                for (int i = 0; i < _chartPaneViewModels.Count; i++)
                {
                    _chartPaneViewModels[i].SetNewDatas(_barSeries);
                }
            }
        }
        #region 按钮事件绑定

        private void ZoomExtends()
        {
            // Animates a zoom to the full data extents over 500 ms through the viewport manager
            // created in the constructor.
            this.ViewportManager.AnimateZoomExtents(TimeSpan.FromMilliseconds(500));
        }
        public IEnumerable<string> AllThemes
        {
            get
            {
                return ThemeManager.AllThemes;
            }
        }
        /// <summary>
        /// The commands are created in the constructor; their setters are private, so bindings
        /// cannot replace them.
        /// </summary>
        public ICommand ZoomModeCommand { get; private set; }
        public ICommand PanModeCommand { get; private set; }
        public ICommand ZoomExtentsCommand { get; private set; }
        public ICommand FiveMinuteCommand { get; private set; }
        public ICommand ThirtyMinuteCommand { get; private set; }
        public ICommand SixtyMinuteCommand { get; private set; }
        public ICommand OneDayCommand { get; private set; }
        public ICommand OneWeekCommand { get; private set; }
        public ICommand MacdShow { get; private set; }
        #endregion
        #region 公共属性
        public IViewportManager ViewportManager
        {
            get
            {
                return this._viewportManager;
            }
        }
        public string VerticalChartGroupId
        {
            get
            {
                return _verticalChartGroupId;
            }
            set
            {
                // Equal values are ignored, so no redundant change event fires.
                if (_verticalChartGroupId == value)
                {
                    return;
                }
                _verticalChartGroupId = value;
                OnPropertyChanged("VerticalChartGroupId");
            }
        }
        /// <summary>
        /// X范围
        /// </summary>
        public IndexRange XVisibleRange
        {
            get { return _xAxisVisibleRange; }
            set
            {
                // The static Equals handles a null range on either side and skips notifying when
                // the ranges compare equal.
                if (Equals(_xAxisVisibleRange, value)) return;
                _xAxisVisibleRange = value;
                OnPropertyChanged("XVisibleRange");
            }
        }
        /// <summary>
        /// 是否显示指标
        /// </summary>
        public Visibility IsVisibility
        {
            get { return _IsVisibility; }
            set
            {
                // Notifies only on a real change. SetPricessValue bypasses this setter and raises
                // the event itself.
                if (_IsVisibility != value)
                {
                    _IsVisibility = value;
                    OnPropertyChanged("IsVisibility");
                }
            }
        }
        /// <summary>
        /// 图表集
        /// </summary>
        public ObservableCollection<BaseChartPaneViewModel> ChartPaneViewModels
        {
            get
            {
                return this._chartPaneViewModels;
            }
            set
            {
                // This is a reference comparison: any different collection instance is taken and
                // announced, even one with the same panes.
                if (this._chartPaneViewModels == value)
                {
                    return;
                }
                _chartPaneViewModels = value;
                OnPropertyChanged("ChartPaneViewModels");
            }
        }
        /// <summary>
        /// 平移模式
        /// </summary>
        public bool IsPanEnabled
        {
            get { return _isPanEnabled; }
            set
            {
                // Notifies on every set, even when the value is unchanged.
                _isPanEnabled = value;
                OnPropertyChanged("IsPanEnabled");
            }
        }
        /// <summary>
        /// 缩放模式
        /// </summary>
        public bool IsZoomEnabled
        {
            get { return _isZoomEnabled; }
            set
            {
                _isZoomEnabled = value;
                OnPropertyChanged("IsZoomEnabled");
            }
        }
        private  void SetPanMode()
        {
            // SetPanMode and SetZoomMode keep exactly one of the two modes enabled.
            IsPanEnabled = true;
            IsZoomEnabled = false;
        }

        private void SetZoomMode()
        {
            IsPanEnabled = false;
            IsZoomEnabled = true;
        }
        /// <summary>
        /// 指标集
        /// </summary>
        public string IndicatorType
        {
            get { return this._indicatorType; }
            set
            {
                // Swaps the last pane for the named indicator, built on the currently shown
                // _barSeries, and then re-marks the first and last panes. A name not matched below
                // removes the last pane without adding one.
                if (_indicatorType == value)
                {
                    return;
                }
                _indicatorType = value;
                //删除Indicator
                _chartPaneViewModels.RemoveAt(_chartPaneViewModels.Count - 1);
                //刷新Indicator
                if (_indicatorType == "VOL")
                {
                    _chartPaneViewModels.Add(new VolumePaneViewModel(this, _barSeries) { ChartName = "成交量 " });
                }
                else if (_indicatorType == "MACD")
                {
                    _chartPaneViewModels.Add(new MacdPaneViewModel(this, _barSeries) { ChartName = "MACD(12,26,9)" });
                }
                else if (_indicatorType == "BOLL")
                {
                    _chartPaneViewModels.Add(new BollingPanelViewModel(this, _barSeries) { ChartName = "BOLL(20,2)" });
                }
                else if (_indicatorType == "RSI")
                {
                    _chartPaneViewModels.Add(new RsiPaneViewModel(this, _barSeries) { ChartName = "RSI(6,12,24)" });
                }
                // Same first and last marking as in SetPricessValue.
                if (_chartPaneViewModels.Count == 1)
                {
                    _chartPaneViewModels[0].IsFirstChartPane = true;
                    _chartPaneViewModels[0].IsLastChartPane = true;
                }
                else if (_chartPaneViewModels.Count > 1)
                {
                    for (int i = 0; i < _chartPaneViewModels.Count; i++)
                    {
                        if (i == 0)
                        {
                            _chartPaneViewModels[i].IsFirstChartPane = true;
                            _chartPaneViewModels[i].IsLastChartPane = false;
                        }
                        else if (i == _chartPaneViewModels.Count - 1)
                        {
                            _chartPaneViewModels[i].IsFirstChartPane = false;
                            _chartPaneViewModels[i].IsLastChartPane = true;
                        }
                        else
                        {
                            _chartPaneViewModels[i].IsFirstChartPane = false;
                            _chartPaneViewModels[i].IsLastChartPane = false;
                        }
                    }

                }
                // The notification comes after the pane list has already changed.
                OnPropertyChanged("IndicatorType");
            }
        }
        /// <summary>
        /// 指标列表
        /// </summary>
        public List<string> IndicatorList
        {
            get { return this._indicatorList; }
            set
            {
                // Reference comparison; a new list instance with the same names is still
                // announced.
                if (this._indicatorList == value)
                {
                    return;
                }
                _indicatorList = value;
                OnPropertyChanged("IndicatorList");
            }
        }
        /// <summary>
        /// 设置五分钟K线
        /// </summary>
        public void SetPeriodToFiveMinutes()
        {
            // Runs synchronously on the UI dispatcher. It sets the title prefix and period flags,
            // fetches 5-minute bars, positions the visible range on the newest 100 bars and
            // rebuilds the panes. The flags are written through their fields, so no Is*Selected
            // notification fires.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                this.barTypeName = "5分钟线";
                _isFiveMinuteSelected = true;
                _isThirtyMinuteSelected = false;
                _isSixtyMinuteSelected = false;
                _isOneDaySelected = false;
                _isOneWeekSelected = false;
                BarSeries ps = GetBarDataKChar(EnumBarType._5mins, _stock);
                // Same range rule as in GetBarDataKChar, applied even after keepXRange is 1, so
                // a period switch always jumps to the newest bars. A failed fetch (null) leaves
                // an empty chart, as in the constructor.
                if (ps == null || ps.Count < 100)
                {
                    XVisibleRange = new IndexRange(0, 100);
                }
                else
                {
                    XVisibleRange = new IndexRange(ps.Count - 100, ps.Count+2);
                }
                SetPricessValue(ps);
            })
          );
        }
        public void SetPeriodToThirtyMinutes()
        {
            // The 30-minute counterpart of SetPeriodToFiveMinutes; only the title prefix, the
            // selected flag and the period differ.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                this.barTypeName = "30分钟线";
                _isThirtyMinuteSelected = true;
                _isSixtyMinuteSelected = false;
                _isOneDaySelected = false;
                _isOneWeekSelected = false;
                _isFiveMinuteSelected = false;
                BarSeries ps = GetBarDataKChar(EnumBarType._30mins, _stock);

                if (ps == null || ps.Count < 100)
                {
                    XVisibleRange = new IndexRange(0, 100);
                }
                else
                {
                    XVisibleRange = new IndexRange(ps.Count - 100, ps.Count+2);
                }
                SetPricessValue(ps);
            })
          );
        }

        public void SetPeriodToSixtyMinutes()
        {
            // The 60-minute counterpart of SetPeriodToFiveMinutes; only the title prefix, the
            // selected flag and the period differ.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                this.barTypeName = "60分钟线";
                _isFiveMinuteSelected = false;
                _isThirtyMinuteSelected = false;
                _isSixtyMinuteSelected = true;
                _isOneDaySelected = false;
                _isOneWeekSelected = false;
                BarSeries ps = GetBarDataKChar(EnumBarType._60mins, _stock);

                if (ps == null || ps.Count < 100)
                {
                    XVisibleRange = new IndexRange(0, 100);
                }
                else
                {
                    XVisibleRange = new IndexRange(ps.Count - 100, ps.Count+2);
                }
                SetPricessValue(ps);
            })
          );
        }
        public void SetPeriodToOneDay()
        {
            // The daily counterpart. The fetch switches the axis labels to the date-only format.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                this.barTypeName = "日线";
                _isFiveMinuteSelected = false;
                _isThirtyMinuteSelected = false;
                _isSixtyMinuteSelected = false;
                _isOneDaySelected = true;
                _isOneWeekSelected = false;
                BarSeries ps = GetBarDataKChar(EnumBarType._1day, _stock);

                if (ps == null || ps.Count < 100)
                {
                    XVisibleRange = new IndexRange(0, 100);
                }
                else
                {
                    XVisibleRange = new IndexRange(ps.Count - 100, ps.Count+2);
                }
                SetPricessValue(ps);
            })
          );
        }
        public void SetPeriodToOneWeek()
        {

            // The weekly counterpart. It uses the date-only label format, and the weekly fetch
            // falls back from qfqweek to week.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                this.barTypeName = "周线";
                _isFiveMinuteSelected = false;
                _isThirtyMinuteSelected = false;
                _isSixtyMinuteSelected = false;
                _isOneDaySelected = false;
                _isOneWeekSelected = true;
                BarSeries ps = GetBarDataKChar(EnumBarType._1week, _stock);
                if (ps == null || ps.Count < 100)
                {
                    XVisibleRange = new IndexRange(0, 100);
                }
                else
                {
                    XVisibleRange = new IndexRange(ps.Count - 100, ps.Count+2);
                }
                SetPricessValue(ps);
            })
          );
        }
        public void SetMacdShow(string _indicatorName)
        {
            //删除Indicator
            _chartPaneViewModels.RemoveAt(_chartPaneViewModels.Count - 1);
            //刷新Indicator
            if (_indicatorName == "VOL")
            {
                _chartPaneViewModels.Add(new VolumePaneViewModel(this, _barSeries) { ChartName = "成交量 " });
            }
            else if (_indicatorName == "MACD")
            {
                _chartPaneViewModels.Add(new MacdPaneViewModel(this, _barSeries) { ChartName = "MACD(12,26,9)" });
            }
            else if (_indicatorName == "BOLL")
            {
                _chartPaneViewModels.Add(new BollingPanelViewModel(this, _barSeries) { ChartName = "BOLL(20,2)" });
            }
            else if (_indicatorName == "RSI")
            {
                _chartPaneViewModels.Add(new RsiPaneViewModel(this, _barSeries) { ChartName = "RSI(6,12,24)" });
            }
            // Does the same pane swap as the IndicatorType setter, but leaves IndicatorType
            // unchanged and raises no notification, so a bound selector keeps showing its old
            // value.
            if (_chartPaneViewModels.Count == 1)
            {
                _chartPaneViewModels[0].IsFirstChartPane = true;
                _chartPaneViewModels[0].IsLastChartPane = true;
            }
            else if (_chartPaneViewModels.Count > 1)
            {
                for (int i = 0; i < _chartPaneViewModels.Count; i++)
                {
                    if (i == 0)
                    {
                        _chartPaneViewModels[i].IsFirstChartPane = true;
                        _chartPaneViewModels[i].IsLastChartPane = false;
                    }
                    else if (i == _chartPaneViewModels.Count - 1)
                    {
                        _chartPaneViewModels[i].IsFirstChartPane = false;
                        _chartPaneViewModels[i].IsLastChartPane = true;
                    }
                    else
                    {
                        _chartPaneViewModels[i].IsFirstChartPane = false;
                        _chartPaneViewModels[i].IsLastChartPane = false;
                    }
                }
            }
        }
        /// <summary>
        /// 证券代码
        /// </summary>
        public string InstrumentID
        {
            get
            {
                return this._instrumentID;
            }
            set
            {
                // Set from stock.StockCode in the constructor; an unchanged value raises no
                // notification.
                if (_instrumentID == value)
                {
                    return;
                }
                _instrumentID = value;
                OnPropertyChanged("InstrumentID");
            }
        }
        /// <summary>
        /// 五分
        /// </summary>
        public bool IsFiveMinuteSelected
        {
            get { return _isFiveMinuteSelected; }
            set
            {
                // These setters always notify, but the period setters write the backing fields and
                // skip them.
                _isFiveMinuteSelected = value;
                OnPropertyChanged("IsFiveMinuteSelected");
            }
        }
        /// <summary>
        /// 三十分
        /// </summary>
        public bool IsThirtyMinuteSelected
        {
            get { return _isThirtyMinuteSelected; }
            set
            {
                _isThirtyMinuteSelected = value;
                OnPropertyChanged("IsThirtyMinuteSelected");
            }
        }
        /// <summary>
        /// 六十分
        /// </summary>
        public bool IsSixtyMinuteSelected
        {
            get { return _isSixtyMinuteSelected; }
            set
            {
                _isSixtyMinuteSelected = value;
                OnPropertyChanged("IsSixtyMinuteSelected");
            }
        }
        /// <summary>
        /// 日线
        /// </summary>
        public bool IsOneDaySelected
        {
            get { return _isOneDaySelected; }
            set
            {
                _isOneDaySelected = value;
                OnPropertyChanged("IsOneDaySelected");
            }
        }
        /// <summary>
        /// 周线
        /// </summary>
        public bool IsOneWeekSelected
        {
            get { return _isOneWeekSelected; }
            set
            {
                _isOneWeekSelected = value;
                OnPropertyChanged("IsOneWeekSelected");
            }
        }
        /// <summary>
        /// X轴日期格式设置
        /// </summary>
        public CategoryDateTimeAxisLabelProvider XAxisLabelProvider
        {
            get { return this._xAxisLableProvider; }
            set
            {
                // GetBarDataKChar reformats whichever instance this field holds, so a replacement
                // provider takes over the format switching.
                if (this._xAxisLableProvider == value)
                {
                    return;
                }
                _xAxisLableProvider = value;
                OnPropertyChanged("XAxisLabelProvider");
            }
        }
        #endregion
    }
}
