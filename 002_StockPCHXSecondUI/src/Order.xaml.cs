/*
 * Code-behind for the orders grid: it takes its data context from OrderViewModel.Instance() and
 * stops grid selection events from travelling further up the tree.
 */
using StockPC.WebScoketKLine;
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using StockPC.Models;
using StockPC.WebScoketKLine.TCPCommunication;
using StockPC.HXSecondUI.Windows;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// Order.xaml 的交互逻辑
    /// </summary>
    public partial class Order : UserControl
    {
        public Order()
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against this view model once it is assigned
            // here.
            this.DataContext = OrderViewModel.Instance();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Handling the event keeps selecting an order row from triggering SelectionChanged
            // logic in ancestor controls, such as tab switching.
            e.Handled = true;
        }
    }
}
