/*
 * Keeps one shared set of order lists for the views and sends cancel requests to the server as
 * JSON over ServerHelper.tSClient. The single-cancel command acts on CannelSelectItem after a
 * state check and one confirmation. Cancel-all sends one request per item in CannelOrders after a
 * single confirmation. Orders is the list the views show and is always rebuilt from Tempall. The
 * isKCOnly flag records whether that rebuild keeps only stocks whose quote entry has sector code 4
 * or 2. SelectOrderAll and SelectOrderKC switch the mode, and RecDoMethod reapplies the current
 * mode after Tempall has changed.
 */
using MicroMvvm;
using StockPC.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using StockPC.ViewModelsKLine.Comm ;
using StockPC.ViewModelsKLine.Enum;
using Newtonsoft.Json;
using  Utilities;

namespace StockPC.ViewModelsKLine.ViewModel
{
    /// <summary>
    /// 委托信息
    /// </summary>
    public class OrderViewModel : ObservableObject
    {
        /// <summary>
        /// Created on the first call to Instance() and returned by every later call.
        /// </summary>
        private static OrderViewModel _Instance;

        private OrderModelViewModel _SelectItem;


        /// <summary>
        /// Order the single-cancel command acts on; while it is null that command only shows a
        /// prompt.
        /// </summary>
        private OrderModelViewModel _CannelSelectItem;

        public static OrderViewModel Instance()
        {
            if (_Instance == null)
            {
                _Instance = new OrderViewModel();
            }
            return _Instance;
        }
        /// <summary>
        /// Private, so the only instance is the one handed out by Instance().
        /// </summary>
        private OrderViewModel() { }

        /// <summary>
        /// Filter methods rebuild this collection in place with Clear and Add, so the Orders
        /// property itself does not change and bindings see item changes only.
        /// </summary>
        private ObservableCollection<OrderModelViewModel> _orders = new ObservableCollection<OrderModelViewModel>();

        /// <summary>
        /// The list that cancel-all walks; items that are only in Orders are not cancelled.
        /// </summary>
        private ObservableCollection<OrderModelViewModel> _Cannelorders = new ObservableCollection<OrderModelViewModel>();

        private ObservableCollection<OrderModelViewModel> _Historyorders = new ObservableCollection<OrderModelViewModel>();

        /// <summary>
        /// Full unfiltered list that the filter methods copy from; changes to it reach Orders only
        /// through RecDoMethod or a mode switch.
        /// </summary>
        public List<OrderModelViewModel> Tempall = new List<OrderModelViewModel>();


        public OrderModelViewModel SelectItem
        {
            get { return _SelectItem; }
            set
            {
                if (_SelectItem != value)
                {
                    _SelectItem = value;
                    RaisePropertyChanged("SelectItem");
                }
            }
        }

        public ObservableCollection<OrderModelViewModel> Orders
        {
            get { return _orders; }
            set
            {
                if (_orders != value)
                {
                    _orders = value;
                    RaisePropertyChanged("Orders");
                }
            }
        }

        public OrderModelViewModel CannelSelectItem
        {
            get { return _CannelSelectItem; }
            set
            {
                if (_CannelSelectItem != value)
                {
                    _CannelSelectItem = value;
                    RaisePropertyChanged("CannelSelectItem");
                }
            }
        }

        public ObservableCollection<OrderModelViewModel> CannelOrders
        {
            get { return _Cannelorders; }
            set
            {
                if (_Cannelorders != value)
                {
                    _Cannelorders = value;
                    RaisePropertyChanged("CannelOrders");
                }
            }
        }

        public ObservableCollection<OrderModelViewModel> Historyorders
        {
            get { return _Historyorders; }
            set
            {
                if (_Historyorders != value)
                {
                    _Historyorders = value;
                    RaisePropertyChanged("Historyorders");
                }
            }
        }

        #region 撤单业务
        /// <summary>
        /// 对应键盘撤单功能
        /// </summary>
        public System.Windows.Input.ICommand CannelOrderCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand; the can-execute check is
                // always true, so every check happens inside the execute method.
                return new RelayCommand(CannelOrderExecuteChanged, CannelOrderCanExecuteChanged);
            }
        }

        public void CannelOrderExecuteChanged()
        {
            if (CannelSelectItem == null)
            {
                StockMessageBox.Show("请选择撤单项", "操作提示 ");
                return;
            }

            // Only states 1, 2 and 4 can be cancelled; any other state shows a message and nothing
            // is sent.
            if (!EnumData.CanCancel(CannelSelectItem.State))
            {
                StockMessageBox.Show("当前选中项委托状态不可撤", "操作提示 ");
                return;
            }
            // The request is built before the confirmation dialog, but it is serialized and sent
            // only when the user answers OK.
            RequestCannelOrdelModel request = new RequestCannelOrdelModel();
            request.code = 4091;
            CannelOrderInfo info = new CannelOrderInfo();
            info.delegateId = CannelSelectItem.DelegateId;
            info.userId = UserInfoHelper.UserId;
            request.data = info;
            if (StockMessageBox.Show("是否确认撤销此笔委托？", "撤单确认", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(request));
            }
        }

        /// <summary>
        /// 全部撤单
        /// </summary>
        public System.Windows.Input.ICommand CannelALLOrderCommand
        {
            get
            {
                return new RelayCommand(CannelALLOrderExecuteChanged, CannelOrderCanExecuteChanged);
            }
        }

        public void CannelALLOrderExecuteChanged()
        {
            // A null or empty list shows a message and skips the confirmation dialog.
            if (CannelOrders == null || CannelOrders.Count <= 0)
            {
                StockMessageBox.Show("没有可撤的数据", "操作提示 ");
                return;
            }
            if (StockMessageBox.Show("确认撤销所有委托？", "操作提示  ", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                foreach (OrderModelViewModel item in CannelOrders)
                {
                    RequestCannelOrdelModel request = new RequestCannelOrdelModel();
                    request.code = 4091;
                    CannelOrderInfo info = new CannelOrderInfo();
                    info.delegateId = item.DelegateId;
                    info.userId = UserInfoHelper.UserId;
                    // GuidString is created once when it is empty and then reused, so every
                    // request in this loop, and in later cancel-all runs, carries the same
                    // serialNum.
                    if (string.IsNullOrEmpty(ServerHelper.GuidString))
                    {
                        ServerHelper.GuidString = Guid.NewGuid().ToString();
                    }
                    request.serialNum = ServerHelper.GuidString;
                    request.data = info;
                    ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(request));
                }
            }
        }

        /// <summary>
        /// 撤单可执行
        /// </summary>
        /// <returns></returns>
        public bool CannelOrderCanExecuteChanged()
        {
            return true;
        }
        #endregion

        #region  右面板逻辑处理
        /// <summary>
        /// False means Orders shows all of Tempall, true means only sector 4 or 2 stocks; it starts
        /// false.
        /// </summary>
        public bool isKCOnly;
        public void SelectOrderAll()
        {
            // When the view already shows everything this returns without rebuilding, so repeated
            // calls cost nothing.
            if (!isKCOnly)
                return;
            isKCOnly = false;
            Orders.Clear();
            foreach (OrderModelViewModel item in Tempall)
            {
                Orders.Add(item);
            }
        }


        public void SelectOrderKC()
        {
            // Already filtered, so a repeat call returns without rebuilding the list.
            if (isKCOnly)
                return;
            isKCOnly = true;
            Orders.Clear();
            foreach (OrderModelViewModel item in Tempall)
            {
               // The stock is found by matching StockCode to ContractId; an order whose contract
               // has no quote entry gives null and is left out.
               StockViewModel stock = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == item.ContractId);
               if (stock != null && (stock.Lissectorcd == 4 || stock.Lissectorcd == 2))
                {
                    Orders.Add(item);
                } 
            }
        }

        /// <summary>
        /// Rebuilds Orders under the current mode without changing the mode, for use after Tempall
        /// has been refilled.
        /// </summary>
        public void RecDoMethod()
        {
            List<OrderModelViewModel> datas = new List<OrderModelViewModel>();
            if (isKCOnly)
            {
                foreach (OrderModelViewModel item in Tempall)
                {
                    StockViewModel stock = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == item.ContractId);
                    if (stock != null && (stock.Lissectorcd == 4 || stock.Lissectorcd == 2))
                    {
                        datas.Add(item);
                    }
                }
            }
            else
            {
                // datas points at Tempall itself rather than a copy; it is only read below.
                datas = Tempall;
            }

            Orders.Clear();
            foreach (OrderModelViewModel item in datas)
            {
                Orders.Add(item);
            }
        }

        #endregion

    }
}
