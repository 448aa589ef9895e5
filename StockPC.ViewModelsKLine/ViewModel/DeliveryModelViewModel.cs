/*
 * Wraps one DeliveryModel record so a view can bind to it. Each public property reads or writes
 * one field of the wrapped model, and when a setter actually changes a value it raises a
 * notification named after the property. The wrapper keeps no copy of its own, so every value
 * lives in the model passed to the constructor, and any other holder of that model sees the same
 * data. Setters compare before writing, so assigning the current value raises nothing. Nothing
 * here formats or derives a value, since each property maps onto exactly one model field.
 */
using StockPC.Models;
using MicroMvvm;

namespace StockPC.ViewModelsKLine.ViewModel
{
    public class DeliveryModelViewModel : ObservableObject
    {
        /// <summary>
        /// The field is public, so other code may write the model's fields straight through it.
        /// Such writes skip RaisePropertyChanged, and bound views keep showing the old values until
        /// some notification for that property is raised.
        /// </summary>
        public DeliveryModel DM;
        /// <summary>
        /// The model is not checked for null. With null, each getter and setter here throws
        /// NullReferenceException the first time it is used.
        /// </summary>
        public DeliveryModelViewModel(DeliveryModel _DeliveryModel)
        {
            DM = _DeliveryModel;
        }

        public double CommissionFee
        {
            get
            {
                return DM.commissionFee;
            }
            set
            {
                // The setter uses double inequality, and NaN never equals itself. Assigning NaN
                // therefore writes the field and raises the notification every time, even when the
                // field already holds NaN.
                if (DM.commissionFee != value)
                {
                    DM.commissionFee = value;
                    // The string must match the property name exactly. A listener keyed on
                    // CommissionFee would otherwise never learn of the change.
                    RaisePropertyChanged("CommissionFee");
                }
            }
        }

        public string ContractId
        {
            get
            {
                return DM.contractId;
            }
            set
            {
                // String != compares contents, so a different instance with the same characters
                // counts as no change. Null and the empty string count as different values.
                if (DM.contractId != value)
                {
                    DM.contractId = value;
                    RaisePropertyChanged("ContractId");
                }
            }
        }

        public string ContractName
        {
            get
            {
                return DM.contractName;
            }
            set
            {
                if (DM.contractName != value)
                {
                    DM.contractName = value;
                    RaisePropertyChanged("ContractName");
                }
            }
        }

        /// <summary>
        /// The time is held as plain text. No parsing or date check is done, so any string passes
        /// through as given.
        /// </summary>
        public string CreateTime
        {
            get
            {
                return DM.createTime;
            }
            set
            {
                if (DM.createTime != value)
                {
                    DM.createTime = value;
                    RaisePropertyChanged("CreateTime");
                }
            }
        }

        public string DealTime
        {
            get
            {
                return DM.dealTime;
            }
            set
            {
                if (DM.dealTime != value)
                {
                    DM.dealTime = value;
                    RaisePropertyChanged("DealTime");
                }
            }
        }

        /// <summary>
        /// The model's raw int is passed through unchanged, with no mapping or range check.
        /// </summary>
        public int Direction
        {
            get
            {
                return DM.direction;
            }
            set
            {
                if (DM.direction != value)
                {
                    DM.direction = value;
                    RaisePropertyChanged("Direction");
                }
            }
        }

        public string FundAccount
        {
            get
            {
                return DM.fundAccount;
            }
            set
            {
                if (DM.fundAccount != value)
                {
                    DM.fundAccount = value;
                    RaisePropertyChanged("FundAccount");
                }
            }
        }

        public double HappenMoney
        {
            get
            {
                return DM.happenMoney;
            }
            set
            {
                if (DM.happenMoney != value)
                {
                    DM.happenMoney = value;
                    RaisePropertyChanged("HappenMoney");
                }
            }
        }

        public double InfoMatchFee
        {
            get
            {
                return DM.infoMatchFee;
            }
            set
            {
                if (DM.infoMatchFee != value)
                {
                    DM.infoMatchFee = value;
                    RaisePropertyChanged("InfoMatchFee");
                }
            }
        }

        public string InstitutionId { 
            get
            {
                return DM.institutionId;
            }
            set
            {
                if (DM.institutionId != value)
                {
                    DM.institutionId = value;
                    RaisePropertyChanged("InstitutionId");
                }
            }
        
        }

        public string InstitutionName { 
            get
            {
                return DM.institutionName;
            }
            set
            {
                if (DM.institutionName != value)
                {
                    DM.institutionName = value;
                    RaisePropertyChanged("InstitutionName");
                }
            }
        
        }

        public double LastMoney
        {
            get
            {
                return DM.lastMoney;
            }
            set
            {
                if (DM.lastMoney != value)
                {
                    DM.lastMoney = value;
                    RaisePropertyChanged("LastMoney");
                }
            }
        }

        public string NickName
        {
            get
            {
                return DM.nickName;
            }
            set
            {
                if (DM.nickName != value)
                {
                    DM.nickName = value;
                    RaisePropertyChanged("NickName");
                }
            }
        }

        public double Price
        {
            get
            {
                return DM.price;
            }
            set
            {
                if (DM.price != value)
                {
                    DM.price = value;
                    RaisePropertyChanged("Price");
                }
            }
        }

        public double StampFee
        {
            get
            {
                return DM.stampFee;
            }
            set
            {
                if (DM.stampFee != value)
                {
                    DM.stampFee = value;
                    RaisePropertyChanged("StampFee");
                }
            }
        }
        public double StockBalance
        {
            get
            {
                return DM.stockBalance;
            }
            set
            {
                if (DM.stockBalance != value)
                {
                    DM.stockBalance = value;
                    RaisePropertyChanged("StockBalance");
                }
            }
        }

        /// <summary>
        /// Price, Volume and TotalPrice are stored independently. Setting one neither recomputes
        /// nor notifies the others, so keeping them consistent is left to whoever sets them.
        /// </summary>
        public double TotalPrice
        {
            get
            {
                return DM.totalPrice;
            }
            set
            {
                if (DM.totalPrice != value)
                {
                    DM.totalPrice = value;
                    RaisePropertyChanged("TotalPrice");
                }
            }
        }

        public string TradeCode
        {
            get
            {
                return DM.tradeCode;
            }
            set
            {
                if (DM.tradeCode != value)
                {
                    DM.tradeCode = value;
                    RaisePropertyChanged("TradeCode");
                }
            }
        }

        public string TradeId
        {
            get
            {
                return DM.tradeId;
            }
            set
            {
                if (DM.tradeId != value)
                {
                    DM.tradeId = value;
                    RaisePropertyChanged("TradeId");
                }
            }
        }

        public double TransferFee
        {
            get
            {
                return DM.transferFee;
            }
            set
            {
                if (DM.transferFee != value)
                {
                    DM.transferFee = value;
                    RaisePropertyChanged("TransferFee");
                }
            }
        }

        public string UserId
        {
            get
            {
                return DM.userId;
            }
            set
            {
                if (DM.userId != value)
                {
                    DM.userId = value;
                    RaisePropertyChanged("UserId");
                }
            }
        }

        public string UserName
        {
            get
            {
                return DM.userName;
            }
            set
            {
                if (DM.userName != value)
                {
                    DM.userName = value;
                    RaisePropertyChanged("UserName");
                }
            }
        }

        /// <summary>
        /// Volume is an int, unlike the double amounts above. Its comparison is exact integer
        /// equality, so every different count raises the notification.
        /// </summary>
        public int Volume
        {
            get
            {
                return DM.volume;
            }
            set
            {
                if (DM.volume != value)
                {
                    DM.volume = value;
                    RaisePropertyChanged("Volume");
                }
            }
        }

    }
}
