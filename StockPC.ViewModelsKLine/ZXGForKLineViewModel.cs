/*
 * Holds the single shared favourites list and the favourite selected in it. When the command runs
 * on a left-button release, the selected stock is sent to the tab handler in CommHelper. The
 * matching stock is then looked up by code in the quote tab's list, made that tab's selection, and
 * passed to the order panel.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MicroMvvm;

namespace StockPC.ViewModelsKLine
{
    public class ZXGForKLineViewModel:ObservableObject
    {
        /// <summary>
        /// Created on first call and then reused, so every caller shares one favourites list and
        /// selection.
        /// </summary>
        public static ZXGForKLineViewModel Instance()
        {
            if (_Instance == null)
            {
                _Instance = new ZXGForKLineViewModel();
            }
            return _Instance;
        }

        private static ZXGForKLineViewModel _Instance;

        private StockViewModel _SelectItem;
        private ObservableCollection<StockViewModel> _OptList=new ObservableCollection<StockViewModel>(); 

        private ZXGForKLineViewModel()
        {
           
            
        }

        public StockViewModel SelectItem
        {
            get
            {
                return _SelectItem;
            }
            set
            {
                if(_SelectItem != value)
                {
                    _SelectItem = value;
                    RaisePropertyChanged("SelectItem");
                }
            }
        }

        /// <summary>
        /// 收藏列表
        /// </summary>
        public ObservableCollection<StockViewModel> OptList
        {
            get { return _OptList; }
            set 
            {
                if (_OptList == value) return;
                _OptList = value;
                RaisePropertyChanged("OptList"); 
            }
        }

        public ICommand LeftButtonUpIndexCommand
        {
            get
            {
                // A new command is built on each read. It can always execute, and the execute
                // method itself ignores a missing selection.
                return new RelayCommand(LeftButtonExecuteChanged, LeftButtonCanExecuteChanged);
            }
        }

        public void LeftButtonExecuteChanged()
        {
           if (SelectItem != null)
           {
               CommHelper.Instance().DoSelectStockEventTab(SelectItem);
               //和“走势窗口”联动现实数据
               var quotaTabControlViewModel = QuotaTabControlViewModel.Instance();
               // Looked up by StockCode because the quote tab holds its own view model instances.
               // If no stock there has this code, null is assigned to the tab and passed to the
               // order panel.
               var stockViewModel = quotaTabControlViewModel.Stocks.FirstOrDefault(x => x.StockCode == SelectItem.StockCode);
               quotaTabControlViewModel.StockSelectItem = stockViewModel;
               ViewModel.BySellViewModel.Instance().SetQuotationCode(stockViewModel);



           }
            
        }

        public bool LeftButtonCanExecuteChanged()
        {
            return true;
        }
    }
}
