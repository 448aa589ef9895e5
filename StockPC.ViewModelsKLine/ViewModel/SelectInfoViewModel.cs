/*
 * Runs date-range history queries over HTTP and shows the results in other singleton view models;
 * SelectIndex picks the kind of data: 2 orders, 3 trades, 5 fund records, 6 deliveries.
 * SelctExecuteChanged checks the dates, builds one HttpRequestModel, shows the loading indicator
 * and starts the matching request function on a background thread with delegate BeginInvoke. The
 * callback ends that call, deserializes the JSON and posts the result to the main loop handle.
 * There a ResultMain method clears and refills the target collection.
 * SelectionChangedExecuteChanged shows or hides the date, change-type and export controls to match
 * SelectIndex, and the export command writes the current fund rows to Excel.
 */
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using System.Windows;
using StockPC.Models;using Newtonsoft.Json;
using Utilities;using System.Net;using System.IO;
using System.Threading;using StockPC.ViewModelsKLine.Comm;
using System.Runtime.Remoting.Messaging;
using System.Windows.Input;
namespace StockPC.ViewModelsKLine.ViewModel
{
    public class SelectInfoViewModel : ObservableObject
    {
        #region 字段和属性
        /// <summary>
        /// Starts Collapsed; assigning this public field directly raises no change notice, so views
        /// only update when the value is set through ISDate.
        /// </summary>
        public Visibility _ISDate = Visibility.Collapsed;
        private string _BeginTime;

        /// <summary>
        /// The first read with no stored value fills in today's date as yyyy-MM-dd, so a query sent
        /// before the user picks a date covers today; setting null makes the next read default
        /// again.
        /// </summary>
        public string BeginTime
        {
            get {if (_BeginTime == null)
                { _BeginTime = DateTime.Now.ToString("yyyy-MM-dd"); }
                return _BeginTime;
            }
            set
            {
                // The setter raises PropertyChanged even when the value has not changed, unlike
                // the Visibility properties below.
                _BeginTime = value; RaisePropertyChanged("BeginTime");
            }
        }
        private string _EndTime;

        /// <summary>
        /// Defaults to today on first read, the same as BeginTime, so with both untouched the range
        /// is a single day.
        /// </summary>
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
                _EndTime = value; RaisePropertyChanged("EndTime");
            }
        }
        private int _SelectIndex;
        /// <summary>
        /// Selects which query SelctExecuteChanged sends; the setter does not update control
        /// visibility itself, that is done by SelectionChangedCommand.
        /// </summary>
        public int SelectIndex
        { get {return _SelectIndex; }
            set { _SelectIndex = value; RaisePropertyChanged("SelectIndex");
            }
        }
        public Visibility _ISExport = Visibility.Collapsed;
        public Visibility ISDate
        {
            get {return _ISDate ; }
            set
            {
                if (_ISDate == value)
                {
                    return;
                }
                _ISDate = value;
                this.RaisePropertyChanged("ISDate");
            }
        }
        public Visibility ISExport
        {
            get { return _ISExport; }
            set
            {
                if (_ISExport == value)
                {
                    return;
                }
                _ISExport = value;
                this.RaisePropertyChanged("ISExport");
            }
        }
        public Visibility _ISChangeType = Visibility.Collapsed;

        public Visibility ISChangeType
        {
            get { return _ISChangeType; }
            set
            {
                if (_ISChangeType == value)
                {
                    return;
                }
                _ISChangeType = value;
                this.RaisePropertyChanged("ISChangeType");
            }
        }
        /// <summary>
        /// These are static, so every instance of this class shares them.
        /// </summary>
        public static bool IsChecked=false ;
        /// <summary>
        /// Attached to the request as changeType only for fund queries (SelectIndex 5).
        /// </summary>
        public static List<int> ChangetypeList = new List<int>();
        /// <summary>
        /// Set Visible when a query starts; the background callbacks and the result handlers set it
        /// back to Collapsed when they finish or fail.
        /// </summary>
        public Visibility _LoadVisibility = Visibility.Collapsed;
        public Visibility LoadVisibility
        {
            get
            {
                return _LoadVisibility;
            }
            set
            {
                if (_LoadVisibility == value)
                {
                    return;
                }
                _LoadVisibility = value;
                this.RaisePropertyChanged("LoadVisibility");
            }
        }
        #endregion

        #region 查询命令

        public void SelctExecuteChanged()
        {
            // Both strings are parsed with Convert.ToDateTime, so a text that does not parse
            // throws here on the calling thread; equal dates pass, so a one-day range is allowed.
            if (Convert.ToDateTime(EndTime) < Convert.ToDateTime(BeginTime))
            {
                Utilities.StockMessageBox.Show("结束时间不能小于开始时间", "操作提示", MessageBoxButton.OK);
                return;
            }
            HttpRequestModel hrm = new HttpRequestModel();
            // Parsing and reformatting sends both dates as yyyy-MM-dd whatever format the text was
            // typed in.
            hrm.beginTime = Convert.ToDateTime(BeginTime).ToString("yyyy-MM-dd");
            hrm.endTime = Convert.ToDateTime(EndTime).ToString("yyyy-MM-dd");
            hrm.userId = UserInfoHelper.UserId;
            // The indicator is shown before the branch, so a SelectIndex other than 2, 3, 5 or 6
            // starts no request after it has been shown.
            LoadVisibility = Visibility.Visible;
           if(SelectIndex==2)
            {
                // BeginInvoke runs the request on a thread-pool thread; the callback recovers this
                // same delegate from AsyncResult.AsyncDelegate to call EndInvoke and get the
                // response text.
                Func<HttpRequestModel, string> func = HttpReqOrderHisData;
                func.BeginInvoke(hrm, ResultOrder, null);

            }
            else if (SelectIndex == 3)
            {
                Func<HttpRequestModel, string> func = HttpReqTraderHisData;
                func.BeginInvoke(hrm, ResultTrader, null);
            }
            else if (SelectIndex ==5)
            {
                // Fund queries are the only ones that carry changeType; the other requests leave
                // it unset.
                hrm.changeType = ChangetypeList;
                Func<HttpRequestModel, string> func = HttpReqFundHisData;
                func.BeginInvoke(hrm, ResultFund, null);
            }
            else if (SelectIndex == 6)
            {
                Func<HttpRequestModel, string> func = HttpReqDeliveryHisData;
                func.BeginInvoke(hrm, ResultDelivery, null);
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread; the URL is rebuilt from ServerHelper.SitePath on each
        /// call. On an exception it hides the indicator and shows the error through
        /// Dispatcher.Invoke, then returns null, which ResultDelivery treats as an empty response.
        /// </summary>
        private string HttpReqDeliveryHisData(HttpRequestModel hrm)
        {
            string url = "http://" + ServerHelper.SitePath.IP + ":" + ServerHelper.SitePath.IPPort + "/http/report/queryDeliveryListHistoryReport";
            try
            {

                return Utilities.HttpHelper.HttpPost(url, JsonConvert.SerializeObject(hrm));
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    LoadVisibility = Visibility.Collapsed;
                    Utilities.StockMessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
                }));
                return null;
            }
        }
        /// <summary>
        /// Runs as the BeginInvoke callback off the UI thread; a null or empty response only hides
        /// the indicator, with no message, because the request method has already reported any
        /// exception.
        /// </summary>
        private void ResultDelivery(IAsyncResult ar)
        {
            try
            {
                AsyncResult asyncResult = (AsyncResult)ar;
                Func<HttpRequestModel, string> query = asyncResult.AsyncDelegate as Func<HttpRequestModel, string>;
               
                string res = query.EndInvoke(asyncResult);
                if (string.IsNullOrEmpty(res))
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => LoadVisibility = Visibility.Collapsed));
                    return;
                }

                // The result is handed to the main loop handle rather than used here, so
                // ResultMainDelivery changes the Deliveries collection on that loop and not on the
                // thread-pool thread.
                ResultDeliveryModel result = JsonConvert.DeserializeObject<ResultDeliveryModel>(res);
                var handle = AppUtils.GetInstance().getMainLoopHandle();
                handle.Post(ResultMainDelivery, result);

            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    LoadVisibility = Visibility.Collapsed;
                    MessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
                }));
            }


        }
        /// <summary>
        /// Clears Deliveries before looking at the result, so a null result, a server error or an
        /// empty body all leave the list empty. A null state shows "request failed", a nonzero
        /// errorCode shows the server message, and an empty body shows "no data". LoadVisibility is
        /// set after the try/catch, so it is hidden on every outcome of this method.
        /// </summary>
        private void ResultMainDelivery(object state)
        {
            try
            {
                DeliveryViewModel.Instance().Deliveries.Clear();
                var result = state as ResultDeliveryModel;
                if (result != null)
                {
                    if (result.errorCode == 0)
                    {

                        if (result.data != null && result.data.body != null && result.data.body.Count > 0)
                        {
                            foreach (var item in result.data.body)
                            {
                                DeliveryViewModel.Instance().Deliveries.Add(new DeliveryModelViewModel(item));
                            }

                        }
                        else
                        {
                            StockMessageBox.Show("未查到相关数据", "系统提示", MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        StockMessageBox.Show(result.message, "系统提示", MessageBoxButton.OK);
                    }
                }
                else
                {
                    StockMessageBox.Show("请求数据失败", "系统提示", MessageBoxButton.OK);
                }

            }
            catch (Exception ex)
            {
                Utilities.StockMessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
            }
            // Set directly here, whereas the thread-pool paths above set it through
            // Dispatcher.Invoke.
            LoadVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Same pattern as the delivery request, against the funds record endpoint; the body sent
        /// includes ChangetypeList as changeType.
        /// </summary>
        public string HttpReqFundHisData(HttpRequestModel hrm)
        {
            string url = "http://" + ServerHelper.SitePath.IP + ":" + ServerHelper.SitePath.IPPort + "/http/report/queryFundsRecordHistory";
            try
            {

                return Utilities.HttpHelper.HttpPost(url, JsonConvert.SerializeObject(hrm));
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    LoadVisibility = Visibility.Collapsed;
                    Utilities.StockMessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
                }));
                return null;
            }
        }
        /// <summary>
        /// Ends the fund request; an empty response only hides the indicator, otherwise the result
        /// goes to ResultMainFund on the main loop.
        /// </summary>
        private void ResultFund(IAsyncResult ar)
        {
            try
            {
                AsyncResult asyncResult = (AsyncResult)ar;
                Func<HttpRequestModel, string> query = asyncResult.AsyncDelegate as Func<HttpRequestModel, string>;
                string res = query.EndInvoke(asyncResult);
                if (string.IsNullOrEmpty(res))
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => LoadVisibility = Visibility.Collapsed));
                    return;
                }
                ResultFundsRecordRes result = JsonConvert.DeserializeObject<ResultFundsRecordRes>(res);
                var handle = AppUtils.GetInstance().getMainLoopHandle();
                handle.Post(ResultMainFund, result);

            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    LoadVisibility = Visibility.Collapsed;
                    MessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
                }));
            }


        }
        /// <summary>
        /// Refills JournalAccountViewModel.Founds, which is also the list ExportExecuteChanged
        /// reads, so an export always writes the rows of the last fund query.
        /// </summary>
        private void ResultMainFund(object state)
        {
            try
            {
                JournalAccountViewModel.Instance().Founds.Clear();
                var result = state as ResultFundsRecordRes;
                if (result != null)
                {
                    if (result.errorCode == 0)
                    {
                        if (result.data != null && result.data.body != null && result.data.body.Count > 0)
                        {
                            foreach (var item in result.data.body)
                            {
                                JournalAccountViewModel.Instance().Founds.Add(new FundsRecordViewMode(item));
                            }

                        }
                        else
                        {
                            StockMessageBox.Show("未查到相关数据", "系统提示", MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        StockMessageBox.Show(result.message, "系统提示", MessageBoxButton.OK);
                    }
                }
                else
                {
                    StockMessageBox.Show("请求数据失败", "系统提示", MessageBoxButton.OK);
                }

            }
            catch (Exception ex)
            {
                Utilities.StockMessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
            }
            LoadVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Same pattern as the other requests, against the trade record endpoint.
        /// </summary>
        public string HttpReqTraderHisData(HttpRequestModel hrm)
        {
            string url = "http://" + ServerHelper.SitePath.IP + ":" + ServerHelper.SitePath.IPPort + "/http/report/queryTradeDealRecordHistory";
            try
            {
                return Utilities.HttpHelper.HttpPost(url, JsonConvert.SerializeObject(hrm));
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    LoadVisibility = Visibility.Collapsed;
                    Utilities.StockMessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
                }));
                return null;
            }

        }
        /// <summary>
        /// Ends the trade request; an empty response only hides the indicator, otherwise the result
        /// goes to ResultMainTrader on the main loop.
        /// </summary>
        private void ResultTrader(IAsyncResult ar)
        {
            try
            {

                AsyncResult asyncResult = (AsyncResult)ar;
                Func<HttpRequestModel, string> query = asyncResult.AsyncDelegate as Func<HttpRequestModel, string>;
                string res = query.EndInvoke(asyncResult);
                if(string.IsNullOrEmpty(res))
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => LoadVisibility = Visibility.Collapsed));
                    return;
                }
                ResultHisTradeModel result = JsonConvert.DeserializeObject<ResultHisTradeModel>(res);
                var handle = AppUtils.GetInstance().getMainLoopHandle();
                handle.Post(ResultMainTrader, result);

            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    LoadVisibility = Visibility.Collapsed;
                    MessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
                }));
            }


        }
        /// <summary>
        /// Clears and refills TradeViewModel.HistoryTrades with the same three outcomes as
        /// ResultMainDelivery.
        /// </summary>
        private void ResultMainTrader(object state)
        {
            try
            {
                TradeViewModel.Instance().HistoryTrades.Clear();
                var result = state as ResultHisTradeModel;
                if (result != null)
                {
                    if (result.errorCode == 0)
                    {
                        if (result.data != null && result.data.body != null && result.data.body.Count > 0)
                        {
                            foreach (var item in result.data.body)
                            {
                                TradeViewModel.Instance().HistoryTrades.Add(new TradeModelViewModel(item));
                            }

                        }
                        else
                        {
                            StockMessageBox.Show("未查到相关数据", "系统提示", MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        StockMessageBox.Show(result.message, "系统提示", MessageBoxButton.OK);
                    }
                }
                else
                {
                    StockMessageBox.Show("请求数据失败", "系统提示", MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                Utilities.StockMessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
            }
            LoadVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Unlike the other three requests this has no try/catch, so a failed POST throws out of
        /// EndInvoke inside ResultOrder and is reported by its catch.
        /// </summary>
        public string HttpReqOrderHisData(HttpRequestModel hrm)
        {
            string url = "http://" + ServerHelper.SitePath.IP + ":" + ServerHelper.SitePath.IPPort + "/http/report/queryTradeDelegateRecordHistory";
           
                return Utilities.HttpHelper.HttpPost(url, JsonConvert.SerializeObject(hrm));
        }
        /// <summary>
        /// The response text goes straight to the deserializer with no empty check, unlike the
        /// other three callbacks.
        /// </summary>
        private void ResultOrder(IAsyncResult ar)
        {
            try
            {
                AsyncResult asyncResult = (AsyncResult)ar;
                Func<HttpRequestModel, string> query = asyncResult.AsyncDelegate as Func<HttpRequestModel, string>;
                string res = query.EndInvoke(asyncResult);
                ResultHisOrderInfoModel result = JsonConvert.DeserializeObject<ResultHisOrderInfoModel>(res);
                var handle = AppUtils.GetInstance().getMainLoopHandle();
                handle.Post(ResultMainOrder, result);

            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    LoadVisibility = Visibility.Collapsed;
                    MessageBox.Show(ex.ToString(), "系统提示", MessageBoxButton.OK);
                }));
            }


        }
        private void ResultMainOrder(object state)
        {
            try
            {
                // Fills OrderViewModel.Historyorders, not Orders or Tempall, so the live order
                // list and its filter mode are not touched.
                OrderViewModel.Instance().Historyorders.Clear();
                var result = state as ResultHisOrderInfoModel;
                if (result != null)
                {
                    if (result.errorCode == 0)
                    {
                        if (result.data != null && result.data.body != null && result.data.body.Count > 0)
                        {
                            // Rows are sorted by createTime, oldest first, before they are added;
                            // the trade, fund and delivery handlers keep the order the server
                            // sent.
                            foreach (var item in result.data.body.OrderBy(x=>x.createTime))
                            {
                                OrderViewModel.Instance().Historyorders.Add(new OrderModelViewModel(item));
                            }

                        }
                        else
                        {
                            StockMessageBox.Show("未查到相关数据", "系统提示", MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        StockMessageBox.Show(result.message, "系统提示", MessageBoxButton.OK);
                    }
                }
                else
                {
                    StockMessageBox.Show("请求数据失败", "系统提示", MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                // Shows only the exception message here, while the other handlers show the full
                // ToString text.
                Utilities.StockMessageBox.Show(ex.Message.ToString(), "系统提示", MessageBoxButton.OK);
            }
            LoadVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Always true, so the query command is never disabled and every check happens inside
        /// SelctExecuteChanged.
        /// </summary>
        public bool SelctCanExecuteChanged()
        {
            return true;
        }
        #endregion

        #region 查询命令绑定
        public ICommand SelctCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand.
                return new RelayCommand(SelctExecuteChanged, SelctCanExecuteChanged);
            }
        }



        #endregion

        #region 导出命令
        public ICommand ExportCommand
        {
            get
            {
                return new RelayCommand(ExportExecuteChanged, ExportCanExecuteChanged);
            }
        }

        /// <summary>
        /// Does nothing when there are no fund rows. Otherwise it copies the underlying found
        /// record out of each row into a new collection and passes that to the Excel helper
        /// together with the sheet name and a fixed argument of 4.
        /// </summary>
        public void ExportExecuteChanged()
        {
            if (JournalAccountViewModel.Instance().Founds.Count == 0)
                return;
            System.Collections.ObjectModel.ObservableCollection<FundsRecord> records = new System.Collections.ObjectModel.ObservableCollection<FundsRecord>();
            foreach (var item in JournalAccountViewModel.Instance().Founds)
            {
                records.Add(item.found);
            }
            if (records == null)
                return;
            Utilities.ExprotHelper.ExportToExcelTemp(records, "资金流水", 4);
        }
        public bool ExportCanExecuteChanged()
        {
            return true;
        }

        #endregion

        #region 变化命令绑定
        
        public ICommand SelectionChangedCommand
        {
            get
            {
                // Borrows ExportCanExecuteChanged, which always returns true, so this command is
                // also never disabled.
                return new RelayCommand(SelectionChangedExecuteChanged, ExportCanExecuteChanged);
            }
        }

        public void SelectionChangedExecuteChanged()
        {
            // Trace: 5 shows change type, export and dates; 2, 3 and 6 show dates and hide the
            // other two; any other index hides all three.
            if (SelectIndex == 2 || SelectIndex == 3 || SelectIndex == 5||SelectIndex==6)
            {
                if (SelectIndex == 5)
                { this.ISChangeType = Visibility.Visible;
                    this.ISExport = Visibility.Visible;
                }
                else
                {
                    this.ISChangeType = Visibility.Collapsed;
                    this.ISExport = Visibility.Collapsed;
                }
                this.ISDate = Visibility.Visible;
                
            }
            else
            {
                this.ISChangeType = Visibility.Collapsed;
                this.ISDate = Visibility.Collapsed;
                this.ISExport = Visibility.Collapsed;
            }
        }


        #endregion
    }
}
