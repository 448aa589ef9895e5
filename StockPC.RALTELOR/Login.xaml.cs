/*
 * Shows the login window and wires it to the shared LoginViewModel: it sets that instance as the
 * data context, shows a four-character captcha image and hands the view model the expected code in
 * upper case. The view model raises LoginSucceeEvent to open MainWindow and close this window, and
 * AuthCodeErrorEvent to draw a new captcha. Closing through CloseAction ends the whole process.
 */
using StockPC.ViewModelsKLine.ViewModel;
using StockPC.HXSecondUI;
using Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace StockPC.RALTELOR
{
    /// <summary>
    /// Login.xaml 的交互逻辑
    /// </summary>
    public partial class Login : Window
    {
        LoginViewModel lvm;
        ValidCode validCode;
        public Login()
        {
            InitializeComponent();
            // Instace() returns one shared view model, so state and event subscriptions outlive
            // any single Login window.
            lvm = LoginViewModel.Instace();
            DataContext = lvm;
            // CloseAction is only assigned when empty, so a handler already set on the shared view
            // model is kept.
            if (lvm.CloseAction==null)
            {
                lvm.CloseAction = () => {
                    ExitWindows();
                };
            }
            validCode = new ValidCode(4, ValidCode.CodeType.AlphaMixed);
            AuthCode.Source = BitmapFrame.Create(validCode.CreateCheckCodeImage());
            // The view model gets the code in upper case, e.g. a code of "aB3x" is stored as
            // "AB3X".
            lvm.AuthCodeImg = validCode.ReturnCode.ToUpper();

            // Detach before attaching, so this window is never subscribed twice. The view model
            // comes from Instace(), one shared instance, so an earlier Login window detaches its
            // own handlers in LoginSuccee before it closes; else LoginSuccee would run twice.
            lvm.LoginSucceeEvent -= LoginSuccee;
            lvm.LoginSucceeEvent += LoginSuccee;
            lvm.AuthCodeErrorEvent -= AuthCodeErrorEvent;
            lvm.AuthCodeErrorEvent += AuthCodeErrorEvent;
        }


        private void LoginSuccee()
        {
            // Handlers are detached first so the shared view model stops calling into this window
            // once it is closed.
            lvm.LoginSucceeEvent -= LoginSuccee;
            lvm.AuthCodeErrorEvent -= AuthCodeErrorEvent;
            MainWindow main = new MainWindow();
            main.Show();
            base.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the image file is missing, the panel keeps its XAML background; any load
                // error is only logged.
                string url = AppDomain.CurrentDomain.BaseDirectory + ("Images\\Images\\pc_foreign.png");
                if (System.IO.File.Exists(url))
                {
                    ImageBrush imageBrush = new ImageBrush();
                    imageBrush.ImageSource = new BitmapImage(new Uri(url, System.UriKind.RelativeOrAbsolute));
                    leftBack.Background = imageBrush;
                }
            }
            catch (Exception ex)
            {
                Utilities.LogHelper.Info(ex.Message);
            }
        }
        /// <summary>
        /// 退出程序
        /// </summary>
        private void ExitWindows()
        {
            // Exit code 0 ends the process at once, taking any other open windows with it.
            Environment.Exit(0);
        }

        private void AuthCode_OnMouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left button is down; this check and the empty catch
                // keep that from escaping.
                if (e.ButtonState == MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            }
            catch (Exception)
            {
            }
        }

        private void AuthCode_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the captcha image draws a fresh code by the same path the view model uses
            // on a wrong code.
            AuthCodeErrorEvent();
        }

        private void AuthCodeErrorEvent()
        {
            // A new code replaces the old one, so the earlier expected value no longer applies.
            validCode = new ValidCode(4, ValidCode.CodeType.AlphaMixed);
            AuthCode.Source = BitmapFrame.Create(validCode.CreateCheckCodeImage());
            lvm.AuthCodeImg = validCode.ReturnCode.ToUpper();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter anywhere in the window starts a login through the view model.
            if (e.Key== Key.Return)
            {
                lvm.LoginExecuteChanged();
            }
        }

        /// <summary>
        /// 打开证券公司网址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RegisterLink_OnClick(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(System.Configuration.ConfigurationManager.AppSettings["InMoneyWeb"]);
        }

        private void min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void btnServer_Click(object sender, RoutedEventArgs e)
        {
            ManualServerWindow window = new ManualServerWindow();
            // ShowDialog blocks this window until the server window closes.
            window.ShowDialog();
        }
    }
}
