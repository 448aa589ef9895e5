/*
 * Builds and refreshes a one-day minute chart for a single stock. Three date-keyed series (price,
 * average, volume) are first filled with NaN slots for every trading minute, and real records then
 * overwrite those slots. The constructor loads the day's records through DrowPannel, seeds the
 * previous close and starts a six-second System.Timers.Timer whose Elapsed handler repeats the
 * same DrowPannel then SetRealTimeSource path. Each record passes through OnNewData and UpdateBar,
 * which keep running price and volume extremes and rewrite the left price range, the right percent
 * range and the volume range. Tick providers are recomputed from those ranges whenever the view
 * reads them, so each range setter also raises a change notice for its matching provider.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using Utilities;


namespace StockPC.ViewModelsKLine
{
    public class RealTimeChartDataModel : BaseModel
    {
        /// <summary>
        /// Session starts of the morning (9:30) and afternoon (13:00) blocks on the day of the
        /// latest record; InitDataPoint counts minutes from these.
        /// </summary>
        DateTime _startQuoteTime1;
        DateTime _startQuoteTime2;
        IndexRange sharedXVisibleRange;
        /// <summary>
        /// These start inverted (Min = double.MaxValue, Max = double.MinValue) until
        /// SetRealTimeSource or UpdateBar assigns real ranges.
        /// </summary>
        DoubleRange yVisibleRangeLeft1 = new DoubleRange(double.MaxValue, double.MinValue);
        DoubleRange yVisibleRangeRight = new DoubleRange(double.MaxValue, double.MinValue);
        DoubleRange yVisibleRangeLeft2 = new DoubleRange(double.MaxValue, double.MinValue);
        /// <summary>
        /// Running low and high of every price seen on the shown day; the low ignores prices at or
        /// below 0.000001.
        /// </summary>
        double yLeftPrice_min = double.MaxValue;
        double yLeftPrice_max = double.MinValue;
        /// <summary>
        /// Largest single-minute volume seen on the shown day; it only grows within the day, so the
        /// volume axis only widens.
        /// </summary>
        double yLeftVolume_max;
        double preClose;
        bool _isEnabled;
        string _chartName;
        string _instrumentID;
        int _type;
        /// <summary>
        /// A copy of the price series' X values, taken each time DrowPannel rebuilds the series.
        /// </summary>
        List<DateTime> dateTimeList = new List<DateTime>();
        CustomTickProvider _bottomTickProvider = new CustomTickProvider();
        CustomTickProvider _leftTickProvider1 = new CustomTickProvider();
        CustomTickProvider _rightTickProvider = new CustomTickProvider();
        CustomTickProvider _leftTickProvider2 = new CustomTickProvider();
        /// <summary>
        /// Default tick counts; WindowSizeChanged replaces them based on chart height.
        /// </summary>
        int _leftTicks1 = 12;
        int _rightTicks = 12;
        int _leftTicks2 = 8;
        XyDataSeries<DateTime, double> priceDataSeries = new XyDataSeries<DateTime, double>();
        XyDataSeries<DateTime, double> averPriveDataSeries = new XyDataSeries<DateTime, double>();
        XyDataSeries<DateTime, double> volumeDataSeries = new XyDataSeries<DateTime, double>();
        RealTimeVolumeColumnPaletteProvider _volumePaletteProvider;
        /// <summary>
        /// CurrDataIndex accepts only values from 0 up to _currMaxDataIndex.
        /// </summary>
        int _currDataIndex = -1;
        int _currMaxDataIndex = -1;
        MyTimer _timer;
        ObservableCollection<IChartSeriesViewModel> _seriesViewModels = new ObservableCollection<IChartSeriesViewModel>();
        IViewportManager _viewportManager;
        StockViewModel _stock;
        /// <summary>
        /// Starts 100 days back so that the first DrowPannel call sees a different day and builds
        /// the series.
        /// </summary>
        DateTime _shownDate = DateTime.Today.AddDays(-100);
        ChartViewModel viewModel;
        /// <summary>
        /// Order matters here: DrowPannel must build the series and session start times before
        /// SetRealTimeSource writes into them, and PreClose must be set first because UpdateBar
        /// measures every range from it. A null stock or an empty first load returns before the
        /// timer exists, so StartTimer, StopTimer and StopUpdate then do nothing.
        /// </summary>
        public RealTimeChartDataModel(StockViewModel stock)
        {
            try
            {
                _viewportManager = new DefaultViewportManager();
                string stockName = "";
                viewModel = new ChartViewModel();
                _stock = stock;
                if (_stock == null)
                {
                    return;
                }
                stockName = _stock.StockName;
                this.InstrumentID = stock.StockCode;
                // boardCode decides the afternoon slot layout that InitDataPoint builds.
                boardCode = stock.Lissectorcd;                             
                this.Type = stock.Type;
                ChartName = stockName + " 分时";
                List<RealTimeDataViewModel> dataModelList = DrowPannel();
                if (dataModelList == null || dataModelList.Count < 1)
                {
                    return;
                }
                _volumePaletteProvider = new RealTimeVolumeColumnPaletteProvider();
                PreClose = stock.Ytp;

                // Ticks are point indexes on the X axis: 0 is 9:30, 120 is 11:30, 240 is 15:00,
                // and 265 is the last slot (15:30) of the 266-point layout built for boardCode 2 or
                // 4.
                BottomTickProvider.MajorTicks = new List<double>() { 0, 60, 120, 180, 240, 265 };
                BottomTickProvider.MinorTicks = new List<double>() { 30, 90, 150, 210 };
                // The volume axis starts at 0..1 until UpdateBar sees a nonzero volume.
                YVisibleRangeLeft2 = new DoubleRange(0, 1);
                SetRealTimeSource(dataModelList);
                if (myTimer != null)
                {
                    myTimer.Stop();
                    myTimer = null;
                }
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the refresh path
                // runs off the UI thread every 6000 ms.
                myTimer = new System.Timers.Timer(6000);
                myTimer.Enabled = true;
                myTimer.Elapsed += new System.Timers.ElapsedEventHandler(myTimer_Elapsed);
                myTimer.Start();
            }
            catch (Exception ex)
            {
                LogHelper.Info("RealTimeChartDataModel" + ex.ToString());
            }
        }


        /// <summary>
        /// Loads the day's records and rebuilds the three empty series only when the last record
        /// falls on a new day; it returns the records either way so the caller can apply them.
        /// Example: _shownDate is yesterday and the last record is today at 10:15, so it takes that
        /// time, both start times move to today and fresh NaN series replace the bound ones; a
        /// later call on the same day finds equal dates and returns at once.
        /// </summary>
        private List<RealTimeDataViewModel> DrowPannel()
        {
            var dataModelList = viewModel.loadBarSeries(_stock.ExchangeCD, _stock.StockCode, _stock.Lissectorcd);
            if (dataModelList != null && dataModelList.Count > 0)
            {
                DateTime lastRecordTime;
                lastRecordTime= dataModelList[dataModelList.Count - 1].RealTime;
                string lastDay = lastRecordTime.ToString("yyyy-MM-dd");
                string twentyYearsBack = DateTime.Now.AddYears(-20).ToString("yyyy-MM-dd");
                // A last record dated exactly twenty years back leaves the series untouched.
                if (!lastDay.Equals(twentyYearsBack))
                {
                    if (_shownDate.ToString("yyyy-MM-dd").Equals(lastRecordTime.ToString("yyyy-MM-dd")))
                    {
                        return dataModelList;
                    }
                    else
                    {
                        _shownDate = lastRecordTime;
                        // A default DateTime (year 1) is replaced by a date twenty years back
                        // before the start times are derived from it.
                        if (_shownDate.ToString("yyyy-MM-dd").Equals("0001-01-01"))
                        {
                            _shownDate = DateTime.Now.AddYears(-20);
                        }
                        // A new day starts its extremes afresh from that day's previous close.
                        yLeftPrice_min = double.MaxValue;
                        yLeftPrice_max = double.MinValue;
                        yLeftVolume_max = 0;
                        PreClose = _stock.Ytp;
                        _startQuoteTime1 = new DateTime(_shownDate.Year, _shownDate.Month, _shownDate.Day, 9, 30, 0);
                        _startQuoteTime2 = new DateTime(_shownDate.Year, _shownDate.Month, _shownDate.Day, 13, 0, 0);
                        this.PriceDataSeries = InitDataPoint();
                        this.PriceDataSeries.SeriesName = "最新";
                        this.AverPriveDataSeries = InitDataPoint();
                        this.AverPriveDataSeries.SeriesName = "均价";
                        this.VolumeDataSeries = InitDataPoint();
                        this.VolumeDataSeries.SeriesName = "量";
                        // This is set after PriceDataSeries is replaced, because the setter
                        // rejects a Max beyond the current series' last index.
                        this.SharedXVisibleRange = new IndexRange(0, PriceDataSeries.Count - 1);
                        dateTimeList = priceDataSeries.XValues.ToList();
                    }
                }

            }
            return dataModelList;
        }
        /// <summary>
        /// Stop followed by Start restarts the interval, so the next refresh comes a full six
        /// seconds later.
        /// </summary>
        public void StartTimer()
        {
            try
            {
                if (myTimer != null)
                {
                    myTimer.Stop();
                    myTimer.Start();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
            }
        }
        public void StopTimer()
        {
            try
            {
                if (myTimer != null)
                {
                    myTimer.Stop();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
            }
        }



        /// <summary>
        /// Each tick runs the same load-and-apply path as the constructor; a null or empty load
        /// leaves the chart as it was.
        /// </summary>
        private void myTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // A tick that starts while the previous one still loads waits for it.
            lock (objLock)
            {
                List<RealTimeDataViewModel> dataModelList = DrowPannel();
                if (dataModelList == null || dataModelList.Count < 1)
                {
                    return;
                }
                this.SetRealTimeSource(dataModelList);
            }
        }
        public IViewportManager ViewportManager
        {
            get { return _viewportManager; }
        }

        public string ChartName
        {
            get { return _chartName; }
            set
            {
                if (_chartName == value)
                {
                    return;
                }
                _chartName = value;

                OnPropertyChanged("ChartName");
            }
        }

        public string InstrumentID
        {
            get { return _instrumentID; }
            set
            {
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
            get { return _type; }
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
        public IndexRange SharedXVisibleRange
        {
            get { return sharedXVisibleRange; }
            set
            {
                // Equal ranges, and ranges reaching outside 0..Count-1 of the price series, are
                // ignored without notice.
                if (Object.Equals(sharedXVisibleRange, value) || value.Min < 0 || value.Max > PriceDataSeries.Count - 1)
                    return;
                sharedXVisibleRange = value;
                OnPropertyChanged("SharedXVisibleRange");
            }
        }

        public DoubleRange YVisibleRangeLeft1
        {
            get { return yVisibleRangeLeft1; }
            set
            {
                if (Object.Equals(yVisibleRangeLeft1, value))
                    return;
                yVisibleRangeLeft1 = value;
                OnPropertyChanged("YVisibleRangeLeft1");
                // Raising LeftTickProvider1 makes the view re-read that getter, which rebuilds its
                // ticks from the new range.
                OnPropertyChanged("LeftTickProvider1");
            }
        }

        public DoubleRange YVisibleRangeRight
        {
            get { return yVisibleRangeRight; }
            set
            {
                if (Object.Equals(yVisibleRangeRight, value))
                    return;
                yVisibleRangeRight = value;
                OnPropertyChanged("YVisibleRangeRight");
                // Makes the view re-read RightTickProvider so the percent ticks follow the new
                // range.
                OnPropertyChanged("RightTickProvider");
            }
        }

        public DoubleRange YVisibleRangeLeft2
        {
            get { return yVisibleRangeLeft2; }
            set
            {
                if (Object.Equals(yVisibleRangeLeft2, value))
                    return;
                yVisibleRangeLeft2 = value;
                OnPropertyChanged("YVisibleRangeLeft2");
                // Makes the view re-read LeftTickProvider2 so the volume ticks follow the new
                // range.
                OnPropertyChanged("LeftTickProvider2");
            }
        }


        public CustomTickProvider BottomTickProvider
        {
            get { return _bottomTickProvider; }
            set
            {
                _bottomTickProvider = value;
                OnPropertyChanged("BottomTickProvider");
            }
        }

        /// <summary>
        /// Every read rebuilds _leftTicks1 + 1 evenly spaced ticks that include both ends. Example:
        /// range 9.94..10.06 with 12 ticks gives a step of 0.01 and ticks 9.94, 9.95 … 10.06; the
        /// seventh tick is 10.00, the previous close, because the range is symmetric around it.
        /// </summary>
        public CustomTickProvider LeftTickProvider1
        {
            get
            {
                List<double> ticks = new List<double>();
                double perTick = (YVisibleRangeLeft1.Max - YVisibleRangeLeft1.Min) / _leftTicks1;
                for (int i = 0; i <= _leftTicks1; i++)
                {
                    ticks.Add(YVisibleRangeLeft1.Min + perTick * i);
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
        /// The same even spacing applies on the percent axis: -0.006..0.006 with 12 ticks gives
        /// steps of 0.001, with 0 in the middle.
        /// </summary>
        public CustomTickProvider RightTickProvider
        {
            get
            {
                List<double> ticks = new List<double>();
                double perTick = (YVisibleRangeRight.Max - YVisibleRangeRight.Min) / _rightTicks;
                for (int i = 0; i <= _rightTicks; i++)
                {
                    ticks.Add(YVisibleRangeRight.Min + perTick * i);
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
        /// Both ends are left out: with 8 ticks and a range of 0..1000 the step is 125, and the
        /// ticks are 125 through 875, seven in all.
        /// </summary>
        public CustomTickProvider LeftTickProvider2
        {
            get
            {
                List<double> ticks = new List<double>();
                double perTick = (YVisibleRangeLeft2.Max - YVisibleRangeLeft2.Min) / _leftTicks2;
                for (int i = 1; i < _leftTicks2; i++)
                {
                    ticks.Add(YVisibleRangeLeft2.Min + perTick * i);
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


        public XyDataSeries<DateTime, double> PriceDataSeries
        {
            get
            {
                return priceDataSeries;
            }
            set
            {
                priceDataSeries = value;
                OnPropertyChanged("PriceDataSeries");
            }
        }

        public XyDataSeries<DateTime, double> AverPriveDataSeries
        {
            get
            {
                return averPriveDataSeries;
            }
            set
            {
                averPriveDataSeries = value;
                OnPropertyChanged("AverPriveDataSeries");
            }
        }

        public XyDataSeries<DateTime, double> VolumeDataSeries
        {
            get
            {
                return volumeDataSeries;
            }
            set
            {
                volumeDataSeries = value;
                OnPropertyChanged("VolumeDataSeries");
            }
        }

        public RealTimeVolumeColumnPaletteProvider VolumePaletteProvider
        {
            get { return _volumePaletteProvider; }
            set
            {
                _volumePaletteProvider = value;
                OnPropertyChanged("VolumePaletteProvider");
            }
        }


        public int CurrDataIndex
        {
            get
            {
                return _currDataIndex;
            }
            set
            {
                if (_currDataIndex == value || value > _currMaxDataIndex || value < 0)
                {
                    return;
                }


                _currDataIndex = value;
                OnPropertyChanged("CurrDataIndex");
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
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
        /// <summary>
        /// 昨日收盘价
        /// </summary>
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
        double highest;

        public double Highest
        {
            get { return highest; }
            set
            {
                highest = value;
                OnPropertyChanged("Highest");
            }
        }
        double lowest;

        public double Lowest
        {
            get { return lowest; }
            set
            {
                lowest = value;
                OnPropertyChanged("Lowest");
            }
        }






        /// <summary>
        /// Scales tick counts with chart height. For example, 600 gives Math.Round(5) * 2 = 10
        /// price and percent ticks and Math.Round(4) = 4 volume ticks. Doubling keeps the price
        /// count even, so the middle tick stays on the previous close. Raising the three provider
        /// names makes the view re-read them with the new counts.
        /// </summary>
        public void WindowSizeChanged(double actualHeight)
        {
            _leftTicks1 = (int)Math.Round(actualHeight / 120) * 2;

            _rightTicks = _leftTicks1;

            _leftTicks2 = (int)Math.Round(actualHeight / 150);

            OnPropertyChanged("LeftTickProvider1");
            OnPropertyChanged("RightTickProvider");
            OnPropertyChanged("LeftTickProvider2");
        }
        System.Timers.Timer myTimer;
        /// <summary>
        /// Keeps two timer ticks from loading and applying records at once.
        /// </summary>
        object objLock = new object();

        int boardCode;
        /// <summary>
        /// Builds one NaN slot per trading minute: 121 morning slots from 9:30 to 11:30 inclusive,
        /// then afternoon slots starting at 13:01. Real values later overwrite these slots through
        /// Update.
        /// </summary>
        private XyDataSeries<DateTime, double> InitDataPoint()
        {
            XyDataSeries<DateTime, double> xyDataSeries = new XyDataSeries<DateTime, double>();
            for (int i = 0; i <= 120; i++)
            {
                xyDataSeries.Append(_startQuoteTime1.AddMinutes(i), double.NaN);

            }
            // For boardCode 2 or 4, minutes 15:01 to 15:05 are skipped and 15:06 to 15:30 are kept,
            // giving 121 + 145 = 266 slots; any other value gives 13:01 to 15:00 and 241 slots in
            // all.
            if (boardCode == 4|| boardCode == 2)
            {
                for (int i = 1; i <= 150; i++)
                {
                    if (i > 120 && i < 126)
                    {
                        continue;
                    }
                    xyDataSeries.Append(_startQuoteTime2.AddMinutes(i), double.NaN);
                }
            }
            else
            {
                for (int i = 1; i <= 120; i++)
                {
                    xyDataSeries.Append(_startQuoteTime2.AddMinutes(i), double.NaN);
                }
            }
            return xyDataSeries;
        }
        /// <summary>
        /// Builds an OHLC series with the same 241 slots as the default layout and all four values
        /// NaN, whatever boardCode holds.
        /// </summary>
        private OhlcDataSeries<DateTime, double> InitDataPointBars()
        {
            OhlcDataSeries<DateTime, double> xyDataSeries = new OhlcDataSeries<DateTime, double>();
            for (int i = 0; i <= 120; i++)
            {
                xyDataSeries.Append(_startQuoteTime1.AddMinutes(i), double.NaN, double.NaN, double.NaN, double.NaN);

            }
            for (int i = 1; i <= 120; i++)
            {
                xyDataSeries.Append(_startQuoteTime2.AddMinutes(i), double.NaN, double.NaN, double.NaN, double.NaN);
            }
            return xyDataSeries;
        }

        /// <summary>
        /// Applies records in order. Each record goes through OnNewData, which updates the average
        /// series and the axis ranges, and then its price and volume overwrite the slot at its
        /// minute.
        /// </summary>
        public void SetRealTimeSource(List<RealTimeDataViewModel> dataModelList)
        {
            if (dataModelList == null)
            {
                return;
            }
            if (dataModelList.Count > 0)
            {
                foreach (var item in dataModelList)
                {
                    // With no known previous close, the first record's price becomes the reference
                    // for every range.
                    if (double.IsNaN(PreClose))
                    {
                        PreClose = item.Price;
                    }
                    OnNewData(item);
                    priceDataSeries.Update(item.RealTime, item.Price);
                    volumeDataSeries.Update(item.RealTime, item.Volume);
                }

            }
            else
            {

                // With no records, the price axis gets its minimum span around the previous close
                // (50 if none is known). Integer division gives 12 / 2 * 0.01 = 0.06, so a close
                // of 10 yields 9.94..10.06 and a percent axis of -0.006..0.006.
                if (double.IsNaN(PreClose))
                {
                    PreClose = 50;
                }
                double yD_max = preClose + _leftTicks1 / 2 * 0.01;
                double yD_min = preClose - _leftTicks1 / 2 * 0.01;
                double p = (yD_max - preClose) / preClose;
                if (!double.IsInfinity(yD_max) && !double.IsNaN(yD_max))
                {
                    YVisibleRangeLeft1 = new DoubleRange(yD_min, yD_max);
                    YVisibleRangeRight = new DoubleRange(-p, p);
                }

            }

        }

        /// <summary>
        /// The average price is cumulative turnover divided by cumulative volume. For example,
        /// 1,005,000 over 100,000 gives 10.05; a zero total volume gives NaN or infinity under
        /// double division.
        /// </summary>
        void OnNewData(RealTimeDataViewModel bar)
        {
            double Average = bar.TotalTurnOver / bar.TotalVolume;
            this.averPriveDataSeries.Update(bar.RealTime, Average);
            UpdateBar(bar);
        }
        /// <summary>
        /// Keeps the price axis symmetric around the previous close, using the larger deviation of
        /// the running high and low. Example: close 10, low 9.8 and high 10.3 give a deviation of
        /// 0.3, a range of 9.7..10.3 and a percent range of ±0.03.
        /// </summary>
        void UpdateBar(RealTimeDataViewModel bar)
        {

            if (yLeftPrice_max < bar.Price)
            {
                yLeftPrice_max = bar.Price;
                Highest = bar.Price;
            }
            if (yLeftPrice_min > bar.Price && bar.Price > 0.000001)
            {
                yLeftPrice_min = bar.Price;
                Lowest = bar.Price;
            }
            double lowOffset = yLeftPrice_min - preClose;
            double highOffset = yLeftPrice_max - preClose;
            double maxOffset = Math.Max(Math.Abs(lowOffset), Math.Abs(highOffset));
            double yD_min = preClose - maxOffset;
            double yD_max = preClose + maxOffset;
            // The floor enforces the minimum span: with 12 ticks, anything narrower than ±0.06 is
            // widened to ±0.06.
            if (yD_max < preClose + _leftTicks1 / 2 * 0.01)
            {
                yD_max = preClose + _leftTicks1 / 2 * 0.01;
                yD_min = preClose - _leftTicks1 / 2 * 0.01;
            }
            // p is a fraction of the close, not a percentage number.
            double p = (yD_max - preClose) / preClose;
            if (!double.IsInfinity(yD_max) && !double.IsNaN(yD_max))
            {
                YVisibleRangeLeft1 = new DoubleRange(yD_min, yD_max);
                YVisibleRangeRight = new DoubleRange(-p, p);
            }
            // The volume range moves only when a new single-minute maximum appears, and always
            // starts at 0.
            if (yLeftVolume_max < bar.Volume)
            {
                yLeftVolume_max = bar.Volume;
                YVisibleRangeLeft2 = new DoubleRange(0, yLeftVolume_max);
            }
        }



        /// <summary>
        /// Stops the refresh timer; it does nothing when no timer was created or no stock was
        /// given.
        /// </summary>
        public void StopUpdate()
        {
            if (myTimer == null || _stock == null)
            {
                return;
            }
            myTimer.Stop();

        }
    }


}
