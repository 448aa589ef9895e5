/*
 * Loads bars for one stock or index from a web quote service, turns each row into a Bar, and
 * rebuilds a set of chart panes that all share one BarSeries: price, volume and, when enabled,
 * MACD. The constructor or a period command calls GetBarDataKChar, which fetches through
 * FetchBarArray and records the period in refreshBarType; SetPricessValue then stores the series and
 * rebuilds the panes. A 30-second DispatcherTimer fetches again with refreshBarType during trading
 * sessions. A quote event from CommHelper rewrites the newest bar in place and asks every pane to
 * redraw it. The field keepXRange decides whether a fetch also resets the visible x range.
 */
namespace StockPC.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Abt.Controls.SciChart;
    using System.Threading;
    using StockPC.Models;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Utilities;
    using System.Globalization;
    using Abt.Controls.SciChart.Model;
    using StockPC.ViewModels.Comm;
    using System.Collections;
    using System.Timers;

    /// <summary>
    /// View model behind the multi-pane candlestick view. The view binds to ChartPaneViewModels,
    /// XVisibleRange, XAxisLabelProvider and the period and mode commands.
    /// </summary>
    public class CreateMultiPaneStockChartsViewModel : BaseModel
    {
        /// <summary>
        /// Visible bar index range shared by the panes. It is written only by GetBarDataKChar while
        /// keepXRange is 0, so a later refresh keeps the user's scroll and zoom.
        /// </summary>
        private IndexRange _xAxisVisibleRange;
        public string StockCode = "";
        private const string dayFormatString = "yyyy/MM/dd";
        private const string minuteFormatString = "yyyy/MM/dd HH:mm";
        private StockViewModel _stock;
        private readonly ICommand _closePaneCommand;
        /// <summary>
        /// Panes shown top to bottom. Index 0 is always the price pane, and the last entry is the
        /// one the indicator switch replaces.
        /// </summary>
        private ObservableCollection<BaseChartPaneViewModel> _chartPaneViewModels = new ObservableCollection<BaseChartPaneViewModel>();
        private bool _isPanEnabled;
        private bool _isZoomEnabled;
        /// <summary>
        /// Starts hidden. SetPricessValue shows the chart once at least two panes have been built.
        /// </summary>
        private Visibility _IsVisibility = Visibility.Hidden;
        private string _verticalChartGroupId;
        /// <summary>
        /// One viewport manager for the whole chart, so ZoomExtends acts on the view that binds it.
        /// </summary>
        private IViewportManager _viewportManager;
        private System.Timers.Timer myTimer;

       private List<string> _indicatorList;
        private string _indicatorType;

        private string _instrumentID;
        private bool _isFiveMinuteSelected;
        private bool _isThirtyMinuteSelected;
        private bool _isSixtyMinuteSelected;
        private bool _isOneDaySelected;
        private bool _isOneWeekSelected;
        /// <summary>
        /// Label provider shared with the x axis. GetBarDataKChar switches its format to the day or
        /// minute pattern before each fetch, so labels follow the last period fetched.
        /// </summary>
        private CategoryDateTimeAxisLabelProvider _xAxisLableProvider = new CategoryDateTimeAxisLabelProvider();
        /// <summary>
        /// Period label put in front of the stock name in the price pane title. The constructor sets
        /// it from the period it gets, and the period commands change it.
        /// </summary>
        private string barTypeName = "日线";
        private string stockName = "";
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateMultiPaneStockChartsViewModel"/> class.
        /// </summary>
        /// <param name="stock"></param>
        public CreateMultiPaneStockChartsViewModel(StockViewModel stock, EnumBarType type)
        {
            try
            {
                // Only the day period marks a selection flag here. Any other starting period
                // leaves all five flags false until a period command runs.
                if (type == EnumBarType.BarTypeOneDay)
                {
                    IsOneDaySelected = true;
                }
                _chartPaneViewModels.Clear();
                // Choices offered to the view for the bottom pane. Each must match a branch in the
                // IndicatorType setter, or a selection only removes the last pane.
                _indicatorList = new List<string>() {"VOL", "MACD", "BOLL", "RSI" };
                _indicatorType = "VOL";

                // The close command casts the pane back to BaseChartPaneViewModel, so it only
                // works with panes created by this class.
                _closePaneCommand = new ActionCommand<IChildPane>(
                    (pane) => ChartPaneViewModels.Remove((BaseChartPaneViewModel)pane));

                _viewportManager = new DefaultViewportManager();

                this.ZoomModeCommand = new ActionCommand(this.SetZoomMode);
                this.PanModeCommand = new ActionCommand(this.SetPanMode);
                this.ZoomExtentsCommand = new ActionCommand(this.ZoomExtends);
                this.FiveMinuteCommand = new ActionCommand(this.SetPeriodToFiveMinutes);
                this.ThirtyMinuteCommand = new ActionCommand(this.SetPeriodToThirtyMinutes);
                this.SixtyMinuteCommand = new ActionCommand(this.SetPeriodToSixtyMinutes);
                this.OneDayCommand = new ActionCommand(this.SetPeriodToOneDay);
                this.OneWeekCommand = new ActionCommand(this.SetPeriodToOneWeek);

                // Static field, so the stock is shared by every pane view model and is overwritten
                // by the next chart that is opened.
                BaseChartPaneViewModel._stock = stock;
                _stock = stock;
                InstrumentID = stock.StockCode;
                stockName = stock.StockName;
                barTypeName = type == EnumBarType.BarTypeFiveMinute ? "5分钟线" : type == EnumBarType.BarTypeThirtyMinute ? "30分钟线"
                    : type == EnumBarType.BarTypeSixtyMinute ? "60分钟线" : type == EnumBarType.BarTypeOneWeek ? "周线" : "日线";
                // The first fetch runs synchronously on the calling thread. A failed fetch returns
                // null, and SetPricessValue then leaves the pane list empty and the chart hidden.
                SetPricessValue(GetBarDataKChar(type, stock));
                SetZoomMode(); 
                // Live quotes for every instrument come through this event. SxKChar drops those
                // for other stocks.
                CommHelper.Instance().StoketSendEvent += new CommHelper.StoketSendHandel(SxKChar);
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                // Every 30 seconds dispatcherTimer_Tick fetches again, but only while the clock is
                // in today's trading sessions.
                dispatcherTimer.Interval = new TimeSpan(0, 0, 30);
                dispatcherTimer.Start();
                dispatcherTimer1.Tick += dispatcherTimer1_Tick;
                // The 100 ms timer is only configured here and is not started. Its tick stops it
                // after one successful redraw.
                dispatcherTimer1.Interval = new TimeSpan(0,0,0,0,100);
            }
            catch (Exception ex)
            {
                LogHelper.Info("CreateMultiPaneStockChartsViewModel" + ex.ToString());
            }
        }
        /// <summary>
        /// 定时30秒在交易时段内刷新K线
        /// </summary> 
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            //先找最后一行的时间进务
            if (_barSeries == null || _barSeries.Count == 0)
            {
                // With no bars on screen there is nothing to refresh, so nothing is fetched.
                return ;
            }
            TimeSpan timeAM1 = System.TimeSpan.Parse("9:30");
            TimeSpan timeAM2 = System.TimeSpan.Parse("11:30:00");
            TimeSpan timePM1 = System.TimeSpan.Parse("13:00");
            TimeSpan timePM2 = System.TimeSpan.Parse("15:00");
            // The clock must lie within 9:30–11:30 or 13:00–15:00, both ends half-open, so a
            // chart whose newest bar is from before the lunch break or an earlier day is still
            // refetched once trading runs.
            DateTime now = DateTime.Now;
            if (now >= (DateTime.Today + timeAM1) && now < (DateTime.Today + timeAM2)
                || now >= (DateTime.Today + timePM1) && now < (DateTime.Today + timePM2))
            {
                // Setting keepXRange to 1 stops GetBarDataKChar from resetting XVisibleRange, so the
                // timer refresh keeps the user's view. It stays 1 for the life of this object.
                keepXRange = 1;
                // refreshBarType is the period of the last fetch, so the refresh repeats whichever period
                // is on screen.
                BarSeries fetched = GetBarDataKChar(refreshBarType, _stock);
                // The redraw is skipped when the fetch failed or returned exactly one bar fewer
                // than the series on screen. For example, 500 fetched against 501 shown is
                // skipped, while 501 against 501 rebuilds every pane.
                if (fetched == null || fetched.Count == _barSeries.Count-1)
                {
                    return  ;
                }
                //开始绘制
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    SetPricessValue(fetched);
                }));


            }
        }

        /// <summary>
        /// 100毫秒后执行一下确定是否少了前面分钟的5K
        /// </summary> 
        private void dispatcherTimer1_Tick(object sender, EventArgs e)
        {
            // Uses the same period and the same count rule as the 30-second tick, but applies at
            // any time of day.
            BarSeries fetched = GetBarDataKChar(refreshBarType, _stock);
            if (fetched == null || _barSeries == null || fetched.Count == _barSeries.Count - 1)
            {
                return;
            }
            //开始绘制
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SetPricessValue(fetched);
            }));
            // Stops only after a redraw. An early return leaves the timer running, so it fetches
            // again every 100 ms until one succeeds.
            dispatcherTimer1.Stop();
        }

        /// <summary>
        /// 按周期请求K线数据，返回JArray
        /// </summary>
        /// <param name="_stock"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private JArray FetchBarArray(StockViewModel _stock, EnumBarType type)
        {
            string url = "";
            JArray jArray = null;
            JObject jsonObject = null;
            // Setting refreshBarType here, before the request is sent, means that even a failed fetch
            // changes the period the timers use.
            refreshBarType = type;
            string exchangeCD = "";
            // These three named indices always use the sz prefix, whatever ExchangeCD holds. The
            // one index named in the day branch always uses sh.
            if (_stock.StockName == "深证成指" || _stock.StockName == "中小板指" || _stock.StockName == "创业板指")
            {
                exchangeCD = "sz";
            }
            else
            {
                exchangeCD = _stock.ExchangeCD;
            }
            switch (type)
            {
                case EnumBarType.BarTypeOneDay:
                    if (_stock.StockName == "上证指数")
                    {
                        url = string.Format(" http://web.ifzq.gtimg.cn/appstock/app/fqkline/get?_var=kline_dayqfq&param=sh{0},day,,,500,qfq&r=0.5855119274929166", _stock.StockCode);
                    }
                    else
                    {
                        url = string.Format(" http://web.ifzq.gtimg.cn/appstock/app/fqkline/get?_var=kline_dayqfq&param={0}{1},day,,,500,qfq&r=0.5855119274929166", exchangeCD, _stock.StockCode);
                    }
                    // The service answers with a variable assignment rather than bare JSON.
                    // Removing that prefix leaves text that JObject.Parse accepts, and any parse
                    // or lookup failure throws to GetBarDataKChar, which logs it and returns null.
                    jsonObject = JObject.Parse(HttpHelper.GetInfo(url).Replace("kline_dayqfq=", ""));
                    if (_stock.StockName == "上证指数")
                    {
                        // The adjusted array is preferred, and the plain day array is used only
                        // when the adjusted key is absent.
                        if (jsonObject["data"]["sh" + _stock.StockCode]["qfqday"] != null)
                        {
                            jArray = JArray.Parse(jsonObject["data"]["sh" + _stock.StockCode]["qfqday"].ToString());
                        }
                        else
                        {
                            jArray = JArray.Parse(jsonObject["data"]["sh" + _stock.StockCode]["day"].ToString());
                        }
                    }
                    else
                    {
                        if (jsonObject["data"][(exchangeCD + _stock.StockCode)]["qfqday"] != null)
                        {
                            jArray = JArray.Parse(jsonObject["data"][(exchangeCD + _stock.StockCode)]["qfqday"].ToString());
                        }
                        else
                        {
                            jArray = JArray.Parse(jsonObject["data"][(exchangeCD + _stock.StockCode)]["day"].ToString());
                        }
                    }
                    break;
                case EnumBarType.BarTypeFiveMinute:
                    // The minute branches differ only in the period token, the prefix that is
                    // stripped and the data key. A missing key gives null, and GetBarDataKChar
                    // then returns an empty series.
                    url = string.Format(" http://ifzq.gtimg.cn/appstock/app/kline/mkline?param={0}{1},m5,,500&_var=m5_today&r=0.14058365104207815", exchangeCD, _stock.StockCode);
                    jsonObject = JObject.Parse(HttpHelper.GetInfo(url).Replace("m5_today=", ""));
                    if (jsonObject["data"][(exchangeCD + _stock.StockCode)]["m5"] != null)
                    {
                        jArray = JArray.Parse(jsonObject["data"][(exchangeCD + _stock.StockCode)]["m5"].ToString());
                    }
                    else
                    {
                        jArray = null;
                    }
                    break;
                case EnumBarType.BarTypeThirtyMinute:
                    url = string.Format(" http://ifzq.gtimg.cn/appstock/app/kline/mkline?param={0}{1},m30,,500&_var=m30_today&r=0.14058365104207815", exchangeCD, _stock.StockCode);
                    jsonObject = JObject.Parse(HttpHelper.GetInfo(url).Replace("m30_today=", ""));
                    if (jsonObject["data"][(exchangeCD + _stock.StockCode)]["m30"] != null)
                    {
                        jArray = JArray.Parse(jsonObject["data"][(exchangeCD + _stock.StockCode)]["m30"].ToString());
                    }
                    else
                    {
                        jArray = null;
                    }
                    break;
                case EnumBarType.BarTypeSixtyMinute:
                    url = string.Format(" http://ifzq.gtimg.cn/appstock/app/kline/mkline?param={0}{1},m60,,500&_var=m60_today&r=0.14058365104207815", exchangeCD, _stock.StockCode);
                    jsonObject = JObject.Parse(HttpHelper.GetInfo(url).Replace("m60_today=", ""));
                    if (jsonObject["data"][(exchangeCD + _stock.StockCode)]["m60"] != null)
                    {
                        jArray = JArray.Parse(jsonObject["data"][(exchangeCD + _stock.StockCode)]["m60"].ToString());
                    }
                    else
                    {
                        jArray = null;
                    }
                    break;
                case EnumBarType.BarTypeOneWeek:
                    url = string.Format(" http://web.ifzq.gtimg.cn/appstock/app/fqkline/get?_var=kline_weekqfq&param={0}{1},week,,,500,qfq&r=0.5855119274929166", exchangeCD, _stock.StockCode);
                    jsonObject = JObject.Parse(HttpHelper.GetInfo(url).Replace("kline_weekqfq=", ""));
                    // The adjusted weekly array comes first, then the plain weekly array, then
                    // null.
                    if (jsonObject["data"][exchangeCD + _stock.StockCode]["qfqweek"] != null)
                    { 
                        jArray = JArray.Parse(jsonObject["data"][exchangeCD + _stock.StockCode]["qfqweek"].ToString());
                    }
                    else if (jsonObject["data"][exchangeCD + _stock.StockCode]["week"] != null)
                    {
                        jArray = JArray.Parse(jsonObject["data"][exchangeCD + _stock.StockCode]["week"].ToString());
                    }
                    else
                    {
                        jArray = null;
                    }
                    break;
            }
            return jArray;
        }

        /// <summary>
        ///是否是第一次添加K线Y轴取得是前100条数据
        /// </summary>
        private int keepXRange;
        /// <summary>
        /// The series on screen. The timers compare against it, and SxKChar mutates its last bar in
        /// place.
        /// </summary>
        private BarSeries _barSeries;
        /// <summary>
        /// Always the same reference as _barSeries after SetPricessValue. AddThrid rebuilds the
        /// panes from it.
        /// </summary>
        private BarSeries _paneSeries;
        /// <summary>
        /// Replaces the shown series and rebuilds every pane from scratch rather than updating the
        /// existing ones. A new group id is generated, but it is written to the field directly, so
        /// no change notification is raised for VerticalChartGroupId. A null series leaves the pane
        /// list empty.
        /// </summary>
        public void SetPricessValue(BarSeries bars)
        {
            try
            {
                _barSeries = bars;
                _paneSeries = bars;
                
                _verticalChartGroupId = Guid.NewGuid().ToString();
                // The list is emptied one item at a time from the end, so the bound view gets a
                // removal for each pane.
                for (int i = _chartPaneViewModels.Count - 1; i >= 0; i--)
                {
                    _chartPaneViewModels.RemoveAt(i);
                }
                if (_chartPaneViewModels != null&&_paneSeries!=null)
                {
                    PricePaneViewModel tp = new PricePaneViewModel(this, _paneSeries);
                    // The price pane actually shown is this second instance. The one stored in tp
                    // is never added to the list.
                    _chartPaneViewModels.Add(new PricePaneViewModel(this, _paneSeries) { ChartName = barTypeName + " " + stockName + " " }); 
                    _chartPaneViewModels.Add(new VolumePaneViewModel(this, _paneSeries) { ChartName = "成交量 " });
                    // The MACD pane is added only while the server setting is on, giving either
                    // two or three panes.
                    if (ServerHelper.IsShowTh)
                    {
                        _chartPaneViewModels.Add(new MacdPaneViewModel(this, _paneSeries) { ChartName = "MACD(12,26,9)" });
                    }
                    // An indicator the user chose takes the bottom pane again, as in the
                    // IndicatorType setter.
                    if (_indicatorType != "VOL")
                    {
                        SetMacdShow(_indicatorType);
                    }
                    // Marks the top and bottom panes so each pane can tell where it sits. With
                    // three panes, index 0 is first only, index 2 is last only, and index 1 is
                    // neither.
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
                        // This branch is the only one that shows the chart, and it runs whenever a
                        // series was given, because price and volume make at least two panes.
                        _IsVisibility = Visibility.Visible;
                        OnPropertyChanged("IsVisibility");
                       
                    }
                
                }  
            }
            catch (Exception ex)
            { 
                LogHelper.Info(ex.ToString());
            }
        }
        /// <summary>
        /// 添加MACD自图
        /// </summary>
        public void AddThrid()
        {
            try
            {
                //开始绘制
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    SetPricessValue(_paneSeries);
                }));
            }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// 删除MAC图
        /// </summary>
         public void RemoveThrid()
        {
            // Removes the third pane only when exactly three panes exist. With two panes, nothing
            // is removed.
            if (_chartPaneViewModels.Count == 3)
            {
                _chartPaneViewModels.RemoveAt(2);
            }
        }
        /// <summary>
        /// Period of the last request, set inside FetchBarArray. NULL until the first fetch.
        /// </summary>
        private EnumBarType refreshBarType = EnumBarType.Int_EnumBarType_NULL;
        /// <summary>
        /// Fetches bars for the period, in service order. Each row is read as time, open, close,
        /// high, low, volume at indexes 0 to 5. It returns null if anything throws, and an empty
        /// series when the service has no data for the period.
        /// </summary>
        public BarSeries GetBarDataKChar(EnumBarType type, StockViewModel stock)
        {
            try
            {
                if (type == EnumBarType.BarTypeOneDay || type == EnumBarType.BarTypeOneWeek)
                {
                    // Day and week bars are labelled by date only, and minute bars also show hours
                    // and minutes.
                    _xAxisLableProvider.SetFormatString(dayFormatString);
                }
                else
                {
                    _xAxisLableProvider.SetFormatString(minuteFormatString);
                }
                BarSeries barSeriesList = new BarSeries();
                JArray jArray = FetchBarArray(stock, type);
                if (jArray != null)
                {
                    for (int i = 0; i < jArray.Count; i++)
                    {
                        Bar bar = new Bar();
                        List<JToken> oneBar = jArray[i].ToList<JToken>();
                        bar.Open = double.Parse(oneBar[1].ToString(), CultureInfo.InvariantCulture);
                        bar.High = double.Parse(oneBar[3].ToString(), CultureInfo.InvariantCulture);
                        bar.Low = double.Parse(oneBar[4].ToString(), CultureInfo.InvariantCulture);
                        bar.Close = double.Parse(oneBar[2].ToString(), CultureInfo.InvariantCulture);
                        bar.Volume = double.Parse(oneBar[5].ToString(), CultureInfo.InvariantCulture); 
                        if (type == EnumBarType.BarTypeOneDay || type == EnumBarType.BarTypeOneWeek)
                        {
                            // Day and week times go through culture-dependent DateTime.Parse.
                            // Minute times must match the twelve-digit pattern exactly, or the
                            // whole fetch fails and returns null.
                            bar.BeginTime = DateTime.Parse(oneBar[0].ToString());
                        }
                        else
                        {
                            bar.BeginTime = DateTime.ParseExact(oneBar[0].ToString(), "yyyyMMddHHmm", CultureInfo.CurrentCulture);
                        } 
                        // A row with any zero among open, high, low, close or volume is dropped,
                        // so the series can have gaps but never holds a zero price.
                        if (bar.Open == 0||bar.High==0||bar.Low==0||bar.Close==0||bar.Volume==0)
                        {
                            continue;
                        }
                        else
                        { 
                            barSeriesList.Add(bar);
                        }   
                    }
                    TimeSpan timeAM1 = System.TimeSpan.Parse("9:30");
                    TimeSpan timeAM2 = System.TimeSpan.Parse("11:30:00");
                    TimeSpan timePM1 = System.TimeSpan.Parse("13:00");
                    TimeSpan timePM2 = System.TimeSpan.Parse("15:00");

                    // When the newest bar falls in today's trading sessions, one more bar is
                    // appended. It copies the newest bar's values and starts one period later,
                    // giving live quotes a slot for the forming bar. For example, a 5-minute bar
                    // at 10:25 gets a copy at 10:30, and a day bar gets a copy dated the next day.
                    if ((barSeriesList[barSeriesList.Count-1].BeginTime >= (DateTime.Today + timeAM1) && barSeriesList[barSeriesList.Count-1].BeginTime < ( DateTime.Today + timeAM2))
                        || (barSeriesList[barSeriesList.Count - 1].BeginTime >= (DateTime.Today + timePM1) && barSeriesList[barSeriesList.Count - 1].BeginTime < (DateTime.Today + timePM2)))
                    {
                        Bar bar = new Bar(); 
                        bar.Open = barSeriesList[barSeriesList.Count - 1].Open; 
                        bar.High = barSeriesList[barSeriesList.Count - 1].High;
                        bar.Low = barSeriesList[barSeriesList.Count - 1].Low;
                        bar.Close = barSeriesList[barSeriesList.Count - 1].Close;
                        bar.Volume = barSeriesList[barSeriesList.Count - 1].Volume;
                        switch (type)
                        {
                            // Weekly series get no extra bar, so the newest real week is the one
                            // live quotes overwrite.
                            case EnumBarType.BarTypeOneWeek:
                                break;
                            case EnumBarType.BarTypeOneDay:
                                bar.BeginTime = barSeriesList[barSeriesList.Count - 1].BeginTime.AddDays(1);
                                barSeriesList.Add(bar);
                                break;
                            case EnumBarType.BarTypeFiveMinute:
                                bar.BeginTime = barSeriesList[barSeriesList.Count - 1].BeginTime.AddMinutes(5);
                                barSeriesList.Add(bar);
                                break;
                            case EnumBarType.BarTypeThirtyMinute:
                                bar.BeginTime = barSeriesList[barSeriesList.Count - 1].BeginTime.AddMinutes(30);
                                barSeriesList.Add(bar);
                                break;
                            case EnumBarType.BarTypeSixtyMinute:
                                bar.BeginTime = barSeriesList[barSeriesList.Count - 1].BeginTime.AddMinutes(60);
                                barSeriesList.Add(bar);
                                break;
                        }
                    }
                }
                // Only fetches made before keepXRange is set reset the view. Fewer than 100 bars show
                // indexes 0 to 100. Otherwise the last 100 bars are shown plus two extra slots;
                // for example, 500 bars give a range from 400 to 502.
                if (keepXRange == 0)
                {
                    if (barSeriesList.Count < 100)
                    {
                        XVisibleRange = new IndexRange(0, 100); 
                    }
                    else
                    {
                        XVisibleRange = new IndexRange(barSeriesList.Count - 100, barSeriesList.Count+2);  
                    }
                }
                return barSeriesList;
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
                return null;
            }
        }
        /// <summary>
        /// 刷新K线【必须是当前股票】 
        /// 最后一次
        /// </summary>
        /// <param name="quote"></param>
        public void SxKChar(StockViewModel quote)
        { 
            // Both the code and Type must match, so a stock and an index with the same code do not
            // update each other's chart.
            if (quote.StockCode != _stock.StockCode||quote.Type!=_stock.Type)
            {
                return;
            }
            // A quote before any bar has loaded has no bar to move, so it is dropped.
            if (!double.IsNaN(quote.cp) && _barSeries != null && _barSeries.Count > 0)
            {
                _barSeries[_barSeries.Count - 1].Open = quote.Tp;
                _barSeries[_barSeries.Count - 1].High = Math.Max(Math.Max(quote.Tmp, quote.Tip), quote.cp);
                _barSeries[_barSeries.Count - 1].Low = Math.Min(Math.Min(quote.Tmp, quote.Tip), quote.cp);
                _barSeries[_barSeries.Count - 1].Close = quote.cp;
                // The panes were built from this same series object, so after the in-place change
                // each pane only needs to redraw its last bar.
                UpdataLastPoint(_barSeries);
            }
        }
        /// <summary>
        /// 所有图表更新最后一条记录
        /// </summary> 
        public void UpdataLastPoint(BarSeries _barSeries)
        { 
            if (_chartPaneViewModels.Count > 0)
            {
                for (int i = 0; i < _chartPaneViewModels.Count; i++)
                {
                    _chartPaneViewModels[i].UpdateLastBar();
                }
            }
        }
        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <param name="_barSeries"></param>
        public void SetNewDatas(BarSeries _barSeries)
        {
            if (_chartPaneViewModels.Count > 0)
            {
                for (int i = 0; i < _chartPaneViewModels.Count; i++)
                {
                    _chartPaneViewModels[i].SetNewDatas(_barSeries); 
                }
            }
        }

        /// <summary>
        /// Called when the chart closes: drops the quote handler and stops both timers, so a
        /// closed chart no longer fetches or updates and can be freed.
        /// </summary>
        public void StopUpdate()
        {
            CommHelper.Instance().StoketSendEvent -= new CommHelper.StoketSendHandel(SxKChar);
            dispatcherTimer.Stop();
            dispatcherTimer1.Stop();
        }

        /// <summary>
        /// 归位命令
        /// </summary>
        private void ZoomExtends()
        {
            // Animates every chart bound to this manager back to the full data range over half a
            // second.
            this.ViewportManager.AnimateZoomExtents(TimeSpan.FromMilliseconds(500));
        }

        /// <summary>
        /// Gets a list of themes to theme the surface
        /// </summary>
        public IEnumerable<string> AllThemes
        {
            get
            {
                return ThemeManager.AllThemes;
            }
        }
        /// <summary>
        /// 缩放模式的命令
        /// </summary>
        public ICommand ZoomModeCommand { get; private set; }
        /// <summary>
        /// 平移模式的命令
        /// </summary>
        public ICommand PanModeCommand { get; private set; }
        /// <summary>
        /// K线回归命令
        /// </summary>
        public ICommand ZoomExtentsCommand { get; private set; }
        /// <summary>
        /// 5分钟线命令
        /// </summary>

        public ICommand FiveMinuteCommand { get; private set; }
        public ICommand ThirtyMinuteCommand { get; private set; }
        public ICommand SixtyMinuteCommand { get; private set; }
        public ICommand OneDayCommand { get; private set; }
        public ICommand OneWeekCommand { get; private set; }
        /// <summary>
        /// 添加MACD图形
        /// </summary>
        public ICommand MacdShow { get; private set; }

        /// <summary>
        /// 取一个视窗管理
        /// </summary>
        public IViewportManager ViewportManager
        {
            get
            {
                return _viewportManager;
            }
        }
        /// <summary>
        /// 设置走线图Id
        /// </summary>
        public string VerticalChartGroupId
        {
            get
            {
                return _verticalChartGroupId;
            }

            // Equal values are ignored, so bindings see a notification only on a real change.
            set
            {
                if (_verticalChartGroupId == value)
                {
                    return;
                }

                _verticalChartGroupId = value;
                this.OnPropertyChanged("VerticalChartGroupId");
            }
        }
        /// <summary>
        /// 设置X轴显示的个数
        /// </summary>
        public IndexRange XVisibleRange
        {
            get
            {
                return _xAxisVisibleRange;
            }

            set
            {
                // Equals compares the old and new range. An equal range raises no notification, so
                // the view does not re-apply a range it already shows.
                if (Equals(_xAxisVisibleRange, value))
                {
                    return;
                }

                _xAxisVisibleRange = value;
                this.OnPropertyChanged("XVisibleRange");
            }
        }

        public Visibility IsVisibility
        {
            get
            {
                return _IsVisibility;
            }

            set
            {
                if (_IsVisibility != value)
                {
                    _IsVisibility = value;
                    OnPropertyChanged("IsVisibility");
                }
            }
        }
        /// <summary>
        /// 设置图个个数
        /// </summary>
        public ObservableCollection<BaseChartPaneViewModel> ChartPaneViewModels
        {
            get
            {
                return _chartPaneViewModels;
            }

            set
            {
                if (_chartPaneViewModels == value)
                {
                    return;
                }

                _chartPaneViewModels = value;
                this.OnPropertyChanged("ChartPaneViewModels");
            }
        }
        public bool IsPanEnabled
        {
            get
            {
                return _isPanEnabled;
            }

            // Raises a notification on every set, even when the value is unchanged.
            set
            {
                _isPanEnabled = value;
                this.OnPropertyChanged("IsPanEnabled");
            }
        }

        public bool IsZoomEnabled
        {
            get
            {
                return _isZoomEnabled;
            }

            set
            {
                _isZoomEnabled = value;
                this.OnPropertyChanged("IsZoomEnabled");
            }
        }

        /// <summary>
        /// Pan and zoom are exclusive: each mode command enables one and disables the other.
        /// </summary>
        private void SetPanMode()
        {
            this.IsPanEnabled = true;
            this.IsZoomEnabled = false;
        }

        private void SetZoomMode()
        {
            this.IsPanEnabled = false;
            this.IsZoomEnabled = true;
        }
        public string IndicatorType
        {
            get { return _indicatorType; }
            // Replaces the bottom pane with the chosen indicator. For example, [price, volume,
            // MACD] with "RSI" becomes [price, volume, RSI]. A name with no branch only removes
            // the last pane. An unchanged value does nothing.
            set 
            {
                if (_indicatorType == value)
                {
                    return;
                }
                _indicatorType = value;
                // The last pane is always removed, so with three panes the MACD pane is what gets
                // replaced, not the volume pane.
                _chartPaneViewModels.RemoveAt(_chartPaneViewModels.Count-1);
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
                // Recomputes the first and last flags, because the new bottom pane starts without
                // them.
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
                OnPropertyChanged("IndicatorType"); 
            }
        }
        public List<string> IndicatorList
        {
            get { return _indicatorList; }
            set
            { if (_indicatorList == value)
                {
                    return;
                }
                _indicatorList = value; 
                this.OnPropertyChanged("IndicatorList");
            }
        }
        /// <summary>
        /// 设置图形为分钟图
        /// </summary>
        public void SetPeriodToFiveMinutes()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            { 
                // Sets the title label before the fetch, because SetPricessValue reads it when it
                // builds the price pane.
                barTypeName = "5分钟线"; 
                _isFiveMinuteSelected = true;
                _isThirtyMinuteSelected = false;
                _isSixtyMinuteSelected = false;
                _isOneDaySelected = false;
                _isOneWeekSelected = false;
                BarSeries barSeriesList = GetBarDataKChar(EnumBarType.BarTypeFiveMinute, _stock);
                SetPricessValue(barSeriesList);
            }));
        }
        public void SetPeriodToThirtyMinutes()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                barTypeName = "30分钟线";
                _isThirtyMinuteSelected = true;
                _isSixtyMinuteSelected = false;
                _isOneDaySelected = false;
                _isOneWeekSelected = false;
                _isFiveMinuteSelected = false;
                BarSeries barSeriesList = GetBarDataKChar(EnumBarType.BarTypeThirtyMinute, _stock);
                SetPricessValue(barSeriesList);
            })); 
        }
        public void SetPeriodToSixtyMinutes()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                barTypeName = "60分钟线"; 
                _isFiveMinuteSelected = false;
                _isThirtyMinuteSelected = false;
                _isSixtyMinuteSelected = true; 
                _isOneDaySelected = false;
                _isOneWeekSelected = false;
                BarSeries barSeriesList = GetBarDataKChar(EnumBarType.BarTypeSixtyMinute, _stock);
                SetPricessValue(barSeriesList);
            })); 
        }

        public void SetPeriodToOneDay()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                barTypeName = "日线";
                _isFiveMinuteSelected = false;
                _isThirtyMinuteSelected = false;
                _isSixtyMinuteSelected = false;
                _isOneDaySelected = true;
                _isOneWeekSelected = false;
                BarSeries barSeriesList = GetBarDataKChar(EnumBarType.BarTypeOneDay, _stock);
                SetPricessValue(barSeriesList);
            }));
        }

        public void SetPeriodToOneWeek()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                barTypeName = "周线";
                _isFiveMinuteSelected = false;
                _isThirtyMinuteSelected = false;
                _isSixtyMinuteSelected = false;
                _isOneDaySelected = false;
                _isOneWeekSelected = true;
                BarSeries barSeriesList = GetBarDataKChar(EnumBarType.BarTypeOneWeek, _stock);
                SetPricessValue(barSeriesList);
            }));
        }


        /// <summary>
        /// Same pane replacement as the IndicatorType setter, but it always runs, even for the
        /// current indicator, and it raises no IndicatorType notification.
        /// </summary>
        public void SetMacdShow(string _indicatorName)
        {
            // Throws when the pane list is empty, for example after a failed first fetch.
            _chartPaneViewModels.RemoveAt(_chartPaneViewModels.Count - 1);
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
        /// 30-second refresh timer that the constructor starts.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Public 100 ms timer that fetches the current period once more. Its own tick stops it
        /// after a redraw.
        /// </summary>
        public DispatcherTimer dispatcherTimer1 = new DispatcherTimer();
        #region 设置时间字段值 
        /// <summary>
        /// Set once from the stock code in the constructor, and notifies only on a real change.
        /// </summary>
        public string InstrumentID //合约号
        {
            get
            {
                return _instrumentID;
            }

            set
            {
                if (_instrumentID == value)
                {
                    return;
                }

                _instrumentID = value;

                this.OnPropertyChanged("InstrumentID");
            }
        }

        /// <summary>
        /// These setters notify the view. The period methods write the backing fields directly, so
        /// a period change does not reach the view through them.
        /// </summary>
        public bool IsFiveMinuteSelected
        {
            get
            {
                return _isFiveMinuteSelected;
            }

            set
            {
                _isFiveMinuteSelected = value;
                this.OnPropertyChanged("IsFiveMinuteSelected");
            }
        }

        public bool IsThirtyMinuteSelected
        {
            get
            {
                return _isThirtyMinuteSelected;
            }

            set
            {
                _isThirtyMinuteSelected = value;
                this.OnPropertyChanged("IsThirtyMinuteSelected");
            }
        }

        public bool IsSixtyMinuteSelected
        {
            get
            {
                return _isSixtyMinuteSelected;
            }

            set
            {
                _isSixtyMinuteSelected = value;
                this.OnPropertyChanged("IsSixtyMinuteSelected");
            }
        }
        public bool IsOneDaySelected
        {
            get
            {
                return _isOneDaySelected;
            }

            set
            {
                _isOneDaySelected = value;
                this.OnPropertyChanged("IsOneDaySelected");
            }
        }
        public bool IsOneWeekSelected
        {
            get
            {
                return _isOneWeekSelected;
            }

            set
            {
                _isOneWeekSelected = value;
                this.OnPropertyChanged("IsOneWeekSelected");
            }
        }
        /// <summary>
        /// 设置坐标轴时间方法
        /// </summary>
        public CategoryDateTimeAxisLabelProvider XAxisLabelProvider
        {
            get
            {
                return _xAxisLableProvider;
            }

            set
            {
                if (_xAxisLableProvider == value)
                {
                    return;
                }

                _xAxisLableProvider = value;
                this.OnPropertyChanged("XAxisLabelProvider");
            }
        }
        #endregion
    }
}
