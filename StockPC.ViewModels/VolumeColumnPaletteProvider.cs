/*
 * Colors each volume column by its bar's direction: red when close is above open, the color
 * #00e6e6 when it is below, and the series default when they are equal or no bar matches.
 */
using System;
using System.Linq;

using Abt.Controls.SciChart.Visuals.RenderableSeries;
using System.Windows.Media;


namespace StockPC.ViewModels
{
    /// <summary>
    /// 收盘价和开盘价比较
    /// 阳柱（收盘价大于开盘价）为红色，阴柱（收盘价小于开盘价）为绿色。
    /// </summary>
    public class VolumeColumnPaletteProvider : PaletteProviderBase
    {
        public BarSeries Prices { get; set; }

        public override Color? GetColor(IRenderableSeries series, double xValue, double yValue)
        {
            // The x value is truncated to a position in Prices, e.g. 12.0 gives bar 12. Positions
            // past the end get the default color.
            int x=(int)xValue;
            if (x >= Prices.Count) return null;
            Bar bar = Prices[x];
            if (bar.Open < bar.Close)
                return Colors.Red;
            else if (bar.Open > bar.Close)
                return (Color)ColorConverter.ConvertFromString("#00e6e6");
            
            return null;
        }
    }
}
