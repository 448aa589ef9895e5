/*
 * The program's message box, shown with WPF's MessageBox. The caption defaults to empty and the
 * button to OK. isOrder is true only for an order confirmation; the plain MessageBox lays that out
 * like any other. extraMsg, such as a price-band notice, is shown under the message.
 */
using System.Windows;

namespace Utilities
{
    public static class StockMessageBox
    {
        public static MessageBoxResult Show(string msg, string caption = "", MessageBoxButton button = MessageBoxButton.OK, bool isOrder = false, string extraMsg = null)
        {
            if (!string.IsNullOrEmpty(extraMsg))
            {
                msg = msg + "\r\n\r\n" + extraMsg;
            }
            return MessageBox.Show(msg, caption, button);
        }

        public static MessageBoxResult Show(Window owner, string msg, string caption, MessageBoxButton button)
        {
            return MessageBox.Show(owner, msg, caption, button);
        }
    }
}
