using MicroMvvm;
using Newtonsoft.Json;
using StockPC.Models;
using StockPC.ViewModelsKLine.Comm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Utilities;

namespace StockPC.ViewModelsKLine.ViewModel
{
    /// <summary>
    /// 查询内容
    /// </summary>
    public class SelectInfoViewModel : ObservableObject
    {
        /// <summary>
        /// A null value defaults to today in yyyy-MM-dd. The setter accepts any string, and it is
        /// only parsed when a query runs.
        /// </summary>
        private string _BeginTime;
        public string BeginTime
        {
            get
            {
                if (_BeginTime == null)
                {
                    _BeginTime = DateTime.Now.ToString("yyyy-MM-dd");
                }
                return _BeginTime;
            }
            set
            {
                _BeginTime = value;
                RaisePropertyChanged("BeginTime");
            }
        }
        private string _EndTime;
        public string EndTime
        {
            get
            {
                if (_EndTime == null)
                {
                    _EndTime = DateTime.Now.ToString("yyyy-MM-dd");
                }
                return _EndTime;
            }
            set
            {
                _EndTime = value;
                RaisePropertyChanged("EndTime");
            }
        }

        private int _SelectIndex;
        public int SelectIndex
        {
            get { return _SelectIndex; }
            set
            {
                _SelectIndex = value;
                RaisePropertyChanged("SelectIndex");
            }
        }

        /// <summary>
        /// These Visibility fields are public alongside their properties. Writing a field directly
        /// skips the change notice.
        /// </summary>
        public Visibility _ISDate = Visibility.Collapsed;
        public Visibility ISDate
        {
            get { return _ISDate; }
            set
            {
                if (_ISDate == value)
                    return;
                _ISDate = value;
                RaisePropertyChanged("ISDate");
            }
        }


        public Visibility _ISExport = Visibility.Collapsed;
        public Visibility ISExport
        {
            get { return _ISExport; }
            set
            {
                if (_ISExport == value)
                    return;
                _ISExport = value;
                RaisePropertyChanged("ISExport");
            }
        }

        public Visibility _ISChangeType = Visibility.Collapsed;
        public Visibility ISChangeType
        {
            get { return _ISChangeType; }
            set
            {
                if (_ISChangeType == value)
                    return;
                _ISChangeType = value;
                RaisePropertyChanged("ISChangeType");
            }
        }

        public Visibility _LoadVisibility = Visibility.Collapsed;
        public Visibility LoadVisibility
        {
            get { return _LoadVisibility; }
            set
            {
                if (_LoadVisibility == value)
                    return;
                _LoadVisibility = value;
                RaisePropertyChanged("LoadVisibility");
            }
        }

        //选择查询
        public void SelctExecuteChanged()
        {
            // Convert.ToDateTime throws a FormatException for text it cannot parse. Nothing
            // catches it here, so a bad date string fails before any request.
            if (Convert.ToDateTime(EndTime) < Convert.ToDateTime(BeginTime))
            {
                StockMessageBox.Show("结束时间不能小于开始时间", "操作提示", MessageBoxButton.OK);
                return;
            }
            HttpRequestModel hrm = new HttpRequestModel();
            hrm.beginTime = Convert.ToDateTime(BeginTime).ToString("yyyy-MM-dd");
            hrm.endTime = Convert.ToDateTime(EndTime).ToString("yyyy-MM-dd");
            hrm.userId = UserInfoHelper.UserId;
            // The loading indicator is shown before the switch. For an index other than 2, 3, 5 or
            // 6, no query runs and it stays visible.
            LoadVisibility = Visibility.Visible;
            switch (SelectIndex)
            {
                case 2:
                    {
                        Func<HttpRequestModel, string> func = new Func<HttpRequestModel, string>(HttpReqOrderHisData);
                        // BeginInvoke runs the blocking HTTP POST on a thread-pool thread. The
                        // callback also runs off the UI thread, so results are posted back through
                        // the main loop handle.
                        IAsyncResult ar = func.BeginInvoke(hrm, new AsyncCallback(RestOrder), null);
                    }
                    break;
                case 3:
                    {
                        Func<HttpRequestModel, string> func = new Func<HttpRequestModel, string>(HttpReqTraderHisData);
                        IAsyncResult ar = func.BeginInvoke(hrm, new AsyncCallback(ResultTrader), null);
                    }
                    break;
                case 5:
                    {
                        // Copies the reference to the shared static list, not its current
                        // contents.
                        hrm.changeType = ChangetypeList;
                        Func<HttpRequestModel, string> func = new Func<HttpRequestModel, string>(HttpReqFundHisData);
                        IAsyncResult ar = func.BeginInvoke(hrm, new AsyncCallback(ResultFund), null);
                    }
                    break;
                case 6:
                    {
                        Func<HttpRequestModel, string> func = new Func<HttpRequestModel, string>(HttpReqDeliveryHisData);
                        IAsyncResult ar = func.BeginInvoke(hrm, new AsyncCallback(ResultDelivery), null);
                    }
                    break;
            }
        }
        private string HttpReqDeliveryHisData(HttpRequestModel hrm)
        {
            string res = HttpHelper.HttpPost("http://" + ServerHelper.SitePath.IP + ":" + ServerHelper.SitePath.IPPort + "/http/report/queryDeliveryListHistoryReport", JsonConvert.SerializeObject(hrm));
            return res;
        }
        private void ResultDelivery(IAsyncResult ar)
        {
            try
            {
                // The cast works because delegate BeginInvoke returns a remoting AsyncResult,
                // which is how the delegate is recovered for EndInvoke.
                System.Runtime.Remoting.Messaging.AsyncResult result = (System.Runtime.Remoting.Messaging.AsyncResult)ar;
                Func<HttpRequestModel, string> func = (Func<HttpRequestModel, string>)result.AsyncDelegate;
                ResultDeliveryModel str = JsonConvert.DeserializeObject<ResultDeliveryModel>(func.EndInvoke(result));
                // Control passes to the main loop. A failure before this point leaves
                // LoadVisibility visible.
                AppUtils.GetInstance().getMainLoopHandle().Post(ResultMainDelivery, str);
            }
            catch (Exception ex)
            {
                // Exceptions here, including ones rethrown by EndInvoke, are marshalled to the UI
                // thread to show a message box.
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                {
                    MessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
                }));
            }
        }
        /// <summary>
        /// Runs on the main loop. The list is cleared first, so a failed or empty query leaves it
        /// empty rather than showing stale rows.
        /// </summary>
        private void ResultMainDelivery(Object state)
        {
            try
            {
                DeliveryViewModel.Instance().Deliveries.Clear();
                ResultDeliveryModel rmodel = state as ResultDeliveryModel;
                if (rmodel != null)
                {
                    if (rmodel.errorCode == 0)
                    {
                        if (rmodel.data != null && rmodel.data.body != null && rmodel.data.body.Count > 0)
                        {
                            foreach (DeliveryModel info in rmodel.data.body)
                            {
                                DeliveryViewModel.Instance().Deliveries.Add(new DeliveryModelViewModel(info));
                            }
                        }
                        else
                        {
                            StockMessageBox.Show("未查到相关数据", "系统提示", MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        StockMessageBox.Show(rmodel.message, "系统提示", MessageBoxButton.OK);
                    }
                }
                else
                {
                    StockMessageBox.Show("请求数据失败", "系统提示", MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                StockMessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
            }
            // Runs after both success and a caught failure, and hides the loading indicator.
            LoadVisibility = Visibility.Collapsed;
        }
        public string HttpReqFundHisData(HttpRequestModel hrm)
        {
            string res = HttpHelper.HttpPost("http://" + ServerHelper.SitePath.IP + ":" + ServerHelper.SitePath.IPPort + "/http/report/queryFundsRecordHistory", JsonConvert.SerializeObject(hrm));
            return res;
        }
        private void ResultFund(IAsyncResult ar)
        {
            try
            {
                System.Runtime.Remoting.Messaging.AsyncResult result = (System.Runtime.Remoting.Messaging.AsyncResult)ar;
                Func<HttpRequestModel, string> func = (Func<HttpRequestModel, string>)result.AsyncDelegate;
                ResultFundsRecordRes str = JsonConvert.DeserializeObject<ResultFundsRecordRes>(func.EndInvoke(result));
                AppUtils.GetInstance().getMainLoopHandle().Post(ResultMainFund, str);
            }
            catch (Exception ex)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                {
                    MessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
                }));
            }
        }
        private void ResultMainFund(Object obj)
        {
            try
            {
                // Cleared before parsing, so it is empty on error, just as with deliveries.
                JournalAccountViewModel.Instance().Founds.Clear();
                ResultFundsRecordRes rmodel = obj as ResultFundsRecordRes;
                if (rmodel != null)
                {
                    if (rmodel.errorCode == 0)
                    {
                        if (rmodel.data != null && rmodel.data.body != null && rmodel.data.body.Count > 0)
                        {
                            foreach (FundsRecord info in rmodel.data.body)
                            {
                                JournalAccountViewModel.Instance().Founds.Add(new FundsRecordViewMode(info));
                            }
                        }
                        else
                        {
                            StockMessageBox.Show("未查到相关数据", "系统提示", MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        StockMessageBox.Show(rmodel.message, "系统提示", MessageBoxButton.OK);
                    }
                }
                else
                {
                    StockMessageBox.Show("请求数据失败", "系统提示", MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                StockMessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
            }
            LoadVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Unlike the other requests, this one catches its own exception and returns null.
        /// ResultTrader then returns early without posting, so LoadVisibility stays visible.
        /// </summary>
        public string HttpReqTraderHisData(HttpRequestModel hrm)
        {
            try
            {
                string res = HttpHelper.HttpPost("http://" + ServerHelper.SitePath.IP + ":" + ServerHelper.SitePath.IPPort + "/http/report/queryTradeDealRecordHistory", JsonConvert.SerializeObject(hrm));
                return res;
            }
            catch (Exception ex)
            {
                // This runs on a thread-pool thread, not the dispatcher.
                StockMessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
            }
            return null;
        }


        private void ResultTrader(IAsyncResult ar)
        {
            try
            {
                System.Runtime.Remoting.Messaging.AsyncResult result = (System.Runtime.Remoting.Messaging.AsyncResult)ar;
                Func<HttpRequestModel, string> func = (Func<HttpRequestModel, string>)result.AsyncDelegate;
                String jitr = func.EndInvoke(result);
                // An empty or null response ends the query without touching the UI.
                if (string.IsNullOrEmpty(jitr))
                    return;
                ResultHisTradeModel str = JsonConvert.DeserializeObject<ResultHisTradeModel>(jitr);
                AppUtils.GetInstance().getMainLoopHandle().Post(ResultMainTrader, str);
            }
            catch (Exception ex)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                {
                    MessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
                }));
            }
        }
        private void ResultMainTrader(Object obj)
        {
            try
            {
                TradeViewModel.Instance().HistoryTrades.Clear();
                ResultHisTradeModel rmodel = obj as ResultHisTradeModel;
                if (rmodel != null)
                {
                    if (rmodel.errorCode == 0)
                    {
                        if (rmodel.data != null && rmodel.data.body != null && rmodel.data.body.Count > 0)
                        {
                            foreach (TradeInfo info in rmodel.data.body)
                            {
                                TradeViewModel.Instance().HistoryTrades.Add(new TradeModelViewModel(info));
                            }
                        }
                        else
                        {
                            StockMessageBox.Show("未查到相关数据", "系统提示", MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        StockMessageBox.Show(rmodel.message, "系统提示", MessageBoxButton.OK);
                    }
                }
                else
                {
                    StockMessageBox.Show("请求数据失败", "系统提示", MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                StockMessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
            }
            LoadVisibility = Visibility.Collapsed;
        }
        public string HttpReqOrderHisData(HttpRequestModel hrm)
        {
            string res = HttpHelper.HttpPost("http://" + ServerHelper.SitePath.IP + ":" + ServerHelper.SitePath.IPPort + "/http/report/queryTradeDelegateRecordHistory", JsonConvert.SerializeObject(hrm));
            return res;
        }
        private void RestOrder(IAsyncResult ar)
        {
            try
            {
                System.Runtime.Remoting.Messaging.AsyncResult result = (System.Runtime.Remoting.Messaging.AsyncResult)ar;
                Func<HttpRequestModel, string> func = (Func<HttpRequestModel, string>)result.AsyncDelegate;
                ResultHisOrderInfoModel str = JsonConvert.DeserializeObject<ResultHisOrderInfoModel>(func.EndInvoke(result));
                AppUtils.GetInstance().getMainLoopHandle().Post(RestMainOrder, str);
            }
            catch (Exception ex)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                {
                    MessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
                }));
            }
        }
        private void RestMainOrder(Object obj)
        {
            try
            {
                OrderViewModel.Instance().Historyorders.Clear();
                ResultHisOrderInfoModel rmodel = obj as ResultHisOrderInfoModel;
                if (rmodel != null)
                {
                    if (rmodel.errorCode == 0)
                    {
                        if (rmodel.data != null && rmodel.data.body != null && rmodel.data.body.Count > 0)
                        {
                            // Rows are sorted by createTime ascending. That field's type is not
                            // shown here, so the order follows its own comparison.
                            foreach (OrderInfoModel info in rmodel.data.body.OrderBy(x => x.createTime))
                            {
                                OrderViewModel.Instance().Historyorders.Add(new OrderModelViewModel(info));
                            }
                        }
                        else
                        {
                            StockMessageBox.Show("未查到相关数据", "系统提示", MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        StockMessageBox.Show(rmodel.message, "系统提示", MessageBoxButton.OK);
                    }
                }
                else
                {
                    StockMessageBox.Show("请求数据失败", "系统提示", MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is shown here, while the other handlers show the full
                // ToString.
                StockMessageBox.Show(ex.Message.ToString(), "系统提示", MessageBoxButton.OK);
            }
            LoadVisibility = Visibility.Collapsed;
        }

        public bool SelctCanExecuteChanged()
        {
            return true;
        }
        public System.Windows.Input.ICommand SelctCommand
        {
            get
            {
                Action action = new Action(SelctExecuteChanged);
                RelayCommand cmd = new RelayCommand(action, SelctCanExecuteChanged);
                return cmd;
            }
        }
        //导出
        public System.Windows.Input.ICommand ExportCommand
        {
            get
            {
                Action action = new Action(ExportExecuteChanged);
                RelayCommand cmd = new RelayCommand(action, ExportCanExecuteChanged);
                return cmd;
            }
        }
        public void ExportExecuteChanged()
        {
            // Copies the raw FundsRecord objects out of the displayed fund-flow rows for export.
            System.Collections.ObjectModel.ObservableCollection<FundsRecord> orderModels = new System.Collections.ObjectModel.ObservableCollection<FundsRecord>();
            foreach (FundsRecordViewMode found in JournalAccountViewModel.Instance().Founds)
            {
                orderModels.Add(found.found);
            }
            if (orderModels == null)
                return;
            // Exports the fund records under that sheet title. The meaning of 4 is defined by
            // ExportToExcelTemp.
            ExprotHelper.ExportToExcelTemp(orderModels, "资金流水", 4);
        }
        public bool ExportCanExecuteChanged()
        {
            return true;
        }


        public System.Windows.Input.ICommand SelectionChangedCommand
        {
            get
            {
                Action action = new Action(SelectionChangedExecuteChanged);
                RelayCommand cmd = new RelayCommand(action, ExportCanExecuteChanged);
                return cmd;
            }
        }


        /// <summary>
        /// These are static, so they are shared by every SelectInfoViewModel instance.
        /// ChangetypeList supplies the change-type filter for the fund query (index 5).
        /// </summary>
        public static bool IsChecked = false;
        public static List<int> ChangetypeList = new List<int>();
        /// <summary>
        /// Indices 2, 3, 5 and 6 are the ones SelctExecuteChanged queries, and they show the date
        /// range. Only index 5, funds, also shows the change-type picker and the export button.
        /// </summary>
        public void SelectionChangedExecuteChanged()
        {
            if (SelectIndex == 2 || SelectIndex == 3 || SelectIndex == 5 || SelectIndex == 6)
            {
                if (SelectIndex == 5)
                {
                    ISChangeType = Visibility.Visible;
                    ISExport = Visibility.Visible;
                }
                else
                {
                    ISChangeType = Visibility.Collapsed;
                    ISExport = Visibility.Collapsed;
                }
                ISDate = Visibility.Visible;
            }
            else
            {
                ISChangeType = Visibility.Collapsed;
                ISDate = Visibility.Collapsed;
                ISExport = Visibility.Collapsed;
            }
        }
    }
}
