/*
 * Backs the main window: it shows account figures, the trade and quotes server status with a green
 * or red brush, and a list of saved logins the user can add to, remove from and switch between.
 * GetInstance creates one shared instance when first asked, and ClearThis drops it. The
 * constructor seeds the list with the credentials already held in UserInfoHelper. Status events
 * raised by WebScoketHelper go through TradeState and QuestState into the status properties the
 * view binds to. Switching account writes the chosen credentials back to UserInfoHelper before
 * asking WebScoketHelper to reconnect.
 */
using MicroMvvm;
using Newtonsoft.Json;
using StockPC.Models;
using StockPC.Models.Request;
using StockPC.ViewModels.Comm.ServerHelper;
using StockPC.ViewModels.ViewModel;
using StockPC.WebScoket;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace StockPC.ViewModels
{
    public class MainViewModel : ObservableObject
    {
        /// <summary>
        /// Shared instance; null until the first GetInstance call, and null again after ClearThis.
        /// </summary>
        private static MainViewModel _instance;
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
                // Raises change notification only when the text differs; the account figure
                // setters below raise on every assignment, even of the same value.
                if (value != _VersionStr)
                {
                    _VersionStr = value;
                    RaisePropertyChanged("VersionStr");
                }
            }
        }

        private double _Total;
        private double _Available;
        private double _AllowGetFunds;
        private double _Balance;
        private string _LoginName;


        /// <summary>
        /// Hidden until the Add command runs; AddUserCommand and CannelUserCommand collapse it
        /// again.
        /// </summary>
        private Visibility _AddUserVisibility = Visibility.Collapsed;
        private string _AddName;
        private string _AddPassWorad;

        private string _SelectItem;

        /// <summary>
        /// Names offered for selection. The add and remove methods keep this in step with
        /// SavedLogins, and the account switch depends on that.
        /// </summary>
        private ObservableCollection<string> _UserList = new ObservableCollection<string>();

        /// <summary>
        /// Credentials per name. There is at most one entry per userName, because
        /// AddUserExecuteChanged updates an existing entry instead of adding another.
        /// </summary>
        private List<LoginDataModel> SavedLogins = new List<LoginDataModel>();

        /// <summary>
        /// Name the session was opened with; RemoveUser() falls back to it after removing the
        /// selected account.
        /// </summary>
        public string showName = string.Empty;

        public MainViewModel()
        {
            // Each handler is subscribed here and the matching ServerStatus handler is
            // unsubscribed, so status events are handled by this view model from now on. ClearThis
            // removes these handlers, so an instance built after it holds the only subscription.
            WebScoketHelper.GetInstance().TradeServerServerStatus += TradeState;
            WebScoketHelper.GetInstance().TradeServerServerStatus -= ServerStatus.GetInstance().TradeState;

            WebScoketHelper.GetInstance().QuotesServerStatus += QuestState;

            WebScoketHelper.GetInstance().QuotesServerStatus -= ServerStatus.GetInstance().QuestState;

            // The version text is copied once here; later changes on LoginViewModel are not picked
            // up.
            VersionStr = LoginViewModel.Instace().VersionStr;

            // Seeds both lists and the selection with the account now logged in, so the list
            // starts with that one entry.
            LoginDataModel login = new LoginDataModel();
            login.password = Utilities.UserInfoHelper.Password;
            login.userName = Utilities.UserInfoHelper.LoginName;
            UserList.Add(login.userName);
            SelectItem = login.userName;
            SavedLogins.Add(login);
            showName = SelectItem;

        }

        /// <summary>
        /// Drops the cached instance and the status handlers the constructor subscribed, so the
        /// old object is freed; the next GetInstance subscribes again.
        /// </summary>
        public void ClearThis()
        {
            WebScoketHelper.GetInstance().TradeServerServerStatus -= TradeState;
            WebScoketHelper.GetInstance().QuotesServerStatus -= QuestState;
            _instance = null;
        }


        public double Total
        {
            get { return _Total; }
            set
            {
                _Total = value;
                RaisePropertyChanged("Total");
            }
        }

        public double Available
        {
            get { return _Available; }
            set
            {
                _Available = value;
                RaisePropertyChanged("Available");
            }
        }

        public double AllowGetFunds
        {
            get { return _AllowGetFunds; }
            set
            {
                _AllowGetFunds = value;
                RaisePropertyChanged("AllowGetFunds");
            }
        }

        public double Balance
        {
            get { return _Balance; }
            set
            {
                _Balance = value;
                RaisePropertyChanged("Balance");
            }
        }

        public string LoginName
        {
            get { return _LoginName; }
            set
            {
                _LoginName = value;
                RaisePropertyChanged("LoginName");
            }
        }

        public string AddName
        {
            get { return _AddName; }
            set
            {
                _AddName = value;
                RaisePropertyChanged("AddName");
            }
        }

        public string AddPassWorad
        {
            get { return _AddPassWorad; }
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
            get { return _SelectItem; }
            set
            {
                _SelectItem = value;
                RaisePropertyChanged("SelectItem");
            }
        }


        public ObservableCollection<string> UserList
        {
            get { return _UserList; }
            set
            {
                _UserList = value;
                RaisePropertyChanged("UserList");
            }
        }


        /// <summary>
        /// Null means the value has not been read yet. The getter then takes it from ServerStatus,
        /// and assigning null later makes the next read fetch it from there again.
        /// </summary>
        private string _tradeServerStatus = null;
        //交易服务器状态
        public string TradeServerStatus
        {
            get
            {
                if (_tradeServerStatus == null)
                {
                    _tradeServerStatus = StockPC.ViewModels.Comm.ServerHelper.ServerStatus.TradeServerStatus;
                }
                return _tradeServerStatus;
            }
            set
            {
                // Skips both the store and the notification when the text is unchanged;
                // QuotesServerStatus has no such check and raises on every message.
                if (_tradeServerStatus == value)
                {
                    return;
                }
                _tradeServerStatus = value;
                RaisePropertyChanged("TradeServerStatus");
            }
        }

        /// <summary>
        /// Read lazily from ServerStatus like the status text, so the first binding shows whatever
        /// brush ServerStatus held before any event reached this instance.
        /// </summary>
        private SolidColorBrush _TradeForeground = null;

        //交易服务器状态    
        public SolidColorBrush TradeForeground
        {
            get
            {
                if (_TradeForeground == null)
                {
                    _TradeForeground = ServerStatus.TradeForeground;
                }
                return _TradeForeground;
            }
            set
            {
                _TradeForeground = value;
                RaisePropertyChanged("TradeForeground");
            }
        }

        private SolidColorBrush _QuotesForeground = null;

        //行情服务器状态    
        public SolidColorBrush QuotesForeground
        {
            get
            {
                if (_QuotesForeground == null)
                {
                    _QuotesForeground = ServerStatus.QuotesForeground;
                }
                return _QuotesForeground;
            }
            set
            {
                _QuotesForeground = value;
                RaisePropertyChanged("QuotesForeground");
            }
        }

        private string _QuotesServerStatus = null;
        //行情服务器状态
        public string QuotesServerStatus
        {
            get
            {
                if (_QuotesServerStatus == null)
                {
                    _QuotesServerStatus = StockPC.ViewModels.Comm.ServerHelper.ServerStatus.QuotesServerStatus;
                }
                return _QuotesServerStatus;
            }
            set
            {
                _QuotesServerStatus = value;
                RaisePropertyChanged("QuotesServerStatus");
            }
        }


        /// <summary>
        /// Handler for quotes status events, subscribed in the constructor. The message is stored
        /// as shown. Only an exact match of the connected literal turns the brush green; any other
        /// text, null included, turns it red.
        /// </summary>
        private void QuestState(string Msg)
        {
            QuotesServerStatus = Msg;
            if (Msg == "已连接")
            {
                QuotesForeground = Brushes.Green;
            }
            else
            {
                QuotesForeground = Brushes.Red;
            }
        }

        /// <summary>
        /// Same rule as QuestState, applied to the trade server status text and brush.
        /// </summary>
        public void TradeState(string Msg)
        {
            TradeServerStatus = Msg;
            if (Msg == "已连接")
            {
                TradeForeground = Brushes.Green;
            }
            else
            {
                TradeForeground = Brushes.Red;
            }
        }

        public ICommand Add
        {
            get
            {
                // A new RelayCommand is built on every read of the property; its can-execute check
                // always returns true.
                return new RelayCommand(new Action(AddExecuteChanged), () => AddCanExecuteChanged());
            }
        }

        public void AddExecuteChanged()
        {
            // Only reveals the add-account panel; the typed values are taken by AddUserCommand.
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
                return new RelayCommand(new Action(AddUserExecuteChanged), () => AddUserCanExecuteChanged());
            }
        }

        public void AddUserExecuteChanged()
        {
            // If either field is empty, nothing happens: the panel stays open and the typed values
            // are kept.
            if (string.IsNullOrEmpty(AddName) || string.IsNullOrEmpty(AddPassWorad))
            {
                return;
            }
            // Names are matched by exact string equality. Example: adding "a" with "p1" and then
            // "a" with "p2" leaves one entry for "a" holding "p2" and a single "a" in UserList.
            var login = SavedLogins.Where(x => x.userName == AddName).FirstOrDefault();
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
            // Fields are cleared and the panel hidden only after an add or an update.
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
                return new RelayCommand(new Action(CannelUserExecuteChanged), () => CannelUserCanExecuteChanged());
            }
        }

        /// <summary>
        /// Discards the typed name and password and hides the panel without touching either list.
        /// </summary>
        public void CannelUserExecuteChanged()
        {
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
                return new RelayCommand(new Action(ChangeUserExecuteChanged), () => ChangeUserCanExecuteChanged());
            }
        }
        /// <summary>
        /// Copies the selected credentials into UserInfoHelper and then reconnects, so the new
        /// connection logs in as that account. The lookup assumes UserList and SavedLogins hold
        /// the same names.
        /// </summary>
        public void ChangeUserExecuteChanged()
        {
            // With nothing selected there is no account to switch to.
            if (SelectItem == null)
            {
                return;
            }
            var login = SavedLogins.Where(x => x.userName == SelectItem).FirstOrDefault();
            Utilities.UserInfoHelper.LoginName = login.userName;
            Utilities.UserInfoHelper.Password = login.password;
            StockPC.WebScoket.WebScoketHelper.GetInstance().Reconnection();
        }

        private bool ChangeUserCanExecuteChanged()
        {
            return true;
        }

        /// <summary>
        /// Removes the given name from both lists; a name found in neither is ignored. Unlike
        /// RemoveUser(), the selection is left as it is, even when it was the removed name.
        /// </summary>
        public void RemoveUser(string name)
        {
            if (UserList.Contains(name))
            {
                UserList.Remove(name);
            }
            var login = SavedLogins.Where(x => x.userName == name).FirstOrDefault();
            if (login != null)
            {
                SavedLogins.Remove(login);
            }
        }


        /// <summary>
        /// Removes the selected account and then selects the account the session was opened with,
        /// or nothing when that was the account removed.
        /// </summary>
        internal void RemoveUser()
        {

            // Example: opened as "a" with "b" selected, "b" leaves both lists and "a" becomes
            // selected; with "a" selected instead, "a" is removed and the selection becomes null.
            var login = SavedLogins.Where(x => x.userName == SelectItem).FirstOrDefault();
            if (login != null)
            {
                SavedLogins.Remove(login);
            }
            if (UserList.Contains(SelectItem))
            {
                UserList.Remove(SelectItem);
            }
            SelectItem = UserList.Contains(showName) ? showName : null;
        }

    }

}
