/*
 * Code-behind for the withdrawal form; the constructor only builds the visual tree declared in the
 * XAML.
 */
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// ApplyOutMoney.xaml 的交互逻辑
    /// </summary>
    public partial class ApplyOutMoney : UserControl
    {
        public ApplyOutMoney()
        {
            InitializeComponent();
        }

#region apply command
        private int businesstype = 0;

        #endregion
    }
}
