/*
 * Builds a one-day intraday chart for one stock and refreshes it every six seconds. It first lays
 * out 241 empty minute slots for price, average price and volume, then fills them from
 * ChartViewModel.loadBarSeries, once during construction and again on each timer tick. Each bar
 * goes through OnNewData and UpdateBar, which draw the average line and widen the Y ranges, before
 * the price and volume points for that minute are written. The price range stays symmetric around
 * PreClose, and the right axis shows the same span as a fraction of PreClose. Each range setter
 * also raises change for its tick provider, which rebuilds its ticks from the tick counts set by
 * WindowSizeChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using Abt.Controls.SciChart.Visuals.RenderableSeries.DataPoints;
using StockPC.Models;
using StockPC.WebScoket;
using System.Timers;
using Utilities;
using System.Windows;
using Abt.Controls.SciChart.Utility;
using System.Windows.Controls;
using Newtonsoft.Json;

namespace StockPC.ViewModels
{
    /// <summary>
    /// Holds the series, axis ranges and tick providers the chart binds to; setters notify through
    /// OnPropertyChanged, and most skip the event when the value is unchanged.
    /// </summary>
    public class RealTimeChartDataModel : BaseModel
    {
        #region Private members

        /// <summary>
        /// Start of the morning and afternoon sessions for today; InitDataPoint builds every slot
        /// from these, so they must be set before any series is created.
        /// </summary>
        DateTime _startQuoteTime1;
        DateTime _startQuoteTime2;

        /// <summary>
        /// Copy of the slot times, taken right after the price series is built; SetRealTimeSource
        /// finds each bar's slot in it.
        /// </summary>
        private List<DateTime> dateTimeList = new List<DateTime>();

        #endregion

        /// <summary>
        /// Sets up the empty day for the given stock, runs one SetRealTimeSource so the first Y
        /// ranges exist, then starts the timer; any exception is only logged. With a null stock it
        /// returns right after creating the viewport manager and ChartViewModel, so the series stay
        /// empty and no timer runs.
        /// </summary>
        public RealTimeChartDataModel(StockViewModel stock)
        {
            try
            {
                _viewportManager = new DefaultViewportManager();
                string name = "";
                viewModel = new ChartViewModel();
                _stock = stock;

                if (null == _stock)
                {
                    return;
                }

                name = _stock.StockName;

                //只显示分时线
                InstrumentID = stock.StockCode;

                //将Type值传给图表实时数据模型类
                Type = stock.Type;

                ChartName = name + " 分时";
                // Midnight today, so the session times below fall on the current date.
                _shownDate = DateTime.Today;
                // Ytp is the base for every price range; if it is NaN, SetRealTimeSource later
                // uses the first bar's price, or 50 when no bars arrive.
                PreClose = stock.Ytp;

                _startQuoteTime1 = new DateTime(_shownDate.Year, _shownDate.Month, _shownDate.Day, 9, 30, 00);
                _startQuoteTime2 = new DateTime(_shownDate.Year, _shownDate.Month, _shownDate.Day, 13, 00, 00);

                priceDataSeries = InitDataPoint();
                priceDataSeries.SeriesName = "最新";

                averPriveDataSeries = InitDataPoint();
                averPriveDataSeries.SeriesName = "均价";

                volumeDataSeries = InitDataPoint();

                // With 241 slots this is 0 to 240; it has to come after the series are built
                // because the setter checks against PriceDataSeries.Count.
                SharedXVisibleRange = new IndexRange(0, PriceDataSeries.Count - 1);
                dateTimeList = PriceDataSeries.XValues.ToList();

                _volumePaletteProvider = new RealTimeVolumeColumnPaletteProvider();

                // Ticks are slot positions: 0 is 9:30, 60 is 10:30, 120 is 11:30, 180 is 14:00
                // because index 121 is 13:01, and 240 is 15:00; minor ticks mark the half hours
                // between them.
                BottomTickProvider.MajorTicks = new List<double> { 0, 60, 120, 180, 240 };
                BottomTickProvider.MinorTicks = new List<double> { 30, 90, 150, 210 };

                // The volume axis shows 0 to 1 until UpdateBar sees a positive volume.
                YVisibleRangeLeft2 = new DoubleRange(0.0, 1.0);

                // The first load runs on the constructing thread, before the timer starts. A
                // failure is only logged, so the timer still starts and loads again.
                try { SetRealTimeSource(); }
                catch (System.Exception ex) { LogHelper.Info("RealTimeChartDataModel" + ex.ToString()); }

                // No SynchronizingObject is set, so Elapsed is raised on a thread-pool thread and
                // every later refresh runs there.
                myTimer = new System.Timers.Timer(6000);

                myTimer.Enabled = true;//到达时间的时候执行事件；  

                myTimer.Elapsed += new ElapsedEventHandler(myTimer_Elapsed);
                myTimer.Start();
            }
            catch (System.Exception ex)
            {
                LogHelper.Info("RealTimeChartDataModel" + ex.ToString());
            }
        }

       

        /// <summary>
        /// Stop followed by Start restarts the countdown, so the next refresh comes a full six
        /// seconds after this call.
        /// </summary>
        public void StartTimer() {
            try {
                if (myTimer!= null) {
                    myTimer.Stop();
                    myTimer.Start();
                }
               
            }
            catch (System.Exception ex)
            {
                LogHelper.Info(ex.Message);
            }
        }

        public void StopTimer() {
            try {
                if (myTimer!= null) {
                    myTimer.Stop();
                }
            }
            catch (System.Exception ex) {
                LogHelper.Info(ex.Message);
            }
        }

        /// <summary>
        /// Each tick reloads the bars and overwrites the matching minute slots.
        /// </summary>
        void myTimer_Elapsed(object sender, ElapsedEventArgs e)
        {            
            // A tick that starts while the previous one still loads waits for it.
            lock (objLock)
            {
                SetRealTimeSource();
            }
        }

       

        public IViewportManager ViewportManager
        {
            get
            {
                return _viewportManager;
            }
        }

        public string ChartName { 
            get{
                return _chartName; 
            }
            set {
                if (_chartName == value)
                {
                    return;
                }
                _chartName = value;
                OnPropertyChanged("ChartName");
            }
        }

        public string InstrumentID { 
            get{
                return _instrumentID;
            }
            set{
                if (_instrumentID == value)
                {
                    return;
                }
                _instrumentID = value;
                OnPropertyChanged("InstrumentID");
            }
        }

        public int Type
        {
            get
            {
                return _type;
            }
            set
            {
                if (_type == value)
                {
                    return;
                }
                _type = value;
                OnPropertyChanged("Type");
            }
        }

        /// <summary>
        /// Rejects ranges outside the slot span without raising change; with 241 slots a Max of 241
        /// or a Min of -1 is ignored.
        /// </summary>
        public IndexRange SharedXVisibleRange{
            get{
                return sharedXVisibleRange;
            }
            set{
                if (((Object.Equals(sharedXVisibleRange, value)) 
                    || value.Min < 0) 
                    || value.Max > PriceDataSeries.Count-1)
                {
                    return;
                }
                sharedXVisibleRange = value;
                OnPropertyChanged("SharedXVisibleRange");
            }
        }

        /// <summary>
        /// Raising LeftTickProvider1 as well makes the bound axis read the getter again, which
        /// rebuilds its ticks from the new range.
        /// </summary>
        public DoubleRange YVisibleRangeLeft1
        {
            get
            {
                return yVisibleRangeLeft1;
            }
            set
            {
                if (Object.Equals(yVisibleRangeLeft1, value))
                {
                    return;
                }
                yVisibleRangeLeft1 = value;
                OnPropertyChanged("YVisibleRangeLeft1");
                OnPropertyChanged("LeftTickProvider1");
            }
        }

        /// <summary>
        /// Percentage range, kept as a signed fraction of PreClose, for example -0.006 to 0.006;
        /// changes also refresh RightTickProvider.
        /// </summary>
        public DoubleRange YVisibleRangeRight
        {
            get
            {
                return yVisibleRangeRight;
            }
            set
            {
                if (Object.Equals(yVisibleRangeRight, value))
                {
                    return;
                }
                yVisibleRangeRight = value;
                OnPropertyChanged("YVisibleRangeRight");
                OnPropertyChanged("RightTickProvider");
            }
        }
        /// <summary>
        /// Volume range; UpdateBar only ever raises its Max, and each change also refreshes
        /// LeftTickProvider2.
        /// </summary>
        public DoubleRange YVisibleRangeLeft2
        {
            get
            {
                return yVisibleRangeLeft2;
            }
            set
            {
                if (Object.Equals(yVisibleRangeLeft2, value))
                {
                    return;
                }
                yVisibleRangeLeft2 = value;
                OnPropertyChanged("YVisibleRangeLeft2");
                OnPropertyChanged("LeftTickProvider2");
            }
        }
        

        CustomTickProvider _bottomTickProvider = new CustomTickProvider();

        public CustomTickProvider BottomTickProvider
        {
            get
            {
                return _bottomTickProvider;
            }
            set
            {
                _bottomTickProvider = value;
                OnPropertyChanged("BottomTickProvider");
            }
        }


        CustomTickProvider _leftTickProvider1 = new CustomTickProvider();
        CustomTickProvider _rightTickProvider = new CustomTickProvider();
        CustomTickProvider _leftTickProvider2 = new CustomTickProvider();

        /// <summary>
        /// Tick counts that WindowSizeChanged recalculates from the chart height; _leftTicks1 stays
        /// even, so the integer division _leftTicks1 / 2 used for the minimum price span loses
        /// nothing.
        /// </summary>
        int _leftTicks1 = 12;
        int _rightTicks = 12;
        int _leftTicks2 = 8;

        /// <summary>
        /// Rebuilds the major ticks on every read: _leftTicks1 + 1 evenly spaced values from Min to
        /// Max inclusive. For 9.88 to 10.12 with 12 ticks the step is 0.02, giving 9.88, 9.90 and
        /// so on up to 10.12.
        /// </summary>
        public CustomTickProvider LeftTickProvider1
        {
            get
            {
                List<double> ticks = new List<double>();
                double diff = (YVisibleRangeLeft1.Max - YVisibleRangeLeft1.Min) / _leftTicks1;
                for (int i = 0; i <= _leftTicks1; i++)
                {
                    ticks.Add(YVisibleRangeLeft1.Min + diff * i);
                }
                _leftTickProvider1.MajorTicks = ticks;
                return _leftTickProvider1;
            }
            set
            {
                _leftTickProvider1 = value;
                OnPropertyChanged("LeftTickProvider1");
            }
        }

        /// <summary>
        /// Built the same way as LeftTickProvider1 over the percentage range; -0.012 to 0.012 with
        /// 12 ticks gives steps of 0.002.
        /// </summary>
        public CustomTickProvider RightTickProvider
        {
            get
            {
                List<double> ticks = new List<double>();
                double diff = (YVisibleRangeRight.Max - YVisibleRangeRight.Min) / _rightTicks;
                for (int i = 0; i <= _rightTicks; i++)
                {
                    ticks.Add(YVisibleRangeRight.Min + diff * i);
                }
                _rightTickProvider.MajorTicks = ticks;
                return _rightTickProvider;
            }
            set
            {
                _rightTickProvider = value;
                OnPropertyChanged("RightTickProvider");
            }
        }
        /// <summary>
        /// Unlike the price axes, only interior ticks are produced, for i from 1 to _leftTicks2 -
        /// 1; for 0 to 800 with 8 ticks that is 100 through 700, leaving out 0 and the top.
        /// </summary>
        public CustomTickProvider LeftTickProvider2
        {
            get
            {
                List<double> ticks = new List<double>();
                double diff = (YVisibleRangeLeft2.Max - YVisibleRangeLeft2.Min) / _leftTicks2;
                for (int i = 1; i < _leftTicks2; i++)
                {
                    ticks.Add(YVisibleRangeLeft2.Min + diff * i);
                }
                _leftTickProvider2.MajorTicks = ticks;
                return _leftTickProvider2;
            }
            set
            {
                _leftTickProvider2 = value;
                OnPropertyChanged("LeftTickProvider2");
            }
        }
        

        /// <summary>
        /// Replacing a series raises change so the chart rebinds; normal refreshes modify the
        /// existing series in place instead.
        /// </summary>
        public XyDataSeries<DateTime, double> PriceDataSeries{
            get{
                return priceDataSeries;
            }
            set{
                priceDataSeries = value;
                OnPropertyChanged("PriceDataSeries");
            }
        }

        public XyDataSeries<DateTime, double> AverPriveDataSeries{
            get{
                return averPriveDataSeries;
            }
            set{
                averPriveDataSeries = value;
                OnPropertyChanged("AverPriveDataSeries");
            }
        }

        public XyDataSeries<DateTime, double> VolumeDataSeries
        {
            get{
                return volumeDataSeries;
            }
            set{
                volumeDataSeries = value;
                OnPropertyChanged("VolumeDataSeries");
            }
        }

        public RealTimeVolumeColumnPaletteProvider VolumePaletteProvider{
            get{
                return _volumePaletteProvider;
            }
            set{
                _volumePaletteProvider = value;
                OnPropertyChanged("VolumePaletteProvider");
            }
        }

        /// <summary>
        /// Only values from 0 to _currMaxDataIndex, the slot of the newest loaded minute, are
        /// accepted; both fields start at -1.
        /// </summary>
        public int CurrDataIndex{
            get{
                return _currDataIndex;
            }
            set{
                if (_currDataIndex == value || value > this._currMaxDataIndex || value < 0)
                {
                    return;
                }
                _currDataIndex = value;
                OnPropertyChanged("CurrDataIndex");
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled == value)
                {
                    return;
                }
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public double PreClose
        {
            get
            {
                return preClose;
            }
            set
            {
                preClose = value;
                OnPropertyChanged("PreClose");
            }
        }
        /// <summary>
        /// The setter stores the price plus 0.5, so setting 10.2 makes Highest read 10.7.
        /// </summary>
        public double Highest
        {
            get
            {
                return highest;
            }
            set
            {
                highest = value + 0.5;
                OnPropertyChanged("Highest");
            }
        }

        public double Lowest
        {
            get
            {
                return lowest;
            }
            set
            {
                lowest = value;
                OnPropertyChanged("Lowest");
            }
        }

        /// <summary>
        /// Derives tick counts from the chart height: one pair of price ticks per 120 pixels and
        /// one volume tick per 150 pixels. At 700 pixels, 700/120 = 5.83 rounds to 6, giving 12
        /// price ticks, and 700/150 = 4.67 gives 5. Math.Round rounds halves to even, so 300 pixels
        /// gives 2.5, which rounds to 2, i.e. 4 price ticks.
        /// </summary>
        public void WindowSizeChanged(double actualHeight)
        {
            _leftTicks1 = (int)Math.Round(actualHeight / 120.0) * 2;
            _rightTicks = _leftTicks1;
            _leftTicks2 = (int)Math.Round(actualHeight / 150.0);

            // The ranges have not changed, so the three providers are raised directly to make
            // their getters recompute with the new counts.
            OnPropertyChanged("LeftTickProvider1");
            OnPropertyChanged("RightTickProvider");
            OnPropertyChanged("LeftTickProvider2");
        }

        /// <summary>
        /// Builds 241 NaN points: 121 from 9:30 to 11:30 inclusive and 120 from 13:01 to 15:00. A
        /// NaN minute stays undrawn until Update writes a value at that X. Because every series
        /// uses this same layout, index N means the same minute in all of them.
        /// </summary>
        private XyDataSeries<DateTime, double> InitDataPoint()
        {
            XyDataSeries<DateTime, double> newDataSeries = new XyDataSeries<DateTime, double>();
            for (int i = 0; i <= 120; i++)
            {
                newDataSeries.Append(_startQuoteTime1.AddMinutes(i), double.NaN);              
            }
            // Starts at 1 so there is no separate 13:00 slot; the afternoon begins at 13:01.
            for (int i = 1; i <= 120; i++)
            {
                newDataSeries.Append(_startQuoteTime2.AddMinutes(i), double.NaN);              
            }
            return newDataSeries;
        }

        /// <summary>
        /// Same 241-slot layout as InitDataPoint, for an OHLC series with all four values NaN.
        /// </summary>
        private OhlcDataSeries<DateTime, double> InitDataPointBars()
        {
            OhlcDataSeries<DateTime, double> newDataSeries = new OhlcDataSeries<DateTime, double>();
            for (int i = 0; i <= 120; i++)
            {
                newDataSeries.Append(_startQuoteTime1.AddMinutes(i), double.NaN, double.NaN, double.NaN, double.NaN);
            }
            for (int i = 1; i <= 120; i++)
            {
                newDataSeries.Append(_startQuoteTime2.AddMinutes(i), double.NaN, double.NaN, double.NaN, double.NaN);
            }
            return newDataSeries;
        }
        private ChartViewModel viewModel;

        volatile System.Timers.Timer myTimer;    //实例化Timer类，设置间隔时间为6000毫秒（6秒）；   
        /// <summary>
        /// Keeps two timer ticks from loading and applying records at once.
        /// </summary>
        object objLock = new object();

        /// <summary>
        /// Pushes each loaded bar through the model; when no bars come back, it only sets default Y
        /// ranges around PreClose.
        /// </summary>
        public void SetRealTimeSource()
        {
            List<RealTimeDataViewModel> bars = viewModel.loadBarSeries(_stock.ExchangeCD, _stock.StockCode);

            if (bars.Count > 0)
            {
                foreach (RealTimeDataViewModel bar in bars)
                {
                    // Without a supplied PreClose, the first bar's price becomes the base for all
                    // ranges.
                    if (double.IsNaN(PreClose))
                    {
                        PreClose = bar.Price;
                    }
                    // OnNewData runs first, so the average point and Y ranges are set before the
                    // price and volume for that minute are written; Update replaces the value at
                    // the matching X, so reloading the same bars overwrites rather than appends.
                    OnNewData(bar);
                    priceDataSeries.Update(bar.RealTime, bar.Price);
                    volumeDataSeries.Update(bar.RealTime, bar.Volume);
                    _currMaxDataIndex = Math.Max(_currMaxDataIndex, dateTimeList.IndexOf(bar.RealTime));
                }
            }

            else {
                #region 价格设置

                //将昨日收盘价设置为基数
                if (double.IsNaN(PreClose))
                {
                    PreClose = 50;
                }

                // The default span is _leftTicks1 / 2 cents on each side: PreClose 10 with 12
                // ticks gives 9.94 to 10.06, and diff 0.006 sets the right axis to -0.006 to
                // 0.006.
                double priceC_max = preClose + _leftTicks1 / 2 * 0.01;
                double priceC_min = preClose - _leftTicks1 / 2 * 0.01;
                //将y轴方向的最高价、最低价赋值于图表scicharts
                double diff = (priceC_max - preClose) / preClose;

                if (!double.IsInfinity(priceC_max) && !double.IsNaN(priceC_max))
                {
                    YVisibleRangeLeft1 = new DoubleRange(priceC_min, priceC_max);
                    YVisibleRangeRight = new DoubleRange(-diff, diff);
                }
                #endregion
            
            }
        }

        /// <summary>
        /// The average price is cumulative turnover divided by cumulative volume, for example
        /// 1,000,000 / 100,000 = 10.0, plotted at the bar's minute.
        /// </summary>
        private void OnNewData(RealTimeDataViewModel bar)
        {
            double averPrice = bar.TotalTurnOver / bar.TotalVolume;
            averPriveDataSeries.Update(bar.RealTime, averPrice);
            UpdateBar(bar);
        }

        /// <summary>
        /// Tracks the day's running high and low, then keeps the price range symmetric around
        /// PreClose using the larger deviation. With PreClose 10, high 10.30 and low 9.95, maxDiff
        /// is 0.30, giving 9.70 to 10.30 and a right range of -0.03 to 0.03. Prices at or below
        /// 1e-06 never lower the minimum, and until a price above it arrives both extremes count
        /// as PreClose, so zero prices are ignored.
        /// </summary>
        private void UpdateBar(RealTimeDataViewModel bar)
        {
            if (yLeftPrice_max < bar.Price)
            {
                yLeftPrice_max = bar.Price;
                Highest = bar.Price;
            }
            if (yLeftPrice_min > bar.Price && bar.Price > 1e-06)
            {
                yLeftPrice_min = bar.Price;
                Lowest = bar.Price;
            }

            double lowDiff = yLeftPrice_min == double.MaxValue ? 0 : yLeftPrice_min - preClose;
            double highDiff = yLeftPrice_max > 1e-06 ? yLeftPrice_max - preClose : 0;
            double maxDiff = Math.Max(Math.Abs(lowDiff), Math.Abs(highDiff));
            double priceC_min = preClose - maxDiff;
            double priceC_max = preClose + maxDiff;

            // Enforces a minimum half-span of _leftTicks1 / 2 cents: with 12 ticks and maxDiff
            // 0.03, the range widens to 9.94 to 10.06.
            if (priceC_max < preClose + _leftTicks1 / 2 * 0.01)
            {
                priceC_max = preClose + _leftTicks1 / 2 * 0.01;
                priceC_min = preClose - _leftTicks1 / 2 * 0.01;
            }

            double diff = (priceC_max - preClose) / preClose;
            if (!double.IsInfinity(priceC_max) && !double.IsNaN(priceC_max))
            {
                YVisibleRangeLeft1 = new DoubleRange(priceC_min, priceC_max);
                YVisibleRangeRight = new DoubleRange(-diff, diff);
            }

            // The volume range follows the largest single bar volume seen so far and never
            // shrinks.
            if (yLeftVolume_max < bar.Volume)
            {
                yLeftVolume_max = bar.Volume;
                YVisibleRangeLeft2 = new DoubleRange(0.0, yLeftVolume_max);
            }
        }

        #region ScichartSource

        // Some flags model state
        double yLeftPrice_min = double.MaxValue;
        /// <summary>
        /// Starts inverted, min at MaxValue and max at the most negative double, so the first valid
        /// price replaces both.
        /// </summary>
        double yLeftPrice_max = double.MinValue;
        double yLeftVolume_max = 0.0;
        double preClose;

        double highest;//当日最大值
        double lowest;//当日最小值

        #endregion

        XyDataSeries<DateTime, double> priceDataSeries = new XyDataSeries<DateTime, double>();//最新
        XyDataSeries<DateTime, double> averPriveDataSeries = new XyDataSeries<DateTime, double>();//均价
        XyDataSeries<DateTime, double> volumeDataSeries = new XyDataSeries<DateTime, double>();

        IndexRange sharedXVisibleRange;
        /// <summary>
        /// The price ranges start inverted until SetRealTimeSource or UpdateBar assigns them; the
        /// constructor sets the volume range to 0 to 1.
        /// </summary>
        DoubleRange yVisibleRangeLeft1 = new DoubleRange(double.MaxValue, double.MinValue);
        DoubleRange yVisibleRangeRight = new DoubleRange(double.MaxValue, double.MinValue);
        DoubleRange yVisibleRangeLeft2 = new DoubleRange(double.MaxValue, double.MinValue);

        private bool _isEnabled;
        private string _chartName;
        private string _instrumentID;
        private int _type;
        
        private RealTimeVolumeColumnPaletteProvider _volumePaletteProvider;

        private ObservableCollection<IChartSeriesViewModel> _seriesViewModels = new ObservableCollection<IChartSeriesViewModel>();
        private Utilities.MyTimer _timer;
        private IViewportManager _viewportManager;

        private StockViewModel _stock;
        private DateTime _shownDate;

       
        int _currDataIndex = -1;
        int _currMaxDataIndex = -1;
       
        /// <summary>
        /// Stops refreshing only when both a timer and a stock exist; StartTimer resumes it.
        /// </summary>
        public void StopUpdate()
        {
            if (myTimer == null || null == _stock)
                return;
            myTimer.Stop();
        }
    }

    
}
