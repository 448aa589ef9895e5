/*
 * Wraps one OrderInfoModel for data binding. Each property reads or writes the matching field of
 * the wrapped model and raises PropertyChanged only when the new value differs. ShowPrice is
 * read-only and is computed from the price and price type, so the Price and PriceType setters also
 * raise it.
 */
using MicroMvvm;
using StockPC.Models;
using StockPC.WebScoketKLine;
using Utilities;

namespace StockPC.ViewModelsKLine.ViewModel
{
    public class OrderModelViewModel : ObservableObject
    {
        /// <summary>
        /// Set once by the constructor and never replaced. A null model makes every getter and
        /// setter throw.
        /// </summary>
        private OrderInfoModel order;
        /// <summary>
        /// The argument is stored as given, without checks or copying of fields.
        /// </summary>
        public OrderModelViewModel(OrderInfoModel orderInfo)
        {
            order = orderInfo;
        }
        /// <summary>
        /// 合约代码 是指交易所标准化后的产品代码；示例：上期所：cu表示沪铜；大商所：j表示焦炭郑商所：FG表示玻璃；中金所：cu1709表示沪铜1709
        /// </summary>
        public string ContractId
        {
            get { return order.contractId; }
            set
            {
                // Every setter follows this pattern: write to the wrapped model, then notify, and
                // only when the value changed.
                if (order.contractId != value)
                {
                    order.contractId = value;
                    RaisePropertyChanged("ContractId");
                }
            }
        }
        /// <summary>
        /// 合约名称
        /// </summary>
        public string ContractName
        {
            get { return order.contractName; }
            set
            {
                if (order.contractName != value)
                {
                    order.contractName = value;
                    RaisePropertyChanged("ContractName");
                }
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime
        {
            get { return order.createTime; }
            set
            {
                if (order.createTime != value)
                {
                    order.createTime = value;
                    RaisePropertyChanged("CreateTime");
                }
            }
        }
        /// <summary>
        /// 委托代码 在交易系统中唯一标识一笔委托的编码
        /// </summary>
        public string DelegateCode
        {
            get { return order.delegateCode; }
            set
            {
                if (order.delegateCode != value)
                {
                    order.delegateCode = value;
                    RaisePropertyChanged("DelegateCode");
                }
            }
        }
        /// <summary>
        /// 委托ID 包含2部分, 第一部分： stationId 交易柜台类型， 第二部分： delegateCode，值是： stationId+策略代码+委托代码
        /// </summary>
        public string DelegateId
        {
            get { return order.delegateId; }
            set
            {
                if (order.delegateId != value)
                {
                    order.delegateId = value;
                    RaisePropertyChanged("DelegateId");
                }
            }
        }
        /// <summary>
        /// 买卖标志买卖标志：取值为1（买）、2（卖）
        /// </summary>
        public int Direction
        {
            get { return order.direction; }
            set
            {
                // The setter accepts any int; the 1 and 2 in the doc comment are not enforced
                // here.
                if (order.direction != value)
                {
                    order.direction = value;
                    RaisePropertyChanged("Direction");
                }
            }
        }
        /// <summary>
        /// 有效量
        /// </summary>
        public int EffectVolume
        {
            get { return order.effectVolume; }
            set
            {
                // EffectVolume, Volume and CancelVolume are separate fields, and setting one never
                // changes or notifies the others.
                if (order.effectVolume != value)
                {
                    order.effectVolume = value;
                    RaisePropertyChanged("EffectVolume");
                }
            }
        }
        /// <summary>
        /// 交易所ID 合约ID代表上市交易所
        /// </summary>
        public string ExchangeId
        {
            get { return order.exchangeId; }
            set
            {
                if (order.exchangeId != value)
                {
                    order.exchangeId = value;
                    RaisePropertyChanged("ExchangeId");
                }
            }
        }
        /// <summary>
        /// 错误消息 当失败状态、部成撤、全部撤等委托需要返回一个描述原因的错误消息
        /// </summary>
        public string FailMessage
        {
            get { return order.failMessage; }
            set
            {
                if (order.failMessage != value)
                {
                    order.failMessage = value;
                    RaisePropertyChanged("FailMessage");
                }
            }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return order.remark; }
            set
            {
                if (order.remark != value)
                {
                    order.remark = value;
                    RaisePropertyChanged("Remark");
                }
            }
        }
        /// <summary>
        /// 委托价格
        /// </summary>
        public double Price
        {
            get { return order.price; }
            set
            {
                // Exact double comparison, so even a tiny difference counts as a change and
                // refreshes ShowPrice.
                if (order.price != value)
                {
                    order.price = value;
                    RaisePropertyChanged("Price");
                    RaisePropertyChanged("ShowPrice");
                }
            }
        }
        /// <summary>
        /// 价格类型 示例：1-限价
        /// </summary>
        public int PriceType
        {
            get { return order.priceType; }
            set
            {
                if (order.priceType != value)
                {
                    order.priceType = value;
                    RaisePropertyChanged("PriceType");
                    RaisePropertyChanged("ShowPrice");
                }
            }
        }

        /// <summary>
        /// Overwritten on every read of ShowPrice; it keeps only the last text produced.
        /// </summary>
        private string _ShowPrice;
        /// <summary>
        /// 显示价格
        /// </summary>
        public string ShowPrice
        {
            // Display text for the price. Only priceType 1 (limit) shows the number, and every
            // other type shows "市价". The Price and PriceType setters raise ShowPrice too.
            get
            {
                if (order.priceType == 1)
                {
                    // For example, priceType 1 with price 12.5 gives "12.5". The number is
                    // formatted with the current culture's decimal separator.
                    _ShowPrice = order.price+"";
                }
                else
                {
                    _ShowPrice = "市价";
                }
                return _ShowPrice;
            }
        }

        /// <summary>
        /// 委托状态 1.未报 2.待报 3.已报 4.废单 5.全部成交 6.部分成交 7.部成部撤 8.部成待撤 9.已撤 10.已撤待市价 11.待撤 12.排队中
        /// </summary>
        public int State
        {
            get { return order.state; }
            set
            {
                // Setting State does not update StateName; the server has to send both, or they
                // can disagree.
                if (order.state != value)
                {
                    order.state = value;
                    RaisePropertyChanged("State");
                }
            }
        }
        /// <summary>
        /// 委托状态
        /// </summary>
        public string StateName
        {
            get { return order.stateName; }
            set
            {
                // Any text is accepted; nothing checks it against State.
                if (order.stateName != value)
                {
                    order.stateName = value;
                    RaisePropertyChanged("StateName");
                }
            }
        }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string UpdateTime
        {
            get { return order.updateTime; }
            set
            {
                if (order.updateTime != value)
                {
                    order.updateTime = value;
                    RaisePropertyChanged("UpdateTime");
                }
            }
        }
        /// <summary>
        /// 委托量
        /// </summary>
        public int Volume
        {
            get { return order.volume; }
            set
            {
                if (order.volume != value)
                {
                    order.volume = value;
                    RaisePropertyChanged("Volume");
                }
            }
        }

        /// <summary>
        ///记撤单量
        /// </summary>
        public int CancelVolume
        {
            get { return order.cancelVolume; }
            set
            {
                if (order.cancelVolume != value)
                {
                    order.cancelVolume = value;
                    RaisePropertyChanged("CancelVolume");
                }
            }
        }

        /// <summary>
        /// 冻结金额
        /// </summary>
        public double FreezeFund
        {
            get
            {
                return order.freezeFund;
            }
            set
            {
                // Exact double comparison, as in Price.
                if (order.freezeFund != value)
                {
                    order.freezeFund = value;
                    RaisePropertyChanged("FreezeFund");
                }
            }
        }
    }
}
