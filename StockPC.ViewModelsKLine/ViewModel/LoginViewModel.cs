/*
 * Runs the login window as a singleton: the constructor loads the site list, reads the saved user
 * name, title and version, and subscribes to WebScoketHelper status and reconnection events.
 * LoginExecuteChanged checks the user name, password, captcha and site. It then opens the quotes
 * socket and after it the trade WebSocket client, and SendLogin sends a JSON request with code
 * 1000. ServerHelper.SitePath, ServerHelper.tSClient and UserInfoHelper are static state that this
 * class writes, and ReconnectionEvent reads parts of it back to log in again. When the server
 * answers, HandleRecvLogin empties the cached lists in other view models and sends the follow-up
 * request codes. On a reconnect it skips the first-login steps.
 */
using MicroMvvm;
using Newtonsoft.Json;
using StockPC.Models;
using StockPC.Models.Request;
using StockPC.ViewModelsKLine.Comm;
using static StockPC.ViewModelsKLine.Comm.ServerHelper;
using StockPC.WebScoketKLine;
using Utilities;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace StockPC.ViewModelsKLine.ViewModel
{
    public class LoginViewModel : ObservableObject
    {
        /// <summary>
        /// Set from ScoketManager.GetInstance() in LoginExecuteChanged, only after every input
        /// check has passed; it stays null until the first such attempt.
        /// </summary>
        public ScoketManager _scoketManager;
        ValidCode validCode = null;
        public delegate void LoginSucceedHandle();
        /// <summary>
        /// Raised only from HandleRecvLogin, and only when IsReConnet is false, so a reconnect
        /// never fires it again.
        /// </summary>
        public event LoginSucceedHandle LoginSucceeEvent;
        /// <summary>
        /// 认证码错误事件
        /// </summary>
        public event LoginSucceedHandle AuthCodeErrorEvent;

        /// <summary>
        /// Cleared by ClosedThis, so the next Instace() call runs the constructor again. That
        /// rebuilds the site list and subscribes the WebScoketHelper events anew; ClosedThis has
        /// removed the old instance's.
        /// </summary>
        private static LoginViewModel _instance;
        /// <summary>
        /// 启用/禁用操作
        /// </summary>
        private bool _IsEnable = true;
        /// <summary>
        /// 启用/禁用操作
        /// </summary>
        public bool IsEnable
        {
            get { return _IsEnable; }
            set
            {
                // Raises a change only on a real change. While this is false, LoginExecuteChanged
                // returns at once without any message.
                if (value != _IsEnable)
                {
                    _IsEnable = value;
                    RaisePropertyChanged("IsEnable");
                }
            }
        }

        /// <summary>
        /// 记住账号
        /// </summary>
        private bool _IsSave;
        /// <summary>
        /// 记住账号
        /// </summary>
        public bool IsSave
        {
            get { return _IsSave; }
            set
            {
                if (value != _IsSave)
                {
                    _IsSave = value;
                    RaisePropertyChanged("IsSave");
                }
            }
        }

        private Visibility _VisibilityRG;
        /// <summary>
        /// 站点选择
        /// </summary>
        public Visibility VisibilityRG
        {
            get { return _VisibilityRG; }
            set
            {
                if (_VisibilityRG != value)
                {
                    _VisibilityRG = value;
                    RaisePropertyChanged("VisibilityRG");
                }
            }
        }

        private string _VersionStr;
        /// <summary>
        /// 客户端版本号
        /// </summary>
        public string VersionStr
        {
            get { return _VersionStr; }
            set
            {
                if (value != _VersionStr)
                {
                    _VersionStr = value;
                    RaisePropertyChanged("VersionStr");
                }
            }
        }

        /// <summary>
        /// Filled by GetTxtSiet: first one entry per record of the site file, then the custom
        /// server from the UserServerSet section, added last. SetServer depends on that custom
        /// entry being the last item.
        /// </summary>
        ObservableCollection<SiteTemp> _listSiteTemp = new ObservableCollection<SiteTemp>();

        public ObservableCollection<SiteTemp> LocationSource
        {
            get { return _listSiteTemp; }
            set
            {
                // Replacing the collection raises LocationSource only when a different reference
                // is assigned; Clear and Add on the current collection notify through the
                // collection itself.
                if (_listSiteTemp == value)
                    return;

                _listSiteTemp = value;

                RaisePropertyChanged("LocationSource");
            }
        }

        #region 老代码
        bool _loginBtnIsEnabled = true;
        string _Title;
        SiteTemp _SelectItem;
        string _loginStatus;
        string _ProText;
        public string _AuthCode;
        /// <summary>
        /// Expected captcha text. LoginExecuteChanged compares it with AuthCode upper-cased, so a
        /// value holding lower-case letters never matches any entry.
        /// </summary>
        public string AuthCodeImg = "";
        /// <summary>
        /// Holds the last formatted MAC. The MAC getter rebuilds it on every read and returns this
        /// previous value when the lookup throws.
        /// </summary>
        string _mac = string.Empty;
        /// <summary>
        /// Cached by the IP getter after the first IPv4 address is found; if there is none it stays
        /// null and the lookup runs again on the next read.
        /// </summary>
        string _ip;
        /// <summary>
        /// Set true by HttpReqDeliveryHisData, and false when a login starts and when the HTTP
        /// error is shown.
        /// </summary>
        public bool IsStock;
        /// <summary>
        /// ReconnectionEvent sets this before it resends the login. HandleRecvLogin reads it to
        /// skip the first-login steps and then clears it.
        /// </summary>
        public bool IsReConnet;
        #endregion

        /// <summary>
        /// Private, so Instace() is the only way to get an instance.
        /// </summary>
        private LoginViewModel()
        {
            // GetTxtSiet uses Dispatcher.Invoke, which is synchronous, so LocationSource and
            // SelectItem are already filled when the constructor continues. Construction therefore
            // needs Application.Current to exist.
            GetTxtSiet();
            string userName = IniHelper.ProfileReadValue("User", "Username", IniHelper.configpath);//获取登录 用户
            string title = IniHelper.ProfileReadValue("Title", "LoginTitle", IniHelper.configpath);//从配置文件里面拿
            if (!string.IsNullOrEmpty(title))
            {
                // Turns the title back into bytes with the system default code page and decodes
                // those bytes as UTF-8. The ini read and the UTF-8 text then agree only where that
                // code page kept the bytes intact.
                byte[] bytes = Encoding.Default.GetBytes(title);
                Title = Encoding.UTF8.GetString(bytes);
            }

            // The site selector is Visible only when HttpSort/VisibilityRG reads exactly "0"; any
            // other value collapses it.
            VisibilityRG = IniHelper.ProfileReadValue("HttpSort", "VisibilityRG",IniHelper.configpath) == "0" ? Visibility.Visible : Visibility.Collapsed;

            //显示版本号
            Version version = Assembly.GetEntryAssembly().GetName().Version;
            VersionStr = "V" + version.ToString().Trim('{').Trim('}');

            // A saved name fills LoginName and ticks IsSave; SendLogin later writes the name again
            // or clears it, depending on IsSave.
            if (!string.IsNullOrEmpty(userName))//有登录名称，直接赋值过来
            {
                LoginName = userName;
                IsSave = true;
            }

            //发送连接状态广播
            WebScoketHelper.GetInstance().TradeServerServerStatus += ServerStatus.GetInstance().TradeState;//交易连接:已连接，连接中,已断开
            // ClosedThis removes these same three subscriptions. Any subscription added here also
            // has to be removed there, or a rebuilt instance gets a second handler.
            WebScoketHelper.GetInstance().QuotesServerStatus += ServerStatus.GetInstance().QuestState;
            //发送重连交易通知
            WebScoketHelper.GetInstance().ReconnectionEvent += ReconnectionEvent;

            //避免tcp协议无法代理到页面，这里调用，初始化类
            WebscoketMessageInfo.Instance();
        }

        /// <summary>
        /// 关闭当前页面
        /// </summary>
        public void ClosedThis()
        {
            // Drops the singleton and the handlers the constructor added, so a later account
            // switch logs in once, through the new instance, and each status is handled once.
            WebScoketHelper.GetInstance().TradeServerServerStatus -= ServerStatus.GetInstance().TradeState;
            WebScoketHelper.GetInstance().QuotesServerStatus -= ServerStatus.GetInstance().QuestState;
            WebScoketHelper.GetInstance().ReconnectionEvent -= ReconnectionEvent;
            // Instace() will build a new instance after this, but references already held
            // elsewhere still point at the old one.
            _instance = null;
        }

        /// <summary>
        /// 获取单例
        /// </summary>
        /// <returns></returns>
        public static LoginViewModel Instace()
        {
            // Built on the first call. From then on every caller shares the same site list, fields
            // and event handlers until ClosedThis runs.
            if (_instance == null)
            {
                _instance = new LoginViewModel();
            }
            return _instance;
        }

        /// <summary>
        /// 登录名
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// 登录窗口标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// 动态控制登陆按钮
        /// </summary>
        public bool LoginBtnIsEnabled
        {
            get { return _loginBtnIsEnabled; }
            set
            {
                _loginBtnIsEnabled = value;
                RaisePropertyChanged("LoginBtnIsEnabled");
            }
        }

        /// <summary>
        /// 站点
        /// </summary>
        public SiteTemp SelectItem
        {
            get { return _SelectItem; }
            set
            {
                if (value != _SelectItem)
                {
                    _SelectItem = value;
                    RaisePropertyChanged("SelectItem");
                }
            }
        }

        /// <summary>
        /// 登录状态描述
        /// </summary>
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
                    RaisePropertyChanged("LoginStatus");
                }
            }
        }

        /// <summary>
        /// 进度条提示.
        /// </summary>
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
                    RaisePropertyChanged("ProText");
                }
            }
        }

        /// <summary>
        /// 认证码
        /// </summary>
        public string AuthCode
        {
            get { return _AuthCode; }

            set
            {
                if (_AuthCode != value)
                {
                    _AuthCode = value;
                    RaisePropertyChanged("AuthCode");
                }
            }
        }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 获取mac
        /// </summary>
        public string MAC
        {
            get
            {
                try
                {
                    // Uses the first interface whose physical address string is not empty. Its
                    // first twelve hex characters become six colon-separated pairs.
                    NetworkInterface[] netWorkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                    if (netWorkInterfaces.Length > 0)
                    {
                        string mac = "";
                        foreach (NetworkInterface ni in netWorkInterfaces)
                        {
                            mac = ni.GetPhysicalAddress().ToString();
                            if (!string.IsNullOrEmpty(mac))
                                break;
                        }
                        // If no interface has an address, mac is still empty here and Substring
                        // throws. The catch below handles it, and _mac keeps its earlier value.
                        _mac = mac.Substring(0, 2) + ":" + mac.Substring(2, 2) + ":" + mac.Substring(4, 2) + ":" +
                         mac.Substring(6, 2) + ":" + mac.Substring(8, 2) + ":" + mac.Substring(10, 2);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only logged; the getter returns the last cached value, which is
                    // string.Empty before any success.
                    LogHelper.Info(ex.Message);
                }
                return _mac;
            }
        }

        /// <summary>
        /// 获取IP
        /// </summary>
        public string IP
        {
            get
            {
                if (string.IsNullOrEmpty(_ip))
                {
                    string hostName = Dns.GetHostName();   //获取本机名
                    IPHostEntry localhost = Dns.GetHostEntry(hostName);    //获取本机地址列表
                    for (int i = 0; i < localhost.AddressList.Length; i++)
                    {
                        // Only IPv4 addresses are taken, and the first one in the host's list
                        // wins.
                        if (localhost.AddressList[i].AddressFamily == AddressFamily.InterNetwork)//判断是否是IPv4地址
                        {
                            _ip = localhost.AddressList[i].ToString();//本地ip
                            break;
                        }
                    }
                }
                return _ip;
            }
        }

        /// <summary>
        /// 登录命令
        /// </summary>
        public ICommand LoginCommand
        {
            get
            {
                // Builds a new RelayCommand on every get. Its can-execute is always true, so the
                // checks inside LoginExecuteChanged are what block a login.
                return new RelayCommand(() => { LoginExecuteChanged(); }, () => { return LoginCanExecuteChanged(); });
            }
        }

        public void LoginExecuteChanged()
        {
            // Cleared on every attempt, before any check, so a failed earlier HTTP load does not
            // carry over.
            IsStock = false;
            if (!IsEnable)
                return;

            //验证登录账号
            if (string.IsNullOrEmpty(LoginName))
            {
                StockMessageBox.Show("登录名不能为空！");
                return;
            }

            //输入密码
            if (string.IsNullOrEmpty(Password))
            {
                StockMessageBox.Show("密码不能为空！");
                return;
            }

            // An empty entry or a mismatch fails. The typed text is upper-cased first, so "ab3d"
            // matches "AB3D". Handlers of AuthCodeErrorEvent are called only if any are attached.
            if (string.IsNullOrEmpty(AuthCode) || AuthCodeImg != AuthCode.ToUpper())
            {
                StockMessageBox.Show("验证码不正确！");
                if (AuthCodeErrorEvent != null)
                    AuthCodeErrorEvent();
                return;
            }

            if (SelectItem == null)
            {
                StockMessageBox.Show("请选择站点登录！");
                return;
            }

            //连接行情服务器
            _scoketManager = ScoketManager.GetInstance();
            // The quotes socket is started before the trade client. If it fails,
            // ServerHelper.SitePath and the trade client are left untouched.
            if (!_scoketManager.StartQuotesSocket(SelectItem, MAC)) {
                StockMessageBox.Show("行情服务器无法连接,请检查服务器,重新登录!");
                IsEnable = true;
                return;
            }

            // Recorded only after the quotes socket has connected.
            ServerHelper.SitePath = SelectItem;

            //交易服务器
            if (ServerHelper.tSClient != null)
            {
                ServerHelper.tSClient = null;
            }
            // A new trade client is obtained for the chosen site and this machine's MAC before
            // anything connects.
            ServerHelper.tSClient = TradeServerWSClient.Instance(SelectItem, MAC);
            // The false argument is passed to startServer as given. On failure, destroy and
            // Dispaly are called on what Instance(null, null) returns, and no login is sent.
            if (!ServerHelper.tSClient.startServer(false))
            {
                TradeServerWSClient.Instance(null, null).destroy();//销毁旧的对象
                TradeServerWSClient.Instance(null, null).Dispaly();
                StockMessageBox.Show("交易服务器无法连接,请检查服务器,重新登录!");
                IsEnable = true;
                return;
            }

            // Runs only when both the quotes and the trade connection have started.
            SendLogin();
        }

        /// <summary>
        /// 发送登录的协议
        /// </summary>
        private void SendLogin()
        {
            LogHelper.Info("开始登录");
            ProText = "正在登录...";
            var model = new RequestLoginModel();
            // Code 1000 marks the login request. Each request gets a fresh GUID in serialNum.
            model.code = 1000;
            model.data = new LoginDataModel();
            model.data.macAddress = MAC;
            model.data.password = Password;
            model.data.resource = 0;
            model.data.userName = LoginName;
            model.serialNum = Guid.NewGuid().ToString();

            //发送登录保存ip和MAC
            UserInfoHelper.IP = IP;
            UserInfoHelper.MAC = MAC;
            UserInfoHelper.Password = Password;

            //发送登陆协议
            ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(model));
            //保存账号
            if (IsSave)
            {
                // Stores the site's IP. GetTxtSiet uses it on the next start to select the site
                // with the same IP.
                IniHelper.ProfileWriteValue("User", "Username", LoginName, IniHelper.configpath);
                IniHelper.ProfileWriteValue("User", "SiteTempIp", SelectItem.IP, IniHelper.configpath);
                LogHelper.Info(LoginName);
            }
            else
            {
                // Clears the name and the site IP that GetTxtSiet reads, so the next start selects
                // the first site.
                IniHelper.ProfileWriteValue("User", "Username", "", IniHelper.configpath);
                // These writes happen after the login message has already been sent, whatever the
                // server answers.
                IniHelper.ProfileWriteValue("User", "SiteTempIp", "", IniHelper.configpath);
            }
        }

        public bool LoginCanExecuteChanged()
        {
            // Always true, so the command itself is never disabled.
            return true;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public ICommand CLoseCommand
        {
            get
            {
                return new RelayCommand(() => { CLoseExecuteChanged(); }, () => { return CLoseCanExecuteChanged(); });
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

        /// <summary>
        /// 关闭窗口委托
        /// </summary>
        public Action CloseAction { get; set; }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void Close()
        {
            // Does nothing until the view assigns CloseAction.
            CloseAction?.Invoke();
        }


        /// <summary>
        /// 获取当前目录下ini站点配置
        /// </summary>
        public void GetTxtSiet()
        {
            // The body runs synchronously on the UI thread, because it changes the bound
            // LocationSource and SelectItem.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                   string path = AppDomain.CurrentDomain.BaseDirectory + "StockSite\\";
                    if (!Directory.Exists(path))
                    {
                        // Creates the StockSite folder next to the executable when it is missing,
                        // so a missing file is the only case left.
                        Directory.CreateDirectory(path);
                    }
                    string siteFile = path + "StockSite.ini";
                    if (File.Exists(siteFile))
                    {
                        // Cleared only when the site file exists; otherwise earlier entries stay
                        // and the custom server is still appended below.
                        LocationSource.Clear();
                        StreamReader sr = new StreamReader(siteFile, Encoding.Default);
                        string txt = sr.ReadToEnd();
                        sr.Close();
                        sr.Dispose();
                        // The file is read with the default code page and decrypted as a whole. An
                        // empty result leaves the lambda early, which also skips the custom server
                        // and the site selection.
                        string stockText = RsaHelper.Decrypt(txt);
                        if (string.IsNullOrEmpty(stockText))
                            return;
                        SiteTemp site;
                        // Line breaks are removed, then the text is split on ';'. The loop stops
                        // one short of the last piece, so each record needs a trailing ';'. For
                        // example, "A;B;" yields records A and B.
                        string[] arrStockText = stockText.Replace("\r\n", "").Split(';');
                        for (int i = 0; i < arrStockText.Count() - 1; i++)
                        {
                            site = new SiteTemp();
                            // Field 0 is the site name as written. Fields 1 to 6 keep the text
                            // after the first ':', and a field without ':' is kept whole because
                            // IndexOf gives -1. A record with fewer than seven fields throws here,
                            // and sites added before it remain.
                            string[] arrContext = arrStockText[i].Split(',');
                            site.Site = arrContext[0];
                            site.IP = arrContext[1].Substring(arrContext[1].IndexOf(":") + 1);
                            site.IPPort = arrContext[2].Substring(arrContext[2].IndexOf(":") + 1);
                            site.QuotesIP = arrContext[3].Substring(arrContext[3].IndexOf(":") + 1);
                            site.QuotesIPPort = arrContext[4].Substring(arrContext[4].IndexOf(":") + 1);
                            site.HistoryQuotesIP = arrContext[5].Substring(arrContext[5].IndexOf(":") + 1);
                            site.HistoryQuotesIPPort = arrContext[6].Substring(arrContext[6].IndexOf(":") + 1);

                            // The eighth field is optional; without it StockeUrl keeps its
                            // default.
                            if (arrContext.Length >= 8)
                            {
                                site.StockeUrl = arrContext[7].Substring(arrContext[7].IndexOf(":") + 1);
                            }
                            LocationSource.Add(site);
                        }
                    }

                    SiteTemp st = new SiteTemp();
                    st.Site = IniHelper.ProfileReadValue("UserServerSet", "SiteName", IniHelper.configpath);
                    st.IP = IniHelper.ProfileReadValue("UserServerSet", "TCPIP", IniHelper.configpath);
                    st.IPPort = IniHelper.ProfileReadValue("UserServerSet", "TCPIPPort", IniHelper.configpath);
                    st.QuotesIP = IniHelper.ProfileReadValue("UserServerSet", "QuotesIP", IniHelper.configpath);
                    st.QuotesIPPort = IniHelper.ProfileReadValue("UserServerSet", "QuotesIPPort", IniHelper.configpath);
                    st.HistoryQuotesIP = IniHelper.ProfileReadValue("UserServerSet", "HistoryQuotesIP", IniHelper.configpath);
                    st.HistoryQuotesIPPort = IniHelper.ProfileReadValue("UserServerSet", "HistoryQuotesIPPort", IniHelper.configpath);
                    st.StockeUrl = IniHelper.ProfileReadValue("UserServerSet", "StokctSort",IniHelper.configpath);
                 
                    // The custom server is added only when its TCPIP value is not empty, and
                    // always after the file's sites.
                    if (!string.IsNullOrEmpty(st.IP))
                    {
                        LocationSource.Add(st);
                    }

                    //添加上次登录存储站点
                    string siteIp = IniHelper.ProfileReadValue("User", "SiteTempIp", IniHelper.configpath);
                    if (!string.IsNullOrEmpty(siteIp))
                    {
                        // With a saved IP, the last entry whose IP matches becomes the selection.
                        // If none matches, SelectItem keeps its previous value.
                        foreach (SiteTemp item in LocationSource)
                        {
                            if (item.IP == siteIp)
                            {
                                SelectItem = item;
                            }
                        }
                    }
                    else
                    {
                        // With no saved IP, the first entry is chosen, if there is one.
                        if (LocationSource != null && LocationSource.Count > 0)
                        {
                            SelectItem = LocationSource[0];
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Any failure is logged and shown once. Entries added before the failure stay
                    // in the list.
                    LogHelper.Info(ex.Message);
                    StockMessageBox.Show("站点获取失败，请检查站点配置！");
                }

            }));


        }
        /// <summary>
        /// 设置自定义服务器地址(主要用于开发测试用)
        /// </summary>
        public void SetServer()
        {
            // Rereads the UserServerSet section, the same way GetTxtSiet builds its custom entry.
            SiteTemp site = new SiteTemp();
            site.Site = IniHelper.ProfileReadValue("UserServerSet", "SiteName", IniHelper.configpath);
            site.IP = IniHelper.ProfileReadValue("UserServerSet", "TCPIP", IniHelper.configpath);
            site.IPPort = IniHelper.ProfileReadValue("UserServerSet", "TCPIPPort", IniHelper.configpath);
            site.QuotesIP = IniHelper.ProfileReadValue("UserServerSet", "QuotesIP", IniHelper.configpath);
            site.QuotesIPPort = IniHelper.ProfileReadValue("UserServerSet", "QuotesIPPort", IniHelper.configpath);
            site.HistoryQuotesIP = IniHelper.ProfileReadValue("UserServerSet", "HistoryQuotesIP", IniHelper.configpath);
            site.HistoryQuotesIPPort = IniHelper.ProfileReadValue("UserServerSet", "HistoryQuotesIPPort", IniHelper.configpath);
            site.StockeUrl = IniHelper.ProfileReadValue("UserServerSet", "StokctSort", IniHelper.configpath);
     
            bool isSelect = false;

            // An empty TCPIP leaves the list and the selection as they are.
            if (!string.IsNullOrEmpty(site.IP))
            {
                if (LocationSource.Count > 0)
                {
                    // Reference comparison: the new entry is selected only if the item it replaces
                    // was the selected one.
                    if (SelectItem == LocationSource[LocationSource.Count - 1])
                    {
                        isSelect = true;
                    }

                    // Removes the last item, which is where GetTxtSiet adds the custom server. The
                    // replacement is then appended in the same place.
                    LocationSource.RemoveAt(LocationSource.Count - 1);
                }
                LocationSource.Add(site);

                if (isSelect)
                {
                    SelectItem = site;
                }
            }

        }


        /// <summary>
        /// 重连发送登录的协议
        /// </summary>
        private void ReconnectionEvent()
        {
            // Subscribed in the constructor. It rebuilds the trade client with the current
            // SelectItem and MAC, and a failure here is only logged, with no message box.
            ServerHelper.tSClient = TradeServerWSClient.Instance(SelectItem, MAC);
            if (!ServerHelper.tSClient.startServer(false))
            {
                LogHelper.Info("重连：交易服务器无法连接,请检查服务器,重新登录!");
                return;
            }

            var model = new RequestLoginModel();
            model.code = 1000;
            model.data = new LoginDataModel();
            model.data.macAddress = MAC;
            // The password comes from UserInfoHelper as stored by SendLogin, not from the current
            // Password property.
            model.data.password = UserInfoHelper.Password;
            model.data.resource = 0;
            model.data.userName = UserInfoHelper.LoginName;
            // A fresh GUID is used for each resend, the same as in SendLogin.
            model.serialNum = Guid.NewGuid().ToString();
            //发送重连标志
            this.IsReConnet = true;

            //发送登陆协议
            ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(model));
        }

        #region 处理登录返回信息
        /// <summary>
        /// 登录后需要请求的基本信息
        /// </summary>
        public void HandleRecvLogin()
        {
            //缓存 置为空 防止登录
            TradeServerWSClient.Instance(null, null).CreateNewList();
            // Everything below is reloaded whole, so a new account (a switch) shows its own rows only.
            PotionViewModel.Instance().Tempall.Clear();
            OrderViewModel.Instance().CannelOrders.Clear();
            OrderViewModel.Instance().Tempall.Clear();
            TradeViewModel.Instance().Tempall.Clear();
            FoundsViewModel.Instance().Founds.Clear();
            QuotaTabControlViewModel.Instance().OptList.Clear();
            ZXGForKLineViewModel.Instance().OptList.Clear();
            //请求合约
            ReqContractBllCode();
            //刷新持仓
            Potion();
            //刷新委托
            Order();
            //刷新成交
            Trader();

            //请求资金
            Funds();

            //重连时不需要
            if (!IsReConnet)
            {
                // Only a first login clears these two lists and raises LoginSucceeEvent; a
                // reconnect keeps them.
                JournalAccountViewModel.Instance().Founds.Clear();
                DeliveryViewModel.Instance().Deliveries.Clear();

                if (this.LoginSucceeEvent != null)
                {
                    this.LoginSucceeEvent();
                }
            }
            else
            {
                // Reset here so the next login answer is treated as a first login again.
                IsReConnet = false;
            }
        }

        /// <summary>
        /// 请求持仓信息
        /// </summary>
        public void Potion()
        {
            // Empties the bound list before sending code 8010, so the rows that come back replace
            // the old ones instead of being added to them.
            PotionViewModel.Instance().Potions.Clear();
            ServerHelper.SendCommCode(8010);
        }

        /// <summary>
        /// 请求委托信息
        /// </summary>
        public void Order()
        {

            // Both order lists are emptied before code 8009 is sent.
            OrderViewModel.Instance().CannelOrders.Clear();
            OrderViewModel.Instance().Orders.Clear();
            ServerHelper.SendCommCode(8009);
        }

        /// <summary>
        /// 请求成交信息
        /// </summary>
        public void Trader()
        {
            // Same pattern as the methods above: clear the list, then send code 8011.
            TradeViewModel.Instance().Trades.Clear();
            ServerHelper.SendCommCode(8011);
        }

        /// <summary>
        /// 请求资金
        /// </summary>
        public void Funds()
        {
            // Founds is cleared again here, so this method can also refresh the list outside
            // HandleRecvLogin.
            FoundsViewModel.Instance().Founds.Clear();
            ServerHelper.SendCommCode(1510);
        }

        /// <summary>
        /// 请求股票合约
        /// </summary>
        public void ReqStockCode()
        {
            // Sets the progress text and sends code 4003; the list is filled by whatever handles
            // the reply.
            ProText = "正在获取股票合约信息...";
            ServerHelper.SendCommCode(4003);
        }

      
        /// <summary>
        /// 改变的单个发送（单个调用）
        /// </summary>
        public void ReqStockCodeForOne()
        {
            ProText = "正在获取股票合约信息...";
            // Same progress text as ReqStockCode, but it sends code 8001.
            ServerHelper.SendCommCode(8001);
        }

        /// <summary>
        /// 请求基础信息
        /// </summary>
        public void ReqContractBllCode()
        {
            // Sent first in HandleRecvLogin, before the position, order, trade and fund requests.
            ServerHelper.SendCommCode(4000);//查询交易、行情基础信息
        }
        #endregion

        #region http请求合约
        /// <summary>
        /// 通过http获取股票合约列表
        /// </summary>
        private void HttpReqDeliveryHisData()
        {
            try
            {
                IsStock = true;
                // Sends "{}" over HTTP to the trade IP and port of SelectItem. A null SelectItem
                // throws here and goes to the catch below.
                var result = HttpHelper.HttpGetPost("http://" + SelectItem.IP + ":" + SelectItem.IPPort + "/cache/queryStockContract", "{}");
                ResultStockModel rsm = JsonConvert.DeserializeObject<ResultStockModel>(result);
                this.SetStockList(rsm);

                // The login is sent only if nothing above threw. SetStockList catches its own
                // errors, so those do not stop the login.
                SendLogin();
            }
            catch (Exception ex)
            {
                // The exception text is posted to ResultMainDelivery through the main loop handle
                // instead of being shown here.
                AppUtils.GetInstance().getMainLoopHandle().Post(ResultMainDelivery, ex.Message);
            }
        }

        private void ResultMainDelivery(object state)
        {
            // Clears the progress text, shows the error and resets IsStock.
            ProText = "";
            StockMessageBox.Show(state.ToString());
            IsStock = false;
        }

        /// <summary>
        /// 设置合约列表（http的）
        /// </summary>
        /// <param name="rsm"></param>
        private void SetStockList(ResultStockModel rsm)
        {
            try
            {
                // A null result does nothing. An errorCode of 0 means success, and any other code
                // logs and shows the server's message.
                if (rsm == null)
                    return;
                else if (rsm.errorCode == 0)//如果请求合约信息正常
                {
                    // An empty body skips subscribing, but SetStock below still runs.
                    if (rsm.data != null && rsm.data.body != null && rsm.data.body.Count > 0)
                    {
                        int allMaxCount = 0;
                        int GEMCount = 0;
                        int SMECount = 0;
                        var quota = QuotaTabControlViewModel.Instance();
                       
                        foreach (StockModelCode contract in rsm.data.body)
                        {
                            if (contract == null)
                                continue;
                            QuotationEntity qe = new QuotationEntity();
                            qe.sd = contract.contractId;
                            qe.sn = contract.contractName;
                            qe.ed = contract.exchangeId;
                            StockViewModel svm = new StockViewModel(qe);
                            svm.TotalVolume = contract.totalShares;
                            // Stocks are matched by StockCode, so codes already in the list are
                            // neither added again nor counted.
                            if (QuotaTabControlViewModel.Instance().Stocks.Where(x => x.StockCode == svm.StockCode).FirstOrDefault() == null)
                            {
                                QuotaTabControlViewModel.Instance().Stocks.Add(svm);


                                // Up to 50 new stocks from the board with code 2 and 50 from the
                                // board with code 3 are subscribed, and also the first 50 new
                                // stocks overall. One stock can be added once for each branch that
                                // still has room; for example, the 10th new stock with lissectorcd
                                // 2 and GEMCount 3 is added at both places.
                                if (contract.lissectorcd == 2)  //创业板
                                {
                                    QuotaTabControlViewModel.Instance().GEMList.Add(svm);//用于热门订阅
                                    if (GEMCount < 50)
                                        quota.QuotesSubscribed.Add(svm.ExchangeCD + svm.StockCode);//用于订阅行情      
                                    GEMCount++;
                                }
                                else if (contract.lissectorcd == 3)//中小板
                                {
                                    QuotaTabControlViewModel.Instance().SMEList.Add(svm);//用于热门订阅
                                    if (SMECount < 50)
                                        quota.QuotesSubscribed.Add(svm.ExchangeCD + svm.StockCode);//用于订阅行情
                                    SMECount++;
                                }

                                if (allMaxCount < 50)//用于订阅行情
                                    quota.QuotesSubscribed.Add(svm.ExchangeCD + svm.StockCode);
                                allMaxCount++;
                            }
                        }

                        // Sends the whole QuotesSubscribed list with type 1, including entries
                        // added before this call, since the list is not cleared here.
                        ScoketManager.GetInstance().SendSubscribeInfo(1, quota.QuotesSubscribed);
                    }
                    QuotaTabControlViewModel.Instance().SetStock();
                }
                else
                {
                    LogHelper.Info(rsm.message);
                    StockMessageBox.Show(rsm.message);
                }
            }
            catch (Exception ex)
            {

                // Only logged, so a failure while building the list shows no message.
                LogHelper.Info(ex.ToString());
            }
        }
        #endregion


    }
}
