/*
 * Password change dialog opened from MainWindow. It is bound to UpdatePswViewModel, which checks
 * the three entries and sends code 1007; the view model closes this window through CloseAction,
 * both on cancel and after the server confirms the change.
 */
using System.Windows;
using StockPC.ViewModelsKLine.ViewModel;

namespace StockPC.HXSecondUI
{
    public partial class StockModifyPwdWindow : Window
    {
        private UpdatePswViewModel vm;

        public StockModifyPwdWindow()
        {
            InitializeComponent();
            vm = UpdatePswViewModel.Instance();
            vm.CloseAction = () => { Close(); };
            DataContext = vm;
        }

        private void txtOldPwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            vm.OldPSW = txtOldPwd.Password;
        }

        private void txtNewPwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            vm.NEwPSW = txtNewPwd.Password;
        }

        private void txtNewPwdT_PasswordChanged(object sender, RoutedEventArgs e)
        {
            vm.NEwPSWT = txtNewPwdT.Password;
        }
    }
}
