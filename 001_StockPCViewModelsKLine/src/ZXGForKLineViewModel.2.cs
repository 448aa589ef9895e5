using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using MicroMvvm;
using StockPC.Models;


namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// Watchlist shared by the quote views. The instance is created lazily on first access and
    /// reused afterwards. The constructor is private, so Instance() is the only way to get it.
    /// </summary>
    public class ZXGForKLineViewModel : ObservableObject
    {
        //singleton
        private static ZXGForKLineViewModel _Instance;
        public static ZXGForKLineViewModel Instance()
        {
            if (_Instance == null) { _Instance = new ZXGForKLineViewModel(); }
            return _Instance;
        }
        private StockViewModel _SelectItem;
        private ObservableCollection<StockViewModel> _OptList = new ObservableCollection<StockViewModel>();
        private ZXGForKLineViewModel() { }
        public StockViewModel SelectItem
        {
            get { return _SelectItem; }
            set
            {
                if (_SelectItem != value)
                {
                    _SelectItem = value;
                    RaisePropertyChanged("SelectItem");
                }
            }
        }
        public ObservableCollection<StockViewModel> OptList
        {
            get { return _OptList; }
            set
            {
                if (value == null) { return; }
                _OptList = value;
                RaisePropertyChanged("OptList");
                
            }
        }

        /// <summary>
        /// A new RelayCommand is built on each read of this property. CanExecute always returns
        /// true.
        /// </summary>
        public ICommand LeftButtonUpIndexCommand
        {
            get
            {
                return new RelayCommand(
                    LeftButtonExecuteChanged,
                    LeftButtonCanExecuteChanged);
            }
        }

        /// <summary>
        /// Opens the selected watchlist entry. It finds the entry in the quote tab's Stocks by
        /// matching StockCode and selects it. If there is no match, null is assigned and passed to
        /// the order panel. Selection only happens when SelectItem is set.
        /// </summary>
        public void LeftButtonExecuteChanged()
        {
            if (SelectItem != null)
            {
                var q = QuotaTabControlViewModel.Instance();
                var stockinQuot = q.Stocks.FirstOrDefault(x => x.StockCode == SelectItem.StockCode);
                q.StockSelectItem = stockinQuot;
                ViewModel.BySellViewModel.Instance().SetQuotationCode(stockinQuot);               
              }
        }
        public bool LeftButtonCanExecuteChanged()
        {
            return true;
        }
    }
}
