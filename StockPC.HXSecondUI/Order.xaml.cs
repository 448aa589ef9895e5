/*
 * Code-behind for the orders grid: it takes its data context from OrderViewModel.Instance() and
 * stops grid selection events from travelling further up the tree.
 */
using StockPC.WebScoketKLine;
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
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

        /// <summary>
        /// Set by a host to show another OrderViewModel list than Orders (CannelOrders,
        /// Historyorders); the grid's selection is then unbound until SelectPath names a property.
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

        public string SelectPath
        {
            get { return selectPath; }
            set { selectPath = value; Grid.SetBinding(Selector.SelectedItemProperty, value); }
        }
        string selectPath;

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
