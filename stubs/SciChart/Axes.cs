/*
 * Stand-in for the chart library (Abt.Controls.SciChart), which no package registry here serves.
 * Axis types draw nothing; the tick provider gives no ticks unless a subclass supplies them.
 */
using System;

namespace Abt.Controls.SciChart.Visuals.Axes
{
    public interface IAxisParams
    {
    }

    public interface IAxis
    {
        IRange VisibleRange { get; set; }
        double ActualWidth { get; }
        void ZoomBy(double minFraction, double maxFraction, TimeSpan duration);
    }

    public class NumericTickProvider
    {
        public virtual double[] GetMajorTicks(IAxisParams axis)
        {
            return new double[0];
        }

        public virtual double[] GetMinorTicks(IAxisParams axis)
        {
            return new double[0];
        }
    }
}
