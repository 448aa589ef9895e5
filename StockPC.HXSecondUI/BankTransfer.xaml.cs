/*
 * Code-behind for the bank transfer control, which shows or collapses _BankdataPanel depending on
 * which tab of _tabMoney is selected.
 */
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// BankTransfer.xaml 的交互逻辑
    /// </summary>
    public partial class BankTransfer : UserControl
    {
        public BankTransfer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads _tabMoney.SelectedIndex rather than the event args, so a selection change bubbling
        /// up from any nested selector just re-applies the current tab's state.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tabs 3 and 4 show the panel and tabs 0 to 2 collapse it. Any other index, such as -1
            // with no tab selected, leaves visibility unchanged; for example, moving from tab 1 to
            // tab 4 makes the panel visible.
            if (_tabMoney.SelectedIndex == 3)
            {
                _BankdataPanel.Visibility = Visibility.Visible;
            }
            if (_tabMoney.SelectedIndex == 4)
            {
                _BankdataPanel.Visibility = Visibility.Visible;
            }
            if(_tabMoney.SelectedIndex==0)
            {
                _BankdataPanel.Visibility = Visibility.Collapsed;
            }
            if(_tabMoney.SelectedIndex==1)
            {
                _BankdataPanel.Visibility = Visibility.Collapsed;
            }
            if(_tabMoney.SelectedIndex==2)
            {
                _BankdataPanel.Visibility = Visibility.Collapsed;
            }
        }
    }
}
