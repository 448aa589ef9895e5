/*
 * Cancel tab: the cancellable orders of OrderViewModel with cancel and cancel-all buttons.
 */
using System.Windows.Controls;
using StockPC.ViewModelsKLine.ViewModel;

namespace StockPC.HXSecondUI.UC
{
    /// <summary>
    /// UCOrderCancel.xaml 的交互逻辑
    /// </summary>
    public partial class UCOrderCancel : UserControl
    {
        public UCOrderCancel()
        {
            InitializeComponent();
            this.DataContext = OrderViewModel.Instance();
        }
    }
}
