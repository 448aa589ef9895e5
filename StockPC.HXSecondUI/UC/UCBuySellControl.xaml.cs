/*
 * Order ticket over the positions, orders, trades and funds tabs, bound to the shared
 * BySellViewModel; MainWindow puts one in each of its buy, sell and STAR-board tabs.
 */
using System.Windows;
using System.Windows.Controls;
using StockPC.ViewModelsKLine.ViewModel;

namespace StockPC.HXSecondUI.UC
{
    /// <summary>
    /// UCBuySellControl.xaml 的交互逻辑
    /// </summary>
    public partial class UCBuySellControl : UserControl
    {
        public UCBuySellControl()
        {
            InitializeComponent();
            this.DataContext = BySellViewModel.Instance();
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Handled here so MainWindow's trade-tab handler does not take it for its own.
            e.Handled = true;
            BySellViewModel.Instance().SelectionChangedCommand.Execute(null);
        }

        // STAR-board mode switches between buying and selling with these two.
        private void KCBuy_Click(object sender, RoutedEventArgs e)
        {
            BySellViewModel.Instance().KCMRExecuteChanged();
        }

        private void KCSell_Click(object sender, RoutedEventArgs e)
        {
            BySellViewModel.Instance().KCMCExecuteChanged();
        }
    }
}
