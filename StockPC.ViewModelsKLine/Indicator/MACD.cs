#region

using System;
using StockPC.ViewModelsKLine.Indicator.Base;

#endregion

namespace StockPC.ViewModelsKLine.Indicator
{
    /// <summary>
    /// Moving Average Convergence Divergence.  It should be noted that Gerald Appel, the creator of the indicator, 
    /// misstated the formulas for moving average convergence-divergence oscillator and the histogram; this 
    /// MACD indicator is consistent with the text description provided by Appel but not the per the interpretation 
    /// of his formulae. His text and mathematical description, respectively, are as follows:
    /// 
    /// It is also possible to shorten the histogram component of the computation of the MACD oscillator by 
    /// replacing the exponent constants 2/(n1+1) and 2/(n2+1) in the respective 12 and 26 period exponential 
    /// moving average computations by adaptive counterparts. MACD = C[i] - 0.5(C1[i-1] + C2[i-1])
    /// 
    /// MACD = difference between two exponential moving averages of the closing price, where the respective 
    /// exponents are 2/(n1+1) and 2/(n2+1), greater than zero integers.
    /// </summary>
    /// <remarks>
    /// <p>
    /// <a 
    ///     href="http://www.fmlabs.com/reference/MovingAverageConvergenceDivergence.htm"> MACD
    /// at FM Labs </a>
    /// </p>
    /// <p>Visuals: <list type="bullet">
    /// <item>The MACD indicator is plotted as an oscillator above and below a zero line.</item>
    /// <item>When MACD is positive, it indicates that the short term moving average is above
    /// the long term moving average and it is a bullish signal; and vice versa for negativity.</item>
    /// </list></p>
    /// </remarks>
    public class MACD : Indicator
    {
        /// <summary>
        ///     取一定周期的DIF线平滑移动平均，对DIF线来进行移动平滑
        /// </summary>
        private EMA _dea;
        /// <summary>
        /// The two EMAs follow the bar series and are only recalculated at the start of Calculate;
        /// the difference between them at each index becomes DIF.
        /// </summary>
        private EMA _emaShort;
        private EMA _emaLong;
        #region 属性

        // 差离值
        private DataSeries _dif = new DataSeries();

        // MACD线
        private DataSeries _macd = new DataSeries();
        #endregion

        // 短线移动平均
        private int _short = 12;

        // 长线移动平均
        private int _long = 26;

        // 计算周期
        private int _N = 9;

        // 计算、更新到的位置
        private int _curIdx = -1;

        // 上次计算时的最近的收盘价
        private double _latestValue = Double.MinValue;

        #region 构造函数

        /// <summary>
        /// <b>MovingAverageConvergenceDivergence</b> constructor that uses a
        /// <b>12</b> period short term exponential average, <b>26</b> period
        /// long term exponential average, and a <b>9</b> period exponential
        /// average for the signal line.
        /// </summary>
        /// <param name="barlist">K线数据</param>
        public MACD(BarSeries barlist)
            : base(barlist)
        {
            // The parameterless periods fall back to the field defaults of 12, 26 and 9.
            _emaShort = new EMA(barlist, _short);
            _emaLong = new EMA(barlist, _long);

            // Init must run after the periods are set because DEA is built with _N.
            Init();
        }

        /// <summary>   Initializes a new instance of the MovingAverageConvergenceDivergence class. </summary>
        /// <param name="barlist">   K线数据 </param>
        /// <param name="Short"> 短期周期 </param>
        /// <param name="Long">  长期周期 </param>
        /// <param name="N"> 计算周期 </param>
        public MACD(BarSeries barlist, 
            int Short, int Long, int N)
            : base(barlist)
        {
            // The periods must be assigned before the EMAs are built, since the EMAs read them at
            // construction.
            _short = Short;
            _long = Long;
            _N = N;
            _emaShort = new EMA(barlist, _short);
            _emaLong = new EMA(barlist, _long);

            Init();
        }

        /// <summary>   Initializes a new instance of the MovingAverageConvergenceDivergence class. </summary>
        /// <param name="barlist">   K线数据 </param>
        /// <param name="bardata">   K线数据类型 </param>
        public MACD(BarSeries barlist, BarData bardata)
            : base(barlist)
        {
            // The bardata argument is not read here, so this behaves like the barlist-only
            // constructor.
            _emaShort = new EMA(barlist, _short);
            _emaLong = new EMA(barlist, _long);

            Init();
        }

        /// <summary>   Initializes a new instance of the MovingAverageConvergenceDivergence class. </summary>
        /// <param name="barlist">   K线数据 </param>
        /// <param name="bardata">   K线数据类型 </param>
        /// <param name="Short"> 短期周期 </param>
        /// <param name="Long">  长期周期 </param>
        /// <param name="N"> 计算周期 </param>
        public MACD(BarSeries barlist, 
            BarData bardata, int Short, int Long, int N)
            : base(barlist)
        {
            _short = Short;
            _long = Long;
            _N = N;
            _emaShort = new EMA(barlist, _short);
            _emaLong = new EMA(barlist, _long);

            Init();
        }

        /// <summary>   Initializes a new instance of the MovingAverageConvergenceDivergence class. </summary>
        /// <param name="barlist">   K线数据 </param>
        public MACD(ISeries barlist)
            : base(barlist)
        {
            _emaShort = new EMA(barlist, _short);
            _emaLong = new EMA(barlist, _long);

            Init();
        }

        /// <summary>   Initializes a new instance of the MovingAverageConvergenceDivergence class. </summary>
        /// <param name="barlist">   K线数据 </param>
        /// <param name="Short"> 短期周期 </param>
        /// <param name="Long">  长期周期 </param>
        /// <param name="N"> 计算周期 </param>
        public MACD(ISeries barlist, 
            int Short, int Long, int N)
            : base(barlist)
        {
            _short = Short;
            _long = Long;
            _N = N;
            _emaShort = new EMA(barlist, _short);
            _emaLong = new EMA(barlist, _long);

            Init();
        }
        #endregion

        #region 函数

        /// <summary>   初始化 </summary>
        private void Init()
        {
            // DEA smooths the DIF series itself, so it sees each DIF value only after that value
            // is stored in _dif.
            _dea = new EMA(_dif, _N);

            // Index 0 is seeded with zeros so that Calculate can overwrite it in place on the
            // first call instead of appending.
            _curIdx = 0;
            _dif.Add(0);
            _macd.Add(0);
        }

        /// <summary>   统计指标 </summary>
        public override void Calculate()
        {
            // With no bars nothing is computed and IsValid stays as it was.
            if (OrigBar.Count == 0)
                return;

            // The EMAs are brought up to date first, because DIF at every index reads from them.
            _emaShort.Calculate();
            _emaLong.Calculate();
            IsValid = true;
            // The last processed bar is recomputed only when its value changed since the previous
            // call; _latestValue starts at Double.MinValue so the first call always recomputes
            // index 0.
            if (OrigBar[_curIdx] != _latestValue)
            {
                // Rounding to 6 decimals keeps DIF stable against floating noise, for example
                // 10.1234567 becomes 10.123457.
                _dif[_curIdx] = Math.Round(_emaShort[_curIdx] - _emaLong[_curIdx], 6);

                // DEA is recalculated before MACD reads it, so the histogram uses the DEA for the
                // updated DIF.
                _dea.Calculate();
                // The histogram is twice DIF minus DEA; with DIF 0.5 and DEA 0.3 it is 0.4.
                _macd[_curIdx] = Math.Round(2 * (_dif[_curIdx] - _dea[_curIdx]), 6);
            }

            //   add
            for (int i = _curIdx + 1; i < OrigBar.Count; i++)
            {
                // All new DIF values are appended before DEA runs again, so DEA can cover the
                // whole new range in one pass.
                _dif.Add(Math.Round(_emaShort[i] - _emaLong[i], 6));
            }

            _dea.Calculate();
            for (int i = _curIdx + 1; i < OrigBar.Count; i++)
            {
                _macd.Add(Math.Round(2 * (_dif[i] - _dea[i]), 6));
            }

            // Remember the last index and its value so the next call can detect an intraday change
            // to the last bar.
            _curIdx = OrigBar.Count - 1;
            _latestValue = OrigBar[_curIdx];
        }

        /// <summary>
        /// 将回溯的周期数限制在 0 到 当前位置 之间
        /// </summary>
        /// <param name="n">Number of periods to go back from current. </param>
        /// <returns>限制后的周期数</returns>
        private int GetBackN(int n)
        {
            // n is clamped into 0.._curIdx; a negative n reads the current bar and too large an n
            // reads the first.
            return Math.Min(Math.Max(0, n), _curIdx);
        }

        /// <summary>
        /// Returns the value of MACD n periods ago. 
        /// n的有效范围是从 0 到AvailableCount - 1
        /// 实时情况下，返回的是this[AvailableCount - 1 - n]的值
        /// 历史情况下，如在AnalySteps会重复计算周期内，返回的是this[Count -1 - n]的值
        /// </summary>
        /// <param name="n">Number of periods to go back from current. </param>
        /// <returns>MACD value.</returns>
        public override double Ago(int n)
        {
            n = GetBackN(n);
            return _macd.Ago(n);
        }

        /// <summary>   Returns the value of Difference n periods ago. </summary>
        /// <param name="n">Number of periods to go back from current. 
        /// n的有效范围是从 0 到AvailableCount - 1
        /// 实时情况下，返回的是this[AvailableCount - 1 - n]的值
        /// 历史情况下，如在AnalySteps会重复计算周期内，返回的是this[Count -1 - n]的值</param>
        /// <returns>DIF value.</returns>
        public double DIF(int n)
        {
            n = GetBackN(n);
            // Before the first successful Calculate this returns 0 rather than reading the seeded
            // entry.
            if (IsValid)
                return _dif[_curIdx - n];
            return 0;
        }

        /// <summary>   Returns the value of DEA n periods ago. </summary>
        /// <param name="n">Number of periods to go back from current. 
        /// n的有效范围是从 0 到AvailableCount - 1
        /// 实时情况下，返回的是this[AvailableCount - 1 - n]的值
        /// 历史情况下，如在AnalySteps会重复计算周期内，返回的是this[Count -1 - n]的值</param>
        /// <returns>DEA value.</returns>
        public double DEA(int n)
        {
            n = GetBackN(n);
            if (IsValid)
                return _dea[_curIdx - n];
            return 0;
        }

        /// <summary>释放内存占用量</summary>
        public override void Dispose()
        {
            // Dispose clears the series and releases the inner EMAs; the object should not be
            // calculated afterwards.
            if (_dif != null)
                _dif.Clear();
            if (_macd != null)
                _macd.Clear();

            if (_dea != null)
                _dea.Dispose();
            if (_emaShort != null)
                _emaShort.Dispose();
            if (_emaLong != null)
                _emaLong.Dispose();
        }
        #endregion

        #region 属性
        /// <summary>   Gets the ith element of the series. </summary>
        /// <value> 实时情况下，返回的是this[AvailableCount - 1 - n]的值
        /// 历史情况下，如在AnalySteps会重复计算周期内，返回的是this[Count -1 - n]的值 </value>
        /// <param name="index">
        ///     0 based index of element to retrieve, negative numbers 
        ///     start at the end and move towards the start.
        /// </param>
        public override double this[int index]
        {
            // This reads _macd directly, without the IsValid guard that Last and First use.
            get { return _macd[index]; }
        }

        /// <summary>   数据序列中最后值 </summary>
        /// <value>   The last. </value>
        public override double Last
        {
            get
            {
                if (IsValid)
                {
                    return _macd[_macd.Count - 1];
                }
                else
                    return 0;
            }
        }

        /// <summary>   数据序列中的第一个值。 </summary>
        /// <value> The first. </value>
        public override double First
        {
            get
            {
                if (IsValid)
                {
                    return _macd[0];
                }
                else
                    return 0;
            }
        }

        #endregion
    }
}
