/*
 * Code-behind for the deposit information control; the constructor only builds the visual tree
 * declared in the XAML.
 */
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// InMoneyInfo.xaml 的交互逻辑
    /// </summary>
    public partial class InMoneyInfo : UserControl
    {
        public InMoneyInfo()
        {
            InitializeComponent();
        }
    }
}
