/*
 * Zooms the chart's X axis with the Up and Down keys. When attached, it subscribes to the parent
 * surface's PreviewKeyDown. Up passes a negative ZoomFraction to both ends of XAxis.ZoomBy and
 * Down passes a positive one, animated over 500 ms. The zoom runs inside SuspendUpdates, so the
 * surface redraws once when the block ends. Any exception from ZoomBy is caught and ignored.
 */
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Visuals;
using System;
using System.Windows;
using System.Windows.Input;

namespace StockPC.ViewModelsKLine
{
    public class SimpleZoomInOutModifier : ChartModifierBase
    {
        /// <summary>
        /// The Zoom Fraction Dependency Property
        /// </summary>
        public static readonly DependencyProperty ZoomFractionProperty = DependencyProperty.Register("ZoomFraction", typeof(double), typeof(SimpleZoomInOutModifier), new PropertyMetadata(0.1));

        /// <summary>
        /// Gets or sets the ZoomFraction, a value in the range 0..1 that determines how much zooming occurs on each key press
        /// </summary>
        public double ZoomFraction
        {
            get { return (double)GetValue(ZoomFractionProperty); }
            set { SetValue(ZoomFractionProperty, value); }
        }

        /// <summary>
        /// 上下键缩放可视范围
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SciChart_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            double pct;
            if (e.Key == Key.Up)
            {
                pct = -ZoomFraction;
            }
            else if (e.Key == Key.Down)
            {
                pct = +ZoomFraction;
            }
            else
            {
                // All other keys return here without changing the axis or marking the event
                // handled.
                return;
            }

            //变换是可视范围范围，而不会一下子变换窗口范围了
            using (ParentSurface.SuspendUpdates())
            {
                try
                {
                    XAxis.ZoomBy(pct, pct, TimeSpan.FromMilliseconds(500));
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// 添加键盘滚动事件
        /// </summary>
        public override void OnAttached()
        {
            base.OnAttached();

            UIElement sc = (SciChartSurface)this.ParentSurface;
            // Removing the handler before adding it keeps repeated attaches from stacking
            // handlers.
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
    }
}
