using System;

namespace StockPC.ViewModelsKLine.Indicator
{
    /// <summary>
    /// 布林线 BOLL(N,K): the middle line is the N-bar MA of the close, and the upper and lower
    /// lines lie K standard deviations of the same closes above and below it. Like MA, the first
    /// N-1 bars use the bars so far, and nothing is computed before N bars exist.
    /// </summary>
    public class BOLL : Indicator
    {
        private MA _mid;
        private double _K;
        private DataSeries _upper = new DataSeries();
        private DataSeries _lower = new DataSeries();

        public BOLL(BarSeries barlist, int n, double k) : base(barlist)
        {
            _mid = new MA(barlist, n);
            _K = k;
        }

        public override void Calculate()
        {
            _mid.Calculate();
            if (!_mid.IsValid)
            {
                return;
            }

            IsValid = true;
            // The newest stored bar may still be forming, so it is recomputed with the new ones.
            int start = Math.Max(0, _upper.Count - 1);
            _upper.RemoveRange(start, _upper.Count - start);
            _lower.RemoveRange(start, _lower.Count - start);
            for (int i = start; i < OrigBar.Count; i++)
            {
                int from = Math.Max(0, i - _mid.N + 1);
                double sum = 0;
                for (int j = from; j <= i; j++)
                {
                    sum += (OrigBar[j] - _mid[i]) * (OrigBar[j] - _mid[i]);
                }

                double width = _K * Math.Sqrt(sum / (i - from + 1));
                _upper.Add(Math.Round(_mid[i] + width, 6));
                _lower.Add(Math.Round(_mid[i] - width, 6));
            }
        }

        /// <summary>
        /// The middle line at a bar index counted from the oldest bar.
        /// </summary>
        public override double this[int index]
        {
            get { return _mid[index]; }
        }

        public double Upper(int index)
        {
            return IsValid ? _upper[index] : 0;
        }

        public double Lower(int index)
        {
            return IsValid ? _lower[index] : 0;
        }

        public override double Last
        {
            get { return _mid.Last; }
        }

        public override double First
        {
            get { return _mid.First; }
        }

        public override double Ago(int n)
        {
            return _mid.Ago(n);
        }
    }
}
