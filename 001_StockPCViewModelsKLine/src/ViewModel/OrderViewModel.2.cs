using MicroMvvm;
using Newtonsoft.Json;
using StockPC.Models;
using StockPC.ViewModelsKLine.Comm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utilities;

namespace StockPC.ViewModelsKLine.ViewModel
{
    /// <summary>
    /// 委托数据
    /// </summary>
    public class OrderViewModel : ObservableObject
    {
        #region 单例

        static OrderViewModel()
        {
        }
        /// <summary>
        /// Lazily creates the single shared instance on first call. There is no locking, so two
        /// threads calling this at the same moment could each build one.
        /// </summary>
        public static OrderViewModel Instance()
        {
            if (_Instance == null)
                _Instance = new OrderViewModel();
            return _Instance;
        }
        private static OrderViewModel _Instance = null;
        private OrderViewModel()
        {
        }
        #endregion


        private OrderModelViewModel _SelectItem;

        public OrderModelViewModel SelectItem
        {
            get { return _SelectItem; }
            set
            {
                if (_SelectItem != value)
                {
                    _SelectItem = value;
                    this.RaisePropertyChanged("SelectItem");
                }
            }
        }

        /// <summary>
        /// Starts as an empty collection, not null, so bindings have something to show before any
        /// orders arrive.
        /// </summary>
        private ObservableCollection<OrderModelViewModel> _orders = new ObservableCollection<OrderModelViewModel>();
        /// <summary>
        /// 委托
        /// </summary>
        public ObservableCollection<OrderModelViewModel> Orders
        {
            get { return _orders; }
            set
            {
                if (_orders != value)
                {
                    _orders = value;
                    this.RaisePropertyChanged("Orders");
                }
            }
        }
        private OrderModelViewModel _CannelSelectItem;
        /// <summary>
        /// 选中项
        /// </summary>
        public OrderModelViewModel CannelSelectItem
        {
            get { return _CannelSelectItem; }
            set
            {
                if (_CannelSelectItem != value)
                {
                    _CannelSelectItem = value;
                    this.RaisePropertyChanged("CannelSelectItem");
                }
            }
        }

        /// <summary>
        /// Holds the orders that may still be cancelled. Cancel-all walks this list and sends one
        /// request per entry.
        /// </summary>
        private ObservableCollection<OrderModelViewModel> _Cannelorders = new ObservableCollection<OrderModelViewModel>();
        /// <summary>
        /// 可撤委托
        /// </summary>
        public ObservableCollection<OrderModelViewModel> CannelOrders
        {
            get { return _Cannelorders; }
            set
            {
                if (_Cannelorders != value)
                {
                    _Cannelorders = value;
                    this.RaisePropertyChanged("CannelOrders");
                }
            }
        }
        private ObservableCollection<OrderModelViewModel> _Historyorders = new ObservableCollection<OrderModelViewModel>();
        /// <summary>
        /// 历史委托
        /// </summary>
        public ObservableCollection<OrderModelViewModel> Historyorders
        {
            get { return _Historyorders; }
            set
            {
                if (_Historyorders != value)
                {
                    _Historyorders = value;
                    this.RaisePropertyChanged("Historyorders");
                }
            }
        }
        /// <summary>
        /// A new RelayCommand is built on every get. It always reports executable, and the real
        /// checks run inside the handler.
        /// </summary>
        public ICommand CannelOrderCommand
        {
            get
            {
                Action action = new Action(CannelOrderExecuteChanged);
                RelayCommand cmd = new RelayCommand(action, CannelOrderCanExecuteChanged);
                return cmd;
            }
        }
        /// <summary>
        /// Cancels the selected order after confirmation. Only orders in the NO_DEAL or PA_DEAL
        /// state pass the check; anything else is rejected before a request is built.
        /// </summary>
        public void CannelOrderExecuteChanged()
        {
            if (this.CannelSelectItem == null)
            {
                StockMessageBox.Show("请选择撤单项", "操作提示 ", System.Windows.MessageBoxButton.OK);
                return;
            }
            if (this.CannelSelectItem.State != (int)EntrustStatus.NO_DEAL && this.CannelSelectItem.State != (int)EntrustStatus.PA_DEAL)
            {
                StockMessageBox.Show("当前选中项委托状态不可撤", "操作提示 ", System.Windows.MessageBoxButton.OK);
                return;
            }
            else
            {
                // This request sets no serialNum, unlike the cancel-all path, so only code, userId
                // and delegateId go out.
                RequestCannelOrdelModel rcm = new RequestCannelOrdelModel();
                rcm.code = (int)Command.CANCEL_DELEGATE_REQ;
                CannelOrderInfo info = new CannelOrderInfo();
                info.delegateId = CannelSelectItem.DelegateId;
                info.userId = UserInfoHelper.UserId;
                rcm.data = info;
                if (StockMessageBox.Show("是否确认撤销此笔委托？", "撤单确认", System.Windows.MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // The message is sent only when the user presses OK. Cancel leaves the built
                    // request unused.
                    ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(rcm));
                }
            }
        }
        public ICommand CannelALLOrderCommand
        {
            get
            {
                Action action = new Action(CannelALLOrderExecuteChanged);
                RelayCommand cmd = new RelayCommand(action, CannelOrderCanExecuteChanged);
                return cmd;
            }
        }
        /// <summary>
        /// Cancels every order in CannelOrders with a single confirmation. A null or empty list
        /// shows a notice and sends nothing.
        /// </summary>
        public void CannelALLOrderExecuteChanged()
        {
            if (CannelOrders == null || CannelOrders.Count <= 0)
            {
                StockMessageBox.Show("没有可撤的数据", "操作提示 ", System.Windows.MessageBoxButton.OK);
                return;
            }
            if (StockMessageBox.Show("确认撤销所有委托？", "操作提示  ", System.Windows.MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                foreach (OrderModelViewModel om in CannelOrders)
                {
                    RequestCannelOrdelModel rcm = new RequestCannelOrdelModel();
                    rcm.code = (int)Command.CANCEL_DELEGATE_REQ;
                    CannelOrderInfo info = new CannelOrderInfo();
                    info.delegateId = om.DelegateId;
                    info.userId = UserInfoHelper.UserId;
                    // Creates a shared GUID once if none exists yet. Every request in this loop
                    // then carries the same serialNum.
                    if (string.IsNullOrEmpty(ServerHelper.GuidString))
                    {
                        ServerHelper.GuidString = System.Guid.NewGuid().ToString();
                    }
                    rcm.serialNum = ServerHelper.GuidString;
                    rcm.data = info;
                    // Requests are sent one by one without waiting for replies. If sendMessage
                    // throws partway through, the remaining orders are not sent.
                    ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(rcm));
                }
            }
        }
        public bool CannelOrderCanExecuteChanged()
        {
            return true;
        }
    }
}
