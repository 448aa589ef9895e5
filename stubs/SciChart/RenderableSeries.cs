/*
 * Stand-in for the chart library (Abt.Controls.SciChart), which no package registry here serves.
 * Renderable series only carry the settings the view models give them and the data series they
 * are paired with; nothing is drawn, so a hit test finds no point.
 */
using System.Windows;
using System.Windows.Media;
using Abt.Controls.SciChart.Model.DataSeries;

namespace Abt.Controls.SciChart.Visuals.RenderableSeries
{
    public interface IRenderableSeries
    {
        IDataSeries DataSeries { get; set; }
        PaletteProviderBase PaletteProvider { get; set; }
        HitTestInfo VerticalSliceHitTest(Point point, bool interpolate = false);
        SeriesInfo GetSeriesInfo(HitTestInfo hitTestInfo);
    }

    public abstract class BaseRenderableSeries : IRenderableSeries
    {
        public IDataSeries DataSeries { get; set; }
        public PaletteProviderBase PaletteProvider { get; set; }
        public Color SeriesColor { get; set; }

        public HitTestInfo VerticalSliceHitTest(Point point, bool interpolate = false)
        {
            return new HitTestInfo();
        }

        public SeriesInfo GetSeriesInfo(HitTestInfo hitTestInfo)
        {
            return new SeriesInfo { DataSeriesIndex = hitTestInfo.DataSeriesIndex };
        }
    }

    public class FastCandlestickRenderableSeries : BaseRenderableSeries
    {
        public bool AntiAliasing { get; set; }
        public Brush UpBodyBrush { get; set; }
        public Brush DownBodyBrush { get; set; }
        public Color UpWickColor { get; set; }
        public Color DownWickColor { get; set; }
    }

    public class FastLineRenderableSeries : BaseRenderableSeries
    {
        public int StrokeThickness { get; set; }
    }

    public class FastColumnRenderableSeries : BaseRenderableSeries
    {
        public double DataPointWidth { get; set; }
    }

    /// <summary>
    /// Per-point colour callbacks; null keeps the series' own colour.
    /// </summary>
    public class PaletteProviderBase
    {
        public virtual Color? GetColor(IRenderableSeries series, double xValue, double yValue)
        {
            return null;
        }

        public virtual Color? OverrideColor(IRenderableSeries series, double xValue, double openValue, double highValue, double lowValue, double closeValue)
        {
            return null;
        }
    }

    /// <summary>
    /// Result of a hit test: the index of the point found and its position.
    /// </summary>
    public struct HitTestInfo
    {
        public int DataSeriesIndex { get; }
        public Point HitTestPoint { get; }
    }

    public class SeriesInfo
    {
        public int DataSeriesIndex { get; set; }
    }
}
