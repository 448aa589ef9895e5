/*
 * Keeps one shared list of held positions for the views. It pushes quote prices into those
 * positions and switches the selected stock for the trade panel. SetQuotationEntity copies a
 * quote's price into the matching position in Potions, which makes that position's derived values
 * refresh. The double-click commands hand the selection on to QuotaTabControlViewModel,
 * BySellViewModel and CommHelper. The filter methods, with their isKCOnly flag, rebuild Potions from
 * Tempall in the same way as the order list.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using MicroMvvm;
using StockPC.Models;
using StockPC.ViewModelsKLine.Comm ;
using System.Windows;
using  Utilities;


namespace StockPC.ViewModelsKLine.ViewModel
{
    /// <summary>
    /// 持有仓位信息
    /// </summary>
    public class PotionViewModel : ObservableObject
    {
        /// <summary>
        /// Created on the first call to Instance() and shared after that.
        /// </summary>
        private static PotionViewModel _Instance;

        private PostionModelViewModel _SelectItem;
        public static PotionViewModel Instance()
        {
            if (_Instance == null)
            {
                _Instance = new PotionViewModel();
            }
            return _Instance;
        }

        private PotionViewModel(){} 

        /// <summary>
        /// Rebuilt in place by the filter methods; this is also the list that quote updates search.
        /// </summary>
        private ObservableCollection<PostionModelViewModel> _Potions = new ObservableCollection<PostionModelViewModel>();

        /// <summary>
        /// Full unfiltered list of positions; Potions shows all of it or its sector 4 or 2 subset.
        /// </summary>
        public List<PostionModelViewModel> Tempall = new List<PostionModelViewModel>();
        public PostionModelViewModel SelectItem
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

        public ObservableCollection<PostionModelViewModel> Potions
        {
            get { return _Potions; }
            set
            {
                if (_Potions != value)
                {
                    _Potions = value;
                    RaisePropertyChanged("Potions");
                }
            }
        }


        public void SetQuotationEntity(StockViewModel qe)
        {
            if (qe == null)
                return;
            // Only the displayed list is searched, so a position hidden by the filter gets no
            // price, and only the first match is updated.
            var  potion = Potions.FirstOrDefault(x => x.ContractId == qe.StockCode);

            if (potion != null)
            {
                // A cp of zero or less falls back to Ytp, so the position still gets a price.
                if (qe.cp <= 0)
                    potion.CurrentPrice = qe.Ytp;
                else
                potion.CurrentPrice = qe.cp;
            }
        }
        #region 左面板业务逻辑处理
        /// <summary>
        ///  实现左面板持仓双击跳转到右买卖面板到指定商品
        /// </summary>
        public System.Windows.Input.ICommand LeftButtonUpIndexCommand
        {
            get
            {
                return new RelayCommand(LeftButtonExecuteChanged, LeftButtonCanExecuteChanged);
            }
        }

        public void LeftButtonExecuteChanged()
        {
            if (SelectItem != null)
            {
                QuotaTabControlViewModel quota = QuotaTabControlViewModel.Instance();
                // qiEntity is null when no stock matches, and that null is then passed to every
                // step below.
                StockViewModel qiEntity = quota.Stocks.FirstOrDefault(x => x.StockCode == SelectItem.ContractId);
                quota.StockSelectItem = qiEntity;                

                // The quote tab selection is set first, then the trade panel, then the selection
                // event is raised.
                BySellViewModel.Instance().SetQuotationCode(qiEntity);
                CommHelper.Instance().DoSelectStockEvent(qiEntity);
            }
        }

        public bool LeftButtonCanExecuteChanged()
        {
            return true ;
        }

        #endregion

        #region 左上角双击
        /// <summary>
        /// 实现双击打开卖出的方法
        /// </summary>
        public System.Windows.Input.ICommand MouseDoubleClickCommand
        {
            get
            {
                return new RelayCommand(MouseDoubleClickExecuteChanged, MouseDoubleClickCanExecuteChanged);
            }
        }

        public void MouseDoubleClickExecuteChanged()
        {
            if (SelectItem != null)
            {
                // Raises the event without passing the item; with no selection nothing happens.
                CommHelper.Instance().DoShowSellEvent();                
            }
        }

       
        public bool MouseDoubleClickCanExecuteChanged()
        {
            return true ;
        }
        #endregion

        #region 右面板数据处理逻辑

        /// <summary>
        /// False shows all of Tempall, true keeps only sector 4 or 2 stocks; it starts false.
        /// </summary>
        public bool isKCOnly;
        public void SelectOrderAll()
        {
            if (!isKCOnly)
                return;
            isKCOnly = false;
            Potions.Clear();

            foreach (PostionModelViewModel item in Tempall)
            {
                Potions.Add(item);
            }
        }


        public void SelectOrderKC()
        {
            // Repeat calls in the same mode return without rebuilding Potions.
            if (isKCOnly)
                return;
            isKCOnly = true;
            Potions.Clear();
            foreach (PostionModelViewModel item in Tempall)
            {
                StockViewModel stock = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == item.ContractId);
                if (stock != null && (stock.Lissectorcd == 4 || stock.Lissectorcd == 2))
                {
                    Potions.Add(item);
                }
            }
        }

        /// <summary>
        /// Reapplies the current mode without switching it, for use after Tempall changes.
        /// </summary>
        public void RecDoMethod()
        {
            List<PostionModelViewModel> datas = new List<PostionModelViewModel>();
            if (isKCOnly)
            {
                foreach (PostionModelViewModel item in Tempall)
                {
                    StockViewModel stock = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == item.ContractId);
                    if (stock != null && (stock.Lissectorcd == 4 || stock.Lissectorcd == 2))
                    {
                        datas.Add(item);
                    }
                }
            }
            else
            {
                // Refers to Tempall itself, not a copy; it is only read.
                datas = Tempall;
            }

            Potions.Clear();
            foreach (PostionModelViewModel item in datas)
            {
                Potions.Add(item);
            }
        }

        #endregion
    }
}
