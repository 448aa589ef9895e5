/*
 * Presents trade records to the view. TradeModelViewModel wraps one TradeInfo and reads and writes
 * each property straight through to it, raising a change notification only when the new value
 * differs. TradeViewModel is a lazily created singleton. Its Tempall list is the full set of
 * trades, and Trades is the bound collection rebuilt from it. Trades holds every entry, or, when
 * isKCOnly is set, only the trades whose ContractId matches a stock in QuotaTabControlViewModel
 * with Lissectorcd 4 or 2. None of the methods here touch HistoryTrades.
 */
using StockPC.Models;using MicroMvvm;
using StockPC.ViewModelsKLine.Comm;using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;using Newtonsoft.Json;
using System.Threading.Tasks;using System.Windows;
namespace StockPC.ViewModelsKLine.ViewModel
{
    public class TradeModelViewModel : ObservableObject
    {
        /// <summary>
        /// The wrapped record. The constructor stores tradeInfo as given, without a null check, and
        /// every property goes through it.
        /// </summary>
        TradeInfo trade;
        public TradeModelViewModel(TradeInfo tradeInfo)
        {
            this.trade = tradeInfo;
        }
        public string ContractId
        {
            get
            { return trade.contractId; }
            set
            {
                if (trade.contractId != value)
                {
                    trade.contractId = value;
                    RaisePropertyChanged("ContractId");
                }
            }
        }
        public string ContractName
        {
            get
            { return trade.contractName; }
            set
            {
                if (trade.contractName != value)
                {
                    trade.contractName = value;
                    RaisePropertyChanged("ContractName");
                }
            }
        }
        /// <summary>
        /// Bound under the name CreateTime but backed by dealTime, so bindings and notifications
        /// use this name rather than the field's.
        /// </summary>
        public string CreateTime
        {
            get
            { return trade.dealTime; }
            set
            {
                if (trade.dealTime != value)
                {
                    trade.dealTime = value;
                    RaisePropertyChanged("CreateTime");
                }
            }
        }
        public int Direction
        {
            get
            { return trade.direction; }
            set
            {
                if (trade.direction != value)
                {
                    trade.direction = value;
                    RaisePropertyChanged("Direction");
                }
            }
        }
        public string ExchangeId
        {
            get
            { return trade.exchangeId; }
            set
            {
                if (trade.exchangeId != value)
                {
                    trade.exchangeId = value;
                    RaisePropertyChanged("ExchangeId");
                }
            }
        }
        public string ExchangeTradeId
        {
            get
            { return trade.exchangeTradeId; }
            set
            {
                if (trade.exchangeTradeId != value)
                {
                    trade.exchangeTradeId = value;
                    RaisePropertyChanged("ExchangeTradeId");
                }
            }
        }
        public string PositionId
        {
            get
            { return trade.positionId; }
            set
            {
                if (trade.positionId != value)
                {
                    trade.positionId = value;
                    RaisePropertyChanged("PositionId");
                }
            }
        }
        /// <summary>
        /// Doubles are compared exactly, so any change, however small, raises Price. Setting NaN
        /// assigns and raises it every time, since NaN never equals itself.
        /// </summary>
        public double Price
        {
            get
            { return trade.price; }
            set
            {
                if (trade.price != value)
                {
                    trade.price = value;
                    RaisePropertyChanged("Price");
                }
            }
        }
        public string TradeCode
        {
            get
            { return trade.tradeCode; }
            set
            {
                if (trade.tradeCode != value)
                {
                    trade.tradeCode = value;
                    RaisePropertyChanged("TradeCode");
                }
            }
        }
        public string TradeId
        {
            get
            { return trade.tradeId; }
            set
            {
                if (trade.tradeId != value)
                {
                    trade.tradeId = value;
                    RaisePropertyChanged("TradeId");
                }
            }
        }
        public int Volume
        {
            get
            { return trade.volume; }
            set
            {
                if (trade.volume != value)
                {
                    trade.volume = value;
                    RaisePropertyChanged("Volume");
                }
            }
        }
        public double CommissionFee
        {
            get
            { return trade.commissionFee; }
            set
            {
                if (trade.commissionFee != value)
                {
                    trade.commissionFee = value;
                    RaisePropertyChanged("CommissionFee");
                }
            }
        }
        public double InfoMatchFee
        {
            get
            { return trade.infoMatchFee; }
            set
            {
                if (trade.infoMatchFee != value)
                {
                    trade.infoMatchFee = value;
                    RaisePropertyChanged("InfoMatchFee");
                }
            }
        }
        public double StampFee
        {
            get
            { return trade.stampFee; }
            set
            {
                if (trade.stampFee != value)
                {
                    trade.stampFee = value;
                    RaisePropertyChanged("StampFee");
                }
            }
        }
        public double TotalPrice
        {
            get
            { return trade.totalPrice; }
            set
            {
                if (trade.totalPrice != value)
                {
                    trade.totalPrice = value;
                    RaisePropertyChanged("TotalPrice");
                }
            }
        }
        public double TransferFee
        {
            get
            { return trade.transferFee; }
            set
            {
                if (trade.transferFee != value)
                {
                    trade.transferFee = value;
                    RaisePropertyChanged("TransferFee");
                }
            }
        }


        public double CloseProfit
        {
            get
            { return trade.closeProfit; }
            set
            {
                if (trade.closeProfit != value)
                {
                    trade.closeProfit = value;
                    RaisePropertyChanged("CloseProfit");
                }
            }
        }
        /// <summary>
        /// Compared by reference. Assigning a different list with the same items still raises
        /// Children, while adding items to the current list raises nothing.
        /// </summary>
        public List<ChildrenTradeInfo> Children
        {
            get
            { return trade.children; }
            set
            {
                if (trade.children != value)
                {
                    trade.children = value;
                    RaisePropertyChanged("Children");
                }
            }
        }
    }
   
    public class TradeViewModel : ObservableObject
    {
        /// <summary>
        /// Built on the first call to Instance and never reset. The private constructor leaves
        /// Instance as the only way to obtain it.
        /// </summary>
        private static TradeViewModel _instance = null;
        public static TradeViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new TradeViewModel();
            }
            return _instance;
        }
        TradeModelViewModel _SelectItem;
        /// <summary>
        /// Current filter state. It decides whether SelectOrderAll or SelectOrderKC return early.
        /// Setting it directly changes nothing on screen until RecDoMethod runs.
        /// </summary>
        public bool isKCOnly = false;
        /// <summary>
        /// Rebuilt in place with Clear and Add rather than replaced, so the view keeps its binding
        /// and sees a Reset followed by one Add per item.
        /// </summary>
        ObservableCollection<TradeModelViewModel> _Trades = new ObservableCollection<TradeModelViewModel>();
        ObservableCollection<TradeModelViewModel> _HistoryTrades = new ObservableCollection<TradeModelViewModel>();
        private TradeViewModel()
        {

        }
        public TradeModelViewModel SelectItem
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
        /// Source for every rebuild. The methods here only read it, so Trades reflects changes to
        /// it only after RecDoMethod or a filter switch runs.
        /// </summary>
        public List<TradeModelViewModel> Tempall = new List<TradeModelViewModel>();
        public ObservableCollection<TradeModelViewModel> Trades
        {
            get
            {
                return _Trades;
            }

            set
            {
                if (_Trades != value)
                {
                    _Trades = value;
                    this.RaisePropertyChanged("Trades");
                }
            }
        }
        public ObservableCollection<TradeModelViewModel> HistoryTrades
        {
            get
            {
                return _HistoryTrades;
            }

            set
            {
                if (_HistoryTrades != value)
                {
                    _HistoryTrades = value;
                    this.RaisePropertyChanged("HistoryTrades");
                }
            }
        }

        /// <summary>
        /// Returns early when the filter is already off, so a second call does not rebuild.
        /// Otherwise Trades becomes every Tempall entry in the same order.
        /// </summary>
        public void SelectOrderAll()
        {
            if (!isKCOnly)
                return;
            isKCOnly = false;
            Trades.Clear();
            foreach (var item in Tempall)
            {
                Trades.Add(item);
            }
        }
        /// <summary>
        /// Returns early if already filtered. A trade is kept only if the first stock whose
        /// StockCode equals its ContractId has Lissectorcd 4 or 2. For example, with three trades
        /// whose stocks have Lissectorcd 4, 1 and no matching stock, only the first stays.
        /// </summary>
        public void SelectOrderKC()
        {
            if (isKCOnly)
                return;
            isKCOnly = true;
            Trades.Clear();
            foreach (var item in Tempall)
            {
                // Each trade scans Stocks from the start, so a rebuild costs roughly trades times
                // stocks comparisons.
                var stock = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == item.ContractId);
                if (stock != null && (stock.Lissectorcd == 4||stock.Lissectorcd==2))
                {
                    Trades.Add(item);
                }

            }
        }
        /// <summary>
        /// Rebuilds Trades under the current filter without changing it, using the same test as
        /// SelectOrderKC. Unlike the two select methods, it rebuilds on every call.
        /// </summary>
        public void RecDoMethod()
        {
            // When unfiltered, trades refers to Tempall itself rather than a copy.
            var trades = Tempall;
            if (isKCOnly)
            {
                  trades = new List<TradeModelViewModel>();
                foreach (var item in Tempall)
                {
                    var stock = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == item.ContractId);
                    if (stock != null && (stock.Lissectorcd == 4 || stock.Lissectorcd == 2))
                    {
                        trades.Add(item);
                    }

                }
            }
            // Clearing waits until the filtered list is built, so Trades keeps its old contents
            // while the stock lookups run.
            Trades.Clear();
            foreach (var item in trades)
            {
                Trades.Add(item);
            }
        }
    }

}
