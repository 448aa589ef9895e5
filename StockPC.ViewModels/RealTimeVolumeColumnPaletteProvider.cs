/*
 * Paints every volume column red, whatever series, X or Y value is passed in.
 */
using System.Windows;
using System.Windows.Media;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Visuals.RenderableSeries;

namespace StockPC.ViewModels
{
    public class RealTimeVolumeColumnPaletteProvider : PaletteProviderBase
    {
        public override Color? GetColor(IRenderableSeries series, double xValue, double yValue)
        {
            return Colors.Red;
        }
    }
}
