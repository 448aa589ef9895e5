/*
 * Keeps one shared view-model for a quote window: four index rows are seeded at construction, and
 * it holds the full stock list, a small-board list, a growth-board list and a watchlist, plus the
 * selected row of each list. Grid column clicks call Sorting, which reorders a list locally, or
 * SortingHttp, which reorders it from a server-supplied code list. Both rebuild the same
 * ObservableCollection in place, so existing bindings keep working. Row selection and SetStock
 * pass a StockViewModel to BySellViewModel.Instance(). The watchlist commands send request codes
 * 4001 and 4002 through ServerHelper and leave OptList to be changed elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using MicroMvvm;
using System.Windows.Input;
using StockPC.WebScoketKLine;
using StockPC.ViewModelsKLine.Comm;
using System.Windows;
using StockPC.Models;
using Newtonsoft.Json;
using Utilities;
using StockPC.ViewModelsKLine.ViewModel;

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// Derives from ObservableObject so the grid bindings get RaisePropertyChanged notifications.
    /// Callers reach it through Instance() because the constructor is private.
    /// </summary>
    public class QuotaTabControlViewModel : ObservableObject
    {
        /// <summary>
        /// Stays null until the first Instance() call, then holds the one object for the rest of
        /// the process.
        /// </summary>
        private static QuotaTabControlViewModel _instance;
        /// <summary>
        /// Raised by ChangeHandle with the StockViewModel that was passed to it.
        /// </summary>
        public event ChangeDelegate ChangeContractHandle;

        /// <summary>
        /// 创建实例
        /// </summary>
        public static QuotaTabControlViewModel Instance()
        {
            // The first call builds the object, and its constructor runs Init. Every later call
            // returns that same object, so all callers share its lists and selections.
            if (_instance == null)
            {
                _instance = new QuotaTabControlViewModel();
            }

            return _instance;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        private QuotaTabControlViewModel()
        {
            // The instance field initializers have already created _IndexList and _indexListTemp
            // when this runs, so Init can add to them straight away.
            Init();
        }

        public void ChangeHandle(StockViewModel stock)
        {
            // With no subscribers the event field is null, so the null test turns a call with no
            // listeners into a no-op instead of an exception.
            if (ChangeContractHandle != null)
            {
                ChangeContractHandle(stock);
            }
        }

        /// <summary>
        /// Public and repeatable: the Count guard means a second call adds nothing while IndexList
        /// still holds entries.
        /// </summary>
        public void Init()
        {
            // The guard checks only IndexList, not _indexListTemp. If IndexList were emptied and
            // Init were called again, a second set of prefixed codes would be appended to the temp
            // list.
            if (_IndexList.Count == 0)
            {
                // Each index row is built from a QuotationEntityIdex with its code, display name,
                // market and pinyin filled in. ed is "sh" for the Shanghai row and "sz" for the
                // other three.
                StockViewModel sh = new StockViewModel(new QuotationEntityIdex() { sd = "000001", sn = "上证指数", ed = "sh", pinyin = "SHZS" });
                _IndexList.Add(sh);
                // The temp list stores the market prefix glued to StockCode, so "sh" plus
                // sh.StockCode, with no separator. The prefix is written out here and does not
                // come from ed.
                _indexListTemp.Add("sh" + sh.StockCode);

                StockViewModel sz = new StockViewModel(new QuotationEntityIdex() { sd = "399001", sn = "深证成指", ed = "sz", pinyin = "SZZS" });
                _IndexList.Add(sz);
                _indexListTemp.Add("sz" + sz.StockCode);

                StockViewModel zx = new StockViewModel(new QuotationEntityIdex() { sd = "399005", sn = "中小板指", ed = "sz", pinyin = "ZXBZ" });
                _IndexList.Add(zx);
                _indexListTemp.Add("sz" + zx.StockCode);

                StockViewModel cy = new StockViewModel(new QuotationEntityIdex() { sd = "399006", sn = "创业板指", ed = "sz", pinyin = "CYBZ" });
                _IndexList.Add(cy);
                _indexListTemp.Add("sz" + cy.StockCode);
            }
        }

        /// <summary>
        /// Public and not assigned anywhere in this class, so whatever sets it owns its lifetime.
        /// </summary>
        public QuotesServerWSClient ws;

        private int _SelectedIndex;
        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                // Returning on an equal value keeps a re-set of the current index from raising a
                // PropertyChanged event.
                if (_SelectedIndex == value)
                {
                    return;
                }

                _SelectedIndex = value;
                this.RaisePropertyChanged("SelectedIndex");
            }
        }
        /// <summary>
        /// 行情列表中选中的合约
        /// </summary>
        private StockViewModel _StockSelectItem;
        /// <summary>
        /// The command handlers, AddExecuteChanged, DelExecuteChanged and LeftButtonExecuteChanged,
        /// all act on this property. The other three selection properties are only stored and
        /// announced.
        /// </summary>
        public StockViewModel StockSelectItem
        {
            get { return _StockSelectItem; }
            set
            {
                // The test is a reference comparison, so selecting the same StockViewModel object
                // again raises nothing.
                if (_StockSelectItem == value)
                {
                    return;
                }

                _StockSelectItem = value;
                this.RaisePropertyChanged("StockSelectItem");
            }
        }

        private StockViewModel _indexSelectItem;

        public StockViewModel IndexSelectItem
        {
            get { return _indexSelectItem; }
            set
            {
                if (_indexSelectItem == value)
                {
                    return;
                }

                _indexSelectItem = value;
                this.RaisePropertyChanged("IndexSelectItem");
            }
        }


        private StockViewModel _SMESelectItem;
        public StockViewModel SMESelectItem
        {
            get { return _SMESelectItem; }
            set
            {
                if (_SMESelectItem == value)
                {
                    return;
                }

                _SMESelectItem = value;
                this.RaisePropertyChanged("SMESelectItem");
            }
        }

        private StockViewModel _GEMSelectItem;
        public StockViewModel GEMSelectItem
        {
            get { return _GEMSelectItem; }
            set
            {
                if (_GEMSelectItem == value)
                {
                    return;
                }

                _GEMSelectItem = value;
                this.RaisePropertyChanged("GEMSelectItem");
            }
        }

        /// <summary>
        /// 所有股票列表
        /// </summary>
        private ObservableCollection<StockViewModel> _Stocks = new ObservableCollection<StockViewModel>();
        /// <summary>
        /// Sorting and SortingHttp rebuild whatever collection this property holds at call time, so
        /// a replacement collection assigned here is the one that gets reordered.
        /// </summary>
        public ObservableCollection<StockViewModel> Stocks
        {
            get { return _Stocks; }
            set
            {
                if (_Stocks == value)
                {
                    return;
                }

                _Stocks = value;
                this.RaisePropertyChanged("Stocks");
            }
        }

        public List<string> QuotesSubscribed = new List<string>();

        /// <summary>
        /// Filled only by Init, one prefixed code per seeded index. Other code reads it through the
        /// getter-only IndexListTemp.
        /// </summary>
        private List<string> _indexListTemp=new List<string>();

        public List<string> IndexListTemp
        {
            get { return _indexListTemp; }
        }

        public List<string> PositionQuotesSubscribed = new List<string>();

        private ObservableCollection<StockViewModel> _IndexList = new ObservableCollection<StockViewModel>();
        /// <summary>
        /// 指数列表
        /// </summary>
        public ObservableCollection<StockViewModel> IndexList
        {
            get { return _IndexList; }
            set
            {
                // The guard tests the current field, not the incoming value. Because the field
                // starts non-null, an assignment is stored and announced even when the same
                // collection is set again.
                if (_IndexList == null)
                {
                    return;
                }
                _IndexList = value;
                this.RaisePropertyChanged("IndexList");
            }
        }

        private ObservableCollection<StockViewModel> _SMEList = new ObservableCollection<StockViewModel>();
        /// <summary>
        /// 中小板列表
        /// </summary>
        public ObservableCollection<StockViewModel> SMEList
        {
            get { return _SMEList; }
            set
            {
                if (_SMEList == null)
                {
                    return;
                }
                _SMEList = value;
                this.RaisePropertyChanged("SMEList");
            }
        }

        private ObservableCollection<StockViewModel> _GEMList = new ObservableCollection<StockViewModel>();
        /// <summary>
        /// 深市创业板列表
        /// </summary>
        public ObservableCollection<StockViewModel> GEMList
        {
            get { return _GEMList; }
            set
            {
                if (_GEMList == null)
                {
                    return;
                }
                _GEMList = value;
                this.RaisePropertyChanged("GEMList");
            }
        }

        private ObservableCollection<StockViewModel> _OptList = new ObservableCollection<StockViewModel>();
        /// <summary>
        /// 自选列表
        /// </summary>
        public ObservableCollection<StockViewModel> OptList
        {
            get { return _OptList; }
            set
            {
                if (_OptList == null)
                {
                    return;
                }
                _OptList = value;
                this.RaisePropertyChanged("OptList");
            }
        }

        /// <summary>
        /// 合约列表--选中合约更改命令
        /// </summary>
        public ICommand LeftButtonUpCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand around the same two methods.
                // Its CanExecute delegate always returns true.
                return new RelayCommand(LeftButtonExecuteChanged, LeftButtonCanExecuteChanged);
            }
        }

        public void LeftButtonExecuteChanged()
        {
            if (StockSelectItem != null)
            {
                // The false argument is passed as it stands. SetStock passes the same flag when it
                // sends the first stock.
                BySellViewModel.Instance().SetQuotationEntity(StockSelectItem, false);
            }
        }

        public bool LeftButtonCanExecuteChanged()
        {
            // Always true, so the bound gesture is never disabled. A missing selection is handled
            // inside the execute method.
            return true;
        }

        /// <summary>
        /// 添加自选股票
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return new RelayCommand(AddExecuteChanged, AddCanExecuteChanged);
            }
        }

        /// <summary>
        /// Asks the server to add the selected code to the watchlist with request code 4001, then
        /// logs the code. With no row selected it does nothing. This class does not change OptList here.
        /// </summary>
        public void AddExecuteChanged()
        {
            if (StockSelectItem != null)
            {
                // The call blocks until the request returns, with no result check. The log line
                // below is written no matter what the server does with the request.
                ServerHelper.SendCommCode1(4001, StockSelectItem.StockCode);
                LogHelper.Info(string.Format("新增自选股：{0}", StockSelectItem.StockCode));
            }
        }

        public bool AddCanExecuteChanged()
        {
            return true;
        }

        /// <summary>
        /// 删除自选股
        /// </summary>
        public ICommand DelCommand
        {
            get
            {
                return new RelayCommand(DelExecuteChanged, DelCanExecuteChanged);
            }
        }

        /// <summary>
        /// Asks the server to remove the selected code from the watchlist with request code 4002.
        /// Unlike the add request, this one is not logged. With no row selected it does nothing.
        /// </summary>
        public void DelExecuteChanged()
        {
            if (StockSelectItem != null)
            {
                // Uses the same helper as the add request, with 4002 instead of 4001.
                ServerHelper.SendCommCode1(4002, StockSelectItem.StockCode);
            }
        }

        public bool DelCanExecuteChanged()
        {
            return true;
        }


        /// <summary>
        /// Reorders one of the five lists in place by the column key in name. data picks the list:
        /// "IndexData", "AllStockData", "SMEData", "GMEData" or "OptStockData". When ascending is true
        /// the items come out in ascending order, and when it is false in descending order.
        /// </summary>
        public void Sorting(string name, bool ascending, string data)
        {
            // models stays null if name matches no case below. temps stays null if data matches
            // none of the five keys.
            List<StockViewModel> models = null;
            ObservableCollection<StockViewModel> temps = null;
            // The key for GEMList is spelled "GMEData", both here and in the rebuild step below,
            // so callers must pass that exact string.
            if (data == "IndexData")
            {
                temps = IndexList;
            }
            else if (data == "AllStockData")
            {
                temps = Stocks;
            }
            else if (data == "SMEData")
            {
                temps = SMEList;
            }
            else if (data == "GMEData")
            {
                temps = GEMList;
            }
            else if (data == "OptStockData")
            {
                temps = OptList;
            }


            // Several column keys differ from the member they sort by: "Cps" uses cp, "Dsn" dsn,
            // "Zs" Ytp, "JK" Tp, "Zg" Tmp and "Zd" Tip.
            switch (name)
            {
                case "StockCode":
                    if (ascending)
                    {
                        // ToList makes a separate snapshot before the collection is cleared. A
                        // lazy query would read the emptied collection and rebuild an empty list.
                        // OrderBy is stable, so equal codes keep their current relative order.
                        models = temps.OrderBy(x => x.StockCode).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.StockCode).ToList();
                    }
                    break;
                case "StockName":
                    // Pin is refreshed from StockName before sorting, so the sort key follows the
                    // current names.
                    foreach (var a in temps)
                    {
                        // Names containing "*" are skipped, so those rows keep whatever Pin value
                        // they already had and sort by that older value.
                        if (!a.StockName.Contains("*"))
                        {
                            a.Pin = SpellCodeHelper.GetSpellCode(a.StockName);
                        }
                         
                    }
                    if (ascending)
                    {
                        // The key is the spell code of Pin, which was itself produced by
                        // GetSpellCode. Pin is converted a second time for each comparison key.
                        models = temps.OrderBy(x => SpellCodeHelper.GetSpellCode(x.Pin)).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => SpellCodeHelper.GetSpellCode(x.Pin)).ToList();
                    }
                    break;
                case "ChangePct":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.ChangePct).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.ChangePct).ToList();
                    }

                    break;
                // Each remaining case repeats the same pattern: pick a member, then OrderBy or
                // OrderByDescending, then ToList.
                case "Cps":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.cp).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.cp).ToList();
                    }

                    break;
                case "Change":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.Change).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.Change).ToList();
                    }
                    break;
                case "Dsn":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.dsn).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.dsn).ToList();
                    }

                    break;
                case "Zs":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.Ytp).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.Ytp).ToList();
                    }

                    break;
                case "JK":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.Tp).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.Tp).ToList();
                    }

                    break;
                case "Zg":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.Tmp).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.Tmp).ToList();
                    }

                    break;
                case "Zd":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.Tip).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.Tip).ToList();
                    }

                    break;
                case "Dsm":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.Dsm).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.Dsm).ToList();
                    }

                    break;
                case "b1p":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.b1p).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.b1p).ToList();
                    }

                    break;
                case "s1p":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.s1p).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.s1p).ToList();
                    }

                    break;
                case "b1":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.b1).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.b1).ToList();
                    }

                    break;
                case "s1":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.s1).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.s1).ToList();
                    }

                    break;
                case "LastVolume":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.LastVolume).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.LastVolume).ToList();
                    }

                    break;
                case "CjlVolume":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.CjlVolume).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.CjlVolume).ToList();
                    }

                    break;
                case "Amplitude":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.Amplitude).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.Amplitude).ToList();
                    }

                    break;
                case "TotalMarketValue":
                    if (ascending)
                    {
                        models = temps.OrderBy(x => x.TotalMarketValue).ToList();
                    }
                    else
                    {
                        models = temps.OrderByDescending(x => x.TotalMarketValue).ToList();
                    }
                    break;
                // An unknown column key leaves models null.
                default:
                    break;
            }

            // The data branches are checked again to write back into the same collection that was
            // read. Rows are never added to or dropped from a different list.
            if (data == "IndexData")
            {
                // Clear followed by one Add per item keeps the same collection instance bound, so
                // the grid sees a reset and then one add notification per row.
                this.IndexList.Clear();
                foreach (var model in models)
                {
                    this.IndexList.Add(model);
                }
            }
            else if (data == "AllStockData")
            {
                this.Stocks.Clear();
                foreach (var model in models)
                {
                    this.Stocks.Add(model);
                }
            }
            else if (data == "SMEData")
            {
                this.SMEList.Clear();
                foreach (var model in models)
                {
                    this.SMEList.Add(model);
                }
            }
            else if (data == "GMEData")
            {
                this.GEMList.Clear();
                foreach (var model in models)
                {
                    this.GEMList.Add(model);
                }
            }
            else if (data == "OptStockData")
            {
                this.OptList.Clear();
                foreach (var model in models)
                {
                    this.OptList.Add(model);
                }
            }
            
        }

        /// <summary>
        /// HTTP排序
        /// </summary>
        public void SortingHttp(string name, bool ascending, string data)
        {
            // Column reordering is delegated to the server here: only the returned code order is
            // used, and StockViewModel values are never compared locally.
            List<StockViewModel> models = null;
            ObservableCollection<StockViewModel> temps = null;
            if (data == "IndexData")
            {
                temps = IndexList;
            }
            else if (data == "AllStockData")
            {
                temps = Stocks;
            }
            else if (data == "SMEData")
            {
                temps = SMEList;
            }
            else if (data == "GMEData")
            {
                temps = GEMList;
            }
            else if (data == "OptStockData")
            {
                temps = OptList;
            }
            // The base address comes from ServerHelper.SitePath.StockeUrl, and the column key and
            // direction are appended as query parameters.
            string path = ServerHelper.SitePath.StockeUrl;
            if (ascending)
            {
                // For example, name "ChangePct" with ascending false produces StockeUrl +
                // "/stock/sort/codeList?field=ChangePct&sortType=desc". name is appended as it
                // stands, with no encoding.
                path = path + "/stock/sort/codeList?field=" + name + "&sortType=asc";
            }
            else
            {
                path = path + "/stock/sort/codeList?field=" + name + "&sortType=desc";
            }

            try
            {
                // HttpHelper.GetInfo runs on the calling thread, so the window waits for the
                // reply. A failed request, bad JSON, or a null reply that breaks the retCode read
                // all end up in the catch below.
                var reply = JsonConvert.DeserializeObject<ResultHttpSortModel>(HttpHelper.GetInfo(path));
                // retCode 0 means success. Any other value shows the server's message and leaves
                // the list as it was.
                if (reply.retCode ==0 )
                {
                    // An empty or missing code list also leaves the current order untouched, so
                    // the rebuild never empties a list because of an empty reply.
                    if (reply.data != null && reply.data.Count > 0)
                    {
                        models = new List<StockViewModel>();

                        // The list is rebuilt in the server's order. Codes not found locally are
                        // skipped, and local rows the server did not return are dropped. For
                        // example, a list of A, B, C with a reply of [C, X, A] becomes C, A.
                        foreach (var code in reply.data)
                        {
                            // FirstOrDefault scans the whole list for each returned code, so the
                            // cost grows with list size times reply size. With duplicate codes,
                            // only the first matching row is kept.
                            var stock =temps.FirstOrDefault(x => x.StockCode == code);
                            if (stock != null)
                            {
                                models.Add(stock);
                            }
                        }

                        // The same five-way write-back as in Sorting, including the "GMEData" key
                        // for GEMList.
                        if (data == "IndexData")
                        {
                            this.IndexList.Clear();
                            foreach (var model in models)
                            {
                                this.IndexList.Add(model);
                            }
                        }
                        else if (data == "AllStockData")
                        {
                            this.Stocks.Clear();
                            foreach (var model in models)
                            {
                                this.Stocks.Add(model);
                            }
                        }
                        else if (data == "SMEData")
                        {
                            this.SMEList.Clear();
                            foreach (var model in models)
                            {
                                this.SMEList.Add(model);
                            }
                        }
                        else if (data == "GMEData")
                        {
                            this.GEMList.Clear();
                            foreach (var model in models)
                            {
                                this.GEMList.Add(model);
                            }
                        }
                        else if (data == "OptStockData")
                        {
                            this.OptList.Clear();
                            foreach (var model in models)
                            {
                                this.OptList.Add(model);
                            }
                        }
                    }
                    
                }
                else
                {
                    // Shown through StockMessageBox with the text the server sent.
                    StockMessageBox.Show(reply.message);
                }
            }
            catch (Exception ex)
            {
                // Every exception from the request, parsing or rebuild is reported here, and none
                // is rethrown. A rebuild that fails partway can leave the list partly filled.
                StockMessageBox.Show(ex.Message);
            }
            
        }

        /// <summary>
        /// Sends the first row of Stocks to the buy/sell view-model, using the same false flag as
        /// LeftButtonExecuteChanged.
        /// </summary>
        public void SetStock()
        {
            if (Stocks != null && Stocks.Count > 0)
            {
                // The count check stops an empty list from throwing on index 0. After a sort, the
                // row sent is whichever stock now sorts first.
                BySellViewModel.Instance().SetQuotationEntity(Stocks[0], false);
            }
        }

    }
}
