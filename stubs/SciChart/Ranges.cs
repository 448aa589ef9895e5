/*
 * Stand-in for the chart library (Abt.Controls.SciChart), which no package registry here serves.
 * Ranges are plain values compared by their bounds, since the view models skip notification when
 * an equal range is set again.
 */
namespace Abt.Controls.SciChart
{
    /// <summary>
    /// Bounds of an axis range as numbers.
    /// </summary>
    public interface IRange
    {
        double Min { get; }
        double Max { get; }
        double Diff { get; }
    }

    /// <summary>
    /// Range of point indexes; min and max are inclusive.
    /// </summary>
    public class IndexRange : IRange
    {
        public IndexRange(int min, int max)
        {
            Min = min;
            Max = max;
        }

        public int Min { get; }
        public int Max { get; }

        double IRange.Min { get { return Min; } }
        double IRange.Max { get { return Max; } }
        double IRange.Diff { get { return Max - Min; } }

        public override bool Equals(object obj)
        {
            var other = obj as IndexRange;
            return other != null && other.Min == Min && other.Max == Max;
        }

        public override int GetHashCode()
        {
            return (Min * 397) ^ Max;
        }
    }

    /// <summary>
    /// Range of values; min is not required to be below max.
    /// </summary>
    public class DoubleRange : IRange
    {
        public DoubleRange(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public double Min { get; }
        public double Max { get; }

        double IRange.Diff { get { return Max - Min; } }

        public override bool Equals(object obj)
        {
            var other = obj as DoubleRange;
            return other != null && other.Min.Equals(Min) && other.Max.Equals(Max);
        }

        public override int GetHashCode()
        {
            return (Min.GetHashCode() * 397) ^ Max.GetHashCode();
        }
    }
}
