/*
 * Draws a vertical line and small dots at the data point nearest the cursor on a SciChart surface,
 * and lets the Left and Right arrow keys step that point. The active point is kept as an index in
 * CurrDataIndex. A change to it, a key press or a parent render runs PerformHitTest, which turns
 * the index into a pixel X, nudges it until the first series hits that index, and then feeds a
 * synthetic move to OnModifierMouseMove. That method hit-tests every series, publishes candlestick
 * info, writes the hit index back to CurrDataIndex and redraws the line and dots. Every element it
 * adds is tagged with this type so that ClearModifierSurface removes only those elements.
 */
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// 浮动最近数据点
    /// </summary>
    public class SimpleRolloverModifier:RolloverModifier
    {
        /// <summary>
        /// 滑过线
        /// </summary>
        private Line _line;

        /// <summary>
        /// 图上一个数据跨度
        /// </summary>
        private double _dataPointDelta;

        /// <summary>
        /// One fifth of the pixel width of one data slot, set in PerformHitTest. Real mouse moves
        /// smaller than this in X are ignored. It is 0 until the first hit test, so until then any
        /// X change redraws.
        /// </summary>
        private double _mousePointDelta;

        /// <summary>
        /// 上次刷新浮动最近线的X位置
        /// </summary>
        private double _old_X;

        /// <summary>
        /// The line brush property
        /// </summary>
        public static readonly DependencyProperty LineBrushProperty = DependencyProperty.Register(
            "LineBrush", typeof(Brush), typeof(SimpleRolloverModifier), new PropertyMetadata(new SolidColorBrush(Colors.LimeGreen), OnLineBrushChanged));

        /// <summary>
        /// Gets or sets the line brush.
        /// </summary>
        public Brush LineBrush
        {
            get { return (Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }

        public static readonly DependencyProperty TextForegroundProperty = DependencyProperty.Register("TextForeground", typeof(Brush),
            typeof(SimpleRolloverModifier), new PropertyMetadata(new SolidColorBrush(Colors.White)));

        public Brush TextForeground
        {
            get { return (Brush)GetValue(TextForegroundProperty); }
            set { SetValue(TextForegroundProperty, value); }
        }

        /// <summary>
        /// 当前激活的点 如果大于0 强制设置ModifierMouseArgs.MousePoint.X
        /// </summary>
        public static readonly DependencyProperty CurrDataIndexProperty = DependencyProperty.Register("CurrDataIndex", typeof(int),
           typeof(SimpleRolloverModifier), new PropertyMetadata(-1, new PropertyChangedCallback(OnCurrDataIndexChanged)));

        public int CurrDataIndex
        {
            get { return (int)GetValue(CurrDataIndexProperty); }
            set { SetValue(CurrDataIndexProperty, value); }
        }

        /// <summary>
        /// The callback runs only when the value actually changes. Writing back the same index from
        /// OnModifierMouseMove therefore does not start another hit test.
        /// </summary>
        private static void OnCurrDataIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SimpleRolloverModifier).PerformHitTest();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleRolloverModifier" /> class.
        /// </summary>
        public SimpleRolloverModifier()
        {
            // Builds the line with the default LineBrush so that _line exists before the first
            // draw.
            CreateLine(this);
        }

        /// <summary>
        /// 在SciChartGroup中 Surface1滚动数据 后刷新其他Surface
        /// </summary>
        /// <param name="e"></param>
        public override void OnParentSurfaceRendered(SciChartRenderedMessage e)
        {
            base.OnParentSurfaceRendered(e);

            // After each render, for example when the range scrolls, the line is placed again from
            // the stored index, so it stays on the same data point rather than the same pixel.
            PerformHitTest();
        }

        /// <summary>
        /// 浮动最近数据点
        /// </summary>
        private void PerformHitTest()
        {
            // Draws only when the surface, its range and a series exist, the index lies inside the
            // visible range (its bounds cast to int) and the modifier is enabled. Otherwise
            // everything is cleared, which includes the default index of -1.
            if (ParentSurface != null && ParentSurface.XAxis != null && ParentSurface.XAxis.VisibleRange != null && ParentSurface.RenderableSeries.Count > 0 &&
                  CurrDataIndex >= (int)ParentSurface.XAxis.VisibleRange.Min && CurrDataIndex <= (int)ParentSurface.XAxis.VisibleRange.Max && IsEnabled)
            {
                var seriesCollections = ParentSurface.RenderableSeries;
                //计算Start Point
                var pt = new Point();
                // Example: an ActualWidth of 600 with a visible range of 100..149 gives Diff 49,
                // so 50 slots of 12 px and a _mousePointDelta of 2.4. An index of 120 then gives X
                // = 6 + 20 * 12 = 246, the centre of its slot.
                _dataPointDelta = ParentSurface.XAxis.ActualWidth / ((int)ParentSurface.XAxis.VisibleRange.Diff + 1);
                _mousePointDelta = _dataPointDelta / 5;
                pt.X = _dataPointDelta / 2 + (CurrDataIndex - (int)ParentSurface.XAxis.VisibleRange.Min) * _dataPointDelta;
                //以下代码修正因切换属性显示没有对齐问题
                bool found = false;
                // Hit-tests the first renderable series. Each miss shifts X by one slot toward the
                // wanted index. After 1001 tries without a match, nothing is drawn.
                for (int i = 0; i <= 1000; i++)
                {
                    var hit = seriesCollections[0].VerticalSliceHitTest(pt, false);
                    if (hit.DataSeriesIndex == CurrDataIndex)
                    {
                        found = true;
                        break;
                    }
                    else
                    {
                        //偏移
                        if (hit.DataSeriesIndex > CurrDataIndex)
                        {
                            pt.X -= _dataPointDelta;
                        }
                        else
                        {
                            pt.X += _dataPointDelta;
                        }
                    }
                }

                if (!found)
                {
                    return;
                }

                //模拟鼠标移动状态
                var mouseArgs = new ModifierMouseArgs();
                mouseArgs.MousePoint = pt;
                OnModifierMouseMove(mouseArgs);
            }
            else
            {
                ClearAll();
                ClearModifierSurface();
            }
        }

        /// <summary>
        /// 鼠标移动时浮动最近数据点
        /// </summary>
        /// <param name="e"></param>
        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            Point pt;
            // A non-null Source marks a real mouse event, so its point is converted to
            // ModifierSurface coordinates. A synthetic move from PerformHitTest has no Source and
            // skips the movement threshold.
            if (e.Source != null)//鼠标引发
            {
                pt = GetPointRelativeTo(e.MousePoint, ModifierSurface);
                //X 相差不显著不刷新
                if (Math.Abs(pt.X - _old_X) > _mousePointDelta)
                {
                    _old_X = pt.X;
                }
                else
                {
                    return;
                }
            }
            else
                //非鼠标引发
            {
                // The synthetic point is already in modifier-surface coordinates and is used as is
                // for the hit test. Only the args are given its translation into RootGrid.
                pt = e.MousePoint;
                e.MousePoint = GetActualPoint(pt);
            }

            //取出RenderableSeries
            var seriesCollections = ParentSurface.RenderableSeries;
            //初始化结果
            var hitTestResults = new ObservableCollection<HitTestInfo>();
            var seriesInfo= new ObservableCollection<SeriesInfo>();
            if (seriesCollections != null)
            {
                foreach (var rs in seriesCollections)
                {
                    if (rs != null && rs.DataSeries != null)
                    {
                        //根据X获取每个RenderableSeries hitTestResult
                        var hit = rs.DataSeries.HasValues ? rs.VerticalSliceHitTest(pt, false) : new HitTestInfo();
                        var info = rs.GetSeriesInfo(hit);
                        hitTestResults.Add(hit);

                        // This is an exact type match, so only FastCandlestickRenderableSeries
                        // itself, and not a subclass, adds to SeriesInfo.
                        if (rs.GetType().Equals(typeof(FastCandlestickRenderableSeries)))
                        {
                            seriesInfo.Add(info);
                        }
                    }
                }
            }
            //更新SeriesInfo集合 需要数据通知
            SeriesData.SeriesInfo = new ObservableCollection<SeriesInfo>(seriesInfo);

            // The line spans the full surface height at the X of the first series' hit. Its index
            // becomes the new CurrDataIndex.
            if (hitTestResults.Count > 0)
            {
                _line.Y1 = 0;
                _line.Y2 = ModifierSurface.ActualHeight;
                _line.X1 = hitTestResults[0].HitTestPoint.X;
                _line.X2 = hitTestResults[0].HitTestPoint.X;
                CurrDataIndex = hitTestResults[0].DataSeriesIndex;
            }
            //刷新
            ClearAndAddNew(hitTestResults);
        }

        private Point GetActualPoint(Point pt)
        {
            return ModifierSurface.TranslatePoint(pt, ParentSurface.RootGrid);
        }

        /// <summary>
        /// Removes the elements this modifier added to the ModifierSurface
        /// </summary>
        private void ClearModifierSurface()
        {
            if (ParentSurface == null)
                return;

            // Walks backwards so that RemoveAt does not shift children that have not been visited
            // yet. Every child is cast to FrameworkElement.
            for (int i = ParentSurface.ModifierSurface.Children.Count - 1; i >= 0; i--)
            {
                if (((FrameworkElement)ParentSurface.ModifierSurface.Children[i]).Tag == typeof(SimpleRolloverModifier))
                {
                    ParentSurface.ModifierSurface.Children.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 鼠标移出grid 清除modifierSurface上自定义的元素
        /// </summary>
        /// <param name="e"></param>
        public override void OnMasterMouseLeave(ModifierMouseArgs e)
        {
            base.OnMasterMouseLeave(e);
            ClearModifierSurface();
        }

        private static void OnLineBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Replaces _line with a new brush. The old line stays on the surface until the next
            // clear removes it by its tag.
            CreateLine(d as SimpleRolloverModifier);
        }

        /// <summary>
        /// 创建浮动最近线
        /// </summary>
        /// <param name="modifier"></param>
        private static void CreateLine(SimpleRolloverModifier modifier)
        {
            modifier._line = new Line()
            {
                Stroke = modifier.LineBrush,
                StrokeThickness = 1,
                IsHitTestVisible = false,
                Tag = typeof(SimpleRolloverModifier)
            };
        }

        /// <summary>
        /// 添加键盘滚动事件
        /// </summary>
        public override void OnAttached()
        {
            base.OnAttached();

            UIElement sc = (SciChartSurface)this.ParentSurface;
            // Removing the handler before adding it keeps a second attach from subscribing twice.
            sc.PreviewKeyDown -= SciChart_PreviewKeyDown;
            sc.PreviewKeyDown += SciChart_PreviewKeyDown;
        }

        /// <summary>
        /// 移除键盘滚动事件
        /// </summary>
        public override void OnDetached()
        {
            base.OnDetached();

            UIElement sc = (SciChartSurface)this.ParentSurface;
            sc.PreviewKeyDown -= SciChart_PreviewKeyDown;
        }

        /// <summary>
        /// 左右滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SciChart_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Other keys leave add at 0 and are ignored. Handled is not set, so the key still
            // reaches other PreviewKeyDown listeners such as the zoom modifier.
            int add = 0;
            if (e.Key == Key.Left)
            {
                add = -1;
            }
            else if (e.Key == Key.Right)
            {
                add = 1;
            }

            if (add != 0)
            {
                RollverToNextPoint(add);
            }
        }

        /// <summary>
        /// 将浮动焦点移动到相邻的点
        /// </summary>
        /// <param name="addIndex"></param>
        private void RollverToNextPoint(int addIndex)
        {
            if (ParentSurface.XAxis.VisibleRange == null)
            {
                return;
            }
            //超出一定范围 重置当前点索引
            if (CurrDataIndex < (int)ParentSurface.XAxis.VisibleRange.Min - 10 || CurrDataIndex > (int)ParentSurface.XAxis.VisibleRange.Max + 10)
            {
                if (addIndex < 0)
                {
                    CurrDataIndex = (int)ParentSurface.XAxis.VisibleRange.Max;
                    return;
                }
                else if (addIndex > 0)
                {
                    CurrDataIndex = (int)ParentSurface.XAxis.VisibleRange.Min;
                    return;
                }
                return;
            }

            var newIndex = CurrDataIndex + addIndex;

            // Only the bounds of the data are checked here. Stepping past the visible edge scrolls
            // the range instead.
            if (newIndex < 0 || ParentSurface.RenderableSeries.Count == 0 || newIndex >= ParentSurface.RenderableSeries[0].DataSeries.Count)
            {
                return;
            }

            if (newIndex > (int)ParentSurface.XAxis.VisibleRange.Max)
            {
                // Shifts the visible range by one while keeping its width. Example: with a range
                // of 100..149 and an index of 149, Right gives a range of 101..150 and an index of
                // 150.
                ParentSurface.XAxis.VisibleRange = new IndexRange((int)ParentSurface.XAxis.VisibleRange.Min + 1, (int)ParentSurface.XAxis.VisibleRange.Max + 1);
            }
            else if (newIndex < (int)ParentSurface.XAxis.VisibleRange.Min)
            {
                ParentSurface.XAxis.VisibleRange = new IndexRange((int)ParentSurface.XAxis.VisibleRange.Min - 1, (int)ParentSurface.XAxis.VisibleRange.Max - 1);
            }
            CurrDataIndex = newIndex;
        }

        /// <summary>
        /// 清除modifierSurface控件并添加浮动最近线和离散点
        /// </summary>
        /// <param name="hitTestResults"></param>
        private void ClearAndAddNew(ObservableCollection<HitTestInfo> hitTestResults)
        {
            // Clears first so that only one line and one set of dots are ever shown.
            ClearModifierSurface();
            //在ModifierSurface添加浮动最近线
            ModifierSurface.Children.Add(_line);

            //在ModifierSurface添加数据点离散点
            foreach (var hitTestResult in hitTestResults)
            {
                // A 5x5 dot in the line's brush, offset by 2.5 so that it is centred on the hit
                // point. It is tagged for removal and ignores hit testing.
                var ellipse = new Ellipse()
                {
                    Width = 5,
                    Height = 5,
                    Fill = _line.Stroke,
                    IsHitTestVisible = false,
                    Tag = typeof(SimpleRolloverModifier)
                };

                Canvas.SetLeft(ellipse, hitTestResult.HitTestPoint.X - 2.5);
                Canvas.SetTop(ellipse, hitTestResult.HitTestPoint.Y - 2.5);
                ModifierSurface.Children.Add(ellipse);
            }
        }
    }
}
