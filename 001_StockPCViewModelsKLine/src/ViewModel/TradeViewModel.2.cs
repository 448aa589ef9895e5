using MicroMvvm;
using StockPC.Models;
using StockPC.ViewModelsKLine.Comm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Documents;
using Utilities;

namespace StockPC.ViewModelsKLine.ViewModel
{
    /// <summary>
    /// Holds the current and historical trade lists shown by the trade views. There is one shared
    /// instance, reached through Instance().
    /// </summary>
    public class TradeViewModel : ObservableObject
    {
        private static TradeViewModel _instance;
    
        public static TradeViewModel Instance()
        {
            // Built on the first call and kept for the life of the process, so every caller shares
            // the same collections.
            if (_instance == null)
            {
                 _instance = new TradeViewModel();
            }
                
            return _instance;
        }
        /// <summary>
        /// Both lists start empty rather than null, so bindings attached before any data arrives
        /// still have a collection to watch.
        /// </summary>
        private ObservableCollection<TradeModelViewModel> _Trades = new ObservableCollection<TradeModelViewModel>();
        private ObservableCollection<TradeModelViewModel> _HistoryTrades = new ObservableCollection<TradeModelViewModel>();
       
        private TradeViewModel()
        {
        }
        private TradeModelViewModel _SelectItem;
        public TradeModelViewModel SelectItem
        {
            get
            {
                return _SelectItem;
            }
            set
            {
                // Compared by reference, so assigning the same row again raises nothing.
                if (_SelectItem != value)
                {

                    _SelectItem = value;
                    RaisePropertyChanged("SelectItem");
                }
            }
        }
        //可用成交
        public ObservableCollection<TradeModelViewModel> Trades
        {
            get
            {
                return _Trades;
            }
            set
            {
                // Replacing the whole collection raises Trades so bindings switch to the new one.
                // Adding or removing rows in the existing collection is reported by
                // ObservableCollection itself.
                if (_Trades != value)
                {
                    _Trades = value;
                    RaisePropertyChanged("Trades");
                }
            }
        }
        //历史成交
        public ObservableCollection<TradeModelViewModel> HistoryTrades
        {
            get
            {
                return _HistoryTrades;
            }
            set
            {
                // Same rule as Trades: a new collection raises HistoryTrades, and edits inside the
                // current one raise nothing here.
                if (_HistoryTrades != value)
                {
                    _HistoryTrades = value;
                    RaisePropertyChanged("HistoryTrades");
                }
            }
        }
    }


    /// <summary>
    /// One row of a trade list. It keeps no state of its own: every property reads and writes the
    /// matching field of the TradeInfo given to the constructor. PropertyChanged is raised only
    /// when the new value differs.
    /// </summary>
    public class TradeModelViewModel : ObservableObject
    {

        private TradeInfo trade;

        public TradeModelViewModel(TradeInfo tradeInfo)
        {
            // tradeInfo must not be null, because every getter and setter below dereferences it.
            this.trade = tradeInfo;
        }
        public String ContractId
        {
            get
            {
                return this.trade.contractId;
            }
            set
            {
                if (this.trade.contractId != value)
                {
                    this.trade.contractId = value;

                    this.RaisePropertyChanged("ContractId");

                }
            }
        }

        public String ContractName
        {
            get
            {
                return this.trade.contractName;
            }
            set
            {
                if (this.trade.contractName != value)
                {
                    this.trade.contractName = value;

                    this.RaisePropertyChanged("ContractName");

                }
            }
        }
        public String CreateTime
        {
            get
            {
                // Bound as CreateTime but backed by the trade's dealTime field.
                return this.trade.dealTime;
            }

            set
            {
                if (this.trade.dealTime != value)
                {
                    this.trade.dealTime = value;

                    this.RaisePropertyChanged("CreateTime");

                }
            }
        }
        public int Direction
        {
            get
            {
                // Passed through as the raw int the trade carries; this class gives it no meaning.
                return this.trade.direction;
            }

            set
            {
                if (this.trade.direction != value)
                {
                    this.trade.direction = value;

                    this.RaisePropertyChanged("Direction");

                }
            }
        }

        public String ExchangeId
        {
            get
            {
                return this.trade.exchangeId;
            }
            set
            {
                if (this.trade.exchangeId != value)
                {
                    this.trade.exchangeId = value;

                    this.RaisePropertyChanged("ExchangeId");

                }
            }
        }

        public String ExchangeTradeId
        {
            get
            {
                return this.trade.exchangeTradeId;
            }

            set
            {
                if (this.trade.exchangeTradeId != value)
                {
                    this.trade.exchangeTradeId = value;

                    this.RaisePropertyChanged("ExchangeTradeId");

                }
            }
        }

        public String PositionId
        {
            get
            {
                return this.trade.positionId;
            }

            set
            {
                if (this.trade.positionId != value)
                {
                    this.trade.positionId = value;

                    this.RaisePropertyChanged("PositionId");

                }
            }
        }

        public Double Price
        {
            get
            {
                return this.trade.price;
            }

            set
            {
                // Doubles are compared exactly, so even a tiny difference raises a change. NaN
                // never equals itself, so setting NaN raises every time.
                if (this.trade.price != value)
                {
                    this.trade.price = value;

                    this.RaisePropertyChanged("Price");

                }
            }
        }
        public String TradeCode
        {
            get
            {
                return this.trade.tradeCode;
            }

            set
            {
                if (this.trade.tradeCode != value)
                {
                    this.trade.tradeCode = value;

                    this.RaisePropertyChanged("TradeCode");

                }
            }
        }

        public String TradeId
        {
            get
            {
                return this.trade.tradeId;
            }

            set
            {
                if (this.trade.tradeId != value)
                {
                    this.trade.tradeId = value;

                    this.RaisePropertyChanged("TradeId");

                }
            }
        }

        public int Volume
        {
            get
            {
                return this.trade.volume;
            }

            set
            {
                if (this.trade.volume != value)
                {
                    this.trade.volume = value;

                    this.RaisePropertyChanged("Volume");

                }
            }
        }

        //手续费
        public Double CommissionFee
        {
            get
            {
                return this.trade.commissionFee;
            }

            set
            {
                if (this.trade.commissionFee != value)
                {
                    this.trade.commissionFee = value;

                    this.RaisePropertyChanged("CommissionFee");

                }
            }
        }

        //信息费
        public Double InfoMatchFee
        {
            get
            {
                return this.trade.infoMatchFee;
            }

            set
            {
                if (this.trade.infoMatchFee != value)
                {
                    this.trade.infoMatchFee = value;

                    this.RaisePropertyChanged("InfoMatchFee");

                }
            }
        }

        //印花税
        public Double StampFee
        {
            get
            {
                return this.trade.stampFee;
            }

            set
            {
                if (this.trade.stampFee != value)
                {
                    this.trade.stampFee = value;

                    this.RaisePropertyChanged("StampFee");

                }
            }
        }

        //成交金额
        public Double TotalPrice
        {
            get
            {
                return this.trade.totalPrice;
            }

            set
            {
                if (this.trade.totalPrice != value)
                {
                    this.trade.totalPrice = value;

                    this.RaisePropertyChanged("TotalPrice");

                }
            }
        }

        //过户费
        public Double TransferFee
        {
            get
            {
                return this.trade.transferFee;
            }

            set
            {
                if (this.trade.transferFee != value)
                {
                    this.trade.transferFee = value;

                    this.RaisePropertyChanged("TransferFee");

                }
            }
        }

        //平仓盈亏
        public Double CloseProfit
        {
            get
            {
                return this.trade.closeProfit;
            }

            set
            {
                if (this.trade.closeProfit != value)
                {
                    this.trade.closeProfit = value;

                    this.RaisePropertyChanged("CloseProfit");

                }
            }
        }

        //对应持仓id@成交数量
        public List<ChildrenTradeInfo> Children
        {
            get
            {
                return this.trade.children;
            }

            set
            {
                // Compared by reference only, so adding to or changing items in the same list
                // raises no notification.
                if (this.trade.children != value)
                {
                    this.trade.children = value;

                    this.RaisePropertyChanged("Children");

                }
            }
        }

    }
}
