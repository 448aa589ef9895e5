/*
 * Lets the user view and edit the site name, the trade, quote and history server addresses and
 * ports, and the StokctSort value, all kept under the UserServerSet section of the file at
 * IniHelper.configpath. Window_Loaded fills each text box from its key. btnOk_Click writes every
 * box back to the same key, confirms the save, asks LoginViewModel to apply the servers and then
 * closes. The window can be dragged by its dock panel and closed without saving.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using StockPC.ViewModelsKLine.ViewModel;
using Utilities;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// 手动设置服务器
    /// </summary>
    public partial class ManualServerWindow : Window
    {
        public ManualServerWindow()
        {
            InitializeComponent();
        }

        #region DockPanel_MouseMove

        /// <summary>
        /// Dragging starts only while the left button is held, because DragMove throws if it is
        /// called with no left button pressed.
        /// </summary>
        private void DockPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        #endregion


        #region State_OnClick

        /// <summary>
        /// Closes without writing anything, so edits made since the window loaded are dropped.
        /// </summary>
        private void State_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }


        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // These key names must match the ones written in btnOk_Click one for one, or a saved
            // value will not show up the next time the dialog opens.
            txtSite.Text = IniHelper.ProfileReadValue("UserServerSet", "SiteName", IniHelper.configpath);
            txtTradeIP.Text = IniHelper.ProfileReadValue("UserServerSet", "TCPIP", IniHelper.configpath);
            txtTradePort.Text = IniHelper.ProfileReadValue("UserServerSet", "TCPIPPort", IniHelper.configpath);
            //quotation server
            txtQuotesIP.Text = IniHelper.ProfileReadValue("UserServerSet", "QuotesIP", IniHelper.configpath);
            txtQuotesPort.Text = IniHelper.ProfileReadValue("UserServerSet", "QuotesIPPort", IniHelper.configpath);
            //history server
            txtHistoryIP.Text = IniHelper.ProfileReadValue("UserServerSet", "HistoryQuotesIP", IniHelper.configpath);
            txtHistoryPort.Text = IniHelper.ProfileReadValue("UserServerSet", "HistoryQuotesIPPort", IniHelper.configpath);
            txtSort.Text = IniHelper.ProfileReadValue("UserServerSet", "StokctSort", IniHelper.configpath);
           
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Every box is saved exactly as typed. All writes finish before SetServer is called,
            // so the file already holds the new values when the servers are applied.
            IniHelper.ProfileWriteValue("UserServerSet", "SiteName", txtSite.Text, IniHelper.configpath);
            //trade server
            IniHelper.ProfileWriteValue("UserServerSet", "TCPIP", txtTradeIP.Text, IniHelper.configpath);
            IniHelper.ProfileWriteValue("UserServerSet", "TCPIPPort", txtTradePort.Text, IniHelper.configpath);
            //quotation server
            IniHelper.ProfileWriteValue("UserServerSet", "QuotesIP", txtQuotesIP.Text, IniHelper.configpath);
            IniHelper.ProfileWriteValue("UserServerSet", "QuotesIPPort", txtQuotesPort.Text, IniHelper.configpath);
            //history server
            IniHelper.ProfileWriteValue("UserServerSet", "HistoryQuotesIP", txtHistoryIP.Text, IniHelper.configpath);
            IniHelper.ProfileWriteValue("UserServerSet", "HistoryQuotesIPPort", txtHistoryPort.Text, IniHelper.configpath);
            IniHelper.ProfileWriteValue("UserServerSet", "StokctSort",txtSort.Text, IniHelper.configpath);
            StockMessageBox.Show("保存成功!");

            //不需要重启
            LoginViewModel.Instace().SetServer();
            Close();
        }
    }
}
