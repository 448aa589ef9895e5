/*
 * Wraps one TradeInfo record so a trade row can be bound in the UI. Each property reads and writes
 * a field of the wrapped object directly, so changes made through the view model also change the
 * TradeInfo instance the caller passed in. PropertyChanged is raised only when the new value
 * differs from the stored one. TradeViewModel keeps collections of these wrappers for the current
 * and historical trade lists.
 */
using MicroMvvm;
using StockPC.Models;
using System.Collections.Generic;

namespace StockPC.ViewModels.ViewModel
{
    public class TradeModelViewModel : ObservableObject
    {
        private TradeInfo trade;
        /// <summary>
        /// The TradeInfo is stored without a null check; with a null argument, every property
        /// access throws.
        /// </summary>
        public TradeModelViewModel(TradeInfo tradeInfo)
        {
            trade = tradeInfo;
        }

        public string ContractId
        {
            get { return trade.contractId; }
            set
            {
                if (trade.contractId != value)
                {
                    trade.contractId = value;
                    base.RaisePropertyChanged("ContractId");
                }
            }
        }

        public string ContractName
        {
            get { return trade.contractName; }
            set
            {
                if (trade.contractName != value)
                {
                    trade.contractName = value;
                    base.RaisePropertyChanged("ContractName");
                }
            }
        }

        /// <summary>
        /// Exposed as CreateTime but backed by the record's dealTime field; bindings use the name
        /// CreateTime, and notifications use the same name.
        /// </summary>
        public string CreateTime
        {
            get { return trade.dealTime; }
            set
            {
                if (trade.dealTime != value)
                {
                    trade.dealTime = value;
                    base.RaisePropertyChanged("CreateTime");
                }
            }
        }

        /// <summary>
        /// The direction code is passed through as the raw integer from TradeInfo; no mapping to
        /// buy or sell text happens here.
        /// </summary>
        public int Direction
        {
            get { return trade.direction; }
            set
            {
                if (trade.direction != value)
                {
                    trade.direction = value;
                    base.RaisePropertyChanged("Direction");
                }
            }
        }


        public string ExchangeId
        {
            get { return trade.exchangeId; }
            set
            {
                if (trade.exchangeId != value)
                {
                    trade.exchangeId = value;
                    base.RaisePropertyChanged("ExchangeId");
                }
            }
        }

        public string ExchangeTradeId
        {
            get { return trade.exchangeTradeId; }
            set
            {
                if (trade.exchangeTradeId != value)
                {
                    trade.exchangeTradeId = value;
                    base.RaisePropertyChanged("ExchangeTradeId");
                }
            }
        }

        public string PositionId
        {
            get { return trade.positionId; }
            set
            {
                if (trade.positionId != value)
                {
                    trade.positionId = value;
                    base.RaisePropertyChanged("PositionId");
                }
            }
        }

        /// <summary>
        /// Compared with exact floating-point inequality, so a recomputed price differing only in
        /// the last bit still raises PropertyChanged.
        /// </summary>
        public double Price
        {
            get { return trade.price; }
            set
            {
                if (trade.price != value)
                {
                    trade.price = value;
                    base.RaisePropertyChanged("Price");
                }
            }
        }

        public string TradeCode
        {
            get { return trade.tradeCode; }
            set
            {
                if (trade.tradeCode != value)
                {
                    trade.tradeCode = value;
                    base.RaisePropertyChanged("TradeCode");
                }
            }
        }

        public string TradeId
        {
            get { return trade.tradeId; }
            set
            {
                if (trade.tradeId != value)
                {
                    trade.tradeId = value;
                    base.RaisePropertyChanged("TradeId");
                }
            }
        }

        public int Volume
        {
            get { return trade.volume; }
            set
            {
                if (trade.volume != value)
                {
                    trade.volume = value;
                    base.RaisePropertyChanged("Volume");
                }
            }
        }
        
        /// <summary>
        /// This and the other fee and amount properties below follow the same pattern: an exact
        /// double comparison, then a write into the wrapped TradeInfo.
        /// </summary>
        public double CommissionFee
        {
            get { return trade.commissionFee; }
            set
            {
                if (trade.commissionFee != value)
                {
                    trade.commissionFee = value;
                    base.RaisePropertyChanged("CommissionFee");
                }
            }
        }

        public double InfoMatchFee
        {
            get { return trade.infoMatchFee; }
            set
            {
                if (trade.infoMatchFee != value)
                {
                    trade.infoMatchFee = value;
                    base.RaisePropertyChanged("InfoMatchFee");
                }
            }
        }

        public double StampFee
        {
            get { return trade.stampFee; }
            set
            {
                if (trade.stampFee != value)
                {
                    trade.stampFee = value;
                    base.RaisePropertyChanged("StampFee");
                }
            }
        }

        public double TotalPrice
        {
            get { return trade.totalPrice; }
            set
            {
                if (trade.totalPrice != value)
                {
                    trade.totalPrice = value;
                    base.RaisePropertyChanged("TotalPrice");
                }
            }
        }

        public double TransferFee
        {
            get { return trade.transferFee; }
            set
            {
                if (trade.transferFee != value)
                {
                    trade.transferFee = value;
                    base.RaisePropertyChanged("TransferFee");
                }
            }
        }

        public double  CloseProfit
        {
            get { return trade.closeProfit; }
            set
            {
                if (trade.closeProfit != value)
                {
                    trade.closeProfit = value;
                    base.RaisePropertyChanged("CloseProfit");
                }
            }
        }

        /// <summary>
        /// Compared by reference, so assigning the same list after changing its contents raises no
        /// notification, while a new list with identical items does.
        /// </summary>
        public List<ChildrenTradeInfo> Children
        {
            get { return trade.children; }
            set
            {
                if (trade.children != value)
                {
                    trade.children = value;
                    base.RaisePropertyChanged("Children");
                }
            }
        }
    }
}
