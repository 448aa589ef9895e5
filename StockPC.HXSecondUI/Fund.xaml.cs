/*
 * Code-behind for the funds grid: it binds the control to the view model returned by
 * FoundsViewModel.Instance() and keeps the grid's selection changes local.
 */
using StockPC.WebScoketKLine;
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.ViewModel;
using System.Windows;
using System.Windows.Controls;
using StockPC.Models;
using StockPC.WebScoketKLine.TCPCommunication;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// Fund.xaml 的交互逻辑
    /// </summary>
    public partial class Fund : UserControl
    {
        public Fund()
        {
            InitializeComponent();
            // Every Fund instance binds to whatever Instance() returns instead of building its own
            // model.
            this.DataContext = FoundsViewModel.Instance();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event; marking it handled stops row selection
            // here from reaching SelectionChanged handlers on enclosing controls such as a parent
            // tab control.
            e.Handled = true;
        }
    }
}
