/*
 * Colors every volume column red, whatever its time or value.
 */
using System.Windows.Media;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;

namespace StockPC.ViewModelsKLine
{
    public class RealTimeVolumeColumnPaletteProvider : PaletteProviderBase
    {
        public override Color? GetColor(IRenderableSeries series, double xValue, double yValue)
        {
            return Colors.Red;
        }
    }
}
