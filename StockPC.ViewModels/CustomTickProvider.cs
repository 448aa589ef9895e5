/*
 * Gives a SciChart axis fixed tick positions: callers assign major and minor tick lists, and the
 * axis gets them back as arrays whatever its visible range.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.TextFormatting;

namespace StockPC.ViewModels
{
    public class CustomTickProvider : NumericTickProvider
    {
        private List<double> major_ticks_ = new List<double>();
        public List<double> MajorTicks
        {
            set { major_ticks_ = value; }
        }
        private List<double> minor_ticks_ = new List<double>();
        public List<double> MinorTicks
        {
            set { minor_ticks_ = value; }
        }
        /// <summary>
        /// ToArray copies the list on each call, and if nothing was assigned the initial empty list
        /// gives no ticks.
        /// </summary>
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
