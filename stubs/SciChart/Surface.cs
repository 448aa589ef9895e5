/*
 * Stand-in for the chart library (Abt.Controls.SciChart), which no package registry here serves.
 * The surface is a plain WPF control holding its series, axis and modifier layer; it renders
 * nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;

namespace Abt.Controls.SciChart.Visuals
{
    public interface ISciChartSurface
    {
        IAxis XAxis { get; }
        ObservableCollection<IRenderableSeries> RenderableSeries { get; }
        Canvas ModifierSurface { get; }
        Grid RootGrid { get; }
        IDisposable SuspendUpdates();
    }

    public class SciChartSurface : Control, ISciChartSurface
    {
        public SciChartSurface()
        {
            RootGrid.Children.Add(ModifierSurface);
        }

        public IAxis XAxis { get; set; }
        public ObservableCollection<IRenderableSeries> RenderableSeries { get; } = new ObservableCollection<IRenderableSeries>();
        public Canvas ModifierSurface { get; } = new Canvas();
        public Grid RootGrid { get; } = new Grid();

        public static readonly DependencyProperty SeriesSourceProperty = DependencyProperty.Register(
            "SeriesSource", typeof(ObservableCollection<IChartSeriesViewModel>), typeof(SciChartSurface));

        /// <summary>
        /// The series a view binds to the surface, e.g. a chart pane's ChartSeriesViewModels.
        /// </summary>
        public ObservableCollection<IChartSeriesViewModel> SeriesSource
        {
            get { return (ObservableCollection<IChartSeriesViewModel>)GetValue(SeriesSourceProperty); }
            set { SetValue(SeriesSourceProperty, value); }
        }

        /// <summary>
        /// Nothing is redrawn here, so there is nothing to hold back.
        /// </summary>
        public IDisposable SuspendUpdates()
        {
            return new UpdateSuspender();
        }

        private class UpdateSuspender : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
