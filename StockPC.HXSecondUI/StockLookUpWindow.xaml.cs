/*
 * Hosts the search pop-up as a topmost window that is kept off the taskbar. It closes from its
 * close button, when the pointer leaves it, or from other code through the static WindowClose.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// 股票查找窗口
    /// </summary>
    public partial class StockLookUpWindow
    {
        public StockLookUpWindow()
        {
            InitializeComponent();
            Topmost = true;

            //任务栏不显示此窗口
            ShowInTaskbar = false;

        }
        /// <summary>
        /// 关闭找股票窗口
        /// </summary>
        public static void WindowClose()
        {
            GetWindow()?.Close();
        }

        #region 关闭事件

        private void Close_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region 获得WINdow

        /// <summary>
        /// Returns the first open StockLookUpWindow in the application, or null, which makes
        /// WindowClose do nothing when none is open.
        /// </summary>
        private static StockLookUpWindow GetWindow()
        {
            foreach (Window win in Application.Current.Windows)
            {
                if (win.GetType() == typeof(StockLookUpWindow))
                {
                    return (StockLookUpWindow)win;
                }
            }
            return null;
        }

        #endregion

        #region Window_MouseLeave

        /// <summary>
        /// Moving the mouse out of the window dismisses it.
        /// </summary>
        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            Close();
        }
        #endregion
    }
}
