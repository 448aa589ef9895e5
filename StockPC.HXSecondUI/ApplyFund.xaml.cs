/*
 * Code-behind for the fund application control; the constructor only builds the visual tree
 * declared in the XAML.
 */
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Utilities;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// ApplyFund.xaml 的交互逻辑
    /// </summary>
    public partial class ApplyFund : UserControl
    {
        public ApplyFund()
        {
            InitializeComponent();
        }

    }
}
