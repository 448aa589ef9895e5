/*
 * Holds the view state for an account and server-status panel in WPF: fund figures, trade and
 * quote connection text with matching colours, and a list of saved logins that the user can add
 * to, remove from and switch between. A single shared instance is created lazily; its constructor
 * attaches to the websocket helper's status events, detaches the ServerStatus helper's handlers
 * from them, and seeds the list with the credentials in UserInfoHelper. Commands show the add
 * panel, save or update a login, cancel, and switch to the selected login before calling
 * Reconnection. ClearThis detaches the handlers and drops the shared instance, so the next
 * GetInstance call builds a fresh one.
 */
using StockPC.Models.Request;
using StockPC.ViewModelsKLine.Comm;
using StockPC.ViewModelsKLine.ViewModel;
using StockPC.WebScoketKLine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Utilities;
using System.Windows.Input;

namespace StockPC.ViewModelsKLine
{
    public class MainViewModel : MicroMvvm.ObservableObject
    {
        /// <summary>
        /// Set on the first GetInstance call and reset to null by ClearThis.
        /// </summary>
        private static MainViewModel _instance;
        /// <summary>
        /// Returns the same object until ClearThis runs; the next call then constructs a new
        /// instance, which subscribes again and re-reads the current login.
        /// </summary>
        public static MainViewModel GetInstance()
        {
            if (_instance == null)
            {
                _instance = new MainViewModel();
            }
            return _instance;
        }

        private string _VersionStr;
        public string VersionStr
        {
            get { return _VersionStr; }
            set
            {
                // Notifies only on a real change, unlike the fund and login setters below, which
                // notify on every assignment.
                if (value != _VersionStr)
                {
                    _VersionStr = value;
                    RaisePropertyChanged("VersionStr");
                }
            }
        }

        private Visibility _AddUserVisibility = Visibility.Collapsed;
        private double _Total;
        private double _Available;
        private double _AllowGetFunds;
        private double _Balance;
        private ObservableCollection<string> _UserList = new ObservableCollection<string>();
        /// <summary>
        /// Holds the name and password behind each entry in UserList; the add and remove paths
        /// update both so that names match one to one.
        /// </summary>
        private List<LoginDataModel> SavedLogins = new List<LoginDataModel>();
        private string _LoginName;
        private string _AddName;
        private string _AddPassWorad;
        private string _SelectItem;
        private string _tradeServerStatus;
        private SolidColorBrush _TradeForeground;
        private SolidColorBrush _QuotesForeground;
        private string _QuotesServerStatus;

        /// <summary>
        /// Name of the login present at construction; RemoveUser() moves the selection back to it.
        /// </summary>
        public string showName = string.Empty;
        public MainViewModel()
        {
            // Each construction adds another handler; ClearThis removes it again, so a dropped
            // instance stops receiving status events.
            WebScoketHelper.GetInstance().TradeServerServerStatus += new WebScoketHelper.EventStringHandler(TradeState);
            // Removing the ServerStatus instance's handler from the same event leaves this view
            // model as the one whose status properties follow trade events.
            WebScoketHelper.GetInstance().TradeServerServerStatus -= new WebScoketHelper.EventStringHandler(ServerHelper.ServerStatus.GetInstance().TradeState);

            WebScoketHelper.GetInstance().QuotesServerStatus += new WebScoketHelper.EventStringHandler(QuestState);
            WebScoketHelper.GetInstance().QuotesServerStatus -= new WebScoketHelper.EventStringHandler(ServerHelper.ServerStatus.GetInstance().QuestState);

            // Copied once at construction.
            VersionStr = LoginViewModel.Instace().VersionStr;

            // The current credentials become the first saved login and the selected name, so
            // switching back to the startup account needs no re-entry.
            LoginDataModel model = new LoginDataModel();
            model.password = UserInfoHelper.Password;
            model.userName = UserInfoHelper.LoginName;

            UserList.Add(model.userName);

            SelectItem = model.userName;

            SavedLogins.Add(model);

            showName = SelectItem;
        }

        public void ClearThis()
        {
            // A fresh delegate over the same target and method matches the one added in the
            // constructor, so this removal works without keeping the original delegate.
            WebScoketHelper.GetInstance().TradeServerServerStatus -= new WebScoketHelper.EventStringHandler(TradeState);
            WebScoketHelper.GetInstance().QuotesServerStatus -= new WebScoketHelper.EventStringHandler(QuestState);
            // The ServerStatus handlers removed in the constructor are not attached again here.
            _instance = null;
        }

        public double Total
        {
            get
            {
                return _Total;
            }
            set
            {
                _Total = value;
                RaisePropertyChanged("Total");
            }
        }

        public double Available
        {
            get
            {
                return _Available;
            }
            set
            {
                _Available = value;
                RaisePropertyChanged("Available");
            }
        }

        public double AllowGetFunds
        {
            get
            {
                return _AllowGetFunds;
            }
            set
            {
                _AllowGetFunds = value;
                RaisePropertyChanged("AllowGetFunds");
            }
        }

        public double Balance
        {
            get
            {
                return _Balance;
            }
            set
            {
                _Balance = value;
                RaisePropertyChanged("Balance");
            }
        }

        public string LoginName
        {
            get
            {
                return _LoginName;
            }
            set
            {
                _LoginName = value;
                RaisePropertyChanged("LoginName");
            }
        }

        public string AddName
        {
            get
            {
                return _AddName;
            }
            set
            {
                _AddName = value;
                RaisePropertyChanged("AddName");
            }
        }
        public string AddPassWorad
        {
            get
            {
                return _AddPassWorad;
            }
            set
            {
                _AddPassWorad = value;
                RaisePropertyChanged("AddPassWorad");
            }
        }

        public Visibility AddUserVisibility
        {
            get { return _AddUserVisibility; }
            set
            {
                _AddUserVisibility = value;
                RaisePropertyChanged("AddUserVisibility");
            }
        }
        public string SelectItem
        {
            get
            {
                return _SelectItem;
            }

            set
            {
               _SelectItem = value;
               RaisePropertyChanged("SelectItem");
            }
        }
        public ObservableCollection<string> UserList { get { return _UserList; } set { _UserList = value; RaisePropertyChanged("UserList"); } }
        

        public string TradeServerStatus
        {
            get
            {
                // Until an event assigns a value, each get reads the static ServerStatus value;
                // once the field is non-null it is kept locally.
                if (_tradeServerStatus == null)
                    _tradeServerStatus = ServerHelper.ServerStatus.TradeServerStatus;

                return _tradeServerStatus;
            }
            set
            {
                if (_tradeServerStatus == value) return;
                _tradeServerStatus = value;
                RaisePropertyChanged("TradeServerStatus");
            }
        }

        public SolidColorBrush TradeForeground
        {
            get
            {
                // Same lazy fallback as the status text: the shared brush is used until a trade
                // event sets a colour here.
                if(_TradeForeground==null)
                _TradeForeground = ServerHelper.ServerStatus.TradeForeground;

                return _TradeForeground;
            }
            set
            {
                _TradeForeground = value;
                RaisePropertyChanged("TradeForeground");
            }
        }


        public SolidColorBrush QuotesForeground
        {
            get
            {
                if (_QuotesForeground == null)
                    _QuotesForeground = ServerHelper.ServerStatus.QuotesForeground;

                return _QuotesForeground;
            }
            set
            {
                _QuotesForeground = value;
                RaisePropertyChanged("QuotesForeground");
            }
        }

        public string QuotesServerStatus
        {
            get
            {
                if (_QuotesServerStatus == null)
                    _QuotesServerStatus = ServerHelper.ServerStatus.QuotesServerStatus;

                return _QuotesServerStatus;
            }
            set
            {
                // Unlike TradeServerStatus, this setter notifies even when the text is unchanged.
                _QuotesServerStatus = value;
                RaisePropertyChanged("QuotesServerStatus");
            }
        }

        /// <summary>
        /// Handles quote status events: stores the message, then picks green only for an exact
        /// match with the connected text; any other message, null included, gives red.
        /// </summary>
        private void QuestState(string Msg)
        {
            QuotesServerStatus = Msg;
            if (Msg == "已连接")
                QuotesForeground = Brushes.Green;
            else
                QuotesForeground = Brushes.Red;
        }

        /// <summary>
        /// Trade counterpart of QuestState, with the same exact-match colour rule.
        /// </summary>
        public void TradeState(string Msg)
        {
            TradeServerStatus = Msg;
            if (Msg == "已连接")
                TradeForeground = Brushes.Green;
            else
                TradeForeground = Brushes.Red;
        }
        public ICommand Add
        {
            get
            {
                // Each get builds a new RelayCommand; its CanExecute always returns true, so the
                // button is never disabled.
                return new MicroMvvm.RelayCommand(AddExecuteChanged, AddCanExecuteChanged);
            }
        }

        public void AddExecuteChanged()
        {
            AddUserVisibility = Visibility.Visible;
        }

        private bool AddCanExecuteChanged()
        {
            return true;
        }
        public ICommand AddUserCommand
        {
            get
            {
                return new MicroMvvm.RelayCommand(AddUserExecuteChanged, AddUserCanExecuteChanged);
            }
        }

        /// <summary>
        /// Blank name or password leaves everything as it is, panel still open. A name already
        /// saved, compared exactly, only has its password replaced, so neither list gains a
        /// duplicate; for example, adding "a" twice keeps one "a" with the newer password.
        /// </summary>
        public void AddUserExecuteChanged()
        {
            if (string.IsNullOrEmpty(AddName)||string.IsNullOrEmpty(AddPassWorad))
            {
                return;
            }

            LoginDataModel login = SavedLogins.FirstOrDefault(x=>x.userName==AddName);
            if (login == null)
            {
                login = new LoginDataModel();
                login.password = AddPassWorad;
                login.userName = AddName;

                SavedLogins.Add(login);
                UserList.Add(AddName);
            }
            else
            {
                login.password = AddPassWorad;
            }      

            // Inputs are cleared and the panel hidden only after a save, not on the early return
            // above.
            AddName = "";
            AddPassWorad = "";

            AddUserVisibility = Visibility.Collapsed;
        }

        private bool AddUserCanExecuteChanged()
        {
            return true;
        }

        public ICommand CannelUserCommand
        {
            get
            {
                return new MicroMvvm.RelayCommand(CannelUserExecuteChanged, CannelUserCanExecuteChanged);
            }
        }

        public void CannelUserExecuteChanged()
        {
            // Discards the typed values so the next Add starts empty.
            AddName = "";
            AddPassWorad = "";
            AddUserVisibility = Visibility.Collapsed;
        }

        private bool CannelUserCanExecuteChanged()
        {
            return true;
        }


        public ICommand ChangeUserCommand
        {
            get
            {
                return new MicroMvvm.RelayCommand(ChangeUserExecuteChanged, ChangeUserCanExecuteChanged);
            }
        }

        public void ChangeUserExecuteChanged()
        {
            // A selected name with no saved entry, such as the startup name after its removal,
            // switches nothing.
            if (SelectItem == null)
            {
                return;
            }
            LoginDataModel login = SavedLogins.FirstOrDefault(x => x.userName == SelectItem);
            if (login == null)
            {
                return;
            }
            // UserInfoHelper receives the new name and password before Reconnection is called.
            UserInfoHelper.LoginName = login.userName;
            UserInfoHelper.Password = login.password;

            WebScoketHelper.GetInstance().Reconnection();
        }

        private bool ChangeUserCanExecuteChanged()
        {
            return true;
        }

        /// <summary>
        /// Removes the name from the display list and its saved credentials independently, so a
        /// name present in only one of them is still cleared from that one; an unknown name changes
        /// nothing.
        /// </summary>
        public void RemoveUser(string name)
        {
            if (UserList.Contains(name))
            {
                // ObservableCollection.Remove drops the first match only; the add path keeps names
                // unique.
                UserList.Remove(name);
            }
            LoginDataModel login = SavedLogins.FirstOrDefault(x => x.userName == name);
            if (login != null)
            {
                SavedLogins.Remove(login);
            }
        }

        /// <summary>
        /// Removes whatever is currently selected, from saved logins first and then from the
        /// display list.
        /// </summary>
        internal void RemoveUser()
        {
            LoginDataModel login = SavedLogins.FirstOrDefault(x => x.userName == SelectItem);
            if (login != null)
            {
                SavedLogins.Remove(login);
            }
            if(UserList.Contains(SelectItem))
                UserList.Remove(SelectItem);
            // Selection always returns to the startup name, even when that was the entry just
            // removed.
            SelectItem = showName;
        }
    }

}
