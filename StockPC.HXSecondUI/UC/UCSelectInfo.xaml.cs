/*
 * Query tab: today's orders, trades and positions, and the history queries of SelectInfoViewModel
 * (SelectIndex 2 orders, 3 trades, 5 funds journal, 6 deliveries) with their date range.
 */
using System.Windows.Controls;
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.ViewModel;

namespace StockPC.HXSecondUI.UC
{
    /// <summary>
    /// UCSelectInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UCSelectInfo : UserControl
    {
        SelectInfoViewModel vm = new SelectInfoViewModel();

        public UCSelectInfo()
        {
            InitializeComponent();
            this.DataContext = vm;
            DeliveryGrid.DataContext = DeliveryViewModel.Instance();
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Handled here so MainWindow's trade-tab handler does not take it for its own.
            e.Handled = true;
            vm.SelectionChangedCommand.Execute(null);
        }
    }
}
