/*
 * Wraps one held position (PostionModel) for binding. Each property reads and writes a field of
 * that object and raises a change notice for its own name. The live price is not stored in the
 * model: it lives in _CurrentPrice here, and PotionViewModel sets it from quotes. Market value,
 * floating profit or loss and the profit ratio are computed on every read. The setters of Volume,
 * CurrentPrice and OpenCost raise change notices for those derived names, so bound views recompute
 * them without any stored totals.
 */
using MicroMvvm;
using StockPC.Models;
using StockPC.ViewModelsKLine.Comm ;
using System.Windows;
using  Utilities;

namespace StockPC.ViewModelsKLine.ViewModel
{
    public class PostionModelViewModel : ObservableObject
    {
        /// <summary>
        /// Must not be null: every getter except CurrentPrice reads its fields, and the constructor
        /// stores the argument unchecked.
        /// </summary>
        private PostionModel _Postion;
        /// <summary>
        /// Stays 0 until a price is assigned; the derived values treat 0 as having no price yet.
        /// </summary>
        private double _CurrentPrice;
        public PostionModelViewModel(PostionModel potionModel)
        {
            _Postion = potionModel;
        }

        /// <summary>
        /// 合约号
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
        /// 合约名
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
        /// 成交时间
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
        /// 开仓委托Id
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
        /// 方向 1 买 2卖  只针对期权3组合成员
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
        /// 交易所成交号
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
        /// 冻结仓位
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
        /// 仓位标志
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
        /// 仓位Id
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
        /// 成交价额度
        /// </summary>
        public double Price
        {
            get { return _Postion.price; }
            set
            {
                // Unlike most setters, this one raises a change notice on every assignment, even
                // when the value is the same.
                _Postion.price = value;
                RaisePropertyChanged("Price");
            }
        }

        /// <summary>
        /// 成本价额度
        /// </summary>
        public double AveragePrice
        {
            get { return _Postion.averagePrice; }
            set
            {
                _Postion.averagePrice = value; RaisePropertyChanged("AveragePrice");
            }
        }

        /// <summary>
        /// 成交数量
        /// </summary>
        public int Volume
        {
            get { return _Postion.volume; }
            set
            {
                if (_Postion.volume != value)
                {
                    // Market value, profit and ratio all multiply by Volume, so their names are
                    // raised together with it.
                    _Postion.volume = value;
                    RaisePropertyChanged("Volume");
                    RaisePropertyChanged("CurrentPrice");
                    RaisePropertyChanged("FloatingProfitLoss");
                    RaisePropertyChanged("Rode");
                    RaisePropertyChanged("AllPrice");
                }
            }
        }


        /// <summary>
        /// 当前价格
        /// </summary>
        public double CurrentPrice
        {
            get { return _CurrentPrice; }
            set
            {
                // Raising the derived names here is what makes market value and profit follow each
                // quote update.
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
                // Without this guard, a position with no price yet would show a loss equal to its
                // whole openCost.
                if (this.CurrentPrice == 0)
                    return 0;
                // Example: CurrentPrice 10.5, Volume 200, openCost 2000 gives 2100 - 2000 = 100.
                return this.CurrentPrice * this.Volume - _Postion.openCost;
            }
        }
        /// <summary>
        /// 持仓成本
        /// </summary>
        public double OpenCost
        {
            get { return _Postion.openCost; }
            set
            {
                if (_Postion.openCost != value)
                {
                    // The cost feeds both the profit and the ratio, so their names are raised
                    // along with OpenCost, together with AllPrice.
                    _Postion.openCost = value;
                    RaisePropertyChanged("OpenCost");
                    RaisePropertyChanged("FloatingProfitLoss");
                    RaisePropertyChanged("AllPrice");
                    RaisePropertyChanged("Rode");
                }
            }
        }

        /// <summary>
        /// 持仓市值
        /// </summary>
        public double AllPrice
        {
            get {
                // A zero price gives a market value of 0 rather than a computed value.
                if (this.CurrentPrice == 0)
                    return 0;
                return this.CurrentPrice * this.Volume;
            }
        }

        /// <summary>
        /// 盈亏比
        /// </summary>
        public double Rode
        {
            get
            {
                // A cost or value of zero or less gives 0, which also prevents division by zero.
                if (OpenCost <= 0 || AllPrice <= 0)
                {
                    return 0;
                }
                // The result is a percentage: with AllPrice 2100 and OpenCost 2000, (2100 - 2000)
                // / 2000 * 100 = 5.
                return (AllPrice - OpenCost) / OpenCost * 100;
            }
        }
        //可卖数量
        public int CanSellVolume
        {
            get
            {
                // Backed by ableSellVolume, and kept apart from the derived values, so changing it
                // raises only its own name.
                return _Postion.ableSellVolume;
            }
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
