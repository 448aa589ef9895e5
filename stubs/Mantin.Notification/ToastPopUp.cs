/*
 * Stand-in for the toast notification library (Mantin.Controls.Wpf.Notification), which no
 * package registry here serves. Written from its one caller: a plain borderless WPF window in the
 * screen's lower right corner that shows a title and a text and closes itself after a few seconds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Mantin.Controls.Wpf.Notification
{
    public enum NotificationType
    {
        Success
    }

    /// <summary>
    /// Toast window built in code; Show() (from Window) opens it, and it closes itself after
    /// five seconds.
    /// </summary>
    public class ToastPopUp : Window
    {
        private readonly DispatcherTimer _closeTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };

        public ToastPopUp(string title, string text, NotificationType type)
        {
            Width = 300;
            SizeToContent = SizeToContent.Height;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = true;
            ShowActivated = false;
            Background = Brushes.WhiteSmoke;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);

            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = title, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 6) });
            panel.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap });
            Content = panel;

            Loaded += (s, e) =>
            {
                // Lower right corner of the work area, above the taskbar.
                Left = SystemParameters.WorkArea.Right - ActualWidth - 10;
                Top = SystemParameters.WorkArea.Bottom - ActualHeight - 10;
                _closeTimer.Start();
            };
            _closeTimer.Tick += (s, e) =>
            {
                _closeTimer.Stop();
                Close();
            };
        }
    }
}
