/*
 * Chart modifier that fills a legend with each series' value at one X position, driven either by
 * mouse movement or by an index set through the CurrDataIndex dependency property. A mouse move
 * hit-tests every series at the cursor and writes the first series' index back to CurrDataIndex. A
 * changed index runs PerformHitTest, which converts the index to a pixel X, moves it until the
 * first series reports that index, and hit-tests all series there. Both paths replace
 * LegendData.SeriesInfo with a new collection so a bound legend refreshes.
 */
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace StockPC.ViewModelsKLine
{
    public class SimpleLegendModifier : ChartModifierBase
    {
        public SimpleLegendModifier()
        {
            // Each instance gets its own ChartDataObject because the property is registered with
            // no default. SetCurrentValue leaves any binding on LegendData in place.
            this.SetCurrentValue(SimpleLegendModifier.LegendDataProperty, new ChartDataObject());
        }
        public ChartDataObject LegendData
        {
            get
            {
                return (ChartDataObject)this.GetValue(SimpleLegendModifier.LegendDataProperty);
            }
            set
            {
                this.SetValue(SimpleLegendModifier.LegendDataProperty, value);
            }
        }
        public static readonly DependencyProperty LegendDataProperty = DependencyProperty.Register("LegendData", typeof(ChartDataObject), typeof(SimpleLegendModifier));
        public int CurrDataIndex
        {
            get
            {
                return (int)this.GetValue(CurrDataIndexProperty);
            }
            set
            {
                this.SetValue(CurrDataIndexProperty, value);
            }
        }

        /// <summary>
        /// The default is -1. WPF skips the callback when the new value equals the old one, which
        /// ends the round trip between GetSeriesInfo setting the index and PerformHitTest calling
        /// GetSeriesInfo again.
        /// </summary>
        public static readonly DependencyProperty CurrDataIndexProperty = DependencyProperty.Register("CurrDataIndex", typeof(int), typeof(SimpleLegendModifier), new PropertyMetadata(-1, new PropertyChangedCallback(OnCurrDataIndexChanged)));
        private static void OnCurrDataIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SimpleLegendModifier).PerformHitTest();
        }
        /// <summary>
        /// Indexes outside the X axis's visible range, or a surface with no series yet, leave the
        /// legend unchanged.
        /// </summary>
        private void PerformHitTest()
        {
            if (this.ParentSurface == null || this.ParentSurface.XAxis == null
                || this.ParentSurface.RenderableSeries.Count == 0
                || this.ParentSurface.XAxis.VisibleRange == null
                || CurrDataIndex < (int)this.ParentSurface.XAxis.VisibleRange.Min
                || CurrDataIndex > (int)this.ParentSurface.XAxis.VisibleRange.Max)
                return;


            var allSeries = this.ParentSurface.RenderableSeries;
            Point testPoint = new Point();
            // Treats the axis as equal slots, one per visible index, and aims at the slot centre.
            // Example: a width of 532 over the range 0..265 gives 266 slots of 2 px each, so index
            // 100 maps to X = 1 + 100 * 2 = 201.
            double unit_width = this.ParentSurface.XAxis.ActualWidth / ((int)this.ParentSurface.XAxis.VisibleRange.Diff + 1);
            testPoint.X = unit_width / 2 + (CurrDataIndex - (int)this.ParentSurface.XAxis.VisibleRange.Min) * unit_width;
            int i = 0;
            // Steps one slot at a time toward the wanted index until the first series' hit test
            // reports exactly that index.
            while (true)
            {
                var result = allSeries[0].VerticalSliceHitTest(testPoint);
                if (result.DataSeriesIndex == CurrDataIndex)
                {
                    break;
                }
                if (result.DataSeriesIndex > CurrDataIndex)
                {
                    testPoint.X -= unit_width;
                }
                else
                {
                    testPoint.X += unit_width;
                }

                i++;

                // After 10000 steps the search gives up and leaves the legend unchanged.
                if (i > 10000)
                {
                    return;
                }
            }

            var seriesinfos = GetSeriesInfo(this.ParentSurface.RenderableSeries, testPoint); ;
            this.LegendData.SeriesInfo = new ObservableCollection<SeriesInfo>(seriesinfos);
        }
        public override void OnParentSurfaceRendered(SciChartRenderedMessage e)
        {
            base.OnParentSurfaceRendered(e);
        }
        double _dataPointDelta = 0d;
        double _mousePointDelta = 0d;

        double _old_X = 0;

        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            Point point = base.GetPointRelativeTo(e.MousePoint, this.ModifierSurface);

            if (e.Source != null)
            {
                // With _mousePointDelta at 0, only a move to the exact same X is skipped, and this
                // skip applies only when the event has a Source.
                if (Math.Abs(point.X - _old_X) > _mousePointDelta)
                {
                    _old_X = point.X;
                }
                else
                {
                    return;
                }
            }

            base.OnModifierMouseMove(e);

            var seriesinfos = GetSeriesInfo(this.ParentSurface.RenderableSeries, point); ;
            this.LegendData.SeriesInfo = new ObservableCollection<SeriesInfo>(seriesinfos);

        }

        /// <summary>
        /// Hit-tests every series at the given point and collects their series info in order. The
        /// first entry's index then becomes CurrDataIndex, which runs PerformHitTest when the value
        /// changed.
        /// </summary>
        private ObservableCollection<SeriesInfo> GetSeriesInfo(ObservableCollection<IRenderableSeries> allSeries, Point point)
        {
            ObservableCollection<SeriesInfo> returnValue = new ObservableCollection<SeriesInfo>();
            // Gets the nearest datasreieinfo to the mouse point if the hit test is successful
            if (allSeries != null)
            {
                // The loop holds a lock on the series collection for its whole length.
                lock (allSeries)
                {
                    for (int i = 0; i < allSeries.Count(); i++)
                    {
                        if (allSeries[i] != null && allSeries[i].DataSeries != null)
                        {
                            // Candlestick series are left out of the legend.
                            if (allSeries[i].GetType().Equals(typeof(FastCandlestickRenderableSeries)))
                            {
                                continue;
                            }
                            // A series with no values gets an empty HitTestInfo instead of a hit
                            // test.
                            var hitTestInfo = allSeries[i].DataSeries.HasValues ? allSeries[i].VerticalSliceHitTest(point) : new HitTestInfo();
                            var seriesInfo = allSeries[i].GetSeriesInfo(hitTestInfo);

                            returnValue.Add(seriesInfo);
                        }
                    }
                }
            }
            if (returnValue.Count > 0)
            {
                CurrDataIndex = returnValue[0].DataSeriesIndex;
            }
            return returnValue;
        }



    }
}
