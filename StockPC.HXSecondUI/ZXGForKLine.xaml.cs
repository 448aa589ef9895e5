/*
 * Shows the favourites in a grid bound to the shared ZXGForKLineViewModel instance. A double-click
 * passes the selected row's StockViewModel to the CommEventHelper hub, which notifies the
 * MouseDoubleClickEvent subscribers; a single click runs the view model's LeftButtonUpIndexCommand.
 */
using StockPC.ViewModelsKLine;
using System.Windows;
using System.Windows.Controls;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// ZXGForKLine.xaml 的交互逻辑
    /// </summary>
    public partial class ZXGForKLine : UserControl
    {
        public ZXGForKLine()
        {
            InitializeComponent();
            this.DataContext = ZXGForKLineViewModel.Instance();
        }

        private void Grid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A selection that is null or not a StockViewModel raises nothing.
            StockViewModel stock = Grid.SelectedItem as StockViewModel;
            if (stock == null) return;
            CommEventHelper.Instance().DoMouseDoubleClick(stock);
        }

        /// <summary>
        /// A single click, after the row is selected, runs the view model's LeftButtonUpIndexCommand.
        /// </summary>
        private void Grid_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ZXGForKLineViewModel.Instance().LeftButtonUpIndexCommand.Execute(null);
        }
    }
}
