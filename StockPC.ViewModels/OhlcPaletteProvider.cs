/*
 * Colours price bars by direction. Each call truncates the chart's x value to an index into Prices
 * and returns red for a rising bar and green for a falling one. For a bar whose open equals its
 * close, OverrideColor compares its close with the previous bar's close. A null result leaves the
 * series' own colour.
 */
using System;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using System.Windows.Media;

namespace StockPC.ViewModels
{
    internal class OhlcPaletteProvider : PaletteProviderBase 
    {
        public BarSeries Prices
        {
            get; set; 
        }

        public override Color? GetColor(IRenderableSeries series, double xValue, double yValue)
        {
            // An x value at or past the bar count gets no override.
            if ((int)xValue >= this.Prices.Count) return null;
            var  bar = this.Prices[(int) xValue];
            if (bar.Open < bar.Close) return Colors.Red;
            if (bar.Open > bar.Close) return Colors.Green;
            return null; 
        }

        public override Color? OverrideColor(IRenderableSeries series, double xValue, 
            double openValue, double highValue, double lowValue, double closeValue)
        {
            if ((int)xValue >= this.Prices.Count) return null;
            var bar = this.Prices[(int)xValue];
            if (bar.Open < bar.Close) return Colors.Red; //红色表示涨
            if (bar.Open > bar.Close) return Colors.Green; //绿色表示跌
            // For a flat bar, a close equal to or above the previous close counts as rising and
            // gets red. The first bar has no previous bar, so it falls through to null.
            if ((int)xValue >= 1)
            {
                if (bar.Close >=  this.Prices[(int)xValue-1].Close) return Colors.Red; 
                else return Colors.Green; 
            }
            
            
            return null; 
           
        }
    }
}
