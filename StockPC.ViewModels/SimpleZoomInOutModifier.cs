/*
 * Zooms the chart's X axis from the keyboard when the surface has focus. OnAttached hooks the
 * surface's PreviewKeyDown, and the handler turns Up and Down into an animated ZoomBy on both ends
 * of the axis.
 */
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.Axes;
using System;
using System.Windows;
using System.Windows.Input;


namespace StockPC.ViewModels
{
    public class SimpleZoomInOutModifier : ChartModifierBase
    {
        /// <summary>
        /// A fraction of the current visible range; the default 0.1 moves each end by 10% per key
        /// press.
        /// </summary>
        public static readonly DependencyProperty ZoomFractionProperty = DependencyProperty.Register("ZoomFraction", typeof(double), typeof(SimpleZoomInOutModifier), new PropertyMetadata(0.1));

        public double ZoomFraction
        {
            get { return (double)GetValue(ZoomFractionProperty); }
            set { SetValue(ZoomFractionProperty, value); }
        }

        /// <summary>
        /// Up passes the fraction negated and Down passes it unchanged, while any other key returns
        /// before the surface is touched.
        /// </summary>
        void SciChart_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            double zoomFactor = 0;
            if (e.Key == Key.Up)
            {
                zoomFactor = -this.ZoomFraction;

            }
            else if (e.Key == Key.Down)
            {
                zoomFactor = this.ZoomFraction;
            }
            else return;


            // Updates are suspended until the using block disposes the token, so the chart redraws
            // once after the zoom call.
            using (ParentSurface.SuspendUpdates())
            {
                try
                {
                    // Zoom the XAxis by the zoom fraction.
                    this.XAxis.ZoomBy(zoomFactor, zoomFactor, TimeSpan.FromMilliseconds(500));
                }
                catch (Exception)
                {

                }
            }
        }

        public override void OnAttached()
        {
            base.OnAttached();
            UIElement smcs = (SciChartSurface)ParentSurface;
            // Removing before adding keeps a second attach from zooming twice per key press.
            smcs.PreviewKeyDown -= SciChart_PreviewKeyDown;
            smcs.PreviewKeyDown += SciChart_PreviewKeyDown;
        }
    }
}
