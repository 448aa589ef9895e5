using MicroMvvm;
using StockPC.Models;
using StockPC.ViewModelsKLine.Comm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace StockPC.ViewModelsKLine.ViewModel
{
    /// <summary>
    /// 当前持仓
    /// </summary>
    public class PotionViewModel : ObservableObject
    {
        #region 单例 

        static PotionViewModel()
        {
        }

        /// <summary>
        /// Lazily created single instance with no locking, the same as OrderViewModel.
        /// </summary>
        public static PotionViewModel Instance()
        {
            if (_Instance == null)
                _Instance = new PotionViewModel();
            return _Instance;
        }
        private static PotionViewModel _Instance = null;

        private PotionViewModel()
        {
        }
        #endregion

        private PostionModelViewModel _SelectItem;

        public PostionModelViewModel SelectItem
        {
            get { return _SelectItem; }
            set
            {
                if (_SelectItem != value)
                {
                    _SelectItem = value;
                    this.RaisePropertyChanged("SelectItem");
                }
            }
        }

        /// <summary>
        /// 持仓表 
        /// </summary>
        private ObservableCollection<PostionModelViewModel> _Potions = new ObservableCollection<PostionModelViewModel>();
        public ObservableCollection<PostionModelViewModel> Potions
        {
            get { return _Potions; }
            set
            {
                if (_Potions != value)
                {
                    _Potions = value;
                    this.RaisePropertyChanged("Potions");
                }
            }
        }
        /// <summary>
        /// 行情推送时，如果股票与持仓相同。修改当前价格
        /// </summary>
        /// <param name="qe"></param>
        public void SetQuotationEntity(StockViewModel qe)
        {
            if (qe == null)
                return;

            // Matches by contract ID against the quote's stock code, so only the first matching
            // holding is updated.
            PostionModelViewModel pm = Potions.FirstOrDefault(x => x.ContractId == qe.StockCode);

            if (pm != null)
            {
                // With no valid current price, the Ytp value is used instead, so market value and
                // P&L still show something.
                if (qe.cp <= 0)
                {
                    pm.CurrentPrice = qe.Ytp;
                }
                else
                {
                    pm.CurrentPrice = qe.cp;
                }
            }
        }
        public ICommand LeftButtonUpIndexCommand
        {
            get
            {
                Action action = new Action(LeftButtonExecuteChanged);
                RelayCommand cmd = new RelayCommand(action, LeftButtonCanExecuteChanged);
                return cmd;
            }
        }
        /// <summary>
        /// Makes the clicked holding the selected stock across the quote tab and the buy/sell
        /// panel, then raises the selection event. If the quote list has no matching code, stock is
        /// null and null is passed on.
        /// </summary>
        public void LeftButtonExecuteChanged()
        {
            if (SelectItem != null)
            {
                QuotaTabControlViewModel qm = QuotaTabControlViewModel.Instance();
                var stock = qm.Stocks.FirstOrDefault(x => x.StockCode == SelectItem.ContractId);
                qm.StockSelectItem = stock;
                BySellViewModel.Instance().SetQuotationCode(stock);
                CommHelper.Instance().DoSelectStockEvent(stock);
            }
        }
        public bool LeftButtonCanExecuteChanged()
        {
            return true;
        }
        public ICommand MouseDoubleClickCommand
        {
            get
            {
                Action action = new Action(MouseDoubleClickExecuteChanged);
                RelayCommand cmd = new RelayCommand(action, MouseDoubleClickCanExecuteChanged);
                return cmd;
            }
        }
        public void MouseDoubleClickExecuteChanged()
        {
            if (SelectItem != null)
            {
                CommHelper.Instance().DoShowSellEvent();
            }
        }
        public bool MouseDoubleClickCanExecuteChanged()
        {
            return true;
        }
    }
}
