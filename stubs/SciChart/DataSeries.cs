/*
 * Stand-in for the chart library (Abt.Controls.SciChart), which no package registry here serves.
 * Data series hold their points for real, since the view models read Count and XValues back;
 * nothing is drawn from them.
 */
using System.Collections.Generic;

namespace Abt.Controls.SciChart.Model.DataSeries
{
    public interface IDataSeries
    {
        int Count { get; }
        bool HasValues { get; }
    }

    /// <summary>
    /// X/Y points in append order.
    /// </summary>
    public class XyDataSeries<TX, TY> : IDataSeries
    {
        private readonly List<TX> _xValues = new List<TX>();
        private readonly List<TY> _yValues = new List<TY>();

        public string SeriesName { get; set; }

        public int Count
        {
            get { return _xValues.Count; }
        }

        public bool HasValues
        {
            get { return Count > 0; }
        }

        public IList<TX> XValues
        {
            get { return _xValues.AsReadOnly(); }
        }

        public void Append(TX x, TY y)
        {
            _xValues.Add(x);
            _yValues.Add(y);
        }

        public void Append(IEnumerable<TX> x, IEnumerable<TY> y)
        {
            _xValues.AddRange(x);
            _yValues.AddRange(y);
        }

        /// <summary>
        /// Replaces Y at the point whose X equals x; does nothing when no point has that X.
        /// </summary>
        public void Update(TX x, TY y)
        {
            int index = _xValues.IndexOf(x);
            if (index >= 0)
            {
                _yValues[index] = y;
            }
        }
    }

    /// <summary>
    /// Open/high/low/close points in append order.
    /// </summary>
    public class OhlcDataSeries<TX, TY> : IDataSeries
    {
        private readonly List<TX> _xValues = new List<TX>();
        private readonly List<TY> _open = new List<TY>();
        private readonly List<TY> _high = new List<TY>();
        private readonly List<TY> _low = new List<TY>();
        private readonly List<TY> _close = new List<TY>();

        public string SeriesName { get; set; }

        public int Count
        {
            get { return _xValues.Count; }
        }

        public bool HasValues
        {
            get { return Count > 0; }
        }

        public void Append(TX x, TY open, TY high, TY low, TY close)
        {
            _xValues.Add(x);
            _open.Add(open);
            _high.Add(high);
            _low.Add(low);
            _close.Add(close);
        }

        public void Append(IEnumerable<TX> x, IEnumerable<TY> open, IEnumerable<TY> high, IEnumerable<TY> low, IEnumerable<TY> close)
        {
            _xValues.AddRange(x);
            _open.AddRange(open);
            _high.AddRange(high);
            _low.AddRange(low);
            _close.AddRange(close);
        }

        /// <summary>
        /// Replaces the prices at the point whose X equals x; does nothing when no point has that X.
        /// </summary>
        public void Update(TX x, TY open, TY high, TY low, TY close)
        {
            int index = _xValues.IndexOf(x);
            if (index >= 0)
            {
                _open[index] = open;
                _high[index] = high;
                _low[index] = low;
                _close[index] = close;
            }
        }
    }
}
