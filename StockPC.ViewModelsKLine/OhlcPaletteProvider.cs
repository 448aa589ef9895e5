/*
 * Picks candle colors from the bars themselves: red when the close is above the open, green when
 * it is below. The x value is treated as a bar index into Prices, which must be set before the
 * chart renders. For OHLC bars where open equals close, OverrideColor compares the close with the
 * previous bar's close. GetColor does not do this comparison and returns null for such bars.
 */
using System;
using System.Linq;
using System.Windows.Media;

using Abt.Controls.SciChart;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Example;
using Abt.Controls.SciChart.Example.Drawing;
using Abt.Controls.SciChart.Example.Tutorial;
using Abt.Controls.SciChart.Example.ViewModelFiles;
using Abt.Controls.SciChart.Example.Viewmodels;
using Abt.Controls.SciChart.Example.Viewmodels.SciChart2DExample;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.Annotations;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using Abt.Controls.SciChart.Visuals.Webcontrols;
using System.Windows;
using StockPC.Models;

namespace StockPC.ViewModelsKLine
{
    internal class OhlcPaletteProvider : PaletteProviderBase
    {
        public BarSeries Prices { get; set; }

        public override Color? GetColor(IRenderableSeries series, double xValue, double yValue)
        {
            // An x value past the last bar gets null, which leaves the series' own color in place.
            if (xValue >= Prices.Count)
            {
                return null;
            }

            Bar bar =Prices[(int)xValue];
            if (bar.Open < bar.Close)
            {
                return Colors.Red;
            }
            else if(bar.Open > bar.Close)
            {
                return Colors.Green;
            }

            return null;
        }

        public override Color? OverrideColor(IRenderableSeries series, double xValue, double openValue, double highValue, double lowValue, double closeValue)
        {
            if (xValue >= Prices.Count)
            {
                return null;
            }

            Bar bar = Prices[(int)xValue];
            if (bar.Open < bar.Close)
            {
                return Colors.Red;
            }
            else if (bar.Open > bar.Close)
            {
                return Colors.Green;
            }
            else
            {
                // Open equals close. A close at or above the previous close is red: 5.00 after a
                // prior close of 4.90 gives red, and 4.80 gives green. The first bar has no
                // previous bar, so it falls through to null.
                if (xValue >= 1)
                {
                    if (bar.Close >= Prices[(int)xValue - 1].Close)
                    {
                        return Colors.Red;
                    }
                    else
                    {
                        return Colors.Green;
                    }
                }
            }

            return null;
        }
    }
}
