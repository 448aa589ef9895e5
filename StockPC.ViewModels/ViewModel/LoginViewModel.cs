/*
 * Backs the login window. It builds the list of server sites from the StockSite.ini file,
 * decrypted with RsaHelper, plus the site stored in the profile's UserServerSet section. It checks
 * the form, opens the quotes socket and the trade client for the chosen site, and sends the login
 * request through the trade client. HandleRecvLogin clears and re-requests positions, orders,
 * trades and funds held by other singleton view models, then raises LoginSucceeEvent unless the
 * reply follows an automatic reconnect. Instace() shares one instance until ClosedThis() drops it
 * and its socket-helper subscriptions.
 */
using MicroMvvm;
using Newtonsoft.Json;
using StockPC.Models;
using StockPC.Models.Request;
using StockPC.ViewModels.Comm;
using StockPC.WebScoket;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Utilities;

namespace StockPC.ViewModels.ViewModel
{
    //LoginViewModel 包含登录界面需要用到的属性和执行行为
    public class LoginViewModel : ObservableObject
    {
        /// <summary>
        /// Set to the ScoketManager singleton only once the form passes validation in
        /// LoginExecuteChanged; it stays null until then.
        /// </summary>
        public ScoketManager _scoketManager = null;
        /// <summary>
        /// Lazily created by Instace() and cleared by ClosedThis(), so the next Instace() call runs
        /// the constructor again and re-reads sites and profile values.
        /// </summary>
        private static LoginViewModel _instance = null;
       

        #region 属性

        //登录用户名
        public string LoginName { get; set; }
         
        /// <summary>
        /// 登录状态
        /// </summary>
        private string _loginStatus;
        //登录按钮可用可用属性
        private bool _IsEnable = true;
        public bool IsEnable
        {
            get { return _IsEnable; }
            set
            {
                if (value != _IsEnable)
                {
                    _IsEnable = value;
                    base.RaisePropertyChanged("IsEnable");
                }
            }
        }
        /// <summary>
        /// Progress text shown during login; SendLogin, ReqStockCode and ReqStockCodeForOne set it,
        /// and ResultMainDelivery clears it.
        /// </summary>
        private string _ProText;

        /// <summary>
        /// 是否保存
        /// </summary>
        private bool _IsSave;
        public bool IsSave
        {
            get { return _IsSave; }
            set
            {
                if (value != _IsSave)
                {
                    _IsSave = value;
                    base.RaisePropertyChanged("IsSave");
                }
            }
        }

        //签证码
        public string _AuthCode;

        //登录按钮可用可用属性
        private bool _loginBtnIsEnabled = true;
        /// <summary>
        /// Declared but not read or written by any member of this class.
        /// </summary>
        private ValidCode validCode = null;
        public event LoginSucceedHandle LoginSucceeEvent;
        public event LoginSucceedHandle AuthCodeErrorEvent;
        /// <summary>
        /// Expected text of the captcha image. LoginExecuteChanged compares it with the upper-cased
        /// AuthCode, so it must already hold upper-case text for a match.
        /// </summary>
        public string AuthCodeImg = "";
        public delegate void LoginSucceedHandle();
        //版本信息
        private string _VersionStr;
        public string VersionStr
        {
            get
            {
                return _VersionStr;
            }

            set
            {
                if (value != _VersionStr)
                {
                    _VersionStr = value;
                    base.RaisePropertyChanged("VersionStr");
                }
            }
        }
        /// <summary>
        /// Keeps the last formatted MAC; the MAC getter returns it unchanged when a lookup throws.
        /// </summary>
        private string _mac = string.Empty;
        /// <summary>
        /// Filled once by the IP getter with the first IPv4 address of the host and reused after
        /// that.
        /// </summary>
        private string _ip = null;
        private ObservableCollection<SiteTemp> _listSiteTemp = new ObservableCollection<SiteTemp>();
        private SiteTemp _SelectItem = null;
        private Visibility _VisibilityRG;
        /// <summary>
        /// Loads sites before reading the saved username, so SelectItem is already set from
        /// SiteTempIp. A non-empty saved username also turns IsSave on, so the next login keeps
        /// writing the profile.
        /// </summary>
        private LoginViewModel()
        {

            GetTxtSiet();
            string hisName = IniHelper.ProfileReadValue("User", "Username", IniHelper.configpath);
            // Only the exact profile value "0" shows the element; any other value, including an
            // empty or missing entry, collapses it.
            VisibilityRG = IniHelper.ProfileReadValue("HttpSort", "VisibilityRG", IniHelper.configpath) == "0" ? Visibility.Visible : Visibility.Collapsed;
            System.Version version = Assembly.GetEntryAssembly().GetName().Version;
            this.VersionStr = "V" + version.ToString().Trim(new char[] { '{' }).Trim(new char[] { '}' });

            if (!string.IsNullOrEmpty(hisName))
            {
                this.LoginName = hisName;
                IsSave = true;
            }

            //添加websocket交易断线事件
            WebScoket.WebScoketHelper.GetInstance().TradeServerServerStatus += ServerHelper.ServerStatus.GetInstance().TradeState;
            // These += subscriptions are matched one for one by the -= lines in ClosedThis.
            // Creating a new instance without calling ClosedThis first would leave the old
            // handlers attached too.
            WebScoket.WebScoketHelper.GetInstance().QuotesServerStatus += ServerHelper.ServerStatus.GetInstance().QuestState;
            WebScoket.WebScoketHelper.GetInstance().ReconnectionEvent += ReconnectionEvent;
            WebscoketMessageInfo.Instance();
        }

        /// <summary>
        /// Drops the handlers the constructor added to the socket helper along with the instance,
        /// so the next Instace() call holds the only subscription.
        /// </summary>
        public void ClosedThis()
        {
            WebScoket.WebScoketHelper.GetInstance().TradeServerServerStatus -= ServerHelper.ServerStatus.GetInstance().TradeState;
            WebScoket.WebScoketHelper.GetInstance().QuotesServerStatus -= ServerHelper.ServerStatus.GetInstance().QuestState;
            WebScoket.WebScoketHelper.GetInstance().ReconnectionEvent -= ReconnectionEvent;
            _instance = null;
        }

        public ObservableCollection<SiteTemp> LocationSource
        {
            get { return _listSiteTemp; }
            set
            {
                if (_listSiteTemp == value)
                {
                    return;
                }
                _listSiteTemp = value;
                base.RaisePropertyChanged("LocationSource");

            }
        }

        /// <summary>
        /// Not thread-safe lazy creation; after ClosedThis() a call builds a fresh instance.
        /// </summary>
        public static LoginViewModel Instace()
        {
            if (_instance == null)
            {
                _instance = new LoginViewModel();
            }
            return _instance;
        }
        /// <summary>
        /// Unlike the other setters, this raises PropertyChanged on every assignment, even when the
        /// value is unchanged.
        /// </summary>
        public bool LoginBtnIsEnabled
        {
            get
            {
                return _loginBtnIsEnabled;
            }
            set
            {
                _loginBtnIsEnabled = value;
                base.RaisePropertyChanged("LoginBtnIsEnabled");
            }
        }

        public SiteTemp SelectItem
        {
            get
            {
                return _SelectItem;
            }

            set
            {
                if (value != _SelectItem)
                {
                    _SelectItem = value;
                    base.RaisePropertyChanged("SelectItem");
                }
            }
        }

        public string LoginStatus
        {
            get
            {
                return _loginStatus;
            }

            set
            {
                if (_loginStatus != value)
                {
                    _loginStatus = value;
                    base.RaisePropertyChanged("LoginStatus");
                }
            }
        }

        public string ProText
        {
            get
            {
                return _ProText;
            }

            set
            {
                if (_ProText != value)
                {
                    _ProText = value;
                    base.RaisePropertyChanged("ProText");
                }
            }
        }

        //验证码
        public string AuthCode
        {
            get
            {
                return _AuthCode;
            }
            set
            {
                if (_AuthCode != value)
                {
                    _AuthCode = value;
                    base.RaisePropertyChanged("AuthCode");
                }
            }
        }

        //登录密码
        public string Password { get; set; }

        //mac地址
        public string MAC
        {
            // Recomputed on every read, so each of the several MAC reads during a login enumerates
            // the network interfaces again.
            get
            {
                try
                {
                    NetworkInterface[] nis = NetworkInterface.GetAllNetworkInterfaces();
                    if (nis.Length != 0)
                    {
                        string strMac = "";
                        foreach (NetworkInterface ni in nis)
                        {
                            // Takes the first interface whose physical address text is not empty;
                            // interface order is whatever the OS returns.
                            strMac = ni.GetPhysicalAddress().ToString();
                            if (!string.IsNullOrEmpty(strMac))
                                break;
                        }
                        // Splits the first twelve hex characters into six colon-separated pairs.
                        // If no interface had an address, strMac is empty, Substring throws, the
                        // catch logs it, and the previous _mac, initially empty, is returned.
                        _mac = strMac.Substring(0, 2) + ":" + strMac.Substring(2, 2) + ":" + strMac.Substring(4, 2) + ":" + strMac.Substring(6, 2) + ":" + strMac.Substring(8, 2) + ":" + strMac.Substring(10, 2);//MAC地址
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Info(ex.Message);
                }
                return _mac;
            }
        }

        //IP
        public string IP
        {
            get
            {
                // An empty or null cache triggers a DNS lookup. If no IPv4 address is found, _ip
                // stays null and the lookup repeats on the next read.
                if (string.IsNullOrEmpty(_ip))
                {
                    IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
                    for (int i = 0; i < host.AddressList.Length; i++)
                    {
                        if (host.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            _ip = host.AddressList[i].ToString();
                            break;
                        }
                    }
                }
                return _ip;
            }
        }

        public Visibility VisibilityRG
        {
            get
            {
                return _VisibilityRG;
            }
            set
            {
                if (_VisibilityRG != value)
                {
                    _VisibilityRG = value;
                    base.RaisePropertyChanged("VisibilityRG");
                }
            }
        }

        #endregion

        #region 行为

        //登录命令
        public ICommand LoginCommand
        {
            get
            {
                // A new RelayCommand is built on every read; it can always execute because
                // LoginCanExecuteChanged returns true.
                return new RelayCommand(LoginExecuteChanged, LoginCanExecuteChanged);
            }
        }


        /// <summary>
        /// Checks run in order: button enabled, username, password, captcha, site. Each failure
        /// shows a message and stops before any connection is opened. The quotes socket must start
        /// before the trade client is created, and the login request goes out only after both
        /// succeed.
        /// </summary>
        public void LoginExecuteChanged()
        {
            // Cleared at the start of every attempt; HttpReqDeliveryHisData sets it to true, and
            // ResultMainDelivery clears it on an HTTP failure.
            IsStock = false;
            if (!IsEnable)
                return;
            if (string.IsNullOrEmpty(LoginName))
            {
                Utilities.StockMessageBox.Show("登录名不能为空！");
                return;
            }
            if (string.IsNullOrEmpty(this.Password))
            {
                Utilities.StockMessageBox.Show("密码不能为空！");
                return;
            }
            // The comparison ignores the case of the typed code: "ab3d" becomes "AB3D" and matches
            // an image text of "AB3D". A mismatch raises AuthCodeErrorEvent so the view can react,
            // for example by refreshing the captcha.
            if (string.IsNullOrEmpty(this.AuthCode) || this.AuthCodeImg != AuthCode.ToUpper())
            {
                Utilities.StockMessageBox.Show("验证码不正确！");
                if (this.AuthCodeErrorEvent != null)
                {
                    AuthCodeErrorEvent();
                }
                return;
            }
            if (SelectItem == null)
            {
                Utilities.StockMessageBox.Show("请选择站点登录！");
                return;
            }

            _scoketManager = ScoketManager.GetInstance();
            // The quotes connection is started with the selected site and the MAC before anything
            // is written to ServerHelper, so a failure here leaves the previous trade client
            // untouched.
            if (!_scoketManager.StartQuotesSocket(SelectItem, MAC))
            {
                Utilities.StockMessageBox.Show("行情服务器无法连接,请检查服务器,重新登录!");
                IsEnable = true;
                return;
            }
            // ServerHelper.SitePath is set only after the quotes connection succeeds.
            ServerHelper.SitePath = SelectItem;
            if (ServerHelper.tSClient != null)
                ServerHelper.tSClient = null;
            // The trade client is rebuilt from the selected site and MAC. ServerHelper.tSClient is
            // what SendLogin, ReconnectionEvent and UpdatePswViewModel send through.
            ServerHelper.tSClient = TradeServerWSClient.Instance(this.SelectItem, this.MAC);

            if (!ServerHelper.tSClient.startServer(false))
            {
                // On failure, destroy and Dispaly are called on the instance returned by
                // Instance(null, null) before the button is re-enabled.
                TradeServerWSClient.Instance(null, null).destroy();
                TradeServerWSClient.Instance(null, null).Dispaly();
                Utilities.StockMessageBox.Show("交易服务器无法连接,请检查服务器,重新登录!");
                IsEnable = true;
                return;
            }
            SendLogin();
        }

        /// <summary>
        /// Builds a request with code 1000 and a fresh GUID as serialNum, so each login attempt
        /// carries a distinct serial. It stores IP, MAC and password in UserInfoHelper;
        /// ReconnectionEvent reuses that password and UpdatePswViewModel checks the old password
        /// against it.
        /// </summary>
        private void SendLogin()
        {
            LogHelper.Info("开始登录");
            ProText = "正在登录...";
            //发送登录请求
            RequestLoginModel RequestLoginModelobj = new RequestLoginModel();
            RequestLoginModelobj.code = 1000;
            RequestLoginModelobj.data = new LoginDataModel();
            RequestLoginModelobj.data.macAddress = this.MAC;
            RequestLoginModelobj.data.password = this.Password;
            RequestLoginModelobj.data.resource = 0;
            RequestLoginModelobj.data.userName = this.LoginName;
            RequestLoginModelobj.serialNum = Guid.NewGuid().ToString();

            UserInfoHelper.IP = this.IP;
            UserInfoHelper.MAC = this.MAC;
            UserInfoHelper.Password = this.Password;
            // The profile is written after the request is sent, so the username and site are saved
            // even if the server later rejects the login.
            ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(RequestLoginModelobj));
            // When saving is on, the site is remembered by its IP under "SiteTempIp"; GetTxtSiet
            // reads that key to reselect the site. When it is off, the same key is cleared.
            if (IsSave)
            {
                IniHelper.ProfileWriteValue("User", "Username", LoginName, IniHelper.configpath);
                IniHelper.ProfileWriteValue("User", "SiteTempIp", SelectItem.IP, IniHelper.configpath);
            }
            else
            {
                IniHelper.ProfileWriteValue("User", "Username", "", IniHelper.configpath);
                IniHelper.ProfileWriteValue("User", "SiteTempIp", "", IniHelper.configpath);
            }
        }

        public bool LoginCanExecuteChanged()
        {
            return true;
        }

        //关闭命令
        public ICommand CLoseCommand
        {
            get
            {
                return new RelayCommand(CLoseExecuteChanged, CLoseCanExecuteChanged);
            }
        }
        public void CLoseExecuteChanged()
        {
            Close();
        }

        public bool CLoseCanExecuteChanged()
        {
            return true;
        }
        //关闭登录窗口
        public Action CloseAction { get; set; }
        /// <summary>
        /// Does nothing when the view has not assigned CloseAction.
        /// </summary>
        public void Close()
        {
            if (CloseAction != null)
                CloseAction();
        }
        /// <summary>
        /// Runs synchronously on the UI dispatcher because it changes LocationSource and
        /// SelectItem, which are bound to the view. Entries from the decrypted site file come first
        /// and the UserServerSet entry is appended last; SetServer relies on that order. Any
        /// exception, such as a record with fewer than seven fields, is logged and shown as a
        /// message box.
        /// </summary>
        public void GetTxtSiet()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
              new Action(() =>
              {
                  try
                  {
                      // The StockSite folder under the application base directory is created if
                      // missing; the site file itself is only read, never created here.
                      string path = AppDomain.CurrentDomain.BaseDirectory + @"StockSite\";
                      if (!System.IO.Directory.Exists(path))
                      {
                          System.IO.Directory.CreateDirectory(path);
                      }
                      string filePath = path + @"StockSite.ini";
                      SiteTemp st;
                      string str = string.Empty;
                      if (System.IO.File.Exists(filePath))
                      {
                          // The list is cleared only when the site file exists.
                          LocationSource.Clear();
                          System.IO.StreamReader sr = new System.IO.StreamReader(filePath, Encoding.Default);
                          str = sr.ReadToEnd();
                          sr.Close();
                          sr.Dispose();
                          string text = RsaHelper.Decrypt(str);
                          // An empty decryption result returns from the whole lambda, so the
                          // UserServerSet entry is not added and no site is selected.
                          if (string.IsNullOrEmpty(text))
                              return;
                          //替换掉文本中做明的回车符
                          string[] textlines = text.Replace("\r\n", "").Split(new char[] { ';' });
                          // The text is split on ';', and the last piece is skipped because text
                          // ending in ';' leaves an empty trailing piece. For example,
                          // "a,...;b,...;" yields three pieces and two sites.
                          for (int i = 0; i < textlines.Count() - 1; i++)
                          {
                              st = new SiteTemp();
                              string[] para = textlines[i].Split(new char[] { ',' });
                              st.Site = para[0];
                              // Each field after the name keeps the text after its first ':', so
                              // "port:9000" gives "9000". A field without ':' makes IndexOf return
                              // -1, and the whole field is kept.
                              st.IP = para[1].Substring(para[1].IndexOf(":") + 1);
                              st.IPPort = para[2].Substring(para[2].IndexOf(":") + 1);
                              st.QuotesIP = para[3].Substring(para[3].IndexOf(":") + 1);
                              st.QuotesIPPort = para[4].Substring(para[4].IndexOf(":") + 1);
                              st.HistoryQuotesIP = para[5].Substring(para[5].IndexOf(":") + 1);
                              st.HistoryQuotesIPPort = para[6].Substring(para[6].IndexOf(":") + 1);
                              // The eighth field is optional; without it StockeUrl keeps its
                              // default.
                              if (para.Length >= 8)
                                  st.StockeUrl = para[7].Substring(para[7].IndexOf(":") + 1);
                              LocationSource.Add(st);
                          }
                      }
                      st = new SiteTemp();
                      st.Site = IniHelper.ProfileReadValue("UserServerSet", "SiteName", IniHelper.configpath);
                      st.IP = IniHelper.ProfileReadValue("UserServerSet", "TCPIP", IniHelper.configpath);
                      st.IPPort = IniHelper.ProfileReadValue("UserServerSet", "TCPIPPort", IniHelper.configpath);
                      st.QuotesIP = IniHelper.ProfileReadValue("UserServerSet", "QuotesIP", IniHelper.configpath);
                      st.QuotesIPPort = IniHelper.ProfileReadValue("UserServerSet", "QuotesIPPort", IniHelper.configpath);
                      st.HistoryQuotesIP = IniHelper.ProfileReadValue("UserServerSet", "HistoryQuotesIP", IniHelper.configpath);
                      st.HistoryQuotesIPPort = IniHelper.ProfileReadValue("UserServerSet", "HistoryQuotesIPPort", IniHelper.configpath);
                      st.StockeUrl = IniHelper.ProfileReadValue("UserServerSet", "StokctSort", IniHelper.configpath);
                      // The profile's site is added only when its TCPIP value is present.
                      if (!string.IsNullOrEmpty(st.IP))
                      {
                          LocationSource.Add(st);
                      }
                      string hisTempIp = IniHelper.ProfileReadValue("User", "SiteTempIp", IniHelper.configpath);
                      if (!string.IsNullOrEmpty(hisTempIp))
                      {
                          // Sites are matched by IP. When several share the IP, the last match
                          // wins; if none matches, SelectItem keeps its previous value.
                          foreach (SiteTemp site in LocationSource)
                          {
                              if (site.IP == hisTempIp)
                              {
                                  SelectItem = site;
                              }
                          }
                      }
                      else if (LocationSource != null && LocationSource.Count > 0)
                      {
                          // With no saved site, the first entry is selected, which is the first
                          // site from the file when the file has any records.
                          SelectItem = LocationSource[0];
                      }
                  }
                  catch (Exception ex)
                  {
                      LogHelper.Info(ex.Message);
                      StockMessageBox.Show("站点获取失败，请检查站点配置！" + ex.Message);
                  }
              }));

        }

        /// <summary>
        /// Reloads the UserServerSet entry and replaces the last item of LocationSource with it,
        /// whichever item that is. If the removed item was selected, the new entry becomes the
        /// selection. Nothing changes when TCPIP is empty.
        /// </summary>
        public void SetServer()
        {
            SiteTemp st;
            st = new SiteTemp();
            st.Site = IniHelper.ProfileReadValue("UserServerSet", "SiteName", IniHelper.configpath);
            st.IP = IniHelper.ProfileReadValue("UserServerSet", "TCPIP", IniHelper.configpath);
            st.IPPort = IniHelper.ProfileReadValue("UserServerSet", "TCPIPPort", IniHelper.configpath);
            st.QuotesIP = IniHelper.ProfileReadValue("UserServerSet", "QuotesIP", IniHelper.configpath);
            st.QuotesIPPort = IniHelper.ProfileReadValue("UserServerSet", "QuotesIPPort", IniHelper.configpath);
            st.HistoryQuotesIP = IniHelper.ProfileReadValue("UserServerSet", "HistoryQuotesIP", IniHelper.configpath);
            st.HistoryQuotesIPPort = IniHelper.ProfileReadValue("UserServerSet", "HistoryQuotesIPPort", IniHelper.configpath);
            st.StockeUrl = IniHelper.ProfileReadValue("UserServerSet", "StokctSort", IniHelper.configpath);
            bool blSel = false;
            if (!string.IsNullOrEmpty(st.IP))
            {
                if (LocationSource.Count > 0)
                {
                    if (SelectItem == LocationSource[LocationSource.Count - 1])
                    {
                        blSel = true;
                    }
                    LocationSource.RemoveAt(LocationSource.Count - 1);
                }
                LocationSource.Add(st);
                if (blSel)
                {
                    SelectItem = st;
                }
            }
        }




        /// <summary>
        /// Handles the socket helper's ReconnectionEvent. It rebuilds the trade client for the
        /// current site and resends the login using the credentials cached in UserInfoHelper
        /// instead of the form fields. A failed start is only logged, with no message box.
        /// </summary>
        private void ReconnectionEvent()
        {
            ServerHelper.tSClient = TradeServerWSClient.Instance(this.SelectItem, this.MAC);
            if (!ServerHelper.tSClient.startServer(false))
            {
                LogHelper.Info("重连：交易服务器无法连接,请检查服务器,重新登录!");
                return;
            }
            //发送登录请求
            RequestLoginModel RequestLoginModelobj = new RequestLoginModel();
            RequestLoginModelobj.code = 1000;
            RequestLoginModelobj.data = new LoginDataModel();
            RequestLoginModelobj.data.macAddress = this.MAC;
            RequestLoginModelobj.data.password = UserInfoHelper.Password;
            RequestLoginModelobj.data.resource = 0;
            RequestLoginModelobj.data.userName = UserInfoHelper.LoginName;
            RequestLoginModelobj.serialNum = Guid.NewGuid().ToString();
            // Set before sending so that HandleRecvLogin treats the reply as a reconnect: it skips
            // clearing journal and delivery data, does not raise LoginSucceeEvent, and resets the
            // flag.
            IsReConnet = true;
            ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(RequestLoginModelobj));
        }
        /// <summary>
        /// 收到登录回应
        /// </summary>
        public void HandleRecvLogin()
        {
            // Invoked synchronously on the UI dispatcher because the cleared collections are bound
            // to views. Each request is preceded by clearing its target collection, so the replies
            // fill empty lists instead of appending to old data.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
            new Action(() =>
            {
                WebScoket.TradeServerWSClient.Instance(null, null).CreateNewList();
                ReqContractBllCode();
                Potion();
                Order();
                Trader();
                Funds();
                // A first login also clears the journal and delivery lists and then notifies the
                // window through LoginSucceeEvent.
                if (!IsReConnet)
                {
                    JournalAccountViewModel.Instance().Founds.Clear();
                    DeliveryViewModel.Instance().Deliveries.Clear();

                    if (this.LoginSucceeEvent != null)
                    {
                        this.LoginSucceeEvent();
                    }
                }
                else
                {
                    IsReConnet = false;
                }
            }));
        }
        /// <summary>
        /// 获取持仓信息
        /// </summary>
        public void Potion()
        {
            // Clears before sending so the reply to request code 8010 fills an empty list.
            PotionViewModel.Instance().Potions.Clear();
            ServerHelper.SendCommCode(8010);
        }
        /// <summary>
        /// 获取订单信息
        /// </summary>
        public void Order()
        {
            // Both the cancelled-order list and the order list are cleared before request code
            // 8009 is sent.
            OrderViewModel.Instance().CannelOrders.Clear();
            OrderViewModel.Instance().Orders.Clear();
            ServerHelper.SendCommCode(8009);
        }
        /// <summary>
        /// 获取成交信息
        /// </summary>
        public void Trader()
        {
            // Empties the shared TradeViewModel list before asking for trades again.
            TradeViewModel.Instance().Trades.Clear();
            ServerHelper.SendCommCode(8011);
        }
        /// <summary>
        /// 资金账户
        /// </summary>
        public void Funds()
        {
            // Empties the fund list before request code 1510 is sent.
            FoundsViewModel.Instance().Founds.Clear();
            ServerHelper.SendCommCode(1510);
        }
        /// <summary>
        /// 获取代码
        /// </summary>
        public void ReqStockCode()
        {
            ProText = "正在获取股票合约信息...";
            ServerHelper.SendCommCode(4003);
        }

        public void ReqStockCodeForOne()
        {
            ProText = "正在获取股票合约信息...";
            ServerHelper.SendCommCode(8001);
        }

        public void ReqContractBllCode()
        {
            ServerHelper.SendCommCode(4000);
        }
        public bool IsStock = false;
        public bool IsReConnet = false;

        /// <summary>
        /// 请求股票列表数据
        /// </summary>
        private void HttpReqDeliveryHisData()
        {
            // Fetches the stock contract list over HTTP from the selected site's trade IP and
            // port, fills the quote lists, then sends the login. Any exception, including a null
            // SelectItem or a failed request, is passed to ResultMainDelivery through the
            // main-loop handle's Post instead of being shown here.
            try
            {
                IsStock = true;
                ResultStockModel rsm = JsonConvert.DeserializeObject<ResultStockModel>(HttpHelper.HttpGetPost("http://" + SelectItem.IP + ":" + SelectItem.IPPort + "/cache/queryStockContract", "{}"));
                this.SetStockList(rsm);
                SendLogin();
               
            }
            catch (Exception ex)
            {
                AppUtils.GetInstance().getMainLoopHandle().Post(this.ResultMainDelivery, ex.Message);
            }
        }
        /// <summary>
        /// Receives the error text posted by HttpReqDeliveryHisData, clears the progress text,
        /// shows the message and resets IsStock.
        /// </summary>
        private void ResultMainDelivery(object state)
        {
            ProText = "";
            Utilities.StockMessageBox.Show(state.ToString());
            IsStock = false;
        }


        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="rsm"></param>
        private void SetStockList(ResultStockModel rsm)
        {
            // Adds each contract not already in Stocks (matched by StockCode) and sorts it into
            // GEMList when lissectorcd is 2 or SMEList when it is 3. It queues quote subscriptions
            // keyed by ExchangeCD followed by StockCode, then sends the whole QuotesSubscribed
            // collection once. Exceptions are only logged.
            try
            {
                if (rsm != null)
                {
                    if (rsm.errorCode == 0)
                    {
                        if (rsm.data != null && rsm.data.body != null && rsm.data.body.Count > 0)
                        {
                            // The sh, gem and sme counters count only newly added stocks. The
                            // first 50 new stocks overall are subscribed, and so are the first 50
                            // of each sector, so a sector stock can be queued once for its sector
                            // counter and once for sh.
                            int sh = 0;

                            int gem = 0;
                            int sme = 0;

                            QuotaTabControlViewModel oqtcvm = QuotaTabControlViewModel.Instance();
                            foreach (StockModelCode contract in rsm.data.body)
                            {
                                if (contract != null)
                                {
                                    QuotationEntity qe = new QuotationEntity();
                                    qe.sd = contract.contractId;
                                    qe.sn = contract.contractName;
                                    qe.ed = contract.exchangeId;

                                    StockViewModel StockViewModelobj = new StockViewModel(qe);
                                    StockViewModelobj.TotalVolume = contract.totalShares;
                                    if (QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == StockViewModelobj.StockCode) == null)
                                    {
                                        QuotaTabControlViewModel.Instance().Stocks.Add(StockViewModelobj);
                                        if (contract.lissectorcd == 2)
                                        {
                                            QuotaTabControlViewModel.Instance().GEMList.Add(StockViewModelobj);
                                            if (gem < 50)
                                            {
                                                oqtcvm.QuotesSubscribed.Add(StockViewModelobj.ExchangeCD + StockViewModelobj.StockCode);

                                            }
                                            gem++;
                                        }
                                        else if (contract.lissectorcd == 3)
                                        {
                                            QuotaTabControlViewModel.Instance().SMEList.Add(StockViewModelobj);
                                            if (sme < 50)
                                            {
                                                oqtcvm.QuotesSubscribed.Add(StockViewModelobj.ExchangeCD + StockViewModelobj.StockCode);

                                            }
                                            sme++;
                                        }

                                        if (sh < 50)
                                        {
                                            oqtcvm.QuotesSubscribed.Add(StockViewModelobj.ExchangeCD + StockViewModelobj.StockCode);

                                        }
                                        sh++;
                                    }
                                }
                            }

                            // Sends the accumulated subscription collection, including any keys it
                            // already held before this call.
                            ScoketManager.GetInstance().SendSubscribeInfo(1, oqtcvm.QuotesSubscribed);
                        }
                        // SetStock runs whenever errorCode is 0, even when the body is empty and
                        // nothing was added.
                        QuotaTabControlViewModel.Instance().SetStock();
                    }
                    else
                    {
                        // A non-zero errorCode logs the server message and shows it to the user; a
                        // null response is silently ignored.
                        Utilities.LogHelper.Info(rsm.message);
                        Utilities.StockMessageBox.Show(rsm.message);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.LogHelper.Info(ex.ToString());
            }
        }
        #endregion
    }
}
