/*
 * Holds the settlement records and the one selected for display as a single shared view model that
 * views bind to. Both properties raise change notification only when a different object is
 * assigned. Changes inside the collection, such as adding or removing records, notify through
 * ObservableCollection itself.
 */
using MicroMvvm;
using StockPC.ViewModels.ViewModel;
using System.Collections.ObjectModel;

/// <summary>
/// 对象：交割单信息
/// </summary>
namespace StockPC.ViewModels
{
    public class DeliveryViewModel : ObservableObject
    {
        private static DeliveryViewModel _Instance;

        public static DeliveryViewModel Instance()
        {
            if (_Instance == null)
            {
                _Instance = new DeliveryViewModel();
            }
            return _Instance;
        }

        /// <summary>
        /// 创建单个交割单信息
        /// </summary>
        private DeliveryViewModel() { }

        /// <summary>
        /// 选中的项
        /// </summary>
        private DeliveryModelViewModel _SelectItem;
        public DeliveryModelViewModel SelectItem
        {
            get
            {
                return _SelectItem;
            }
            set
            {
                if (_SelectItem != value)
                {
                    _SelectItem = value;
                    RaisePropertyChanged("SelectItem");
                }
            }
        }

        /// <summary>
        /// 交割单集合
        /// </summary>
        private ObservableCollection<DeliveryModelViewModel> _Deliveries = new ObservableCollection<DeliveryModelViewModel>();
        public ObservableCollection<DeliveryModelViewModel> Deliveries
        {
            get
            {
                return _Deliveries;
            }
            // Replacing the collection raises Deliveries so that bound lists rebind to the new
            // object; the check keeps the same object from raising it again.
            set
            {
                if (_Deliveries != value)
                {
                    _Deliveries = value;
                    RaisePropertyChanged("Deliveries");
                }
            }
        }
    }
}
