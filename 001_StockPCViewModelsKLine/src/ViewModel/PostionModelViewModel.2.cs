using MicroMvvm;
using StockPC.Models;

namespace StockPC.ViewModelsKLine.ViewModel
{
    /// <summary>
    /// 持仓
    /// </summary>
    public class PostionModelViewModel : ObservableObject
    {
        private PostionModel _Postion;

        /// <summary>
        /// Wraps the model by reference, so setters write straight into the PostionModel passed in.
        /// </summary>
        public PostionModelViewModel(PostionModel potionModel)
        {
            _Postion = potionModel;
        }

        /// <summary>
        /// 合约ID
        /// </summary>
        public string ContractId
        {
            get { return _Postion.contractId; }
            set
            {
                if (_Postion.contractId != value)
                {
                    _Postion.contractId = value;
                    RaisePropertyChanged("ContractId");
                }
            }
        }
        /// <summary>
        /// 合约名称
        /// </summary>
        public string ContractName
        {
            get { return _Postion.contractName; }
            set
            {
                if (_Postion.contractName != value)
                {
                    _Postion.contractName = value;
                    RaisePropertyChanged("ContractName");
                }
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime
        {
            get { return _Postion.createTime; }
            set
            {
                if (_Postion.createTime != value)
                {
                    _Postion.createTime = value;
                    RaisePropertyChanged("CreateTime");
                }
            }
        }
        /// <summary>
        /// 委托标识
        /// </summary>
        public string DelegateId
        {
            get { return _Postion.delegateId; }
            set
            {
                if (_Postion.delegateId != value)
                {
                    _Postion.delegateId = value;
                    RaisePropertyChanged("DelegateId");
                }
            }
        }
        /// <summary>
        /// 买卖方向
        /// </summary>
        public int Direction
        {
            get { return _Postion.direction; }
            set
            {
                if (_Postion.direction != value)
                {
                    _Postion.direction = value;
                    RaisePropertyChanged("Direction");
                }
            }
        }
        /// <summary>
        /// 交易所代码
        /// </summary>
        public string ExchangeId
        {
            get { return _Postion.exchangeId; }
            set
            {
                if (_Postion.exchangeId != value)
                {
                    _Postion.exchangeId = value;
                    RaisePropertyChanged("ExchangeId");
                }
            }
        }
        /// <summary>
        /// 交易所成交单号
        /// </summary>
        public string ExchangeTradeId
        {
            get { return _Postion.exchangeTradeId; }
            set
            {
                if (_Postion.exchangeTradeId != value)
                {
                    _Postion.exchangeTradeId = value;
                    RaisePropertyChanged("ExchangeTradeId");
                }
            }
        }
        /// <summary>
        /// 冻结数量
        /// </summary>
        public int FreezeVolume
        {
            get { return _Postion.freezeVolume; }
            set
            {
                if (_Postion.freezeVolume != value)
                {
                    _Postion.freezeVolume = value;
                    RaisePropertyChanged("FreezeVolume");
                }
            }
        }
        /// <summary>
        /// 持仓代码
        /// </summary>
        public string PositionCode
        {
            get { return _Postion.positionCode; }
            set
            {
                if (_Postion.positionCode != value)
                {
                    _Postion.positionCode = value;
                    RaisePropertyChanged("PositionCode");
                }
            }
        }
        /// <summary>
        /// 持仓标识
        /// </summary>
        public string PositionId
        {
            get { return _Postion.positionId; }
            set
            {
                if (_Postion.positionId != value)
                {
                    _Postion.positionId = value;
                    RaisePropertyChanged("PositionId");
                }
            }
        }
        /// <summary>
        /// 委托价格
        /// </summary>
        public double Price
        {
            get { return _Postion.price; }
            set
            {
                _Postion.price = value;
                RaisePropertyChanged("Price");
            }
        }

        /// <summary>
        /// Unlike most setters here, Price and AveragePrice raise change notices even when the
        /// value is unchanged.
        /// </summary>
        public double AveragePrice
        {
            get { return _Postion.averagePrice; }
            set
            {
                _Postion.averagePrice = value;
                RaisePropertyChanged("AveragePrice");
            }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public int Volume
        {
            get { return _Postion.volume; }
            set
            {
                // Volume feeds the derived P&L, ratio and market value, so those bindings are
                // refreshed here too.
                if (_Postion.volume != value)
                {
                    _Postion.volume = value;
                    RaisePropertyChanged("Volume");
                    RaisePropertyChanged("CurrentPrice");
                    RaisePropertyChanged("FloatingProfitLoss");
                    RaisePropertyChanged("Rode");
                    RaisePropertyChanged("AllPrice");
                }
            }
        }

        private double _CurrentPrice = 0;
        /// <summary>
        /// 当前价格
        /// </summary>
        public double CurrentPrice
        {
            get { return _CurrentPrice; }
            set
            {
                // CurrentPrice is not stored on the model. It comes from quotes and drives every
                // derived figure below.
                if (_CurrentPrice != value)
                {
                    _CurrentPrice = value;
                    RaisePropertyChanged("CurrentPrice");
                    RaisePropertyChanged("FloatingProfitLoss");
                    RaisePropertyChanged("Rode");
                    RaisePropertyChanged("AllPrice");
                }
            }
        }
        /// <summary>
        /// 浮动盈亏
        /// </summary>
        public double FloatingProfitLoss
        {
            get
            {
                // A zero price means no quote has arrived yet, so P&L shows 0 instead of a loss
                // equal to the full cost.
                if (CurrentPrice == 0)
                {
                    return 0;
                }
                else
                {

                    // Worked example: price 12.5 × volume 100 − openCost 1000 = 250.
                    return CurrentPrice * (double)this.Volume - _Postion.openCost;

                }
            }
        }
        /// <summary>
        /// 开仓成本
        /// </summary>
        public double OpenCost
        {
            get { return _Postion.openCost; }
            set
            {
                if (_Postion.openCost != value)
                {
                    _Postion.openCost = value;
                    RaisePropertyChanged("OpenCost");
                    RaisePropertyChanged("FloatingProfitLoss");
                    RaisePropertyChanged("AllPrice");
                    RaisePropertyChanged("Rode");
                }
            }
        }
        /// <summary>
        /// 市值
        /// </summary>
        public double AllPrice
        {
            get
            {
                // Returns 0 until a quote arrives. For example, 12.5 × 100 = 1250.
                if (CurrentPrice == 0)
                {
                    return 0;
                }
                else
                {
                    return CurrentPrice * (double)this.Volume;
                }
            }
        }
        /// <summary>
        /// 盈亏比例
        /// </summary>
        public double Rode
        {
            get
            {
                // Guards against division by zero or negative cost, and against a missing quote.
                if (OpenCost <= 0 || AllPrice <= 0)
                {
                    return 0;
                }
                else
                {
                    // Percent gain over cost. For example, (1250 − 1000) / 1000 × 100 = 25.
                    return (AllPrice - OpenCost) / OpenCost * 100;
                }
            }
        }
        /// <summary>
        /// 可卖数量
        /// </summary>
        public int CanSellVolume
        {
            get { return _Postion.ableSellVolume; }
            set
            {
                if (_Postion.ableSellVolume != value)
                {
                    _Postion.ableSellVolume = value;
                    RaisePropertyChanged("CanSellVolume");
                }
            }
        }
    }
}
