/*
 * Supplies axis tick positions from two lists set by the caller instead of computing them. Each
 * time the axis asks for ticks, the list last assigned through the write-only setters is copied to
 * a new array, and the axis parameters are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;

namespace StockPC.ViewModelsKLine
{
    public class CustomTickProvider : NumericTickProvider
    {
        /// <summary>
        /// Starts empty, so the axis gets no major ticks until a list is assigned; assigning null
        /// makes GetMajorTicks throw.
        /// </summary>
        private List<double> major_ticks_ = new List<double>();
        public List<double> MajorTicks
        {
            set
            {
                major_ticks_ = value;
            }
        }
        private List<double> minor_ticks_ = new List<double>();
        public List<double> MinorTicks
        {
            set
            {
                minor_ticks_ = value;
            }
        }
        public override double[] GetMinorTicks(IAxisParams axis)
        {
            return minor_ticks_.ToArray();
        }

        public override double[] GetMajorTicks(IAxisParams axis)
        {
            return major_ticks_.ToArray();
        }
    }
}
