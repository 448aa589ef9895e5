using StockPC.ViewModelsKLine.ViewModel;
using System.Collections.ObjectModel;

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// Singleton holding the delivery list; created lazily on first Instance call without locking,
    /// so it is meant to be used from the UI thread.
    /// </summary>
    public class DeliveryViewModel : MicroMvvm.ObservableObject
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

        private ObservableCollection<DeliveryModelViewModel> _Deliveries = new ObservableCollection<DeliveryModelViewModel>();

        private DeliveryViewModel()
        {
        }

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
        /// Replacing the whole collection raises a change so bindings pick up the new instance;
        /// in-place edits rely on the collection's own notifications.
        /// </summary>
        public ObservableCollection<DeliveryModelViewModel> Deliveries
        {
            get { return _Deliveries; }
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
