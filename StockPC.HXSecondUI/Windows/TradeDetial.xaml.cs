/*
 * Dialog that lists the partial fills (children) of one trade; Trader opens it from a row's
 * button.
 */
using System.Collections.Generic;
using System.Windows;
using StockPC.Models;

namespace StockPC.HXSecondUI.Windows
{
    /// <summary>
    /// TradeDetial.xaml 的交互逻辑
    /// </summary>
    public partial class TradeDetial : Window
    {
        public TradeDetial(List<ChildrenTradeInfo> children)
        {
            InitializeComponent();
            Grid.ItemsSource = children;
        }
    }
}
