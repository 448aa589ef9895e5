/*
 * Drives a tabbed quote panel whose tabs 0 to 4 hold the index grid, the all-stocks grid, two
 * segment grids and the watchlist grid, all bound to the shared QuotaTabControlViewModel instance.
 * A 200 ms timer started on Loaded reads, through the Dispatcher, which rows of the active grid
 * are realized and on screen. It keeps the model's QuotesSubscribed set in step by sending type 1
 * subscribe and type 2 unsubscribe lists through the ScoketManager instance, while index codes go
 * once as type 3. The static _stockCode, the selected stock, is never unsubscribed by the timer.
 * Column-header clicks sort the list named by gridname, which tab changes keep current, and grid
 * clicks, the context menu and a one-shot startup timer pass stocks on to CommEventHelper, the
 * order ticket or ServerHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Policy;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.Comm;
using StockPC.ViewModelsKLine.ViewModel;
using StockPC.WebScoketKLine;
using System.Windows.Threading;
using Utilities;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// QuotaTabControl.xaml 的交互逻辑
    /// </summary>
    public partial class QuotaTabControl : UserControl
    {
        /// <summary>
        /// Name of the list that the column sorts act on. It starts as "IndexData" to match tab 0
        /// and is rewritten by Item_SelectionChanged, so a sort always targets the tab in view.
        /// </summary>
        private string gridname = "IndexData";

        public delegate void showhandle(bool isMin);

        /// <summary>
        /// Static, so one event serves every instance: each constructor adds its own Min handler,
        /// and a single showMin call reaches all panels.
        /// </summary>
        public static event showhandle show;

        public delegate void showKLinehandle();

        /// <summary>
        /// Raised through showkLine by each grid's click handler just before the clicked stock is
        /// handed to CommEventHelper.
        /// </summary>
        public static event showKLinehandle showKLine;

        /// <summary>
        /// The null check covers the case where no panel has been constructed yet and the event has
        /// no handlers.
        /// </summary>
        public static void showMin(bool isMin)
        {
            if (show != null)
                show(isMin);
        }

        public static void showkLine()
        {
            if (showKLine != null)
                showKLine();
        }

        /// <summary>
        /// One-shot timer started by UserControl_Loaded that hands the first stock of the
        /// all-stocks grid on once that grid has rows, then stops itself.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        public QuotaTabControl()
        {
            // Must run first: the named controls AllStockQuota, AllStockData and the other grids
            // are only created by InitializeComponent, and the lines below touch them.
            InitializeComponent();
            // The model is the shared instance, so every panel and every other user of Instance()
            // sees the same lists and the same QuotesSubscribed set.
            _quotaModel = QuotaTabControlViewModel.Instance();
            DataContext = _quotaModel;
            this.Loaded += AllStockQuota_Loaded;
            this.Unloaded += AllStockQuota_Unloaded;
            this.AllStockQuota.SelectionChanged += new SelectionChangedEventHandler(Item_SelectionChanged);
            this.AllStockQuota.SelectionChanged += Item_SelectionChanged;
            // Both helpers' SelectStockEvent lead to SelectStock, so a stock picked in either
            // place is shown here.
            CommEventHelper.Instance().SelectStockEvent += SelectStock;
            CommHelper.Instance().SelectStockEvent += SelectStock;
            // Set in the constructor, before Loaded can start the timer, because every tick calls
            // through manager.
            manager = ScoketManager.GetInstance();
            show += Min;
        }

        /// <summary>
        /// True lets the four stock grids show a horizontal scroll bar when their columns overflow;
        /// false, the default, hides it. IndexData is never changed here.
        /// </summary>
        public void Min(bool isMin = false)
        {
            if (isMin)
            {
                AllStockData.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                SMEData.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                GMEData.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                OptStockData.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            }
            else
            {
                AllStockData.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                SMEData.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                GMEData.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                OptStockData.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
        }
        /// <summary>
        /// 选中股票
        /// </summary>
        /// <param name="stock"></param>
        private void SelectStock(StockViewModel stock)
        {
            // A null stock does nothing, so callers can raise the event without a selection.
            if (stock == null) return;
            // Always switches to tab 1, the all-stocks grid, whichever tab was open; the tab
            // change also runs Item_SelectionChanged, which sets gridname to "AllStockData".
            AllStockQuota.SelectedIndex = 1;
            // Bringing the row on screen lets the next timer tick count it among the visible rows
            // and subscribe it if it falls within the 50-row window.
            AllStockData.ScrollIntoView(stock);
            BySellViewModel.Instance().SetQuotationEntity(stock, false);
        }

        private void Item_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reads the tab control's SelectedIndex rather than the event args, so
            // SelectionChanged events that bubble up from the inner DataGrids leave gridname as it
            // was. An index outside 0 to 4, such as -1 with no tab selected, also leaves it
            // unchanged.
            if (AllStockQuota.SelectedIndex == 0)
            {
                gridname = "IndexData";
            }
            if (AllStockQuota.SelectedIndex == 1)
            {
                gridname = "AllStockData";
            }
            if (AllStockQuota.SelectedIndex == 1)
            {
                gridname = "AllStockData";
            }
            if (AllStockQuota.SelectedIndex == 2)
            {
                gridname = "SMEData";
            }
            if (AllStockQuota.SelectedIndex == 3)
            {
                gridname = "GMEData";
            }
            if (AllStockQuota.SelectedIndex == 4)
            {
                gridname = "OptStockData";
            }
        }


        /// <summary>
        /// 发送订阅给websoket
        /// </summary>
        public void SubscribeIndices()
        {
            //订阅指数行情
            if (_quotaModel.IndexListTemp.Count > 0)
            {
                // The index codes are copied into a new list, and that list, not the model's
                // collection, is what gets sent.
                List<string> indexList = new List<string>();
                foreach (string code in _quotaModel.IndexListTemp)
                {
                    indexList.Add(code);
                }
                // Type 3 is used only for index codes. SubscribeIndices runs once, on the first
                // tick, because of the indexSubscribed flag.
                manager.SendSubscribeInfo(3, indexList);
            }
        }

        /// <summary>
        /// Shared socket manager; the timer reads and resets its IsReattached flag and sends every
        /// subscribe and unsubscribe list through it.
        /// </summary>
        public ScoketManager manager;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, which
        /// is why the handler wraps every grid access in Dispatcher.Invoke.
        /// </summary>
        private System.Timers.Timer subscribeTimer;

        /// <summary>
        /// 数据加载完毕，处理行情订阅
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AllStockQuota_Loaded(object sender, RoutedEventArgs e)
        {
            //Timer每隔一段时间，Elapsed事件会发生
            subscribeTimer = new System.Timers.Timer(200); // 200毫秒
            //Elapsed表示当间隔时间已到时发生的事件
            subscribeTimer.Enabled = true;
            // With a 200 ms interval the handler rescans the visible rows about five times a
            // second, so scrolling is followed closely.
            subscribeTimer.Elapsed += subscribeTimer_Elapsed;

            subscribeTimer.Start();


        }

        /// <summary>
        /// Loaded builds a new timer, so the one of this load is released here and no longer sends
        /// subscriptions.
        /// </summary>
        private void AllStockQuota_Unloaded(object sender, RoutedEventArgs e)
        {
            subscribeTimer.Dispose();
        }

        /// <summary>
        /// False until the first tick has sent the index subscription through SubscribeIndices. It
        /// is never reset, so after a reconnect the indices are resent only through the
        /// IsReattached branch.
        /// </summary>
        private bool indexSubscribed;

        /// <summary>
        /// 1 while a tick runs. A tick that finds it set returns at once, so two ticks never touch
        /// QuotesSubscribed together when the UI thread holds one up for more than 200 ms.
        /// </summary>
        private int ticking;

        /// <summary>
        /// 添加订阅股票
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void subscribeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (System.Threading.Interlocked.CompareExchange(ref ticking, 1, 0) != 0)
                return;
            // Any exception in a tick is logged in the catch below, and the timer keeps firing, so
            // the next tick starts again from the model's current state.
            try
            {
                if (!indexSubscribed)
                {
                    SubscribeIndices();
                    indexSubscribed = true;
                }
                //重连订阅
                if (manager.IsReattached)
                {
                    // After a reconnect, everything in QuotesSubscribed and all index codes are
                    // resent. QuotesSubscribed is then cleared, so the scan below treats every
                    // visible row as new and subscribes it again, while codes that have left the
                    // screen are dropped without an unsubscribe message.
                    if (_quotaModel.QuotesSubscribed.Count > 0)
                        manager.SendSubscribeInfo(1, _quotaModel.QuotesSubscribed);
                    //订阅指数行情
                    if (_quotaModel.IndexListTemp.Count > 0)
                        manager.SendSubscribeInfo(3, _quotaModel.IndexListTemp);
                    manager.IsReattached = false; _quotaModel.QuotesSubscribed.Clear();
                }

                //获取当前屏幕的股票列表

                int rowIndex = -1;
                //判断要订阅的股票
                List<string> subList = new List<string>();
                // _stockCode is built from the model's selected stock in the same ExchangeCD +
                // StockCode form as the row keys. With nothing selected it keeps its previous
                // value, and being static it is shared by every instance.
                if (_quotaModel.StockSelectItem != null)
                {
                    _stockCode = _quotaModel.StockSelectItem.ExchangeCD +
                                _quotaModel.StockSelectItem.StockCode;
                }

                // Collects every on-screen code this tick, new or already subscribed; the
                // unsubscribe pass below keeps exactly these codes.
                var viewList = new List<string>();

                // Invoke blocks the timer thread until the UI thread has run the lambda, so
                // subList and viewList are complete before they are read below. A return inside
                // the lambda only ends the lambda, not the tick.
                AllStockQuota.Dispatcher.Invoke(() =>
                {
                    // On the index tab no rows are collected and viewList stays empty. The
                    // unsubscribe pass therefore drops every stock in QuotesSubscribed except the
                    // selected one and the position ones, and index subscriptions are left as they
                    // are.
                    if (AllStockQuota.SelectedIndex == 0)
                        return;


                    if (AllStockQuota.SelectedIndex == 1)
                    {

                        if (AllStockData.Items.Count > 0)
                        {

                            // Finds the bottom visible row: the first realized row whose bottom
                            // edge, measured from the grid's top with the header included, reaches
                            // the grid's ActualHeight. Example: a 25 px header, 20 px rows and a
                            // 300 px grid scrolled to the top give row i a bottom of 45 + 20i, and
                            // the first i with 45 + 20i >= 300 is 13. Rows without a container
                            // under virtualization are skipped.
                            for (int i = 0; i < AllStockData.Items.Count; i++)
                            {
                                object item = AllStockData.Items[i];
                                DataGridRow row = (DataGridRow)AllStockData.ItemContainerGenerator.ContainerFromItem(item);
                                if (row == null) continue;
                                if ((row.TransformToVisual(AllStockData).Transform(new Point()).Y + row.ActualHeight) >= AllStockData.ActualHeight)
                                {
                                    rowIndex = i; break;
                                }
                            }
                            // No row reached the bottom edge, so the whole list fits on screen and
                            // the walk starts from the last item.
                            if (rowIndex == -1)
                            {
                                rowIndex = AllStockData.Items.Count - 1;
                                if (rowIndex == -1) return;
                            }
                            // Walks upward at most 50 indexes from the bottom row. In the example
                            // above it visits rows 13 down to 0, 14 rows, and stops when rowIndex
                            // reaches -1. An index with no realized row still uses up one of the
                            // 50 steps.
                            for (var i = 0; i < 50; i++)
                            {
                                if (rowIndex < 0) break;
                                DataGridRow row = (DataGridRow)AllStockData.ItemContainerGenerator.ContainerFromIndex(rowIndex);
                                if (row != null)
                                {
                                    StockViewModel rowStock = row.DataContext as StockViewModel;
                                    if (rowStock != null)
                                    {
                                        // 将变化的行搞成订阅列表
                                        var skStr = "" + rowStock.ExchangeCD + rowStock.StockCode;
                                        // The selected stock is left out here because it is added
                                        // to the sent list separately and never recorded in
                                        // QuotesSubscribed. Codes already in the set are skipped,
                                        // so a code is sent once and not again while it stays on
                                        // screen.
                                        if (!string.Equals(skStr, _stockCode)
                                            && !_quotaModel.QuotesSubscribed.Contains(skStr)
                                        )
                                        {
                                            subList.Add(skStr);//subscribeString
                                            // Recorded at once, so the same code is not sent again
                                            // if it shows up later in this pass or on a later
                                            // tick.
                                            _quotaModel.QuotesSubscribed.Add(skStr);
                                        }
                                        // Added whether new or not; being in viewList is what
                                        // protects an already subscribed code from the unsubscribe
                                        // pass.
                                        viewList.Add(skStr);
                                    }
                                }
                                rowIndex--;
                            }
                        }
                    }
                    else if (AllStockQuota.SelectedIndex == 2)
                    {
                        // Same bottom-row search and 50-row upward walk as the all-stocks tab,
                        // applied to SMEData.
                        if (SMEData.Items.Count > 0)
                        {
                            for (int i = 0; i < SMEData.Items.Count; i++)
                            {
                                object item = SMEData.Items[i];
                                DataGridRow row = (DataGridRow)SMEData.ItemContainerGenerator.ContainerFromItem(item);
                                if (row == null) continue;
                                if ((row.TransformToVisual(SMEData).Transform(new Point()).Y + row.ActualHeight) >= SMEData.ActualHeight)
                                {
                                    rowIndex = i; break;
                                }
                            }
                            if (rowIndex == -1)
                            {
                                rowIndex = SMEData.Items.Count - 1;
                                if (rowIndex == -1) return;
                            }
                            for (var i = 0; i < 50; i++)
                            {
                                if (rowIndex < 0) break;
                                DataGridRow row = (DataGridRow)SMEData.ItemContainerGenerator.ContainerFromIndex(rowIndex);

                                if (row != null)
                                {
                                    StockViewModel rowStock = row.DataContext as StockViewModel;
                                    if (rowStock != null)
                                    {
                                        // 将变化的行搞成订阅列表
                                        var skStr = "" + rowStock.ExchangeCD + rowStock.StockCode;
                                        if (!string.Equals(skStr, _stockCode)
                                            && !_quotaModel.QuotesSubscribed.Contains(skStr)
                                        )
                                        {
                                            subList.Add(skStr);//subscribeString
                                            _quotaModel.QuotesSubscribed.Add(skStr);
                                        }
                                        viewList.Add(skStr);
                                    }
                                }
                                rowIndex--;
                            }
                        }
                    }
                    else if (AllStockQuota.SelectedIndex == 3)
                    {
                        // Same scan again, applied to GMEData.
                        if (GMEData.Items.Count > 0)
                        {

                            for (int i = 0; i < GMEData.Items.Count; i++)
                            {
                                object item = GMEData.Items[i];
                                DataGridRow row = (DataGridRow)GMEData.ItemContainerGenerator.ContainerFromItem(item);
                                if (row == null) continue;
                                if ((row.TransformToVisual(GMEData).Transform(new Point()).Y + row.ActualHeight) >= GMEData.ActualHeight)
                                {
                                    rowIndex = i; break;
                                }
                            }
                            if (rowIndex == -1)
                            {
                                rowIndex = GMEData.Items.Count - 1;
                                if (rowIndex == -1) return;
                            }
                            for (var i = 0; i < 50; i++)
                            {
                                if (rowIndex < 0) break;
                                DataGridRow row = (DataGridRow)GMEData.ItemContainerGenerator.ContainerFromIndex(rowIndex);
                                if (row != null)
                                {
                                    StockViewModel rowStock = row.DataContext as StockViewModel;
                                    if (rowStock != null)
                                    {
                                        // 将变化的行搞成订阅列表
                                        var skStr = "" + rowStock.ExchangeCD + rowStock.StockCode;
                                        if (!string.Equals(skStr, _stockCode)
                                            && !_quotaModel.QuotesSubscribed.Contains(skStr)
                                        )
                                        {
                                            subList.Add(skStr);//subscribeString
                                            _quotaModel.QuotesSubscribed.Add(skStr);
                                        }
                                        viewList.Add(rowStock.ExchangeCD + rowStock.StockCode);
                                    }
                                }
                                rowIndex--;
                            }
                        }
                    }
                    else if (AllStockQuota.SelectedIndex == 4)
                    {

                        // Same scan applied to the watchlist grid OptStockData.
                        if (OptStockData.Items.Count > 0)
                        {
                            for (int i = 0; i < OptStockData.Items.Count; i++)
                            {
                                object item = OptStockData.Items[i];
                                DataGridRow row = (DataGridRow)OptStockData.ItemContainerGenerator.ContainerFromItem(item);
                                if (row == null) continue;
                                if ((row.TransformToVisual(OptStockData).Transform(new Point()).Y + row.ActualHeight) >= OptStockData.ActualHeight)
                                {
                                    rowIndex = i; break;
                                }
                            }
                            if (rowIndex == -1)
                            {
                                rowIndex = OptStockData.Items.Count - 1;
                                if (rowIndex == -1) return;
                            }
                            for (var i = 0; i < 50; i++)
                            {
                                if (rowIndex < 0) break;
                                DataGridRow row = (DataGridRow)OptStockData.ItemContainerGenerator.ContainerFromIndex(rowIndex);
                                if (row != null)
                                {
                                    StockViewModel rowStock = row.DataContext as StockViewModel;
                                    if (rowStock != null)
                                    {
                                        // 将变化的行搞成订阅列表
                                        var skStr = "" + rowStock.ExchangeCD + rowStock.StockCode;
                                        if (!string.Equals(skStr, _stockCode)
                                            && !_quotaModel.QuotesSubscribed.Contains(skStr)
                                        )
                                        {
                                            subList.Add(skStr);//subscribeString
                                            _quotaModel.QuotesSubscribed.Add(skStr);
                                        }
                                        viewList.Add(rowStock.ExchangeCD + rowStock.StockCode);
                                    }
                                }
                                rowIndex--;
                            }
                        }
                    }
                });

                // 自行订阅
                if (subList.Count > 0)
                {
                    // The selected stock is added to every non-empty batch, so it is resubscribed
                    // whenever new rows appear. When nothing is new, nothing is sent at all.
                    if (_stockCode != null) subList.Add(_stockCode);
                    manager.SendSubscribeInfo(1, subList);
                }

                List<string> unsubList = new List<string>();
                // A snapshot, so codes can be removed from QuotesSubscribed inside the loop below
                // without breaking the foreach enumeration.
                List<string> subscribedList = _quotaModel.QuotesSubscribed.ToList();
                List<string> posList = _quotaModel.PositionQuotesSubscribed.ToList();
                if (subscribedList.Count > 0)
                {
                    foreach (string skStr in subscribedList)
                    {
                        if (string.IsNullOrEmpty(skStr)) continue;
                        // A code is dropped only when it is not the selected stock, was not on
                        // screen this tick and is not in PositionQuotesSubscribed. Example:
                        // scrolling down moves a row's code out of the 50-row window, it is absent
                        // from viewList on the next tick, and it is removed from the set and sent
                        // in the type 2 list.
                        if (!string.Equals(skStr, _stockCode)
                            && !viewList.Contains(skStr)
                            && !posList.Contains(skStr)
                            && !_quotaModel.PositionQuotesSubscribed.Contains(skStr)
                            )
                        {
                            _quotaModel.QuotesSubscribed.Remove(skStr);
                            unsubList.Add(skStr);
                        }
                    }
                }
                //反订阅
                if (unsubList.Count > 0)
                {
                    // The log line lists every code unsubscribed in this tick, joined by commas.
                    LogHelper.Info("行情反订阅:" + string.Join(",", unsubList));
                    manager.SendSubscribeInfo(2, unsubList);
                }

            }
            catch (Exception ex)
            {
                // Only logged; the tick is abandoned without rollback, so codes already added to
                // QuotesSubscribed before the failure stay recorded as subscribed.
                LogHelper.Info(ex.ToString());
            }
            finally
            {
                ticking = 0;
            }


        }



        /// <summary>
        /// 当前订阅的股票
        /// </summary>
        public static string _stockCode;




        /// <summary>
        /// MODEL
        /// </summary>
        private QuotaTabControlViewModel _quotaModel;

        /// <summary>
        /// One direction flag per column. Each flag is passed to the sort method before it is
        /// flipped, so clicks on one column alternate false, true, false. The flags are not per
        /// tab, so a column's next direction carries over when the tab changes.
        /// </summary>
        private bool isStockCode = false;
        private bool isStockName = false;
        private bool isChangePct = false;
        private bool isCps = false;
        private bool isChange = false;
        private bool isDsn = false;
        private bool isZs = false;
        private bool isJK = false;
        private bool isZg = false;
        private bool isZd = false;
        private bool isDsm = false;
        private bool isb1p = false;
        private bool isS1p = false;
        private bool isb1 = false;
        private bool iss1 = false;
        private bool isCjlVolume = false;
        private bool isAmplitude = false;
        private bool isTotalMarketValue = false;

        /// <summary>
        /// 所有股票代码排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColCode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // StockCode and StockName sort through Sorting; every other column goes through
            // SortingHttp with a short column key.
            QuotaTabControlViewModel.Instance().Sorting("StockCode", isStockCode, gridname);
            isStockCode = !isStockCode;
            // After any sort the current grid is scrolled back to its first item, and the next
            // timer tick resubscribes the rows that then fill the screen.
            CreateScrollIntoView(gridname);
        }

        private void CreateScrollIntoView(string dataGridName)
        {
            // "IndexData" has no case, so sorting on the index tab never scrolls. The item-count
            // checks keep Items[0] from being read on an empty grid.
            switch (dataGridName)
            {
                case "AllStockData":
                    if (AllStockData.Items.Count > 0)
                    {
                        AllStockData.ScrollIntoView(AllStockData.Items[0]);
                    }
                    break;
                case "SMEData":
                    if (SMEData.Items.Count > 0)
                    {
                        SMEData.ScrollIntoView(SMEData.Items[0]);
                    }
                    break;
                case "GMEData":
                    if (GMEData.Items.Count > 0)
                    {
                        GMEData.ScrollIntoView(GMEData.Items[0]);
                    }
                    break;
                case "OptStockData":
                    if (OptStockData.Items.Count > 0)
                    {
                        OptStockData.ScrollIntoView(OptStockData.Items[0]);
                    }
                    break;
            }
        }

        private void ColName_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuotaTabControlViewModel.Instance().Sorting("StockName", isStockName, gridname);
            isStockName = !isStockName;
            CreateScrollIntoView(gridname);
        }

        /// <summary>
        /// 涨幅
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColChangePct_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Key "cgp"; the pattern is the same for every SortingHttp column below: pass the
            // flag, flip it, scroll to the top.
            QuotaTabControlViewModel.Instance().SortingHttp("cgp", isChangePct, gridname);
            isChangePct = !isChangePct;
            CreateScrollIntoView(gridname);
        }

        /// <summary>
        /// 现价
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColPrice_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuotaTabControlViewModel.Instance().SortingHttp("cp", isCps, gridname);
            isCps = !isCps;
            CreateScrollIntoView(gridname);
        }

        /// <summary>
        /// 涨跌
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColChange_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuotaTabControlViewModel.Instance().SortingHttp("cg", isChange, gridname);
            isChange = !isChange;
            CreateScrollIntoView(gridname);
        }

        /// <summary>
        /// 单笔数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColDsn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuotaTabControlViewModel.Instance().SortingHttp("dsn", isDsn, gridname);
            isDsn = !isDsn;
            CreateScrollIntoView(gridname);
        }

        /// <summary>
        /// 昨收
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColYtp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuotaTabControlViewModel.Instance().SortingHttp("ytp", isZs, gridname);
            isZs = !isZs;
            CreateScrollIntoView(gridname);
        }

        /// <summary>
        ///今开 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColTp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuotaTabControlViewModel.Instance().SortingHttp("tp", isJK, gridname);
            isJK = !isJK;
            CreateScrollIntoView(gridname);
        }

        /// <summary>
        /// 最高
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColTmp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuotaTabControlViewModel.Instance().SortingHttp("tmp", isZg, gridname);
            isZg = !isZg;
            CreateScrollIntoView(gridname);
        }

        /// <summary>
        /// 最低
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColTip_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuotaTabControlViewModel.Instance().SortingHttp("tip", isZd, gridname);
            isZd = !isZd;
            CreateScrollIntoView(gridname);
        }

        /// <summary>
        /// 大单买
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColDsm_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuotaTabControlViewModel.Instance().SortingHttp("dsm", isDsm, gridname);
            isDsm = !isDsm;
            CreateScrollIntoView(gridname);
        }

        private void ColB1p_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuotaTabControlViewModel.Instance().SortingHttp("b1p", isb1p, gridname);
            isb1p = !isb1p;
            CreateScrollIntoView(gridname);
        }

        private void ColS1p_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuotaTabControlViewModel.Instance().SortingHttp("s1p", isS1p, gridname);
            isS1p = !isS1p;
            CreateScrollIntoView(gridname);
        }

        private void ColB1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuotaTabControlViewModel.Instance().SortingHttp("b1", isb1, gridname);
            isb1 = !isb1;
            CreateScrollIntoView(gridname);
        }

        private void ColS1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuotaTabControlViewModel.Instance().SortingHttp("s1", iss1, gridname);
            iss1 = !iss1;
            CreateScrollIntoView(gridname);
        }

        /// <summary>
        /// 成交量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColCjl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This column passes the same "dsn" key as the single-count column but keeps its own
            // direction flag, isCjlVolume.
            QuotaTabControlViewModel.Instance().SortingHttp("dsn", isCjlVolume, gridname);
            isCjlVolume = !isCjlVolume;
            CreateScrollIntoView(gridname);
        }

        /// <summary>
        /// 振幅
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColAmplitude_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuotaTabControlViewModel.Instance().SortingHttp("ap", isAmplitude, gridname);
            isAmplitude = !isAmplitude;
            CreateScrollIntoView(gridname);
        }

        /// <summary>
        /// 总市值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColTmc_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QuotaTabControlViewModel.Instance().SortingHttp("tmc", isTotalMarketValue, gridname);
            isTotalMarketValue = !isTotalMarketValue;
            CreateScrollIntoView(gridname);
        }

        /// <summary>
        /// 看盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IndexData_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Raised from the rows (RowStyle), so header and scroll bar clicks never get here;
            // SelectedItem is null only while no row is selected, and then nothing is raised.
            var stock = IndexData.SelectedItem as StockViewModel;

            if (stock == null) return;
            // showKLine is raised first, then the stock itself goes out through
            // DoMouseDoubleClick; the other four grids repeat this order.
            showkLine();
            CommEventHelper.Instance().DoMouseDoubleClick(stock);
        }

        private void SMEData_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var stock = SMEData.SelectedItem as StockViewModel;

            if (stock == null) return;
            showkLine();
            CommEventHelper.Instance().DoMouseDoubleClick(stock);
            // Its rows are the all-stocks rows, so the order ticket takes it as the selected contract.
            _quotaModel.StockSelectItem = stock;
            _quotaModel.LeftButtonUpCommand.Execute(null);
        }

        private void GMEData_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var stock = GMEData.SelectedItem as StockViewModel;

            if (stock == null) return;
            showkLine();
            CommEventHelper.Instance().DoMouseDoubleClick(stock);
            // Its rows are the all-stocks rows, so the order ticket takes it as the selected contract.
            _quotaModel.StockSelectItem = stock;
            _quotaModel.LeftButtonUpCommand.Execute(null);
        }

        private void OptStockData_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var stock = OptStockData.SelectedItem as StockViewModel;

            if (stock == null) return;
            showkLine();
            CommEventHelper.Instance().DoMouseDoubleClick(stock);
            // Its rows are the all-stocks rows, so the order ticket takes it as the selected contract.
            _quotaModel.StockSelectItem = stock;
            _quotaModel.LeftButtonUpCommand.Execute(null);
        }

        private void AllStockData_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var stock = AllStockData.SelectedItem as StockViewModel;

            if (stock == null) return;
            showkLine();
            CommEventHelper.Instance().DoMouseDoubleClick(stock);
            // The row is StockSelectItem by binding; the command hands it to the order ticket.
            _quotaModel.LeftButtonUpCommand.Execute(null);
        }

        /// <summary>
        /// 控件加载后启动定时器，默认选中第一只股票
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Ticks once a second. Each tick gives up while AllStockData is still empty, so the
            // startup stock is picked as soon as data arrives.
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            dispatcherTimer.Start();
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Items is checked for null and for zero rows before Items[0] is read.
            if (AllStockData.Items == null || AllStockData.Items.Count == 0) return;
            var stock = AllStockData.Items[0] as StockViewModel;
            // Takes the first row in the grid's current order, which may already be sorted.
            CommEventHelper.Instance().DoMouseDoubleClick(stock);
            // The timer stops only after a stock has been handed on, so this runs once.
            dispatcherTimer.Stop();
        }

        /// <summary>
        /// 菜单加载时标记是否为自选股
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextMenu_Loaded(object sender, RoutedEventArgs e)
        {

            // The menu's DataContext is the row's stock; a menu opened elsewhere returns early.
            var menu = sender as ContextMenu;
            if (menu == null) return;
            StockViewModel item = menu.DataContext as StockViewModel;
            if (item == null) return;
            // Matches on StockCode only, not ExchangeCD, against the model's OptList. The flag is
            // reset every time the menu loads, so it follows the current watchlist.
            if (this._quotaModel.OptList.FirstOrDefault(o => string.Equals(o.StockCode, item.StockCode)) == null)
            {
                item.IsOptionalStock = false;
            }
            else
            {
                item.IsOptionalStock = true;
            }

        }

        /// <summary>
        /// 添加或删除自选股
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null) return;
            var stock = item.DataContext as StockViewModel;
            if (stock == null) return;
            // The action is chosen by a substring of the menu item's Name. A name containing
            // neither "AddOpt" nor "DelOpt" leaves the click with no effect.
            if (item.Name.Contains("AddOpt"))
            {
                // Code 4001 is sent for AddOpt items and 4002 for DelOpt items, each with the bare
                // StockCode, without the exchange prefix.
                ServerHelper.SendCommCode1(4001, stock.StockCode);
            }
            else if (item.Name.Contains("DelOpt"))
            {
                ServerHelper.SendCommCode1(4002, stock.StockCode);
            }
        }
    }
}
