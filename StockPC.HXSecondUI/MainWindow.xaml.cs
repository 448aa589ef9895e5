/*
 * Runs the borderless main trading window: its constructor subscribes to events on shared
 * singletons (CommHelper, CommEventHelper, QuotaTabControlViewModel) so that other views can
 * switch tabs, swap the quote list for the K-line chart, show trade toasts or force a new login.
 * Trade tab contents are built the first time each tab is selected, and the Indexs list records
 * which tabs already hold their control; later visits only refresh the matching view models.
 * Dragging the custom title bar moves the window, and dragging it while maximized first restores
 * it to the last normal size, positioned by where the cursor is. Letter or digit keys and clicks
 * on the search box open a stock lookup window near the top right corner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.Comm;
using Size = System.Windows.Size;
using Utilities;
using Point = System.Windows.Point;
using System.Windows.Threading;
using StockPC.ViewModelsKLine.ViewModel;
using StockPC.HXSecondUI.UC;
using Mantin.Controls.Wpf.Notification;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Width in pixels of the left and right edge bands used when a drag restores the maximized
        /// window; a cursor inside a band puts the restored window against that screen edge.
        /// </summary>
        private int _divideValue = 400;
        /// <summary>
        /// Inset from the screen edge for a restored window when the cursor is between an edge band
        /// and the screen centre.
        /// </summary>
        private int _offSetValue = 150;
        /// <summary>
        /// Last size the window had in the Normal state, saved by SwitchMaxAndNomal and
        /// Huanyuan_Click before they maximize and used when a drag restores it; the initial value
        /// matches the Width and Height in the XAML.
        /// </summary>
        private Size _normalSize = new Size(1300, 900);
        // Indexes of the trade tabs whose content has already been built.
        public List<int> Indexs = new List<int>();
        /// <summary>
        /// Any exception thrown during setup is only logged, so the window still opens with
        /// whatever subscriptions were made before the failure.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            try
            {

                // The window starts maximized (WindowState in the XAML) with StateChange, which
                // restores it, shown and Huanyuan hidden; the click handlers and
                // MainWindow_OnSizeChanged keep exactly one of the two visible.
                StateChange.Visibility = Visibility.Visible;
                Huanyuan.Visibility = Visibility.Collapsed;
                DataContext = MainViewModel.GetInstance();
                //双击某个票  进入k线图事件
                QuotaTabControlViewModel.Instance().ChangeContractHandle += OnStockSelected;
                QuotaTabControl.showKLine += KLineMaxShow;
                //注册鼠标事件  主要用来退出查询按键精灵
                MouseLeftButtonDown += StockLookUpWindow_MouseLeftButtonDown;
                // handledEventsToo is true so the lookup window also closes when the quote list or
                // these buttons have already marked the mouse-down as handled; buttons do that
                // themselves, so the window-level handler alone would not be reached.
                StockQuota.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(StockLookUpWindow_MouseLeftButtonDown), true);
                StateChange.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(StockLookUpWindow_MouseLeftButtonDown), true);
                Huanyuan.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(StockLookUpWindow_MouseLeftButtonDown), true);
                CommHelper.Instance().ShowSellEvent += ShowSell;
                this.KeyDown += MainWindow_KeyDown;
                //改密码成功提示
                CommHelper.Instance().UpdatePwsSussEvent -= UpdatePwsSussEvent;
                CommHelper.Instance().TradeHandelEvent -= TradeHandelEvent;
                CommHelper.Instance().UpdatePwsSussEvent += UpdatePwsSussEvent;
                CommHelper.Instance().TradeHandelEvent  += TradeHandelEvent;
                CommEventHelper.Instance().KLineBackEvent +=KLineBackEvent;
                CommHelper.Instance().SelectStockEventTab+= DoubleClick;
                // IsShowTh mirrors whether the trade panel is collapsed: trademin_Click sets it
                // true and trademax_Click sets it back to false.
                ServerHelper.IsShowTh = false;
                var path = AppDomain.CurrentDomain.BaseDirectory + "Images\\Images\\ThreeV.png";
                // When the image file is missing the title Image has no source and stays blank
                // rather than throwing.
                if (File.Exists(path))
                {
                    this.title.Source = new BitmapImage(new Uri((@path), UriKind.RelativeOrAbsolute));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
            }
        }
        /// <summary>
        /// 双击票事件
        /// </summary>
        /// <param name="stock"></param>
        private void DoubleClick(StockViewModel stock)
        {
            // Raised through SelectStockEventTab; it only changes tabs while the view model is in
            // STAR-market trade mode.
            if (stock == null)
            {
                return;
            }
            if (BySellViewModel.Instance().IsKCTrade)
            {
                // A stock missing from the quote list gets sector code 0, so it is treated like
                // any code other than 2 or 4 and moves the view to the buy tab (index 0).
                var quoteStock = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x=>x.StockCode== stock.StockCode);
                int subsectorcode = quoteStock == null ? 0 : quoteStock.Lissectorcd;
                if (subsectorcode != 4 && subsectorcode != 2)
                {
                    tabChange.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// tab行情进入买卖页
        /// </summary>
        private void ShowSell()
        {
            // In STAR-market mode the view model handles the switch itself and the selected tab
            // stays as it is; otherwise selecting index 1 raises tabChange_SelectionChanged, which
            // builds the sell control on the first visit and puts the view model into sell mode.
            if (BySellViewModel.Instance().IsKCTrade)
            {
                BySellViewModel.Instance().KCMCExecuteChanged();
            }
            else
            {
                tabChange.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// 返回有行情
        /// </summary>
        /// <param name="stock"></param>
        private void KLineBackEvent(StockViewModel stock)
        {
            //显示出行情tab和交易区域
            StockQuota.Visibility = Visibility.Visible;
            //隐藏K线图
            kLine.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The chart and the quote list share column 0 of the middle row, so exactly one of them is
        /// visible at a time; KLineBackEvent swaps them back.
        /// </summary>
        private void KLineMaxShow()
        {
            //隐藏行情tab和交易区域
            StockQuota.Visibility = Visibility.Collapsed;
            //显示K线图
            kLine.Visibility = Visibility.Visible;
            // Both notifications are raised with true here; btnKLinehuanyan_Click raises the same
            // two with false.
            CommEventHelper.Instance().DoShouSuoQuest(true);
            CommEventHelper.Instance().DoKLineShouSuoQuest(true);
        }

        /// <summary>
        /// The type and tradeType arguments do not change the toast, which always carries the
        /// success title and the given message.
        /// </summary>
        private void TradeHandelEvent(int type, int tradeType, string msg)
        {
            ToastPopUp toast = new ToastPopUp("交易成功", msg, NotificationType.Success);
            // Blocks the calling thread for 200 ms before the toast appears.
            System.Threading.Thread.Sleep(200);
            toast.Show();
        }
        /// <summary>
        /// Raised after a password change succeeds, so the user must log in again with the new
        /// password.
        /// </summary>
        private void UpdatePwsSussEvent()
        {
            // Unsubscribing first stops the singletons and the static showKLine event from
            // calling into this window after it has closed, and lets it be freed.
            CommHelper.Instance().UpdatePwsSussEvent -= UpdatePwsSussEvent;
            CommHelper.Instance().TradeHandelEvent -= TradeHandelEvent;
            QuotaTabControlViewModel.Instance().ChangeContractHandle -= OnStockSelected;
            QuotaTabControl.showKLine -= KLineMaxShow;
            CommHelper.Instance().ShowSellEvent -= ShowSell;
            CommEventHelper.Instance().KLineBackEvent -= KLineBackEvent;
            CommHelper.Instance().SelectStockEventTab -= DoubleClick;
            // The login window is shown before Close so another window is already open when this
            // one goes away.
            Login login = new Login();
            login.Show();
            this.Close();
        }


        /// <summary>
        /// Keys typed into an input field are left alone, so entering prices or passwords in the
        /// trade forms never opens the lookup window.
        /// </summary>
        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                LogHelper.Info("进入按键精灵");
                var focusElement = Keyboard.FocusedElement;
                if (focusElement is TextBox || focusElement is PasswordBox)
                {
                    return;
                }
                // Main-row digits, letters, numpad digits and ImeProcessed (keys held by an input
                // method) open the lookup; all other keys such as arrows or F-keys are ignored.
                if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.A && e.Key <= Key.Z) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.ImeProcessed)
                {
                    StockLookUpWindow lookUpWindow = new StockLookUpWindow();
                    lookUpWindow.Owner = this;
                    lookUpWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                    lookUpWindow.StockLookUp.TextBox.Focus();
                    lookUpWindow.StockLookUp.TextBox.Text = "";
                    // When maximized the lookup is placed against the primary monitor's right
                    // edge: for a 1920-pixel monitor and a 300-pixel lookup window, Left = 1920 -
                    // 300 - 10 = 1610; otherwise it is aligned 10 pixels inside this window's
                    // right edge and 70 pixels below its top.
                    double width = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
                    if (this.WindowState == WindowState.Maximized)
                    {
                        lookUpWindow.Top = 70;
                        lookUpWindow.Left = width - lookUpWindow.Width - 10;
                    }
                    else
                    {
                        lookUpWindow.Top = this.Top + 70;
                        lookUpWindow.Left = this.Left + this.ActualWidth - lookUpWindow.Width - 10;
                    }
                    lookUpWindow.Show();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
            }

        }
        /// <summary>
        /// Cursor position, relative to the window, where the last left press on the title bar
        /// began; DockPanel_MouseMove compares against it.
        /// </summary>
        private Point _previousMousePoint;

        private void UIElement_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _previousMousePoint = e.GetPosition(this);
        }


        /// <summary>
        /// Moves the window from the title bar; when maximized, a drag must first travel at least
        /// 10 pixels on either axis, so a plain click on the bar does not restore the window.
        /// </summary>
        private void DockPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var mousePoint = e.GetPosition(this);
              
                var movedEnough = (Math.Abs(mousePoint.X - _previousMousePoint.X) >= 10 ||
                              Math.Abs(mousePoint.Y - _previousMousePoint.Y) >= 10);
                if (WindowState == WindowState.Maximized & movedEnough)
                {
                    // The restored window's top goes to the cursor's Y so the title bar stays
                    // under the cursor, and its left edge is chosen from the cursor's X; with
                    // MaxWidth 1920 and a saved width of 1300: X = 300 gives Left = 10, X = 700
                    // gives 150, X = 1200 gives 1920 - 1300 - 150 = 470, and X = 1600 gives 620.
                    Top = mousePoint.Y;
                    // MaxWidth here is the screen width written by SetMaxSize, which
                    // MainWindow_OnSizeChanged calls whenever the window is maximized.
                    if (mousePoint.X > 0 && mousePoint.X <= _divideValue)
                    {
                        Left = 10;
                    }
                    else if (mousePoint.X > _divideValue && mousePoint.X <= this.MaxWidth / 2)
                    {
                        Left = _offSetValue;
                    }
                    else if (mousePoint.X > this.MaxWidth / 2 && mousePoint.X < this.MaxWidth - _divideValue)
                    {
                        if (this.MaxWidth - _normalSize.Width >= _offSetValue)
                        {
                            Left = this.MaxWidth - _normalSize.Width - _offSetValue;
                        }
                        else
                        {
                            Left = this.MaxWidth - this._normalSize.Width;
                        }
                    }
                    else
                    {
                        Left = this.MaxWidth - this._normalSize.Width;
                    }
                    // Switching to Normal before DragMove lets the restored window follow the
                    // cursor within the same drag.
                    SwitchMaxAndNomal();
                }
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    try
                    {
                        // DragMove throws InvalidOperationException if the left button is no
                        // longer down, so the exception is caught and only written to the console.
                        DragMove();
                    }
                    catch (Exception we)
                    {
                        Console.WriteLine(we.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Toggles between Maximized and Normal and keeps the two title-bar buttons in step; a
        /// Minimized window is left unchanged.
        /// </summary>
        private void SwitchMaxAndNomal()
        {
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
                StateChange.Visibility = Visibility.Collapsed;
                Huanyuan.Visibility = Visibility.Visible;
            }
            else if (WindowState == WindowState.Normal)
            {
                // The normal size is recorded before maximizing so a later drag restore can place
                // the window using its real width.
                _normalSize = this.RenderSize;
                WindowState = WindowState.Maximized;
                StateChange.Visibility = Visibility.Visible;
                Huanyuan.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 鼠标单击事件  用来关闭按键精灵査询窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StockLookUpWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Called on every left press in the window, the quote list and the two size buttons,
            // so any click outside the lookup window closes it.
            StockLookUpWindow.WindowClose();
        }
        private void State_OnClick(object sender, RoutedEventArgs e)
        {
            if ((StockMessageBox.Show(this, "您确定要退出吗？", "提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes))
            {
                // Environment.Exit ends the whole process at once, including the login and lookup
                // windows, instead of only closing this window.
                System.Environment.Exit(0);
            }
        }
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// Puts the window in the Normal state and shows Huanyuan, whose click maximizes it again.
        /// </summary>
        private void Max_Click(object sender, RoutedEventArgs e)
        {
            StateChange.Visibility = Visibility.Collapsed;
            Huanyuan.Visibility = Visibility.Visible;
            this.WindowState = System.Windows.WindowState.Normal;
        }
        private void Huanyuan_Click(object sender, RoutedEventArgs e)
        {
            _normalSize = this.RenderSize;
            this.WindowState = System.Windows.WindowState.Maximized;
            StateChange.Visibility = Visibility.Visible;
            Huanyuan.Visibility = Visibility.Collapsed;
        }
       
        /// <summary>
        /// Tab contents are created on first selection: choosing the cancel tab (3) the first time
        /// adds a UCOrderCancel to Chedan, runs the three order queries and records 3 in Indexs;
        /// every later visit takes the early branch, skips creation and only reruns the queries.
        /// </summary>
        private void tabChange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = 0;                
                index = tabChange.SelectedIndex;
                // On a repeat visit tabs 0 and 1 reset the buy or sell mode, tab 2 also reselects
                // the stored STAR-market stock in the quote list, and every other index, the query
                // and transfer tabs included, reruns the three order queries.
                if (Indexs.Contains(index))
                {
                    if (index == 0)
                    {
                        BySellViewModel.Instance().SetBuySell(true);
                    }
                    else if (index == 1)
                    {
                        BySellViewModel.Instance().SetBuySell(false);
                    }
                    else if (index == 2)
                    {
                        BySellViewModel.Instance().SetBuySellCK();
                        // With no STAR-market stock code stored there is nothing to reselect, so
                        // the quote list selection stays as it is.
                        if (string.IsNullOrEmpty(BySellViewModel.Instance().StockCodeKC))
                        {
                            return;
                        }
                        var quotaTabControlViewModel = QuotaTabControlViewModel.Instance();
                        var stock = quotaTabControlViewModel.Stocks.FirstOrDefault(x => x.StockCode == BySellViewModel.Instance().StockCodeKC);
                        if (stock != null)
                        {
                            quotaTabControlViewModel.StockSelectItem = stock;
                            CommEventHelper.Instance().DoSelectStockEvent(stock);
                        }
                    }
                    else
                        {
                            OrderViewModel.Instance().SelectOrderAll();
                            PotionViewModel.Instance().SelectOrderAll();
                            TradeViewModel.Instance().SelectOrderAll();
                        }
                    return;
                }            
            switch (index)
            {
                case 0:
                    // The buy, sell and STAR-market tabs each get their own UCBuySellControl; the
                    // mode set on the shared BySellViewModel decides how the controls behave.
                    UCBuySellControl buyControl = new UCBuySellControl();
                    buyControl.Margin = new Thickness(0, -2, 0, 0);
                    buy.Children.Add(buyControl);
                    BySellViewModel.Instance().SetBuySell(true);
                    break;
                case 1:
                    UCBuySellControl sellControl = new UCBuySellControl();
                    sellControl.Margin = new Thickness(0, -2, 0, 0);
                    Sell.Children.Add(sellControl);
                    BySellViewModel.Instance().SetBuySell(false);
                    break;
                case 2:
                    UCBuySellControl kcSell = new UCBuySellControl();
                    kcSell.Margin = new Thickness(0, -2, 0, 0);
                    KCSell.Children.Add(kcSell);
                    BySellViewModel.Instance().SetBuySellCK();
                    break;
                case 3:
                    UCOrderCancel uCOrderCancel = new UCOrderCancel();
                    Chedan.Children.Add(uCOrderCancel);
                    OrderViewModel.Instance().SelectOrderAll();
                    PotionViewModel.Instance().SelectOrderAll();
                    TradeViewModel.Instance().SelectOrderAll();
                    break;
                case 4:
                    UCSelectInfo uCSelectInfo = new UCSelectInfo();
                    Select.Children.Add(uCSelectInfo);
                    break;
                case 5:
                    BankTransfer control = new BankTransfer();
                    yqzhuanzhang.Children.Add(control);
                    break;
                default:
                    break;
            }
            // The index is recorded after the switch, so any index, including one that matched no
            // case, is treated as already built on the next visit.
            Indexs.Add(index);         
        }        
        /// <summary>
        /// 双击显示股票K线图
        /// </summary>
        /// <param name="stock"></param>
        public void OnStockSelected(StockViewModel stock)
        {
            // Raised through ChangeContractHandle; it switches the quote tabs to index 1, selects
            // and scrolls to the stock, then feeds the matching quote-list entry, which may be
            // null, to the trade view model as a quotation.
            StockQuota.AllStockQuota.SelectedIndex = 1;
            StockQuota.AllStockData.SelectedItem = stock;
            StockQuota.AllStockData.ScrollIntoView(stock);
            // Moving focus to the tab control keeps a text box from holding focus, so the next
            // keystroke reaches MainWindow_KeyDown and opens the lookup.
            tabChange.Focus();
            var model = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == stock.StockCode);
            BySellViewModel.Instance().SetQuotationEntity(model, false);
            stockItem = stock;
            // Removing before adding keeps a single Tick handler however many times a stock is
            // selected.
            dispatcherTimer.Tick -= dispatcherTimer_Tick;
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            // The double-click notification is delayed 500 ms and sent once for the most recently
            // selected stock, because the tick stops the timer after raising it.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            dispatcherTimer.Start();
        }
        private StockViewModel stockItem;
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (stockItem != null)
            {
                CommEventHelper.Instance().DoMouseDoubleClick(stockItem);
                this.dispatcherTimer.Stop();
            }
        }
        /// <summary>
        /// Every maximize passes through here, setting MaxWidth and MaxHeight to the primary
        /// screen's maximized size; DockPanel_MouseMove uses MaxWidth for its position bands.
        /// </summary>
        private void MainWindow_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (WindowState.Equals(WindowState.Maximized))
            {
                // Since this runs on each size change, it sets the button visibility that remains
                // while the window is maximized, as SwitchMaxAndNomal and Huanyuan_Click do.
                StateChange.Visibility = Visibility.Visible;
                Huanyuan.Visibility = Visibility.Collapsed;
                SetMaxSize();
                QuotaTabControl.showMin(false);
            }
            else
            {
                QuotaTabControl.showMin(true);
            }
        }

        /// <summary>
        /// Collapses the trade tabs to zero height, shrinks the bottom row from 370 to 100 pixels
        /// and shows the fund strip, whose button calls trademax_Click to undo every step.
        /// </summary>
        private void trademin_Click(object sender, RoutedEventArgs e)
        {
            this.fundInfo.Visibility = Visibility.Visible;
            tradeInfo.Height = new GridLength(0);
            Trade.Height = new GridLength(100);
            ServerHelper.IsShowTh = true;
            CommEventHelper.Instance().DoShowMinOrMax(true);
        }
        private void trademax_Click(object sender, RoutedEventArgs e)
        {
            // 370 is the bottom row's starting height from the XAML.
            this.Trade.Height = new GridLength(370);
            tradeInfo.Height = new GridLength(1, GridUnitType.Star);
            this.fundInfo.Visibility = Visibility.Collapsed;
            ServerHelper.IsShowTh = false;
            CommEventHelper.Instance().DoShowMinOrMax(false);
        }
      
        /// <summary>
        /// ShowDialog blocks until the password window closes; a successful change comes back
        /// through UpdatePwsSussEvent.
        /// </summary>
        private void btnModifyPwd_Click(object sender, RoutedEventArgs e)
        {
            StockModifyPwdWindow win = new StockModifyPwdWindow();
            win.ShowDialog();
        }  
        private void btnGridMax_Click(object sender, RoutedEventArgs e)
        {
            SetMaxSize();
        }
        private void btnGridHuanyuan_Click(object sender, RoutedEventArgs e)
        {
            
        }
         
        private void btnKLineMax_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnKLinehuanyan_Click(object sender, RoutedEventArgs e)
        {
            // Raises the same two notifications as KLineMaxShow, but with false.
            quest.Width = new GridLength(2, GridUnitType.Star);
            CommEventHelper.Instance().DoShouSuoQuest(false);
            CommEventHelper.Instance().DoKLineShouSuoQuest(false);
        }

        /// <summary>
        /// Uses the primary screen's maximized dimensions, so on a multi-monitor setup the cap
        /// always follows the primary monitor.
        /// </summary>
        public void SetMaxSize()
        {
            this.MaxHeight = System.Windows.SystemParameters.MaximizedPrimaryScreenHeight;
            this.MaxWidth = System.Windows.SystemParameters.MaximizedPrimaryScreenWidth;
        }
        private void ShortCutFind_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            StockLookUpWindow lookUpWindow = new StockLookUpWindow();
            lookUpWindow.Owner = this;
            lookUpWindow.WindowStartupLocation = WindowStartupLocation.Manual;
            lookUpWindow.StockLookUp.TextBox.Focus();
            double width = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
            // The monitor width is overwritten by the window's own width, so placement follows
            // this window: when maximized and at least 1920 wide the lookup sits 10 pixels in from
            // the right, while at 1366 wide it sits 390 pixels in, Left = 1366 - lookup width -
            // 390.
            width = this.ActualWidth;
            if (this.WindowState == WindowState.Maximized)
            {
                lookUpWindow.Top = 70;
                if (width >= 1920)
                {
                    lookUpWindow.Left = width - lookUpWindow.Width - 10;
                }
                else
                {
                    lookUpWindow.Left = width - lookUpWindow.Width - 390;
                }
            }
            else
            {
                lookUpWindow.Top = this.Top + 70;
                lookUpWindow.Left = this.Left + this.ActualWidth - lookUpWindow.Width - 10;
            }
            lookUpWindow.Show();
        }

        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
            // While maximized, moving is left to DockPanel_MouseMove, which restores the window
            // first.
            if (WindowState == WindowState.Maximized)
            {
                return;
            }            
            // A press inside the search box captures the mouse, so a drag starting there does not
            // move the window.
            if (ShortCutFind.IsMouseCaptured)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    DragMove();
                }
                catch (Exception we)
                {
                    Console.WriteLine(we.Message);
                }
            }
        }

        /// <summary>
        /// Toggles the quote list between 12 and 17 point text; 17 is the size set in the XAML, and
        /// only the button for the other size is shown.
        /// </summary>
        private void btnfont_Click(object sender, RoutedEventArgs e)
        {
            btnfont.Visibility = Visibility.Collapsed;
            btnMaxfont.Visibility = Visibility.Visible;
            StockQuota.FontSize = 12;
        }

        private void btnMaxfont_Click(object sender, RoutedEventArgs e)
        {
            btnfont.Visibility = Visibility.Visible;
            btnMaxfont.Visibility = Visibility.Collapsed;
            StockQuota.FontSize = 17;
        }

        /// <summary>
        /// Handles the × button in each account list item, whose Tag holds that item's user name.
        /// </summary>
        private void RemoveUser_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button == null)
            {
                return;
            }
            var userName = button.Tag as string;
            //如果是空 或者是当前选中者 就返回 不处理
            if (string.IsNullOrEmpty(userName))
            {
                return;
            }
            // The account currently shown in the combo box is never removed, so the active login
            // always stays in the list.
            if (txt_UserName.Text == userName)
            {
                return;
            }
            MainViewModel.GetInstance().RemoveUser(userName);
        }
    }
}
