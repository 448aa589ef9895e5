/*
 * Stand-in for the chart library (Abt.Controls.SciChart), which no package registry here serves.
 * Pairs a data series with the renderable series that shows it.
 */
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.RenderableSeries;

namespace Abt.Controls.SciChart
{
    public interface IChartSeriesViewModel
    {
        IRenderableSeries RenderSeries { get; }
    }

    public class ChartSeriesViewModel : IChartSeriesViewModel
    {
        public ChartSeriesViewModel(IDataSeries dataSeries, IRenderableSeries renderSeries)
        {
            RenderSeries = renderSeries;
            RenderSeries.DataSeries = dataSeries;
        }

        public IRenderableSeries RenderSeries { get; }
    }
}
