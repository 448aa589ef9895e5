/*
 * Code-behind for the trades grid: it binds to TradeViewModel.Instance() and, when a row's button
 * is clicked, opens a modal TradeDetial dialog for that row's children.
 */
using StockPC.WebScoketKLine;
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// Trader.xaml 的交互逻辑
    /// </summary>
    public partial class Trader : UserControl
    {
        public Trader()
        {
            InitializeComponent();
            this.DataContext = TradeViewModel.Instance();
        }

        /// <summary>
        /// Set by a host to show another TradeViewModel list than Trades (HistoryTrades); the
        /// grid's selection is then left unbound.
        /// </summary>
        public string ItemsPath
        {
            get { return itemsPath; }
            set
            {
                itemsPath = value;
                Grid.SetBinding(ItemsControl.ItemsSourceProperty, value);
                BindingOperations.ClearBinding(Grid, Selector.SelectedItemProperty);
            }
        }
        string itemsPath;

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A button inside a row inherits that row's item as its DataContext. If the sender is
            // not a Button or the item is not a TradeModelViewModel, the click is ignored.
            var btn = sender as Button;
            if (btn == null)
                return;
            var trade=btn.DataContext as TradeModelViewModel;
            if (trade == null)
                return;
            Windows.TradeDetial detail = new Windows.TradeDetial(trade.Children);
            // ShowDialog blocks this handler until the detail dialog is closed.
            detail.ShowDialog();
        }

        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stops grid selection from bubbling to ancestor SelectionChanged handlers.
            e.Handled = true;
        }
    }
}
