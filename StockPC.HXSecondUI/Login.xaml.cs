/*
 * Login window bound to the shared LoginViewModel. It draws a four-digit numeric captcha and
 * leaves the login itself to the view model. The view model receives the captcha text and three
 * callbacks: CloseAction ends the process, LoginSucceeEvent replaces this window with MainWindow,
 * and AuthCodeErrorEvent draws a new captcha. Pressing Enter starts the login through the view
 * model. The other handlers cover dragging, minimising, the background image, a link and a server
 * dialog.
 */
using Mantin.Controls.Wpf.Notification;
using System;
using System.IO;
using Utilities;
using System.Diagnostics;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using StockPC.ViewModelsKLine.ViewModel;
using System.Configuration;


namespace StockPC.HXSecondUI
{
    public partial class Login : Window
    {
        private LoginViewModel lvm;
        ValidCode validCode;
        public Login()
        {
            InitializeComponent();
            lvm = LoginViewModel.Instace();
            this.DataContext = lvm;
            // CloseAction is set only when no earlier caller has set it, so an existing action on
            // the shared view model is kept.
            if (lvm.CloseAction == null)
            {
                lvm.CloseAction = () => { ExitWindows(); }; 
            }
            validCode = new ValidCode(4, ValidCode.CodeType.CodeNumber);
            AuthCode.Source = BitmapFrame.Create(validCode.CreateCheckCodeImage());
            // AuthCodeImg holds the upper-cased captcha text, matching the image that was just
            // drawn.
            lvm.AuthCodeImg = validCode.ReturnCode.ToUpper();
            // Removing each handler before adding it keeps this window from being subscribed twice
            // to the same view-model event; LoginSuccee removes them before the window closes, so a
            // later Login window on the shared view model is the only one to handle them.
            lvm.LoginSucceeEvent -= LoginSuccee;
            lvm.LoginSucceeEvent += LoginSuccee;
            lvm.AuthCodeErrorEvent -= AuthCodeErrorEvent;
            lvm.AuthCodeErrorEvent += AuthCodeErrorEvent;
        }

        //登录成功后执行操作
        private void LoginSuccee()
        {
            lvm.LoginSucceeEvent -= LoginSuccee;
            lvm.AuthCodeErrorEvent -= AuthCodeErrorEvent;
            // MainWindow is shown before this window closes, so a window stays open throughout.
            MainWindow mainWindow = new MainWindow();
            mainWindow.Show();
            base.Close();
       
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory + @"Images\Images\dl_bg.png";
                // If the background file is missing, the panel stays plain. Load errors are only
                // logged.
                if (File.Exists(path))
                {
                    ImageBrush background = new ImageBrush();
                    background.ImageSource = new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
                    leftBack.Background = background;
                }
            }
            catch (Exception err)
            {
                LogHelper.Info(err.Message);
            }
        }

        /// <summary>
        ///  关闭主界面
        /// </summary>
        private void ExitWindows()
        {
            // Environment.Exit ends the whole process at once with exit code 0, not just this
            // window.
            Environment.Exit(0);

        }

        private void AuthCode_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The press stays with the captcha, so the window's DragMove doesn't swallow the
            // release that draws a new code.
            e.Handled = true;
        }

        /// <summary>
        /// 窗口拖动
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left button is down, which is why the button state is
                // checked and errors are caught.
                if (e.ButtonState == MouseButtonState.Pressed)
                {
                    DragMove();
                }
            }
            catch (Exception)
            {
            }
        }
        private void AuthCode_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the captcha image draws a new code by the same path used after a wrong
            // entry.
            AuthCodeErrorEvent();
        }


        private void AuthCodeErrorEvent()
        {
            // The image and AuthCodeImg are replaced together, so the stored text always matches
            // the code the user sees.
            validCode = new ValidCode(4, ValidCode.CodeType.CodeNumber);
            AuthCode.Source = BitmapFrame.Create(validCode.CreateCheckCodeImage());
            lvm.AuthCodeImg = validCode.ReturnCode.ToUpper();
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                lvm.LoginExecuteChanged();
            }
        }

        private void RegisterLink_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the value of the InMoneyWeb app setting with the system's default handler.
            Process.Start(ConfigurationManager.AppSettings["InMoneyWeb"]);
        }

        private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            lvm.Password = txtPassword.Password;
        }

        private void min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnServer_Click(object sender, RoutedEventArgs e)
        {
            ManualServerWindow serverWindow = new ManualServerWindow();
            // ShowDialog blocks here until the server window closes.
            serverWindow.ShowDialog();
        }
    }
}
