/*
 * Draws a vertical crosshair line and a small dot on every series at one data index of a SciChart
 * surface, and lets the Left and Right keys step that index. The index lives in the CurrDataIndex
 * dependency property, and every change to it runs PerformHitTest. PerformHitTest turns the index
 * into a pixel X, corrects it against the first series, and feeds a synthetic mouse move into
 * OnModifierMouseMove. OnModifierMouseMove hit-tests all series, publishes candlestick info to
 * SeriesData, positions the line and redraws the markers. Real mouse moves use the same path, are
 * throttled by _mousePointDelta, and write the index they land on back into CurrDataIndex.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;

namespace StockPC.ViewModels
{
    /// <summary>
    /// Customised rollover modifier that draws a rollover line
    /// and rollover markers on all series instead of using tooltips.
    /// </summary>
    public class SimpleRolloverModifier : RolloverModifier
    {
        /// <summary>
        /// The default brush is read once by the constructor's CreateLine, and each later change
        /// rebuilds _line through OnLineBrushChanged.
        /// </summary>
        public static readonly DependencyProperty LineBrushProperty =
            DependencyProperty.Register("LineBrush", typeof(Brush), typeof(SimpleRolloverModifier),
                                        new PropertyMetadata(new SolidColorBrush(Colors.LimeGreen), OnLineBrushChanged));

        public static readonly DependencyProperty TextForegroundProperty =
            DependencyProperty.Register("TextForeground", typeof(Brush), typeof(SimpleRolloverModifier),
                        new PropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// The default of -1 is below any visible range, so PerformHitTest clears the surface until
        /// an index is set.
        /// </summary>
        public static readonly DependencyProperty CurrDataIndexProperty =
            DependencyProperty.Register("CurrDataIndex", typeof(int), typeof(SimpleRolloverModifier),
                        new PropertyMetadata(-1, OnCurrDataIndexChanged));

        /// <summary>
        /// The single crosshair line is tagged with this type so ClearModifierSurface can find and
        /// remove it along with the markers.
        /// </summary>
        private Line _line;
        /// <summary>
        /// Pixel width of one data slot on the X axis, recomputed by every PerformHitTest.
        /// </summary>
        private double _dataPointDelta;
        /// <summary>
        /// A fifth of a slot; real mouse moves smaller than this since the last accepted one are
        /// ignored.
        /// </summary>
        private double _mousePointDelta;
        private double _old_X;//记录鼠标上次的位置

        public Brush TextForeground
        {
            get { return (Brush)GetValue(TextForegroundProperty); }
            set { SetValue(TextForegroundProperty, value); }
        }

        public int CurrDataIndex
        {
            get { return (int)GetValue(CurrDataIndexProperty); }
            set { SetValue(CurrDataIndexProperty, value); }
        }

        /// <summary>
        /// A dependency property only calls this when the value really changes, so writing back the
        /// same index from OnModifierMouseMove does not start another hit test.
        /// </summary>
        private static void OnCurrDataIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SimpleRolloverModifier).PerformHitTest();
        }

        public SimpleRolloverModifier()
        {
            // Create a line which will represent the RolloverModifier visuals
            CreateLine(this);
        }

        public Brush LineBrush { get { return (Brush)GetValue(LineBrushProperty); } set { SetValue(LineBrushProperty, value); } }

        /// <summary>
        /// After a render the axis range or size may have changed, so the crosshair is rebuilt at
        /// the stored index rather than left at a stale pixel position.
        /// </summary>
        public override void OnParentSurfaceRendered(SciChartRenderedMessage e)
        {
            base.OnParentSurfaceRendered(e);

            // Do a hittest at the current data index when the surface renders
            PerformHitTest();
        }


        /// <summary>
        /// Places the crosshair at CurrDataIndex without a real mouse, and clears it when the
        /// surface, range or series are missing, the index is outside the visible range, or the
        /// modifier is disabled.
        /// </summary>
        private void PerformHitTest()
        {
            if (this.ParentSurface == null || this.ParentSurface.XAxis == null || this.ParentSurface.XAxis.VisibleRange == null || this.ParentSurface.RenderableSeries.Count == 0 ||
                CurrDataIndex < (int)this.ParentSurface.XAxis.VisibleRange.Min || CurrDataIndex > (int)this.ParentSurface.XAxis.VisibleRange.Max||!IsEnabled)
            {
                ClearAll();
                ClearModifierSurface();
                return;
            }
            var renderableSeries = this.ParentSurface.RenderableSeries;

            Point mousePoint = new Point();

            // Example: axis 600 px wide with visible range 20..79 gives Diff 59, so 60 slots of 10
            // px each and a 2 px move threshold.
            _dataPointDelta = this.ParentSurface.XAxis.ActualWidth / ((int)this.ParentSurface.XAxis.VisibleRange.Diff + 1);
            _mousePointDelta = _dataPointDelta / 5;
            // The point starts at the middle of the index's slot; with the numbers above, index 25
            // gives X = 5 + 5 * 10 = 55.
            mousePoint.X = _dataPointDelta / 2 + (CurrDataIndex - (int)this.ParentSurface.XAxis.VisibleRange.Min) * _dataPointDelta;
            int deep = 0;
            // Corrects the estimated X one slot at a time until the first series reports the
            // wanted index, since the computed slot may not match the series' own mapping.
            while (true)
            {
                HitTestInfo ht = renderableSeries[0].VerticalSliceHitTest(mousePoint, false);
                if (ht.DataSeriesIndex == CurrDataIndex)
                {
                    break;
                }
                if (ht.DataSeriesIndex > CurrDataIndex)
                {
                    mousePoint.X -= _dataPointDelta;
                }
                else
                {
                    mousePoint.X += _dataPointDelta;
                }
                deep++;
                // If no match turns up after 1000 steps, nothing is drawn and the previous visuals
                // stay as they are.
                if (deep > 1000)
                {
                    return;
                }
            }

            // The synthetic args have no Source, which OnModifierMouseMove uses to tell them apart
            // from real mouse input.
            var args = new ModifierMouseArgs();
            args.MousePoint = mousePoint;
            this.OnModifierMouseMove(args);
        }

        /// <summary>
        /// Handles both real mouse moves and the synthetic ones from PerformHitTest, then hit-tests
        /// every series at the point's X.
        /// </summary>
        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            Point mousePoint;
            // Real mouse input is converted to modifier-surface coordinates and only goes ahead
            // once it has moved more than _mousePointDelta from the last accepted X.
            if (e.Source != null)
            {
                mousePoint = GetPointRelativeTo(e.MousePoint, this.ModifierSurface);
                if (Math.Abs(mousePoint.X - _old_X) > _mousePointDelta)
                {
                    _old_X = mousePoint.X;
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Synthetic points are already in modifier-surface coordinates and are used for
                // the hit test; the args' MousePoint is switched to root-grid coordinates.
                mousePoint = e.MousePoint;
                e.MousePoint = GetActualPoint(mousePoint);
            }

            var renderableSeries = this.ParentSurface.RenderableSeries;
            ObservableCollection<HitTestInfo> hitTestResults = new ObservableCollection<HitTestInfo>();
            ObservableCollection<SeriesInfo> seriesInfos = new ObservableCollection<SeriesInfo>();

            if (renderableSeries != null)
                foreach (IRenderableSeries rSeries in renderableSeries)
                {
                    if (rSeries != null && rSeries.DataSeries != null)
                    {
                        // A series with no values still gets an empty result, so hitTestResults
                        // keeps one entry per drawable series.
                        HitTestInfo ht = rSeries.DataSeries.HasValues? rSeries.VerticalSliceHitTest(mousePoint, false): new HitTestInfo();

                        var seriesInfo = rSeries.GetSeriesInfo(ht);

                        hitTestResults.Add(ht);
                        // Only candlestick series feed the exact-type check, so
                        // SeriesData.SeriesInfo lists just their OHLC info while markers are drawn
                        // for all series.
                        if (rSeries.GetType().Equals(typeof(FastCandlestickRenderableSeries)))
                        {
                            seriesInfos.Add(seriesInfo);
                        }
                    }
                }

            SeriesData.SeriesInfo = new ObservableCollection<SeriesInfo>(seriesInfos);

            // The first series sets the line's X and the current index, so a mouse move updates
            // CurrDataIndex and keyboard stepping continues from there.
            if (hitTestResults.Count > 0)
            {
                _line.Y1 = 0;
                _line.Y2 = ModifierSurface.ActualHeight;
                _line.X1 = hitTestResults[0].HitTestPoint.X;
                _line.X2 = hitTestResults[0].HitTestPoint.X;
                CurrDataIndex = hitTestResults[0].DataSeriesIndex;
            }


            ClearAndAddNew(hitTestResults);

        }

        /// <summary>
        /// Maps a modifier-surface point into the parent's RootGrid coordinate space.
        /// </summary>
        private Point GetActualPoint(Point  pt)
        {
            return ModifierSurface.TranslatePoint(pt, ParentSurface.RootGrid);
        }

        /// <summary>
        /// We don't use tooltips, but we do need to clear our custom canvas
        /// </summary>
        private void ClearModifierSurface()
        {
            if (ParentSurface == null)
            {
                return;
            }
            var modifierSurface = ParentSurface.ModifierSurface;
            // Walks backwards so that RemoveAt does not shift elements that have not been checked
            // yet.
            for (int index = modifierSurface.Children.Count-1; index >=0; index--)
            {
                // Only elements tagged with this type are removed; visuals placed there by other
                // modifiers stay.
                if (((FrameworkElement)modifierSurface.Children[index]).Tag == typeof(SimpleRolloverModifier))
                {
                    modifierSurface.Children.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Leaving the chart removes the line and markers, but CurrDataIndex is kept, so the next
        /// render or key press can show them again.
        /// </summary>
        public override void OnMasterMouseLeave(ModifierMouseArgs e)
        {
            base.OnMasterMouseLeave(e);

            // Clear the modifier surface and remove the Line
            ClearModifierSurface();
        }

        private static void OnLineBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateLine(d as SimpleRolloverModifier);
        }

        /// <summary>
        /// Static so that the brush-changed callback can use it; it replaces _line, and the old
        /// line stays on screen until the next ClearModifierSurface.
        /// </summary>
        private static void CreateLine(SimpleRolloverModifier modifier)
        {
            modifier._line = new Line() { Stroke = modifier.LineBrush, StrokeThickness = 1, IsHitTestVisible = false, Tag= typeof(SimpleRolloverModifier) };
        }

        public override void OnAttached()
        {
            base.OnAttached();
            UIElement smcs = (SciChartSurface)ParentSurface;
            // Removing the handler before adding it keeps a second attach from making each key
            // press step twice.
            smcs.PreviewKeyDown -= SciChart_PreviewKeyDown;
            smcs.PreviewKeyDown += SciChart_PreviewKeyDown;
        }

        /// <summary>
        /// Drops the key handler OnAttached added, so a removed modifier no longer steps on arrow
        /// keys and the surface no longer keeps it alive.
        /// </summary>
        public override void OnDetached()
        {
            base.OnDetached();
            UIElement smcs = (SciChartSurface)ParentSurface;
            smcs.PreviewKeyDown -= SciChart_PreviewKeyDown;
        }

        private void SciChart_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            int addIndex = 0;
            if (e.Key == Key.Left)
            {
                addIndex = -1;
            }
            else if (e.Key == Key.Right)
            {
                addIndex = 1;
            }
            if (addIndex!=0)
            {
                RollverToNextPoint(addIndex);
            }
        }

        /// <summary>
        /// Moves the index by addIndex, scrolling the visible range one slot when the new index
        /// falls outside it.
        /// </summary>
        private void RollverToNextPoint(int addIndex)
        {
            if (ParentSurface.XAxis.VisibleRange==null)
            {
                return;
            }
            // An index more than 10 slots outside the view is not stepped; it jumps into view
            // instead, for example with range 100..199 and index 80, Left sets 199 and Right sets
            // 100.
            if (CurrDataIndex < (int)ParentSurface.XAxis.VisibleRange.Min-10 || CurrDataIndex > (int)ParentSurface.XAxis.VisibleRange.Max+10)
            {
                if (addIndex<0)
                {
                    CurrDataIndex = (int)ParentSurface.XAxis.VisibleRange.Max;
                }
                else if (addIndex > 0)
                {
                    CurrDataIndex = (int)ParentSurface.XAxis.VisibleRange.Min;
                }
                return;
            }
            var newIndex = CurrDataIndex + addIndex;
            // The index stays on the data, so Right on the last point does nothing.
            if (newIndex<0 || ParentSurface.RenderableSeries.Count == 0 || newIndex >= ParentSurface.RenderableSeries[0].DataSeries.Count)
            {
                return;
            }
            // Example: range 100..199 with index 199 and Right gives newIndex 200, shifts the
            // range to 101..200 and then sets 200.
            if (newIndex>(int)ParentSurface.XAxis.VisibleRange.Max)
            {
                ParentSurface.XAxis.VisibleRange = new IndexRange((int)ParentSurface.XAxis.VisibleRange.Min + 1, (int)ParentSurface.XAxis.VisibleRange.Max + 1);
            }
            else if (newIndex < (int)ParentSurface.XAxis.VisibleRange.Min)
            {
                ParentSurface.XAxis.VisibleRange = new IndexRange((int)ParentSurface.XAxis.VisibleRange.Min -1, (int)ParentSurface.XAxis.VisibleRange.Max - 1);
            }
            // Setting the property triggers OnCurrDataIndexChanged, which redraws the crosshair at
            // the new index.
            CurrDataIndex = newIndex;
            
        }

        /// <summary>
        /// Rebuilds the visuals from scratch: old tagged elements are removed, then the line and
        /// one 5 px dot per hit result are added.
        /// </summary>
        private void ClearAndAddNew(ObservableCollection<HitTestInfo> hitTestResults)
        {
            ClearModifierSurface();

            // Add the line back again..
            ModifierSurface.Children.Add(_line);

            // Create an ellipse per series which will act as the rollover marker and add it to the modifier surface (the viewport which allows you to 
            // draw over the rendersurface without messing up your axes etc)
            foreach (var hitTestInfo in hitTestResults)
            {
                var shape = new Ellipse() { Width = 5, Height = 5, Fill = _line.Stroke, IsHitTestVisible = false, Tag= typeof(SimpleRolloverModifier) };
                // Subtracting half the 5 px size centres each dot on its hit point.
                Canvas.SetLeft(shape, hitTestInfo.HitTestPoint.X - 2.5);
                Canvas.SetTop(shape, hitTestInfo.HitTestPoint.Y - 2.5);
                ModifierSurface.Children.Add(shape);
            }
        }
    }
}
