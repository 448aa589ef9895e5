/*
 * Supplies list helpers that read values counted back from the newest element, and incremental
 * moving-average indicators built on a source series. AtsList and DataSeries add offset access
 * where 0 is the last element, clamped sub-ranges and backward threshold scans. B2DWrapper adapts
 * a BarSeries, optionally narrowed to one BarData field, to ISeries, so Indicator treats every
 * source alike. EMA and MA keep their own result list in step with that source: call Calculate
 * after the source grows or its last value changes. Until a Calculate succeeds, IsValid stays
 * false, their indexer, First and Last return 0, and every Cross returns None.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace StockPC.ViewModelsKLine.Indicator
{
    /// <summary>
    /// List的包装
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class AtsList<T> : List<T>
    {
        public AtsList()
        {

        }

        /// <summary>
        /// 获取第一个元素
        /// </summary>
        public T First
        {
            // An empty list yields default(T) instead of throwing, so for numeric T an empty
            // series reads as 0.
            get
            {
                if (Count > 0)
                {
                    return this[0];
                }
                else
                {
                    return default(T);
                }
            }
        }

        /// <summary>
        /// 获取最后一个元素
        /// </summary>
        public T Last
        {
            // The setter does nothing on an empty list, so it can only overwrite an existing
            // newest element, never append one.
            set
            {
                if (Count > 0)
                    this[Count - 1] = value;
            }
            get
            {
                if (Count > 0)
                {
                    return this[Count - 1];
                }
                else
                {
                    return default(T);
                }
            }
        }

        /// <summary>
        /// 获取最后一个元素的索引
        /// </summary>
        public int LastIndex
        {
            get
            {
                // Returns -1 for an empty list.
                return Count - 1;
            }
        }

        /// <summary>
        /// 第n元素，n为0时返回Last
        /// </summary>
        /// <param name="n">第n元素</param>
        /// <returns></returns>
        public T Ago(int n)
        {
            // Offsets are clamped rather than checked. With 5 elements, Ago(2) returns this[2],
            // any n of 4 or more returns this[0], and n of 0 or below returns the newest. On an
            // empty list every call returns default(T).
            if (n <= 0)
            {
                return this.Last;
            }
            else if (n >= Count - 1)
            {
                return this.First;
            }
            else
            {
                return this[Count - 1 - n];
            }
        }

        /// <summary>
        /// 从第n元素开始到最后一个元素的列表
        /// </summary>
        /// <param name="n">第n个元素，n=0时返回最后一个元素</param>
        /// <returns></returns>
        public AtsList<T> AgoSub(int n)
        {
            AtsList<T> atsList = new AtsList<T>();

            // n is clamped into 0..Count-1, and the result holds n+1 elements in their original
            // order, oldest first. With 5 elements, AgoSub(2) copies this[2] through this[4]. On
            // an empty list the clamp leaves n at -1 and the loop never runs, so an empty list
            // comes back.
            n = Math.Max(0, n);
            n = Math.Min(this.Count - 1, n);

            for (int i = Count - 1 - n; i <= Count - 1; i++)
            {
                atsList.Add(this[i]);
            }

            return atsList;
        }

        /// <summary>
        /// 从第N元素开始到第M元素的序列
        /// </summary>
        /// <param name="N"></param>
        /// <param name="M"></param>
        /// <returns></returns>
        public AtsList<T> AgoSub(int N, int M)
        {
            AtsList<T> atsList = new AtsList<T>();
            // older holds the larger offset and newer the smaller, so
            // argument order does not matter. With 10 elements, AgoSub(2, 5) and AgoSub(5, 2) both
            // give this[4] through this[7].
            int older = Math.Max(N, M);
            int newer = Math.Min(N, M);

            // Both offsets are clamped to the valid range, so the result is inclusive at both ends
            // and holds older - newer + 1 elements.
            older = Math.Max(0, older);
            older = Math.Min(this.Count - 1, older);

            newer = Math.Max(0, newer);
            newer = Math.Min(this.Count - 1, newer);

            for (int i = Count - 1 - older; i <= Count - 1 - newer; i++)
            {
                atsList.Add(this[i]);
            }

            return atsList;
        }

    }

    /// <summary>
    /// BarData包装类，用于内部访问BarSeries的列表
    /// </summary>
    class B2DWrapper : ISeries
    {
        /// <summary>
        /// Every member forwards to this BarSeries. Only the indexer and Ago pass the chosen field;
        /// Count, dates and index lookups ignore it.
        /// </summary>
        private BarSeries _barlist;
        private BarData _bardata;

        public double this[int index]
        {
            get { return _barlist[index, _bardata]; }
        }

        public int Count
        {
            get { return _barlist.Count; }
        }

        /// <summary>
        /// Leaves _bardata at the default value of BarData, so the indexer and Ago read whichever
        /// field that default selects.
        /// </summary>
        public B2DWrapper(BarSeries barlist) : base()
        {
            _barlist = barlist;
        }

        public B2DWrapper(BarSeries barlist, BarData bardata)
        {
            _barlist = barlist;
            _bardata = bardata;
        }

        public double Ago(int n)
        {
            return _barlist.Ago(n, _bardata);
        }

        public bool Contains(DateTime dateTime)
        {
            return _barlist.Contains(dateTime);
        }

        public DateTime GetDateTime(int index)
        {
            return _barlist.GetDateTime(index);
        }

        public int GetIndex(DateTime dateTime)
        {
            return _barlist.GetIndex(dateTime);
        }

    }

    /// <summary>
    /// 数据队列序列
    /// </summary>
    public class DataSeries : AtsList<double>, ISeries
    {
        public DataSeries() : base()
        {

        }

        /// <summary>
        /// Copies each element of data into this series; a null argument gives an empty series.
        /// </summary>
        public DataSeries(List<double> data) : base()
        {
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    base.Add(data[i]);
                }
            }
        }

        /// <summary>
        /// 从第n元素开始到最后一个元素的列表
        /// </summary>
        /// <param name="n">第n个元素，n=0时返回最后一个元素</param>
        /// <returns></returns>
        public new DataSeries AgoSub(int n)
        {
            // Same clamping as AtsList.AgoSub, but returns a DataSeries so the result keeps the
            // scan methods. Because these methods hide rather than override, a call through an
            // AtsList<double> reference runs the base version and gets an AtsList.
            DataSeries atsList = new DataSeries();

            n = Math.Max(0, n);
            n = Math.Min(this.Count - 1, n);

            for (int i = Count - 1 - n; i <= Count - 1; i++)
            {
                atsList.Add(this[i]);
            }

            return atsList;
        }

        /// <summary>
        /// 从第N元素开始到第M元素的序列
        /// </summary>
        /// <param name="N"></param>
        /// <param name="M"></param>
        /// <returns></returns>
        public new DataSeries AgoSub(int N, int M)
        {
            DataSeries atsList = new DataSeries();
            int older = Math.Max(N, M);
            int newer = Math.Min(N, M);

            older = Math.Max(0, older);
            older = Math.Min(this.Count - 1, older);

            newer = Math.Max(0, newer);
            newer = Math.Min(this.Count - 1, newer);

            for (int i = Count - 1 - older; i <= Count - 1 - newer; i++)
            {
                atsList.Add(this[i]);
            }

            return atsList;
        }

        /// <summary>
        /// 从后往前数，连续n个数据小于x的第一个值的位移值
        /// </summary>
        /// <param name="x">比较值</param>
        /// <param name="N">连续N个</param>
        /// <returns>目标值为：小于</returns>
        public int NthConLessThan(double x, int N)
        {
            // A negative N, or an N above Count, returns -1. The scan walks back from the newest
            // element, adds one for each value below x, and returns the offset from the newest at
            // which the count reaches N. With values 5, 1, 7, 2 (2 newest), x = 3 and N = 2: 2
            // counts at offset 0, 7 is passed over, and 1 counts at offset 2, so 2 is returned. N
            // = 0 returns the offset of the first match, and -1 means fewer than N matches exist.
            if (N<0 || N> this.Count)
            {
                return -1;
            }

            int nCount = 0;
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (this[i] < x)
                {
                    nCount++;
                    if (nCount >= N)
                    {
                        return Count - 1 - i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// 从后往前数，连续n个数据小于或等于x的第一个值的位移值
        /// </summary>
        /// <param name="x"></param>
        /// <param name="N"></param>
        /// <returns>目标值为：小于或等于</returns>
        public int NthConLessThanOrEqual(double x, int N)
        {
            // Same scan and return rules as NthConLessThan, counting values less than or equal to
            // x.
            if (N < 0 || N > this.Count)
            {
                return -1;
            }

            int nCount = 0;
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (this[i] <= x)
                {
                    nCount++;
                    if (nCount >= N)
                    {
                        return Count - 1 - i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// 从后往前数，连续n个数据大于x的第一个值的位移值
        /// </summary>
        /// <param name="x"></param>
        /// <param name="N"></param>
        /// <returns>目标值为：大于</returns>
        public int NthConGreaterThan(double x, int N)
        {
            // Same scan and return rules as NthConLessThan, counting values greater than x.
            if (N < 0 || N > this.Count)
            {
                return -1;
            }

            int nCount = 0;
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (this[i] > x)
                {
                    nCount++;
                    if (nCount >= N)
                    {
                        return Count - 1 - i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// 从后往前数，连续n个数据大于或等于x的第一个值的位移值
        /// </summary>
        /// <param name="x"></param>
        /// <param name="N"></param>
        /// <returns>目标值为：大于或等于</returns>
        public int NthConGreaterThanOrEqual(double x, int N)
        {
            // Same scan and return rules as NthConLessThan, counting values greater than or equal
            // to x.
            if (N < 0 || N > this.Count)
            {
                return -1;
            }

            int nCount = 0;
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (this[i] >= x)
                {
                    nCount++;
                    if (nCount >= N)
                    {
                        return Count - 1 - i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// 从后往前数，连续n个数据等于x的第一个值的位移值
        /// </summary>
        /// <param name="x"></param>
        /// <param name="N"></param>
        /// <returns>目标值为：等于</returns>
        public int NthConEqual(double x, int N)
        {
            // Same scan and return rules as NthConLessThan, but the test is exact == on doubles,
            // so a value that differs from x only by rounding does not count.
            if (N < 0 || N > this.Count)
            {
                return -1;
            }

            int nCount = 0;
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (this[i] == x)
                {
                    nCount++;
                    if (nCount >= N)
                    {
                        return Count - 1 - i;
                    }
                }
            }

            return -1;
        }
    }

    /// <summary>
    /// 指标计算类
    /// </summary>
    public abstract class Indicator : ISeries, IDisposable
    {
        /// <summary>
        /// Subclasses set this through IsValid once Calculate has produced values; every Cross
        /// overload declines to compare until it is true.
        /// </summary>
        private bool _bValid = false;
        //原始数据
        private ISeries _barlist = null;

        /// <summary>
        /// 获取计算值
        /// </summary>
        /// <param name="index">从首位开始计算</param>
        /// <returns></returns>
        public abstract double this[int index] { get; }

        public abstract double Last { get; }

        public abstract double First { get; }

        /// <summary>
        /// 执行计算
        /// </summary>
        public abstract void Calculate();

        /// <summary>
        /// 获取倒数第n个值
        /// </summary>
        /// <param name="n">倒数定位，0为最后一个值</param>
        /// <returns>定位处的值</returns>
        public abstract double Ago(int n);

        /// <summary>
        /// This is the source series every subclass computes from. It can be another Indicator,
        /// since Indicator itself implements ISeries.
        /// </summary>
        protected ISeries OrigBar
        {
            get { return _barlist; }
        }

        /// <summary>
        /// 获取指示当前序列的值是否有效
        /// </summary>
        public bool IsValid
        {
            get { return _bValid; }
            protected set { _bValid = value; }
        }

        /// <summary>
        /// 计算后的指标列表长度，与原始数据保持一致
        /// </summary>
        public int Count
        {
            // Counts the source series, not the computed values, and is 0 when no source was
            // given.
            get
            {
                if (_barlist != null)
                {
                    return _barlist.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public Indicator(BarSeries barlist) : base()
        {
            _barlist = new B2DWrapper(barlist);
        }

        public Indicator(BarSeries barlist, BarData bardata) : base()
        {
            _barlist = new B2DWrapper(barlist, bardata);
        }

        /// <summary>
        /// Uses the given series as the source directly, with no wrapper.
        /// </summary>
        public Indicator(ISeries series) : base()
        {
            _barlist = series;
        }

        /// <summary>
        /// 判断是否与原始数据有交叉
        /// </summary>
        /// <param name="indicator">另外一个指标值</param>
        /// <returns></returns>
        public virtual EnumCross Cross(Indicator indicator)
        {
            return Cross(indicator, 0);
        }

        /// <summary>
        /// 判断是否与原始数据有交叉
        /// </summary>
        /// <param name="indicator">另外一个指标值</param>
        /// <param name="agoN">往前n个位置开始判断，从指标序列位置计算（0=最近1个）</param>
        /// <returns></returns>
        public virtual EnumCross Cross(Indicator indicator, int agoN)
        {
            //判断当前序列计算是否有效
            if (agoN >= 0 && IsValid && indicator.IsValid && OrigBar.Count >= agoN + 2 && indicator.OrigBar.Count >= agoN + 2)
            {
                // Differences are taken as other minus this, at offsets agoN+1 and agoN, and both
                // indicators need at least agoN+2 source values. A change from negative to
                // positive means this indicator fell below the other and gives Below; the reverse
                // gives Above. Example: this 10 then 10, other 9 then 11, gives -1 then 1, so
                // Below. A zero at either point gives None, so touching without a strict sign
                // change is not a cross.
                double previousDiff = indicator.Ago(agoN + 1) - Ago(agoN + 1);
                double Diff = indicator.Ago(agoN) - Ago(agoN);

                if (previousDiff < 0 && Diff > 0)
                {
                    return EnumCross.Below;
                }
                else if (previousDiff > 0 && Diff < 0)
                {
                    return EnumCross.Above;
                }
            }
            return EnumCross.None;
        }

        /// <summary>
        /// 判断是否与原始数据有交叉
        /// </summary>
        /// <param name="barlist">另外一个序列</param>
        /// <returns></returns>
        public virtual EnumCross Cross(BarSeries barlist)
        {
            return Cross(barlist, 0);
        }

        /// <summary>
        /// 判断是否与原始数据有交叉
        /// </summary>
        /// <param name="barlist">另外一个序列</param>
        /// <param name="agoN">往前n个位置开始判断，从序列位置计算（0=最近1个）</param>
        /// <returns></returns>
        public virtual EnumCross Cross(BarSeries barlist, int agoN)
        {
            //判断当前序列计算是否有效
            if (agoN >= 0 && IsValid && barlist.Count >= agoN + 2 && OrigBar.Count >= agoN + 2)
            {
                // Same rule as the indicator overload, but compares against each bar's Close. The
                // bar series only needs agoN+2 bars and has no validity check of its own.
                double previousDiff = barlist.Ago(agoN + 1)[BarData.Close] - Ago(agoN + 1);
                double Diff = barlist.Ago(agoN)[BarData.Close] - Ago(agoN);

                if (previousDiff < 0 && Diff > 0)
                {
                    return EnumCross.Below;
                }
                else if (previousDiff > 0 && Diff < 0)
                {
                    return EnumCross.Above;
                }
            }
            return EnumCross.None;
        }

        /// <summary>
        /// 判断是否与原始数据有交叉
        /// </summary>
        /// <param name="barlist">另外一个序列</param>
        /// <param name="bardata">数据类型</param>
        /// <returns></returns>
        public virtual EnumCross Cross(BarSeries barlist, BarData bardata)
        {
            return Cross(barlist, bardata, 0);
        }

        /// <summary>
        /// 判断是否与原始数据有交叉
        /// </summary>
        /// <param name="barlist">另外一个序列</param>
        /// <param name="agoN">往前n个位置开始判断，从序列位置计算（0=最近1个）</param>
        /// <returns></returns>
        public virtual EnumCross Cross(BarSeries barlist, BarData bardata, int agoN)
        {
            //判断当前序列计算是否有效
            if (agoN >= 0 && IsValid && barlist.Count >= agoN + 2 && OrigBar.Count >= agoN + 2)
            {
                // Uses the bardata field of each bar in place of Close.
                double previousDiff = barlist.Ago(agoN + 1)[bardata] - Ago(agoN + 1);
                double Diff = barlist.Ago(agoN)[bardata] - Ago(agoN);

                if (previousDiff < 0 && Diff > 0)
                {
                    return EnumCross.Below;
                }
                else if (previousDiff > 0 && Diff < 0)
                {
                    return EnumCross.Above;
                }
            }
            return EnumCross.None;
        }

        /// <summary>
        /// 判断是否与双精度数值有交叉
        /// </summary>
        /// <param name="dvalue">double类型值</param>
        /// <returns></returns>
        public virtual EnumCross Cross(double dvalue)
        {
            return Cross(dvalue, 0);
        }

        /// <summary>
        /// 判断是否与双精度数值有交叉
        /// </summary>
        /// <param name="dvalue">double类型值比较</param>
        /// <param name="agoN">往前n个位置开始判断，从序列位置计算（0=最近1个）</param>
        /// <returns></returns>
        public virtual EnumCross Cross(double dvalue, int agoN)
        {
            //判断当前序列计算是否有效
            if (agoN >= 0 && IsValid && OrigBar.Count >= agoN + 2)
            {
                // The constant takes the other series' place. With dvalue 50 and this indicator at
                // 52 then 48, the differences are -2 then 2, so Below is returned as the indicator
                // drops through 50.
                double previousDiff = dvalue - Ago(agoN + 1);
                double Diff = dvalue - Ago(agoN);

                if (previousDiff < 0 && Diff > 0)
                {
                    return EnumCross.Below;
                }
                else if (previousDiff > 0 && Diff < 0)
                {
                    return EnumCross.Above;
                }
            }
            return EnumCross.None;
        }

        /// <summary>
        /// （接口）销毁实例
        /// </summary>
        public virtual void Dispose()
        {

        }
    }

    /// <summary>
    /// EMA计算对象类
    /// </summary>
    public class EMA : Indicator
    {
        /// <summary>
        /// Holds one EMA per source index. It starts with a single 0 placeholder, which the first
        /// Calculate overwrites with the first source value.
        /// </summary>
        private DataSeries _malist = new DataSeries();
        private int _N = 1;
        /// <summary>
        /// Index of the last computed value; every constructor sets it to 0.
        /// </summary>
        private int _curIdx = -1;
        private BarData _bardata;

        public int N
        {
            get
            {
                return _N;
            }
        }

        private BarData BarData
        {
            get
            {
                return _bardata;
            }
        }

        public override double this[int index]
        {
            get
            {
                if (IsValid && index >= 0 && index <= _curIdx)
                {
                    return _malist[index];
                }

                return 0;
            }
        }

        public override double Last
        {
            get
            {
                if (IsValid)
                {
                    return _malist[_malist.Count-1];
                }
                return 0;
            }
        }

        public override double First
        {
            get
            {
                if (IsValid)
                {
                    return _malist[0];
                }
                return 0;
            }
        }

        /// <summary>
        /// Source value at _curIdx when Calculate last ran. Starting at double.MinValue makes the
        /// first Calculate write index 0 for any ordinary first value.
        /// </summary>
        private double _latestValue = double.MinValue;

        //乘数
        private double _multiplier = 1;

        public EMA(BarSeries barlist, int N) : base(barlist)
        {
            if (N < 1)
            {
                N = 1;
            }

            _N = N;
            _curIdx = 0;
            // The smoothing factor is 2/(N+1), after N below 1 has been raised to 1. N = 1 gives
            // 1, so the EMA equals the source; N = 9 gives 0.2.
            _multiplier = 2 / (double)(N + 1);
            _malist.Add(0);
        }

        public EMA(BarSeries barlist, BarData bardata, int N) : base(barlist, bardata)
        {
            if (N < 1)
            {
                N = 1;
            }

            _N = N;
            _bardata = bardata;
            _curIdx = 0;
            _multiplier = 2 / (double)(N + 1);
            _malist.Add(0);
        }

        public EMA(ISeries series, int N) : base(series)
        {
            if (N < 1)
            {
                N = 1;
            }

            _N = N;
            _curIdx = 0;
            _multiplier = 2 / (double)(N + 1);
            _malist.Add(0);
        }

        //取得一个非负的有效回退值
        private int GetBackN(int n)
        {
            // Clamps n into 0.._curIdx, so an offset beyond the oldest computed value reads the
            // oldest.
            return Math.Min(Math.Max(0, n), _curIdx);
        }

        //增量计算
        public override void Calculate()
        {
            // An empty source leaves IsValid false, so readers keep getting 0.
            if (OrigBar.Count==0)
            {
                return;
            }

            IsValid = true;

            //判断当前数据，是否需要更新
            if (OrigBar[_curIdx] != _latestValue)
            {
                // Only the last computed index is rechecked, which covers a newest bar whose value
                // is still changing; edits to older source values are not picked up. Index 0 seeds
                // the series with the raw source value.
                if (_curIdx == 0)
                {
                    _malist[_curIdx] = OrigBar[_curIdx];
                }
                else
                {
                    _malist[_curIdx] = Math.Round((OrigBar[_curIdx] - _malist[_curIdx-1]) * _multiplier + _malist[_curIdx - 1], 6);
                }
            }

            //从列表后面取得数据，进行计算
            for (int i = _curIdx + 1; i < OrigBar.Count; i++)
            {
                // Each new value is (source - previous EMA) * multiplier + previous EMA, rounded
                // to 6 decimals. With N = 3 (multiplier 0.5) and source values 10, 12, 14, the
                // results are 10, 11 and 12.5.
                _malist.Add(Math.Round((OrigBar[i] - _malist[i - 1]) * _multiplier + _malist[i - 1], 6));
            }

            // Recording the new last index and its source value lets the next call detect a change
            // to that bar and append only the bars added since.
            _curIdx = OrigBar.Count - 1;
            _latestValue = OrigBar[_curIdx];
        }

        /// <summary>
        /// 获取倒数第n个值
        /// </summary>
        /// <param name="n">从最后一个开始，回退n个（0为最后一个位置）</param>
        /// <returns></returns>
        public override double Ago(int n)
        {
            // Before the first Calculate, _curIdx is 0, so this returns the 0 placeholder; IsValid
            // is not checked here.
            n = GetBackN(n);

            return _malist.Ago(n);
        }

        public override void Dispose()
        {
            // Empties the computed values only; the source series is left as it is.
            if (_malist != null)
            {
                _malist.Clear();
            }
        }

    }

    /// <summary>
    /// MA计算对象类
    /// </summary>
    public class MA : Indicator
    {
        private DataSeries _malist = new DataSeries();
        private int _N = 1;
        private int _curIdx = -1;
        private BarData _bardata;
        /// <summary>
        /// Source value at _curIdx when last computed, used to detect a change to that bar.
        /// </summary>
        private double _latestValue;
        /// <summary>
        /// Running total of the N source values in the window ending at _curIdx. Each Calculate
        /// adjusts it to match that window instead of summing again.
        /// </summary>
        private double _sum = 0;

        public int N
        {
            get
            {
                return _N;
            }
        }

        private BarData BarData
        {
            get
            {
                return _bardata;
            }
        }

        public override double this[int index]
        {
            get
            {
                if (IsValid && index >= 0 && index <= _curIdx)
                {
                    return _malist[index];
                }

                return 0;
            }
        }

        public override double Last
        {
            get
            {
                if (IsValid)
                {
                    return _malist[_malist.Count-1];
                }
                return 0;
            }
        }

        public override double First
        {
            get
            {
                if (IsValid)
                {
                    return _malist[0];
                }
                return 0;
            }
        }

        public MA(BarSeries barlist, int n) : base(barlist)
        {
            if (n < 1)
            {
                n = 1;
            }

            _N = n;
            // _curIdx starts at N-1, the first index with a full window, and the sliding step
            // continues from there after the warm-up fill. The N zero slots exist before any data
            // arrives.
            _curIdx = (n - 1);
            for (int i = 0; i < n; i++)
            {
                _malist.Add(0);
            }
        }

        public MA(BarSeries barlist, BarData bardata, int n) : base(barlist, bardata)
        {
            if (n < 1)
            {
                n = 1;
            }

            _N = n;
            _curIdx = (n - 1);
            _bardata = bardata;
            for (int i = 0; i < n; i++)
            {
                _malist.Add(0);
            }
        }

        public MA(ISeries series, int N) : base(series)
        {
            if (N < 1)
            {
                N = 1;
            }

            _N = N;
            _curIdx = (N - 1);
            for (int i = 0; i < N; i++)
            {
                _malist.Add(0);
            }
        }

        /// <summary>
        /// 指标增量计算
        /// </summary>
        public override void Calculate()
        {
            //基础序列计数不够，则不计算
            if (OrigBar.Count < N)
            {
                // With fewer than N source values, nothing is computed and IsValid stays false.
                return;
            }

            //首次进行计算
            if (!IsValid)
            {
                // The warm-up fills slots 0..N-1 with averages of the values seen so far, so the
                // early slots hold partial averages. With N = 3 and source values 2, 4, 6 they
                // become 2, 3 and 4, and _sum ends at 12, the total of the first full window.
                for (int i = 0; i < N; i++)
                {
                    _sum += OrigBar[i];
                    _malist[i] = Math.Round(_sum / (i + 1), 6);
                }

                // Setting _latestValue to the value just summed makes the change check below
                // produce 0 on this first pass.
                _latestValue = OrigBar[N - 1];

                IsValid = true;
            }
            //获取当前索引的差值
            double dt = OrigBar[_curIdx] - _latestValue;

            // A nonzero dt means the newest bar changed since the last call. Adding the difference
            // to _sum and recomputing only that slot keeps the window total right without summing
            // again.
            if (dt != 0)
            {
                _sum += dt;

                _malist[_curIdx] = Math.Round(_sum / N, 6);
            }

            //增量计算其它数值
            for (int i = _curIdx + 1; i < OrigBar.Count; i++)
            {
                // Slides the window by adding the entering value and removing the one N places
                // back. Continuing the example, a new source value 8 gives 12 + 8 - 2 = 18, and an
                // average of 6. _sum itself is never rounded; only the stored averages are.
                _sum += (OrigBar[i] - OrigBar[i - N]);

                _malist.Add(Math.Round(_sum / N, 6));
            }

            _curIdx = OrigBar.Count - 1;
            _latestValue = OrigBar[_curIdx];
        }

        /// <summary>
        /// 获取倒数第n个值
        /// </summary>
        /// <param name="n">从最后一个开始，回退n个（0为最后一个位置）</param>
        /// <returns></returns>
        public override double Ago(int n)
        {
            // Offsets stop at _curIdx+1-N, which maps to slot N-1, the first full-window average.
            // The partial warm-up values can only be reached through the indexer and First. With N
            // = 3 and 5 source values, the largest usable offset is 2, which reads slot 2.
            n = Math.Min(Math.Max(0, n), _curIdx + 1 - N);

            return _malist.Ago(n);
        }

        public override void Dispose()
        {
            if (_malist != null)
            {
                _malist.Clear();
            }
        }

    }


}
