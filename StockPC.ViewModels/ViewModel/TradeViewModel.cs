/*
 * Holds the single shared set of trade rows, each a TradeModelViewModel, for binding.
 * LoginViewModel.Trader clears Trades before requesting trades again after a login.
 */
using MicroMvvm;
using System.Collections.ObjectModel;

namespace StockPC.ViewModels.ViewModel
{
    /// <summary>
    /// 成交单列表
    /// </summary>
    public class TradeViewModel : ObservableObject
    {
        private static TradeViewModel _instance = null;
        /// <summary>
        /// Lazily created on first call and never reset, so the lists persist across logins and are
        /// only emptied by explicit Clear calls.
        /// </summary>
        public static TradeViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new TradeViewModel();
            }
            return _instance;
        }
        private TradeViewModel()
        {

        }

        private TradeModelViewModel _SelectItem = null;
        private ObservableCollection<TradeModelViewModel> _Trades = new ObservableCollection<TradeModelViewModel>();
        private ObservableCollection<TradeModelViewModel> _HistoryTrades = new ObservableCollection<TradeModelViewModel>();

        /// <summary>
        /// 取得或设置SelectItem属性。
        /// </summary>
        public TradeModelViewModel SelectItem
        {
            get
            {
                return _SelectItem;
            }

            set
            {
                if (this._SelectItem != value)
                {
                    this._SelectItem = value;
                    base.RaisePropertyChanged("SelectItem");
                }
            }
        }

        /// <summary>
        /// Replacing the collection raises PropertyChanged so bindings switch to the new instance;
        /// code holding the old reference keeps the old list.
        /// </summary>
        public ObservableCollection<TradeModelViewModel> Trades
        {
            get
            {
                return _Trades;
            }

            set
            {
                if (this._Trades != value)
                {
                    this._Trades = value;
                    base.RaisePropertyChanged("Trades");
                }
            }
        }

        /// <summary>
        /// A separate list from Trades; LoginViewModel.Trader does not clear it.
        /// </summary>
        public ObservableCollection<TradeModelViewModel> HistoryTrades
        {
            get
            {
                return _HistoryTrades;
            }

            set
            {
                if (this._HistoryTrades != value)
                {
                    this._HistoryTrades = value;
                    base.RaisePropertyChanged("HistoryTrades");
                }
            }
        }
    }
}
