#region
using System;
using System.Collections.Generic;
using StockPC.ViewModelsKLine.Indicator.Base;

#endregion

namespace StockPC.ViewModelsKLine.Indicator
{
    /// <summary>
    /// 相对强弱指数
    /// </summary>
    /// <remarks>
    /// <p>
    /// <a 
    ///     href="http://www.fmlabs.com/reference/RelativeStrength.htm">RSI 
    /// at FM Labs</a></p><b>Visuals:</b>
    /// <p>
    /// The RSI is plotted as an oscillator between zero and one hundred, with overbought and 
    /// oversold reference levels plotted at arbitrary levels. Two RSI indicators of different 
    /// time periods can be plotted together for reference. The indicator RSI1, below fluctuates 
    /// between 60 and 30, levels typically considered overbought and respectively oversold for a 
    /// RSI of fourteen periods.</p>
    /// </remarks>
    public class RSI : Indicator
    {
        #region 属性

        // 移动平均的天数
        private int _N = 14;

        // K线数据
        private BarSeries _bars = new BarSeries();

        // 相对强弱指数
        private DataSeries _malist = new DataSeries();

        /// <summary>
        /// The last computed average gain and average loss, kept by CalculateRSI.
        /// </summary>
        private double _avgGain;
        private double _avgLoss;

        // 收盘价
        private DataSeries _closes = new DataSeries();

        // 上涨点数
        private DataSeries _gains = new DataSeries();

        // 下跌点数
        private DataSeries _losses = new DataSeries();

        // 计算、更新到的位置
        private int _curIdx = -1;

        // 上次计算时的最近的收盘价
        private double _latestValue;

        #endregion

        /// <summary> 移动平均的天数 </summary>
        public int N
        {
            get { return _N; }
        }

        /// <summary>   Gets the ith element of the series. </summary>
        /// <value> 实时情况下，返回的是this[AvailableCount - 1 - n]的值
        /// 历史情况下，如在AnalySteps会重复计算周期内，返回的是this[Count -1 - n]的值 </value>
        /// <param name="index">
        ///     0 based index of element to retrieve, negative numbers 
        ///     start at the end and move towards the start.
        /// </param>
        public override double this[int index]
        {
            get
            {
                if (IsValid && _malist != null && _malist.Count > 0)
                    if (index >= 0 && index <= _curIdx)
                        return _malist[index];
                return 0;
            }
        }

        /// <summary> 数据序列中最后值 </summary>
        public override double Last
        {
            get
            {
                if (IsValid && _malist.Count > 0)
                {
                    return _malist[_malist.Count - 1];
                }
                return 0;
            }
        }

        /// <summary>   数据序列中的第一个值。 </summary>
        public override double First
        {
            get
            {
                if (IsValid && _malist.Count > 0)
                {
                    return _malist[0];
                }
                return 0;
            }
        }

        /// <summary>   Constructor. </summary>
        /// <param name="barlist"> K线数据. </param>
        /// <param name="n">  计算周期. </param>
        public RSI(BarSeries barlist, int n)
            : base(barlist)
        {
            // Periods below 1 are raised to 1 so CalculateRSI never divides by zero.
            if(n<1)
                n = 1;
            _N = n;
            _bars = barlist;
            // Starting at n - 1 makes the first Calculate treat bars 0..n-1 as the seeded head.
            _curIdx = n - 1;
        }

        /// <summary>   初始化 </summary>
        public void FormatHead()
        {
            // Seeds the first N closes with neutral RSI 50; the first bar has no previous close,
            // so its gain and loss are 0.
            for (int i = 0; i < N; i++)
            {
                double close = _bars[i].Close;

                _closes.Add(close);
                _malist.Add(50);

                if (i == 0)
                {
                    _gains.Add(0);
                    _losses.Add(0);
                }
                else
                {
                    double prevClose = _closes[i - 1];
                    double change = close - prevClose;
                    double absChange = Math.Abs(change);

                    if (change > 0)
                    {
                        _gains.Add(absChange);
                        _losses.Add(0);
                    }
                    else if (change < 0)
                    {
                        _gains.Add(0);
                        _losses.Add(absChange);
                    }
                    else
                    {
                        _gains.Add(0);
                        _losses.Add(0);
                    }
                }
            }
        }

        /// <summary>   计算指标 </summary>
        public override void Calculate()
        {
            // At least N + 1 bars are needed: N to seed the head and the first computed one after
            // it.
            if (OrigBar.Count < N + 1)
                return;

            if (!IsValid)
            {
                // FormatHead adds N entries for bars 0..N-1; the last of them takes the RSI of
                // those N changes, so _malist stays one value per bar.
                FormatHead();
                double rsi = CalculateRSI();
                _malist.Last = rsi;
                // Taking the close at N - 1 as the latest value lets the next step detect a
                // changed head bar.
                _latestValue = OrigBar[N-1];
                IsValid = true;
            }

            // Only when the last processed close has moved is its RSI recomputed in place.
            if (OrigBar[_curIdx]- _latestValue !=0){
                // 只更新
                UpdateClose(OrigBar[_curIdx]);
            }

            // 加上新数据的数据，如果流逝只有一个数据
            for (int i = _curIdx + 1; i < OrigBar.Count; i++)
            {
                // 新数据
                AddClose(OrigBar[i]);
            }

            _curIdx = OrigBar.Count - 1;
            _latestValue = OrigBar[_curIdx];
        }

        /// <summary> 实时情况下，更新收盘价，并计算指标  </summary>
        /// <param name="currV"> 最新的收盘价 </param>
        public void UpdateClose(double currV)
        {
            // The change is measured against the previous bar, not against the old value of the
            // last one.
            double prevpoint = _closes.Ago(1);
            _closes.Last = currV;

            double change = currV - prevpoint;
            double absChange = Math.Abs(change);
            if (change > 0)
            {
                _gains.Last = (absChange);
                _losses.Last = (0);
            }
            else if (change < 0)
            {
                _gains.Last = (0);
                _losses.Last = (absChange);
            }
            else
            {
                _gains.Last = (0);
                _losses.Last = (0);
            }

            double rsi = CalculateRSI();
            _malist.Last = rsi;
        }

        /// <summary> 实时情况下，添加收盘价，并计算指标  </summary>
        /// <param name="currV"> 最新的收盘价 </param>
        public void AddClose(double currV)
        {
            // Capture the previous close before adding, since Add moves Last to the new value.
            double prevpoint = _closes.Last;
            _closes.Add(currV);

            double change = currV - prevpoint;
            double absChange = Math.Abs(change);
            if (change > 0)
            {
                _gains.Add(absChange);
                _losses.Add(0);
            }
            else if (change < 0)
            {
                _gains.Add(0);
                _losses.Add(absChange);
            }
            else
            {
                _gains.Add(0);
                _losses.Add(0);
            }

            double rsi = CalculateRSI();
            _malist.Add(rsi);
        }

        /// <summary>   计算RSI  </summary>
        /// <returns>   返回RSI值  </returns>
        public double CalculateRSI()
        {
            double sum = 0;
            
            // A simple average over the last N gains, for example gains 1, 0, 2 with N = 3 give
            // 1.0.
            for (int i = 0; i < N; i++)
            {
                int point = _gains.Count - 1 - i;
                sum += _gains[point];
            }
            sum /= N;
            _avgGain = sum;

            sum = 0;
            for (int i = 0; i < N; i++)
            {
                int point = _losses.Count - 1 - i;
                sum += _losses[point];
            }

            sum /= N;
            _avgLoss = sum;

            return GetRSI_Formula(_avgGain, _avgLoss);
        }

        /// <summary>   得到RSF的公式  </summary>
        /// <param name="UpAvg">    点数平均上涨. </param>
        /// <param name="DownAvg">  点数平均下跌. </param>
        /// <returns>   返回RSF的值. </returns>
        public double GetRSI_Formula(double UpAvg, double DownAvg)
        {
            // With no gains and no losses the RSI is defined as the neutral 50, which also avoids
            // dividing by zero.
            if (UpAvg + DownAvg == 0)
                return 50;
            // With average gain 1 and average loss 3 the result is 100 * 1 / 4 = 25.
            return Math.Round(100 * UpAvg / (UpAvg + DownAvg), 6);
        }

        /// <summary>
        /// Returns the value of RSI n periods ago. 
        /// </summary>
        /// <param name="n">Number of periods to go back from current. </param>
        /// <returns>RSI value.</returns>
        public override double Ago(int n)
        {
            n = Math.Max(0, n);
            // Clamped to the bar count rather than to _malist, which is the same length once
            // IsValid is set.
            n = Math.Min(OrigBar.Count - 1, n);
            return _malist.Ago(n);
        }

        /// <summary>释放内存占用量</summary>
        public override void Dispose()
        {
            if (_malist != null)
                _malist.Clear();
        }
    }
}
