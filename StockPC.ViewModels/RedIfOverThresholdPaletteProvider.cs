/*
 * Colors any point whose y value is above Threshold in opaque red, and returns null otherwise so
 * the series keeps its own color.
 */
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using System.Windows.Media;


namespace StockPC.ViewModels
{
    /// <summary>
    /// 涨幅超过多少 上涨色
    /// </summary>
    public class RedIfOverThresholdPaletteProvider : PaletteProviderBase
    {
        /// <summary>
        /// Unset, this is 0, so every positive value is colored.
        /// </summary>
        public double Threshold { get; set; }

        public override Color? GetColor(IRenderableSeries series, double xValue, double yValue)
        {
            if (yValue > this.Threshold)
            {
                return Color.FromArgb(0xff, 0xff, 0x33, 0x33);
            }

            return null;
        }
    }
}
