/*
 * Stand-in for the chart library (Abt.Controls.SciChart), which no package registry here serves.
 * Chart modifiers are the hooks the project's own modifiers override; the base versions do
 * nothing, since no surface renders or raises mouse events here.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;

namespace Abt.Controls.SciChart.ChartModifiers
{
    public abstract class ChartModifierBase : FrameworkElement
    {
        public ISciChartSurface ParentSurface { get; set; }

        public IAxis XAxis
        {
            get { return ParentSurface?.XAxis; }
        }

        public Canvas ModifierSurface
        {
            get { return ParentSurface?.ModifierSurface; }
        }

        public virtual void OnAttached()
        {
        }

        public virtual void OnDetached()
        {
        }

        public virtual void OnParentSurfaceRendered(SciChartRenderedMessage e)
        {
        }

        public virtual void OnModifierMouseMove(ModifierMouseArgs e)
        {
        }

        public virtual void OnMasterMouseLeave(ModifierMouseArgs e)
        {
        }

        /// <summary>
        /// Turns a point on the surface's root grid into a point on the given element.
        /// </summary>
        protected Point GetPointRelativeTo(Point point, UIElement relativeTo)
        {
            return ParentSurface == null ? point : ParentSurface.RootGrid.TranslatePoint(point, relativeTo);
        }
    }

    public class RolloverModifier : ChartModifierBase
    {
        public ChartDataObject SeriesData { get; } = new ChartDataObject();

        protected void ClearAll()
        {
            SeriesData.SeriesInfo = new ObservableCollection<SeriesInfo>();
        }
    }

    public class ModifierMouseArgs
    {
        public Point MousePoint { get; set; }
        public object Source { get; set; }
    }

    public class SciChartRenderedMessage
    {
    }

    /// <summary>
    /// Series values shown by a legend or rollover; raises PropertyChanged when replaced.
    /// </summary>
    public class ChartDataObject : INotifyPropertyChanged
    {
        private ObservableCollection<SeriesInfo> _seriesInfo;

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<SeriesInfo> SeriesInfo
        {
            get { return _seriesInfo; }
            set
            {
                _seriesInfo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SeriesInfo"));
            }
        }
    }
}
