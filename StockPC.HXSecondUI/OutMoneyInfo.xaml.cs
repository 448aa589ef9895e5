/*
 * Code-behind for the withdrawal information control; the constructor only builds the visual tree
 * declared in the XAML.
 */
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// OutMoneyInfo.xaml 的交互逻辑
    /// </summary>
    public partial class OutMoneyInfo : UserControl
    {
        public OutMoneyInfo()
        {
            InitializeComponent();
        }
    }
}
