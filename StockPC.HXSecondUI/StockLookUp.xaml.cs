/*
 * Backs the stock search pop-up. Text typed into the box is matched against the shared stock list
 * held by QuotaTabControlViewModel, and the matches fill a separate collection that the list view
 * shows. Choosing a result by double-click or Enter passes it to ChangeHandle to switch the quote
 * shown, then closes the hosting StockLookUpWindow. A double-click also sends a subscribe request
 * for the exchange code joined to the stock code. The Down key moves focus from the box into the
 * results.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using StockPC.ViewModelsKLine;
using StockPC.WebScoketKLine;

namespace StockPC.HXSecondUI
{
    /// <summary>
    /// 股票查找
    /// </summary>
    public partial class StockLookUp
    {
        /// <summary>
        /// Guards Init so the list view is bound only once, even if Loaded fires again.
        /// </summary>
        private bool _isLoaded;

        /// <summary>
        /// Points at the shared stock collection itself rather than a copy, and is reassigned on
        /// every Loaded.
        /// </summary>
        private ObservableCollection<StockViewModel> _stockList = new ObservableCollection<StockViewModel>();

        /// <summary>
        /// Holds the current matches. The list view stays bound to this same instance, so it is
        /// cleared and refilled rather than replaced.
        /// </summary>
        private ObservableCollection<StockViewModel> _SelectList = new ObservableCollection<StockViewModel>();
        private readonly StockViewModel _stocksModel = new StockViewModel();

        public StockLookUp()
        {
            InitializeComponent();
            this.Loaded += StockLookUp_Loaded;
        }

        /// <summary>
        /// 软件启动的时候必须初始化，不然下载的数据不对
        /// </summary>
        private void StockLookUp_Loaded(object sender, RoutedEventArgs e)
        {
            _stockList = QuotaTabControlViewModel.Instance().Stocks;
            if (!_isLoaded)
            {
                _isLoaded = true;
                Init();
            }
        }

        private void Init()
        {
            ListView.ItemsSource = _SelectList;
        }
        #region TextBox_OnTextChanged

        /// <summary>
        /// The input is upper-cased, so codes match in upper case, while pinyin is lower-cased on
        /// both sides; "abc" and "ABC" find the same pinyin. Names are searched only when no code
        /// or pinyin matched, and they are compared with the upper-cased text. An empty box returns
        /// early and leaves the earlier matches in place.
        /// </summary>
        private void TextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            string input = (sender as TextBox)?.Text.ToUpper();
            if (string.IsNullOrEmpty(input) || _stockList == null) return;

            _SelectList.Clear();
            foreach (var item in _stockList)
            {
                if (item.StockCode.Contains(input) || item.PY.ToLower().Contains(input.ToLower()))
                    _SelectList.Add(item);
            }

            if (_SelectList.Count <= 0)
            {
                foreach (var item in _stockList)
                {
                    if (item.StockName.Contains(input))
                        _SelectList.Add(item);
                }
            }

            // Preselects the first match so that Enter can pick it at once.
            ListView.SelectedIndex = 0;
        }

        #endregion

        #region ListView_OnMouseDoubleClick

        private void ListView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            StockViewModel stock = (sender as ListView)?.SelectedItem as StockViewModel;
            if (stock == null) return;
            ScoketManager.GetInstance().SendSubscribeInfo(1,stock.ExchangeCD+stock.StockCode);
            QuotaTabControlViewModel.Instance().ChangeHandle(stock);
            StockLookUpWindow.WindowClose();
        }

        #endregion

        #region StockLookUp_OnPreviewKeyDown

        private void StockLookUp_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter acts only on the selected item. Once focus is on a list item, other keys are
            // left to the list for its own navigation.
            if (ListView.Items.Count <= 0) return;
            if (e.Key == Key.Return)
            {
                var stock = ListView.SelectedItem as StockViewModel;
                if (stock != null)
                {
                    QuotaTabControlViewModel.Instance().ChangeHandle(stock);
                    StockLookUpWindow.WindowClose();
                    return;
                }
            }

            if (Keyboard.FocusedElement is ListViewItem) return;

                // 这里判断按下的是下键 并且ListBox没有焦点，   
                if ((e.Key.Equals(Key.Down) && !ListView.IsFocused))
            {
                // 定位ListBox第一项   
                var item = ListView.ItemContainerGenerator.ContainerFromIndex(0) as ListViewItem;
                // Focusing the first item's container lets later arrow keys move within the list.
                // Marking the key handled keeps the Down press from also reaching the text box.
                // The container is null if it has not been generated yet, and then only the
                // selection changes.
                ListView.SelectedIndex = 0;
                item?.Focus();
                e.Handled = true;
            }
        }
        #endregion
    }
}
