/*
 * Code-behind for the positions grid: it binds to PotionViewModel.Instance() and swallows the
 * grid's selection events so enclosing selectors do not react to them.
 */
using StockPC.WebScoketKLine;
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using StockPC.Models;
using StockPC.WebScoketKLine.TCPCommunication;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// Position.xaml 的交互逻辑
    /// </summary>
    public partial class Position : UserControl
    {
        public Position()
        {
            InitializeComponent();
            // All Position controls use whatever Instance() returns as their binding source.
            this.DataContext = PotionViewModel.Instance();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Without this, the bubbling SelectionChanged from the grid would reach any enclosing
            // TabControl's handler as though the tab had changed.
            e.Handled = true;
        }

        // A click picks the selected position's stock for trading; a double-click opens the sell tab.
        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            PotionViewModel.Instance().LeftButtonUpIndexCommand.Execute(null);
        }

        private void Grid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            PotionViewModel.Instance().MouseDoubleClickCommand.Execute(null);
        }
    }
}
