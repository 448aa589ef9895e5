/*
 * Fills LegendData.SeriesInfo with each series' values at one X position, taken either from the
 * cursor or from a bound data index. Mouse moves hit-test all series at the cursor and write the
 * first series' index back to CurrDataIndex. A change to that property runs PerformHitTest, which
 * turns the index into a pixel X and collects the values there. Because this write-back happens
 * inside GetSeriesInfo, a move onto a new index fills the legend twice, and the cursor result is
 * assigned last.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.Linq;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;

namespace StockPC.ViewModels
{
    public class SimpleLegendModifier : ChartModifierBase
    {
        public static readonly DependencyProperty LegendDataProperty =
            DependencyProperty.Register("LegendData", typeof(ChartDataObject), typeof(SimpleLegendModifier));


        /// <summary>
        /// Set by a binding or by GetSeriesInfo; setting the same value again raises no callback,
        /// which is what ends the write-back cycle.
        /// </summary>
        public static readonly DependencyProperty CurrDataIndexProperty =
            DependencyProperty.Register("CurrDataIndex", typeof(int), typeof(SimpleLegendModifier), 
            new PropertyMetadata(-1, new PropertyChangedCallback(OnCurrDataIndexChanged)));

        double _dataPointDelta = 0.0;
        /// <summary>
        /// _mousePointDelta is 0, so any horizontal movement passes the filter in
        /// OnModifierMouseMove; only repeated events at the same X are dropped.
        /// </summary>
        double _mousePointDelta = 0.0;

        double _old_X = 0;

        /// <summary>
        /// SetCurrentValue gives each instance its own ChartDataObject without blocking a binding
        /// from replacing it.
        /// </summary>
        public SimpleLegendModifier()
        {
            SetCurrentValue(LegendDataProperty, new ChartDataObject());
        }

        public ChartDataObject LegendData
        {
            get
            {
                return (ChartDataObject)GetValue(LegendDataProperty);
            }
            set
            {
                SetValue(LegendDataProperty, value);
            }
        }

        /// <summary>
        /// Currently the Index of DataPoint In Data series
        /// </summary>
        public int CurrDataIndex
        {
            get
            {
                return (int)GetValue(CurrDataIndexProperty);
            }
            set
            {
                SetValue(CurrDataIndexProperty, value);
            }
        }

        private static void OnCurrDataIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SimpleLegendModifier).PerformHitTest();
        }

        private void PerformHitTest()
        {
            if (null == ParentSurface || null == ParentSurface.XAxis || null == ParentSurface.XAxis.VisibleRange || CurrDataIndex < (int)ParentSurface.XAxis.VisibleRange.Min || CurrDataIndex > (int)ParentSurface.XAxis.VisibleRange.Max)
            {
                return;
            }
            var renderSeries = ParentSurface.RenderableSeries;
            Point point = new Point();
            // Spreads the visible slots evenly over the axis width and aims at the middle of one
            // slot: a width of 482 over indices 0 to 240 gives delta 2, so index 60 maps to 1 + 60
            // × 2 = 121 pixels.
            double delta = ParentSurface.XAxis.ActualWidth / ((int)ParentSurface.XAxis.VisibleRange.Diff + 1);
            point.X = delta / 2 + (CurrDataIndex - (int)ParentSurface.XAxis.VisibleRange.Min) * delta;

            int maxCount = 0;
            // Uses the first renderable series, which must exist, and moves one slot left or right
            // until its hit test reports CurrDataIndex; after 10000 steps it returns without
            // changing the legend.
            while (true)
            {
                HitTestInfo hitTest = renderSeries[0].VerticalSliceHitTest(point, false);
                if (hitTest.DataSeriesIndex == CurrDataIndex)
                {
                    break;
                }
                else if (hitTest.DataSeriesIndex > CurrDataIndex)
                {
                    point.X = point.X - delta;
                }
                else
                {
                    point.X = point.X + delta;
                }
                maxCount++;
                if (maxCount > 10000)
                {
                    return;
                }
            }

            var seriesInfo = GetSeriesInfo(ParentSurface.RenderableSeries, point);
            LegendData.SeriesInfo = new ObservableCollection<SeriesInfo>(seriesInfo);
        }

        public override void OnParentSurfaceRendered(SciChartRenderedMessage e)
        {
            base.OnParentSurfaceRendered(e);
        }

        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            Point mousePoint = GetPointRelativeTo(e.MousePoint, ModifierSurface);

            if (null != e.Source)
            {
                if (Math.Abs(mousePoint.X - _old_X) > _mousePointDelta)
                {
                    _old_X = mousePoint.X;
                }
                else
                {
                    return;
                }
            }

            base.OnModifierMouseMove(e);

            var seriesInfo = GetSeriesInfo(this.ParentSurface.RenderableSeries, mousePoint);
            LegendData.SeriesInfo = new ObservableCollection<SeriesInfo>(seriesInfo);
        }


        /// <summary>
        /// Hit-tests every series at the point while holding a lock on the collection. It skips
        /// null series, series without a data series and exact FastCandlestickRenderableSeries
        /// instances. Series with no values still get a legend entry built from an empty
        /// HitTestInfo.
        /// </summary>
        private ObservableCollection<SeriesInfo> GetSeriesInfo(ObservableCollection<IRenderableSeries> allSeries, Point point)
        {
            ObservableCollection<SeriesInfo> newSeriesInfo = new ObservableCollection<SeriesInfo>();

            if (null != allSeries)
            {
                lock (allSeries)
                {
                    for (int i = 0; i < allSeries.Count(); i++)
                    {
                        if (null != allSeries[i] && null != allSeries[i].DataSeries && !allSeries[i].GetType().Equals(typeof(FastCandlestickRenderableSeries)))//不显示K线那一项
                        {
                            HitTestInfo hitTest;
                            if (allSeries[i].DataSeries.HasValues)
                            {
                                hitTest = allSeries[i].VerticalSliceHitTest(point, false);
                            }
                            else
                            {
                                hitTest = new HitTestInfo();
                            }
                            SeriesInfo newSeries = allSeries[i].GetSeriesInfo(hitTest);
                            newSeriesInfo.Add(newSeries);
                        }
                    }
                }
            }
            // The first entry's index becomes CurrDataIndex, which runs PerformHitTest only when
            // it differs from the current value.
            if (newSeriesInfo.Count > 0)
            {
                CurrDataIndex = newSeriesInfo[0].DataSeriesIndex;
            }

            return newSeriesInfo;
        }
    }
}
