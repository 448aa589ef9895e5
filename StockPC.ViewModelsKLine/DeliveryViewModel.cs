/*
 * Holds the delivery records and the current selection that the screen binds to, as one shared
 * instance that callers reach through Instance().
 */
using MicroMvvm;
using StockPC.Models;
using StockPC.ViewModelsKLine.Comm;
using StockPC.ViewModelsKLine.ViewModel;
using System.Collections.ObjectModel;
using Utilities;

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// T+0 股票交割单ViewModel
    /// </summary>
    public class DeliveryViewModel : ObservableObject
    {
        private static DeliveryViewModel _Instance;
        /// <summary>
        /// The instance is created on the first call and the same one is returned afterwards; the
        /// private constructor keeps other code from making another.
        /// </summary>
        public static DeliveryViewModel Instance()
        {
            if (_Instance == null)
            {
                _Instance = new DeliveryViewModel();
            }
            return _Instance;
        }

        private DeliveryViewModel()
        {
        }

        private DeliveryModelViewModel _SelectItem;
        public DeliveryModelViewModel SelectItem
        {
            get { return _SelectItem; }
            set
            {
                // PropertyChanged is raised only when a different object is set, so setting the
                // same selection again notifies nothing.
                if (_SelectItem != value)
                {
                    _SelectItem = value;
                    RaisePropertyChanged("SelectItem");
                }
            }
        }

        private ObservableCollection<DeliveryModelViewModel> _Deliveries = new ObservableCollection<DeliveryModelViewModel>();
        public ObservableCollection<DeliveryModelViewModel> Deliveries
        {
            get
            {
                return _Deliveries;
            }
            set
            {
                // Only replacing the whole collection raises Deliveries here; adds and removals on
                // the existing collection are reported by ObservableCollection itself.
                if (_Deliveries != value)
                {
                    _Deliveries = value;
                    RaisePropertyChanged("Deliveries");
                }
            }
        }
    }
}
