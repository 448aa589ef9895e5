/*
 * Code-behind for the account journal grid; after building the XAML tree it sets the data context
 * to JournalAccountViewModel.Instance(), so the XAML bindings resolve against that view model.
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
    /// JournalAccount.xaml 的交互逻辑
    /// </summary>
    public partial class JournalAccount : UserControl
    {
        public JournalAccount()
        {
            InitializeComponent();
            this.DataContext = JournalAccountViewModel.Instance();
        }
    }
}
