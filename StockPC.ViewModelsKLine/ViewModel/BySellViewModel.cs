/*
 * Keeps the state of one order-entry panel and turns quote snapshots into a suggested price, a
 * maximum tradable quantity and, after confirmation, an order or cancel request sent as JSON
 * through ServerHelper.tSClient. Quotes arrive through SetQuotationEntity or SetQuotationCode.
 * These store the snapshot in qetemp, copy its ladder into the B/S properties, and pick PriceTxt
 * and PriceTxtKC from the direction, the board code lisse and the market-price mode. The price
 * setters recompute TradeVolume from Available themselves, so most paths assign a price and let
 * the setter derive the quantity; explicit assignments made afterwards override that result. Two
 * modes share the same fields: the normal mode entered by SetBuySell, and the KC mode entered by
 * SetBuySellCK, which sets IsKCTrade and makes PriceTxtKC the price that is checked and sent. The
 * fraction commands fill StockVolume, and ActionCommandExecuteChanged checks price, volume and
 * per-board limits before it asks for confirmation and sends.
 */
using MicroMvvm;
using StockPC.ViewModelsKLine.Comm;
using StockPC.ViewModelsKLine.Enum;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace StockPC.ViewModelsKLine.ViewModel
{
    /// <summary>
    /// 买入卖出处理
    /// </summary>
    public class BySellViewModel : ObservableObject
    {

        #region  单利对象

        public static BySellViewModel _BySellViewModel;
        /// <summary>
        /// Creates the instance on the first call only and returns the same object afterwards, so
        /// the private constructor's ini read and its settings request run once and every caller
        /// shares one order state.
        /// </summary>
        public static BySellViewModel Instance()
        {
            if (_BySellViewModel == null)
            {
                _BySellViewModel = new BySellViewModel();
            }
            return _BySellViewModel;
        }
        #endregion

        #region 界面属性绑定

        /// <summary>
        /// Board code of the current stock, taken from Lissectorcd. The code branches on 4 and 2
        /// for tick, lot rounding and order limits. Any other value follows the 100-share rules,
        /// including 0, which the StockCode setter gives a code it cannot find. Notification is
        /// raised only when the value actually changes.
        /// </summary>
        public int lisse
        {
            get { return _lisse; }
            set
            {
                if (_lisse == value)
                {
                    return;
                }
                _lisse = value;
                this.RaisePropertyChanged("lisse");
            }
        }


        /// <summary>
        /// Read once from the ini file at construction.
        /// </summary>
        bool isShowPrice;

        int _lisse;

        /// <summary>
        /// Direction flag: true means buy, false means sell. It is a plain field, so changing it
        /// raises no notification. The direction-dependent labels and colours are set separately by
        /// SetBuySell and SetBuySellCK.
        /// </summary>
        public bool isBuyOrSell = true;

        /// <summary>
        /// Private, so Instance is the only way to obtain the object.
        /// </summary>
        private BySellViewModel()
        {
            // Reads the PriceText key of the Price section from the configured ini file.
            var priceText = Utilities.IniHelper.ProfileReadValue("Price", "PriceText", Utilities.IniHelper.configpath);
            isShowPrice = Utilities.CommConvert.StringOrNullConvertBool(priceText);
            
            // The settings request is started with BeginInvoke on a thread-pool thread, so the
            // constructor returns without waiting for the HTTP round trip. HandleSystemSet may
            // therefore switch the price mode after Instance has already returned.
            Action action = HandleSystemSet;
            action.BeginInvoke(null, null);
        }

        /// <summary>
        /// 处理系统设置数据
        /// </summary>
        void HandleSystemSet()
        {
            // Posts an empty body to the system-setting endpoint of the server configured in
            // ServerHelper.SitePath. A null or empty reply leaves the price mode untouched.
            var reply = Utilities.HttpHelper.HttpPost("http://" + ServerHelper.SitePath.IP + ":" + ServerHelper.SitePath.IPPort + "/cache/getSystemSetting", "");
            if (!string.IsNullOrEmpty(reply))
            {
                var model = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.ResultSystemSetModel>(reply);
                // Only a reply with errorCode 0, a non-null data object and placeOrderPriceType
                // equal to the string "2" forces market-price mode. Any other reply keeps the
                // defaults: price box enabled, limit price.
                if (model.errorCode == 0 && model.data != null && string.Equals(model.data.placeOrderPriceType, "2"))
                {
                    // The price box is locked before the mode flag changes. If no quote has been
                    // stored in qetemp yet, the IsMarketPrice setter only records the flag.
                    this.IsPriceEnabled = false;
                    this.IsMarketPrice = true;
                }
            }
        }

        /// <summary>
        /// Visibility of the normal, non-KC panel. Its default is Visibility.Visible, the enum's
        /// zero value, while IsKC starts Collapsed. SetBuySell and SetBuySellCK always switch the
        /// two together, so exactly one of them is visible.
        /// </summary>
        private Visibility _IsUnKC;

        public Visibility IsUnKC
        {
            get { return _IsUnKC; }
            set
            {
                if (_IsUnKC == value)
                {
                    return;
                }
                _IsUnKC = value;
                this.RaisePropertyChanged("IsUnKC");
            }
        }

        private Visibility _IsKC = Visibility.Collapsed;

        public Visibility IsKC
        {
            get { return _IsKC; }
            set
            {
                if (_IsKC == value)
                {
                    return;
                }
                _IsKC = value;
                this.RaisePropertyChanged("IsKC");
            }
        }

        /// <summary>
        /// Text decoration paired with DownLineSell. A non-empty value is also what SetBuySellCK
        /// reads as the buy direction, so KCMRExecuteChanged and KCMCExecuteChanged set it before
        /// calling SetBuySellCK. It starts as Underline, matching the default buy direction of
        /// isBuyOrSell.
        /// </summary>
        public string _DownLine = "Underline";

        public string DownLine
        {
            get { return _DownLine; }
            set
            {
                if (_DownLine == value)
                {
                    return;
                }
                _DownLine = value;
                this.RaisePropertyChanged("DownLine");
            }
        }

        /// <summary>
        /// Counterpart of DownLine for selling; it starts null and is swapped with DownLine by the
        /// KC buy and sell methods.
        /// </summary>
        public string _DownLineSell;

        public string DownLineSell
        {
            get { return _DownLineSell; }
            set
            {
                if (_DownLineSell == value)
                {
                    return;
                }
                _DownLineSell = value;
                this.RaisePropertyChanged("DownLineSell");
            }
        }

        public bool _IsUpAndDown = true;
        public bool IsUpAndDown
        {
            get { return _IsUpAndDown; }
            set
            {
                if (_IsUpAndDown == value)
                {
                    return;
                }
                _IsUpAndDown = value;
                this.RaisePropertyChanged("IsUpAndDown");
            }
        }

        /// <summary>
        /// Quantity step published to the view. The StockCode setter, the StockVolume setter, the
        /// PriceTxt setter and SetQuotationEntity all rewrite it. Board 4 uses 200 while the volume
        /// is below 200 and 1 from 200 up; every other board uses 100.
        /// </summary>
        private int _VolumeTick;

        public int VolumeTick
        {
            get { return _VolumeTick; }
            set
            {
                if (_VolumeTick == value)
                {
                    return;
                }
                _VolumeTick = value;
                this.RaisePropertyChanged("VolumeTick");
            }
        }

        /// <summary>
        /// Cleared by RefreshExecuteChanged and set back by SleepRefresh after its wait, so it
        /// stays false for a little over five seconds after each refresh.
        /// </summary>
        private bool _IsRefresh = true;

        public bool IsRefresh
        {
            get { return _IsRefresh; }
            set
            {
                if (_IsRefresh == value)
                {
                    return;
                }
                _IsRefresh = value;
                this.RaisePropertyChanged("IsRefresh");
            }
        }


        /// <summary>
        /// Set together with HXFontColor by SetBuySell and SetBuySellCK: a red shade when buying,
        /// green when selling.
        /// </summary>
        private string _FontColor;

        public string FontColor
        {
            get { return _FontColor; }
            set
            {
                if (_FontColor == value)
                {
                    return;
                }
                _FontColor = value;
                this.RaisePropertyChanged("FontColor");
            }
        }

        private string _HXFontColor;

        public string HXFontColor
        {
            get { return _HXFontColor; }
            set
            {
                if (_HXFontColor == value)
                {
                    return;
                }
                _HXFontColor = value;
                this.RaisePropertyChanged("HXFontColor");
            }
        }

        private string _StockName;

        public string StockName
        {
            get { return _StockName; }
            set
            {
                if (_StockName == value)
                {
                    return;
                }
                _StockName = value;
                // Mirrors the name into StockNameKC only when a code is already set and the board
                // is 4 or 2. The StockNameKC setter writes the name back here, finds it equal and
                // returns, so the two setters never go more than one round.
                if (!string.IsNullOrEmpty(StockCode))
                {
                    if (lisse == 4 || lisse == 2)
                    {
                        this.StockNameKC = value;
                    }
                }
                this.RaisePropertyChanged("StockName");
            }
        }

        private string _StockNameKC;

        public string StockNameKC
        {
            get { return _StockNameKC; }
            set
            {
                if (_StockNameKC == value)
                {
                    return;
                }
                _StockNameKC = value;
                // Writes the name back to StockName. Because _StockNameKC is already updated,
                // StockName's own mirror call finds nothing changed and stops.
                this.StockName = value;
                this.RaisePropertyChanged("StockNameKC");
            }
        }

        private string _StockOpera;

        public string StockOpera
        {
            get { return _StockOpera; }
            set
            {
                if (_StockOpera == value)
                {
                    return;
                }
                _StockOpera = value;
                this.RaisePropertyChanged("StockOpera");
            }
        }

        /// <summary>
        /// Label texts switched between buy and sell wording, together with CanBuyVolume, by
        /// SetBuySell and SetBuySellCK.
        /// </summary>
        private string _BuyVolume;

        public string BuyVolume
        {
            get { return _BuyVolume; }
            set
            {
                if (_BuyVolume == value)
                {
                    return;
                }
                _BuyVolume = value;
                this.RaisePropertyChanged("BuyVolume");
            }
        }

        private string _CanBuyVolume;

        public string CanBuyVolume
        {
            get { return _CanBuyVolume; }
            set
            {
                if (_CanBuyVolume == value)
                {
                    return;
                }
                _CanBuyVolume = value;
                this.RaisePropertyChanged("CanBuyVolume");
            }
        }

        /// <summary>
        /// Caption of the price box. It reads 保护限价： when board 4 is in market-price mode and 委托价格：
        /// otherwise. SetQuotationEntity and MarketExecuteChanged rewrite it.
        /// </summary>
        private string _TradeText = "委托价格";

        public string TradeText
        {
            get { return _TradeText; }
            set
            {
                if (_TradeText == value)
                {
                    return;
                }
                _TradeText = value;
                this.RaisePropertyChanged("TradeText");
            }
        }

        /// <summary>
        /// Defaults to Visibility.Visible, the enum's zero value, while ISSell starts Collapsed,
        /// matching the default buy direction.
        /// </summary>
        public Visibility _ISBuy;

        public Visibility ISBuy
        {
            get { return _ISBuy; }
            set
            {
                if (_ISBuy == value)
                {
                    return;
                }
                _ISBuy = value;
                this.RaisePropertyChanged("ISBuy");
            }
        }

        public Visibility _ISSell = Visibility.Collapsed;

        public Visibility ISSell
        {
            get { return _ISSell; }
            set
            {
                if (_ISSell == value)
                {
                    return;
                }
                _ISSell = value;
                this.RaisePropertyChanged("ISSell");
            }
        }

        /// <summary>
        /// Made visible only while SelectIndex is 1; see SelectionChangedExecuteChanged.
        /// </summary>
        public Visibility _ISCnanelOrder = Visibility.Collapsed;

        public Visibility ISCnanelOrder
        {
            get { return _ISCnanelOrder; }
            set
            {
                if (_ISCnanelOrder == value)
                {
                    return;
                }
                _ISCnanelOrder = value;
                this.RaisePropertyChanged("ISCnanelOrder");
            }
        }

        private string _StockCode;

        public string StockCode
        {
            get { return _StockCode; }
            set
            {
                if (_StockCode == value)
                {
                    return;
                }
                _StockCode = value;
                // Looks the new code up in QuotaTabControlViewModel's quote list to find its
                // board. A code missing from that list, or null, gives lisse 0 and the 100-share
                // path below. The lambda reads StockCode, which already returns the new value
                // because _StockCode was assigned first.
                var quote = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == StockCode);
                lisse = quote == null ? 0 : quote.Lissectorcd;
                // Boards 4 and 2 also copy the code into StockCodeKC, so the KC mode can pick it
                // up later. The tick is reset only while no volume is entered; otherwise the value
                // chosen by the StockVolume setter stays.
                if (lisse == 4 || lisse == 2)
                {
                    StockCodeKC = value;
                    if (lisse == 4)
                    {
                        if (this.StockVolume == 0)
                        {
                            VolumeTick = 200;
                        }
                    }
                    else
                    {
                        if (this.StockVolume == 0)
                        {
                            VolumeTick = 100;
                        }

                    }
                }
                else
                {
                    // On other boards a market order is sent with price 0, so the price box is
                    // locked while market mode is on. The tick is always 100 here.
                    if (this.IsMarketPrice)
                    {
                        this.IsPriceEnabled = false;
                    }
                    VolumeTick = 100;
                }
                this.RaisePropertyChanged("StockCode");
            }
        }

        /// <summary>
        /// Code used by the KC mode. SetBuySellCK copies it into StockCode and clears the ladder
        /// when it is empty.
        /// </summary>
        private string _StockCodeKC;

        public string StockCodeKC
        {
            get { return _StockCodeKC; }
            set
            {
                if (_StockCodeKC == value)
                {
                    return;
                }
                _StockCodeKC = value;
                this.RaisePropertyChanged("StockCodeKC");
            }
        }





        private bool _IsPriceEnabled = true;

        private bool _IsMarketPrice;

        /// <summary>
        /// Changing the market-price mode rederives prices and, on the buy side, the maximum
        /// quantity from qetemp straight away, so the panel updates without waiting for the next
        /// quote. Nothing runs when the value is unchanged.
        /// </summary>
        public bool IsMarketPrice
        {
            get { return _IsMarketPrice; }
            set
            {
                if (_IsMarketPrice == value)
                {
                    return;
                }
                _IsMarketPrice = value;
                // On either side the whole derivation is skipped until a quote has been stored in
                // qetemp.
                if (isBuyOrSell)
                {
                    if (qetemp != null)
                    {
                        if (value)
                        {
                            // Board 4 market buy. PriceTxt becomes UpLimitPrice, or cp when no
                            // limit is published, and is shown as the protective limit.
                            if (lisse == 4)
                            {
                                if (qetemp.UpLimitPrice == 0)
                                {
                                    this.PriceTxt = qetemp.cp;
                                }
                                else
                                {
                                    this.PriceTxt = qetemp.UpLimitPrice;
                                    
                                }
                                //买卖价都是0，最小单弹出框显示昨收价，发送委托的价格使用昨收价。最小单不为0，则使用其他价格。
                                if(lisse == 2)
                                {
                                    PriceTxt = qetemp.cp;
                                }
                                if (qetemp.s1p == 0 && qetemp.b1p == 0 && qetemp.cp == 0)
                                {
                                    this.PriceTxtKC = qetemp.Ytp;
                                }
                                // Otherwise this chain assigns PriceTxtKC: s1p when it is non-zero,
                                // b1p when only s1p is zero, and cp when both are zero.
                                else if (qetemp.s1p == 0 && qetemp.b1p == 0)
                                {
                                    this.PriceTxtKC = qetemp.cp;
                                }
                                else if (qetemp.s1p == 0)
                                {
                                    this.PriceTxtKC = qetemp.b1p;
                                }
                                else
                                {
                                    this.PriceTxtKC = qetemp.s1p;
                                }
                                // Overrides the quantity that the PriceTxt setter derived. It is
                                // Available divided by UpLimitPrice, or by cp when no limit
                                // exists, floored with no lot rounding. Example: 10000 / 23.5 =
                                // 425.53 gives 425 shares.
                                if (qetemp.UpLimitPrice == 0)
                                {
                                    if (lisse == 2)
                                    {
                                        this.TradeVolume = (long)(this.Available / qetemp.cp) / 100 * 100;
                                    }
                                    else
                                    {
                                        this.TradeVolume = (long)(this.Available / qetemp.cp);
                                    }

                                }
                                else
                                {
                                    if (lisse == 2)
                                    {
                                        this.TradeVolume = (long)(this.Available / qetemp.UpLimitPrice) / 100 * 100;
                                    }
                                    else
                                    {
                                        this.TradeVolume = (long)(this.Available / qetemp.UpLimitPrice);
                                    }

                                }

                            }
                            else
                            {
                                // Other boards in market mode show cp as the price but size the
                                // order against UpLimitPrice in whole 100-share lots, and offer 0
                                // when no limit is published. Example: Available 10000 and
                                // UpLimitPrice 11 give 909, rounded down to 900.
                                this.PriceTxt = qetemp.cp;
                                if (qetemp.UpLimitPrice == 0)
                                {
                                    this.TradeVolume = 0;
                                }
                                else
                                {
                                    this.TradeVolume = (long)(this.Available / qetemp.UpLimitPrice) / 100 * 100;
                                }
                            }
                        }
                        else
                        {
                            //对方最优价格时验证显示如果为0显示昨收
                            if (qetemp.s1p == 0 && qetemp.b1p == 0 && qetemp.cp == 0)
                            {
                                this.PriceTxt = qetemp.Ytp;
                            }
                            //对方最优价格时验证显示如果为0显示最新价
                            else if (qetemp.s1p == 0 && qetemp.b1p == 0)
                            {
                                this.PriceTxt = qetemp.cp;
                            }
                            else if (qetemp.s1p == 0)
                            {
                                this.PriceTxt = qetemp.b1p;
                            }
                            else
                            {
                                this.PriceTxt = qetemp.s1p;
                            }
 
                            // When a buy leaves market mode, the price falls through s1p, b1p, cp
                            // and Ytp, taking the first non-zero one. The order is then sized at
                            // that price in 100-share lots on every board. Example: Available 5000
                            // at 9.87 gives 506.58, so 500.
                            this.TradeVolume = (long)(this.Available / PriceTxt) / 100 * 100;
                        }
                    }
                }
                else if (qetemp != null)
                {
                    // Selling never resizes TradeVolume here, because the sellable quantity comes
                    // from the position rather than from the price.
                    if (value)
                    {
                        // Board 4 market sell mirrors the buy side with the lower limit.
                        // DropLimitPrice is the protective limit, cp when none is published. The
                        // KC price tries b1p before s1p, then cp, then Ytp.
                        if (lisse == 4)
                        {
                            //科创板市价前边是跌停价
                            this.PriceTxt = qetemp.DropLimitPrice;
                            if (qetemp.DropLimitPrice == 0)
                            {
                                PriceTxt = qetemp.cp;
                            }
                            if(lisse == 2)
                            {
                                PriceTxt = qetemp.cp;
                            }
                            //买卖价格都是0时使用昨收价。价格不为0时使用计算得到的价格。
                            if (qetemp.s1p == 0 && qetemp.b1p == 0 && qetemp.cp == 0)
                            {
                                this.PriceTxtKC = qetemp.Ytp;
                            }
                            //对方最优价格时验证显示如果为0显示最新价
                            else if (qetemp.s1p == 0 && qetemp.b1p == 0)
                            {
                                this.PriceTxtKC = qetemp.cp;
                            }
                            else if (qetemp.b1p == 0)
                            {
                                this.PriceTxtKC = qetemp.s1p;
                            }
                            else
                            {
                                this.PriceTxtKC = qetemp.b1p;
                            }

                        }
                        else
                        {
                            // Other boards selling at market show cp. The order itself carries
                            // price 0; see ActionCommandExecuteChanged.
                            this.PriceTxt = qetemp.cp;
                        }

                    }
                    else
                    {
                        //两个市场都是对方最优价
                        //对方最优价格时验证显示如果为0显示昨收
                        if (qetemp.s1p == 0 && qetemp.b1p == 0 && qetemp.cp == 0)
                        {
                            this.PriceTxt = qetemp.Ytp;
                        }
                        //对方最优价格时验证显示如果为0显示最新价
                        else if (qetemp.s1p == 0 && qetemp.b1p == 0)
                        {
                            this.PriceTxt = qetemp.cp;
                        }
                        else if (qetemp.b1p == 0)
                        {
                            this.PriceTxt = qetemp.s1p;
                        }
                        else
                        {
                            this.PriceTxt = qetemp.b1p;
                        }
                        // Boards 4 and 2 also move PriceTxtKC to b1p, so the KC price follows the
                        // same quote after the mode change.
                        if (lisse == 4 || lisse == 2)
                        {
                            PriceTxtKC = qetemp.b1p;
                        }
                    }
                }
                this.RaisePropertyChanged("IsMarketPrice");
            }
        }

        /// <summary>
        /// Usable funds, copied from the first entry of FoundsViewModel.Founds when a new stock is
        /// selected. Every buy quantity in this class is this value divided by a price, then
        /// floored.
        /// </summary>
        private double _Available;

        public double Available
        {
            get { return _Available; }
            set
            {
                if (_Available == value)
                {
                    return;
                }
                _Available = value;
                this.RaisePropertyChanged("Available");
            }
        }

        /// <summary>
        /// Maximum quantity for the current direction: Available over a price when buying, the
        /// position's CanSellVolume when selling. StockVolume, not this value, is what gets sent.
        /// </summary>
        private long _TradeVolume;

        public long TradeVolume
        {
            get
            {
                return _TradeVolume;
            }
            set
            {
                if (_TradeVolume == value)
                {
                    return;
                }
                // Negative values are stored as 0, so assigning -5 leaves 0. The equality check
                // runs before the clamp, so assigning -5 while the value is already 0 still raises
                // a notification.
                if (value < 0) { _TradeVolume = 0; }
                else
                {
                    _TradeVolume = value;
                }
                this.RaisePropertyChanged("TradeVolume");
            }
        }

        private long _StockVolumeKC;

        /// <summary>
        /// Kept equal to StockVolume. Each setter stores its own field before assigning the other,
        /// so the equality checks end the exchange after one round.
        /// </summary>
        public long StockVolumeKC
        {
            get { return _StockVolumeKC; }
            set
            {
                if (_StockVolumeKC == value)
                {
                    return;
                }
                _StockVolumeKC = value;
                this.StockVolume = value;
                this.RaisePropertyChanged("StockVolumeKC");
            }
        }





        /// <summary>
        /// Selection flags for the all, half, third and quarter choices. MarketExecuteChanged
        /// reruns the matching command for each flag that is true.
        /// </summary>
        private bool _rbAll;

        public bool RbAll
        {
            get { return _rbAll; }
            set
            {
                if (_rbAll == value)
                {
                    return;
                }
                _rbAll = value;
                this.RaisePropertyChanged("RbAll");
            }
        }


        private bool _rbSecond;

        public bool RbSecond
        {
            get { return _rbSecond; }
            set
            {
                if (_rbSecond == value)
                {
                    return;
                }
                _rbSecond = value;
                this.RaisePropertyChanged("RbSecond");
            }
        }


        private bool _rbThird;

        public bool RbThird
        {
            get { return _rbThird; }
            set
            {
                if (_rbThird == value)
                {
                    return;
                }
                _rbThird = value;
                this.RaisePropertyChanged("RbThird");
            }
        }


        private bool _rbFour;

        public bool RbFour
        {
            get { return _rbFour; }
            set
            {
                if (_rbFour == value)
                {
                    return;
                }
                _rbFour = value;
                this.RaisePropertyChanged("RbFour");
            }
        }

        private long _StockVolume;

        public long StockVolume
        {
            get { return _StockVolume; }
            set
            {
                if (_StockVolume == value)
                {
                    return;
                }
                // The tick is chosen from the incoming value before it is stored. On board 4,
                // values 0 to 199 give 200 and 200 upward give 1, for example 0 gives 200 and 250
                // gives 1. Every other board gets 100.
                if (lisse == 4)
                {
                    if (value >= 200)
                    {
                        VolumeTick = 1;
                    }
                    else
                    {
                        VolumeTick = 200;
                    }
                }
                else
                {

                    VolumeTick = 100;
                }
                // The field is stored before StockVolumeKC is assigned, so the mirrored setter
                // sees an equal value and does not call back.
                _StockVolume = value;
                this.StockVolumeKC = value;

                this.RaisePropertyChanged("StockVolume");
            }
        }

        private bool _IsEnabled;

        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (_IsEnabled == value)
                {
                    return;
                }
                _IsEnabled = value;
                this.RaisePropertyChanged("IsEnabled");
            }
        }

        private string _B1Color;
        private double _priceTxt;
        private double _priceTxtKC;

        /// <summary>
        /// Limit or protective price of the normal mode. There is no equality check, so every
        /// assignment recomputes TradeVolume and raises notifications for price, TradeVolume and
        /// StockVolume. Reassigning the same price therefore refreshes the quantity.
        /// </summary>
        public double PriceTxt
        {
            get { return _priceTxt; }
            set
            {
                // A negative input is stored as 0 and returns early. It skips both the quantity
                // recalculation and the volume reset that an explicit 0 triggers further down.
                if (value < 0)
                {
                    _priceTxt = 0;
                    this.RaisePropertyChanged("PriceTxt");
                    return;
                }
                _priceTxt = value;

                if (this.isBuyOrSell)
                {
                    // A buy with a positive price recomputes the maximum quantity. Example:
                    // Available 10000 at 12.34 gives 810.37, floored to 810. Board 4 keeps 810 and
                    // other boards round down to 800.
                    if (value > 0)
                    {
                        if (!IsKCTrade)
                        {
                            if (IsMarketPrice)
                            {
                                if (lisse == 4)
                                {
                                    this.TradeVolume = (long)(this.Available / PriceTxt);
                                }
                                else
                                {
                                    // Other boards at market price are sized against UpLimitPrice,
                                    // not the displayed price. This reads qetemp, which only the
                                    // quote methods assign.
                                    if (qetemp.UpLimitPrice == 0)
                                    {
                                        this.TradeVolume = 0;
                                    }
                                    else
                                    {
                                        this.TradeVolume = (long)(this.Available / qetemp.UpLimitPrice) / 100 * 100;
                                    }
                                }
                            }
                            else
                            {
                                if (lisse == 4)
                                {
                                    this.TradeVolume = (long)(this.Available / PriceTxt);
                                }
                                else
                                {
                                    this.TradeVolume = (long)(this.Available / PriceTxt) / 100 * 100;
                                }
                            }
                        }
                        else
                        {
                            // In KC mode the quantity follows PriceTxtKC instead. Board 2 rounds
                            // it down to 100 shares and other boards keep the floored value.
                            this.TradeVolume = (long)(this.Available / PriceTxtKC);
                            if (lisse == 2)
                            {
                                this.TradeVolume = (long)(this.Available / PriceTxtKC) / 100 * 100;
                            }
                        }

                    }
                }
                // A zero price clears the entered quantity and returns the tick to its starting
                // value: 200 on board 4, 100 elsewhere.
                if (value == 0)
                {
                    this.StockVolume = 0;
                    if (lisse == 4)
                    {
                        if (this.StockVolume == 0)
                        {
                            VolumeTick = 200;
                        }

                    }
                    else
                    {
                        VolumeTick = 100;
                    }
                }
                // TradeVolume and StockVolume are raised even when unchanged, so bound controls
                // re-read them after every price assignment.
                this.RaisePropertyChanged("PriceTxt");
                this.RaisePropertyChanged("TradeVolume");
                this.RaisePropertyChanged("StockVolume");
            }
        }
        /// <summary>
        /// Order price of the KC mode. Unlike PriceTxt it has an equality check, so assigning the
        /// same price again does not resize TradeVolume, even if Available has changed since.
        /// </summary>
        public double PriceTxtKC
        {
            get { return _priceTxtKC; }
            set
            {
                if (_priceTxtKC == value)
                {
                    return;
                }
                _priceTxtKC = value;

                // Only a KC-mode buy with a positive price resizes TradeVolume: floored shares on
                // board 4, 100-share lots elsewhere. Example: 10000 at 23.5 gives 425 on board 4
                // and 400 otherwise.
                if (isBuyOrSell && IsKCTrade)
                {
                    if (value > 0)
                    {
                        if (lisse == 4)
                        {
                            this.TradeVolume = (long)(this.Available / PriceTxtKC);
                        }
                        else
                        {
                            this.TradeVolume = (long)(this.Available / PriceTxtKC) / 100 * 100;
                        }
                    }
                }
                
                
                this.RaisePropertyChanged("PriceTxtKC");
            }
        }

        /// <summary>
        /// Whether the price box can be edited. It is locked for market orders on boards other than
        /// 4, whose price is not sent, and enabled on board 4, whose protective limit is sent.
        /// </summary>
        public bool IsPriceEnabled
        {
            get { return _IsPriceEnabled; }
            set
            {
                if (_IsPriceEnabled == value)
                {
                    return;
                }
                _IsPriceEnabled = value;
                this.RaisePropertyChanged("IsPriceEnabled");
            }
        }

        /// <summary>
        /// Colour of each ladder level, set by the quote methods. These colour setters and the
        /// level values below have no equality check and notify on every assignment.
        /// </summary>
        public string B1Color
        {
            get { return _B1Color; }
            set
            {
                _B1Color = value;
                this.RaisePropertyChanged("B1Color");
            }
        }

        private string _B2Color;

        public string B2Color
        {
            get { return _B2Color; }
            set
            {
                _B2Color = value;
                this.RaisePropertyChanged("B2Color");
            }
        }

        private string _B3Color;

        public string B3Color
        {
            get { return _B3Color; }
            set
            {
                _B3Color = value;
                this.RaisePropertyChanged("B3Color");
            }
        }

        private string _B4Color;

        public string B4Color
        {
            get { return _B4Color; }
            set
            {
                _B4Color = value;
                this.RaisePropertyChanged("B4Color");
            }
        }

        private string _B5Color;

        public string B5Color
        {
            get { return _B5Color; }
            set
            {
                _B5Color = value;
                this.RaisePropertyChanged("B5Color");
            }
        }

        private string _S1Color;

        public string S1Color
        {
            get { return _S1Color; }
            set
            {
                _S1Color = value;
                this.RaisePropertyChanged("S1Color");
            }
        }

        private string _S2Color;

        public string S2Color
        {
            get { return _S2Color; }
            set
            {
                _S2Color = value;
                this.RaisePropertyChanged("S2Color");
            }
        }

        private string _S3Color;

        public string S3Color
        {
            get { return _S3Color; }
            set
            {
                _S3Color = value;
                this.RaisePropertyChanged("S3Color");
            }
        }

        private string _S4Color;

        public string S4Color
        {
            get { return _S4Color; }
            set
            {
                _S4Color = value;
                this.RaisePropertyChanged("S4Color");
            }
        }

        private string _S5Color;

        public string S5Color
        {
            get { return _S5Color; }
            set
            {
                _S5Color = value;
                this.RaisePropertyChanged("S5Color");
            }
        }
        /// <summary>
        /// _upBrush marks a level priced strictly above Ytp, and _darkDownBrush marks one at or
        /// below it, including an empty level whose price is 0.
        /// </summary>
        private readonly string _upBrush = "Red";
        private readonly string _downBrush = "#00ff00";
        private readonly string _darkDownBrush = "#229022";
        /// <summary>
        /// Quantities B1..B5 and S1..S5 and prices B1P..B5P and S1P..S5P of the ladder shown in the
        /// panel. They are copied from the quote's matching b/s fields, or zeroed by CleartWuDang.
        /// </summary>
        private double b1;

        public double B1
        {
            get { return b1; }
            set
            {
                b1 = value;
                this.RaisePropertyChanged("B1");
            }
        }

        private double b1p;

        public double B1P
        {
            get { return b1p; }
            set
            {
                b1p = value;
                this.RaisePropertyChanged("B1P");
            }
        }

        private double b5;

        public double B5
        {
            get { return b5; }
            set
            {
                b5 = value;
                this.RaisePropertyChanged("B5");
            }
        }

        private double b5p;

        public double B5P
        {
            get { return b5p; }
            set
            {
                b5p = value;
                this.RaisePropertyChanged("B5P");
            }
        }
        private double b2;

        public double B2
        {
            get { return b2; }
            set
            {
                b2 = value;
                this.RaisePropertyChanged("B2");
            }
        }

        private double b2p;

        public double B2P
        {
            get { return b2p; }
            set
            {
                b2p = value;
                this.RaisePropertyChanged("B2P");
            }
        }

        private double b3;

        public double B3
        {
            get { return b3; }
            set
            {
                b3 = value;
                this.RaisePropertyChanged("B3");
            }
        }

        private double b3p;

        public double B3P
        {
            get { return b3p; }
            set
            {
                b3p = value;
                this.RaisePropertyChanged("B3P");
            }
        }

        private double b4;

        public double B4
        {
            get { return b4; }
            set
            {
                b4 = value;
                this.RaisePropertyChanged("B4");
            }
        }

        private double b4p;

        public double B4P
        {
            get { return b4p; }
            set
            {
                b4p = value;
                this.RaisePropertyChanged("B4P");
            }
        }

        private double s1;

        public double S1
        {
            get { return s1; }
            set
            {
                s1 = value;
                this.RaisePropertyChanged("S1");
            }
        }

        private double s1p;

        public double S1P
        {
            get { return s1p; }
            set
            {
                s1p = value;
                this.RaisePropertyChanged("S1P");
            }
        }


        private double s2;

        public double S2
        {
            get { return s2; }
            set
            {
                s2 = value;
                this.RaisePropertyChanged("S2");
            }
        }

        private double s2p;

        public double S2P
        {
            get { return s2p; }
            set
            {
                s2p = value;
                this.RaisePropertyChanged("S2P");
            }
        }

        private double s3;

        public double S3
        {
            get { return s3; }
            set
            {
                s3 = value;
                this.RaisePropertyChanged("S3");
            }
        }

        private double s3p;

        public double S3P
        {
            get { return s3p; }
            set
            {
                s3p = value;
                this.RaisePropertyChanged("S3P");
            }
        }

        private double s4;

        public double S4
        {
            get { return s4; }
            set
            {
                s4 = value;
                this.RaisePropertyChanged("S4");
            }
        }

        private double s4p;

        public double S4P
        {
            get { return s4p; }
            set
            {
                s4p = value;
                this.RaisePropertyChanged("S4P");
            }
        }

        private double s5;

        public double S5
        {
            get { return s5; }
            set
            {
                s5 = value;
                this.RaisePropertyChanged("S5");
            }
        }

        private double s5p;

        public double S5P
        {
            get { return s5p; }
            set
            {
                s5p = value;
                this.RaisePropertyChanged("S5P");
            }
        }

        /// <summary>
        /// Index of the selected list tab. RefreshExecuteChanged uses it to choose what to reload,
        /// and SelectionChangedExecuteChanged uses it to show the cancel controls on index 1.
        /// </summary>
        private int _SelectIndex;

        public int SelectIndex
        {
            get { return _SelectIndex; }
            set
            {
                _SelectIndex = value;
                this.RaisePropertyChanged("SelectIndex");
            }
        }
        /// <summary>
        /// True while the KC mode is active: set by SetBuySellCK, cleared by SetBuySell. It decides
        /// whether PriceTxtKC or PriceTxt is validated, used for sizing and sent with the order.
        /// </summary>
        public bool IsKCTrade;
        /// <summary>
        /// Last quote passed to SetQuotationEntity or SetQuotationCode. Until one of them has run,
        /// SetBuySell, SetBuySellCK and JSSellORBuyNum skip their price and quantity work.
        /// </summary>
        StockViewModel qetemp;
        #endregion

        #region 处理买卖数据

        /// <summary>
        /// Set when a limit price had to fall back to cp or Ytp because both s1p and b1p were 0.
        /// While it is set, a later refresh that still finds the price at 0 derives it again, then
        /// clears the flag.
        /// </summary>
        bool isFallbackPrice = false;
        /// <summary>
        /// Switches the panel to the normal mode in the given direction. SelectOrderAll is called
        /// first on the order, position and trade view models. IsKCTrade is cleared before any
        /// price is set, so the setters size quantities against PriceTxt.
        /// </summary>
        public void SetBuySell(bool isBuy)
        {
            OrderViewModel.Instance().SelectOrderAll();
            PotionViewModel.Instance().SelectOrderAll();
            TradeViewModel.Instance().SelectOrderAll();
            this.isBuyOrSell = isBuy;
            IsKCTrade = false;
            if (!isBuy)
            {
                StockOpera = "卖出股票：";
                FontColor = "#00BE00";
                ISBuy = Visibility.Collapsed;
                ISSell = Visibility.Visible;
                CanBuyVolume = "可卖数量：";
                BuyVolume = "卖出数量：";
                HXFontColor = "#00BE00";

            }
            else
            {
                StockOpera = "买入股票：";
                FontColor = "#FFeb1919";
                ISBuy = Visibility.Visible;
                ISSell = Visibility.Collapsed;
                CanBuyVolume = "可买数量：";
                BuyVolume = "买入数量：";
                HXFontColor = "#FF0000";
            }

            if (qetemp != null)
            {
                // Reapplies the stored quote with isUpdate true. It keeps the current code and
                // entered quantity, fills only prices that are still 0, and refreshes the ladder
                // and colours. The board-specific choices below then override the prices.
                SetQuotationEntity(qetemp, true);
                // Branches on the quote's own Lissectorcd rather than lisse. Board 4 market buy:
                // UpLimitPrice (cp if none), with PriceTxtKC from s1p, then b1p. Board 4 market
                // sell: DropLimitPrice (cp if none), with PriceTxtKC from b1p, then s1p. With both
                // sides empty, PriceTxtKC is 0.
                if (qetemp.Lissectorcd == 4)
                {
                    if (IsMarketPrice)
                    {
                        if (isBuyOrSell)
                        {
                            this.PriceTxt = qetemp.UpLimitPrice;

                            if (qetemp.UpLimitPrice == 0)
                            {
                                this.PriceTxt = qetemp.cp;
                            }
                            //科创板市价只使用最优价格
                            if (qetemp.s1p == 0 && qetemp.b1p == 0)
                            {
                                this.PriceTxtKC = 0;
                            }
                            else if (qetemp.s1p == 0)
                            {
                                this.PriceTxtKC = qetemp.b1p;
                            }
                            else
                            {
                                this.PriceTxtKC = qetemp.s1p;
                            }
                        }
                        else
                        {
                            this.PriceTxt = qetemp.DropLimitPrice;
                            if (qetemp.DropLimitPrice == 0)
                            {
                                this.PriceTxt = qetemp.cp;
                            }
                            if (qetemp.s1p == 0 && qetemp.b1p == 0)
                            {
                                this.PriceTxtKC = 0;
                            }
                            else if (qetemp.b1p == 0)
                            {
                                PriceTxtKC = qetemp.s1p;
                            }
                            else
                            {
                                this.PriceTxtKC = qetemp.b1p;
                            }
                        }
                    }
                    //申买
                    //买卖价都不为0，或买价为0，价格等于卖一价
                    else
                    {
                        // Limit mode on board 4: PriceTxtKC is picked (s1p first for a buy, b1p
                        // first for a sell, 0 when both are empty), and PriceTxt is set equal to
                        // it, so both modes show the same price.
                        if(isBuyOrSell)
                        {
                            if (qetemp.s1p == 0 && qetemp.b1p == 0)
                            {
                                this.PriceTxtKC = 0;
                            }
                            else if (qetemp.s1p == 0)
                            {
                                PriceTxtKC = qetemp.b1p;
                            }
                            else
                            {
                                this.PriceTxtKC = qetemp.s1p;
                            }
                            PriceTxt = PriceTxtKC;
                        }
                        else
                        {
                            if (qetemp.s1p == 0 && qetemp.b1p == 0)
                            {
                                this.PriceTxtKC = 0;
                            }
                            else if (qetemp.b1p == 0)
                            {
                                this.PriceTxtKC = qetemp.s1p;
                            }
                            else
                            {
                                this.PriceTxtKC = qetemp.b1p;
                            }
                            PriceTxt = PriceTxtKC;
                        }
                    }
                }
                else
                {
                    //市价为深市的最新价
                    if (IsMarketPrice)
                    {
                        // Other boards show cp in market mode. In limit mode they take s1p first
                        // when buying and b1p first when selling, and 0 when both are empty, which
                        // makes the PriceTxt setter clear the entered quantity.
                        this.PriceTxt = qetemp.cp;
                    }
                    //申买
                    //买卖价都不为0，或买价为0，价格等于卖一价
                    else if (isBuyOrSell)
                    {
                        if (qetemp.s1p == 0 && qetemp.b1p == 0)
                        {
                            this.PriceTxt = 0;
                        }
                        else if (qetemp.s1p == 0)
                        {
                            this.PriceTxt = qetemp.b1p;
                        }
                        else
                        {
                            this.PriceTxt = qetemp.s1p;
                        }
                    }
                    else
                    {
                        if (qetemp.s1p == 0 && qetemp.b1p == 0)
                        {
                            this.PriceTxt = 0;
                        }
                        else if (qetemp.b1p == 0)
                        {
                            this.PriceTxt = qetemp.s1p;
                        }
                        else
                        {
                            this.PriceTxt = qetemp.b1p;
                        }
                    }
                }


                // Resizes TradeVolume for the new direction; the price setters above resize only
                // on the buy side.
                JSSellORBuyNum();
            }

            // Shows the normal panel and hides the KC one, whether or not a quote was available.
            IsKC = Visibility.Collapsed;
            IsUnKC = Visibility.Visible;
        }
        /// <summary>
        /// Enters the KC mode. The direction is not a parameter; it is read from DownLine,
        /// non-empty meaning buy. Callers therefore set DownLine first, as KCMRExecuteChanged and
        /// KCMCExecuteChanged do.
        /// </summary>
        public void SetBuySellCK()
        {
            if (!string.IsNullOrEmpty(DownLine))
            {
                isBuyOrSell = true;
            }
            else
            {
                isBuyOrSell = false;
            }
            // Copies the KC code and name into the main properties. The StockCode setter looks the
            // board up again and resets the tick, and if StockCodeKC is empty, StockCode follows
            // it.
            StockCode = StockCodeKC;
            StockName = StockNameKC;
            OrderViewModel.Instance().SelectOrderKC();
            PotionViewModel.Instance().SelectOrderKC();
            TradeViewModel.Instance().SelectOrderKC();
            // From here on the price setters and the sizing below use PriceTxtKC.
            IsKCTrade = true;
            IsKC = Visibility.Visible;
            IsUnKC = Visibility.Collapsed;

            //科创板的操作
            if (string.IsNullOrEmpty(DownLine))
            {
                StockOpera = "卖出股票：";
                FontColor = "#00BE00";
                ISBuy = Visibility.Collapsed;
                ISSell = Visibility.Visible;
                CanBuyVolume = "可卖数量：";
                BuyVolume = "卖出数量：";
                HXFontColor = "#00BE00";

            }
            else
            {
                StockOpera = "买入股票：";
                FontColor = "#FFeb1919";
                ISBuy = Visibility.Visible;
                ISSell = Visibility.Collapsed;
                CanBuyVolume = "可买数量：";
                BuyVolume = "买入数量：";
                HXFontColor = "#FF0000";
            }

            if (qetemp != null)
            {
                // Cleared before the quote is reapplied. If SetQuotationEntity skips the quote, or
                // JSSellORBuyNum returns early because StockNameKC is empty, 0 is what remains.
                this.TradeVolume = 0;
                SetQuotationEntity(qetemp, true);
            }
            // With no KC code the ladder is zeroed. SetQuotationEntity's ladder copy is skipped in
            // that state, so the levels stay at 0.
            if (string.IsNullOrEmpty(StockCodeKC))
            {
                CleartWuDang();
            }
            JSSellORBuyNum();
        }

        /// <summary>
        /// 切换标签的时候，清空委托位
        /// </summary>
        void CleartWuDang()
        {
            // Each chained assignment sets a level's quantities and prices to 0, and every
            // property raises its own notification.
            S1 = S1P = B1 = B1P = 0;
            S2 = S2P = B2 = B2P = 0;
            S3 = S3P = B3 = B3P = 0;
            S4 = S4P = B4 = B4P = 0;
            S5 = S5P = B5 = B5P = 0;
        }
        /// <summary>
        /// 设置行情和可能买入卖出值
        /// </summary>
        /// <param name="qe"></param>
        public void SetQuotationEntity(StockViewModel qe, bool isUpdate = false)
        {
            // Applies a quote snapshot. With isUpdate false it is a new selection: code, name,
            // board, prices, funds and maximum quantity all come from qe. With isUpdate true it
            // refreshes the current stock: a quote for any other code is ignored, and only prices
            // still at 0 are filled before the ladder and colours are updated.
            if (qe == null) { return; }
            if (isUpdate)
            {
                if (qe.StockCode != this.StockCode)
                {
                    return;
                }
            }
            else
            {
                // A new selection starts with no quantity entered. This runs before lisse is
                // updated, so the StockVolume setter still uses the previous board for the tick,
                // which is set again below.
                this.StockVolume = 0;
            }
            qetemp = qe;
            //  先选中行情， 在点击买入
            if (!isUpdate)
            {
                // lisse is set directly before StockCode. When the code changes, the StockCode
                // setter recomputes lisse from the quote list, so a code absent from that list
                // ends up with lisse 0 even though qe carries a board.
                lisse = qe.Lissectorcd;
                StockCode = qe.StockCode;
                StockName = qe.StockName;
                if (qe.Lissectorcd == 4 || qe.Lissectorcd == 2)
                {
                    StockCodeKC = qe.StockCode;
                    if (qe.Lissectorcd == 4)
                    {
                        VolumeTick = 200;
                    }
                    else
                    {
                        VolumeTick = 100;
                    }

                    // Boards 4 and 2 in market mode. PriceTxt is the protective limit:
                    // UpLimitPrice for a buy, DropLimitPrice for a sell, cp when that limit is 0.
                    // PriceTxtKC takes s1p first for a buy and b1p first for a sell, and is 0 when
                    // both are 0.
                    if (IsMarketPrice)
                    {
                        if (this.isBuyOrSell)
                        {
                            if (qe.UpLimitPrice == 0)
                            {
                                this.PriceTxt = qe.cp;
                            }
                            else
                            {
                                this.PriceTxt = qe.UpLimitPrice;
                            }
                            if (qetemp.s1p == 0 && qetemp.b1p == 0)
                            {
                                this.PriceTxtKC = 0;
                            }
                            else if (qetemp.s1p == 0)
                            {
                                PriceTxtKC = qetemp.b1p;
                            }
                            else
                            {
                                this.PriceTxtKC = qetemp.s1p;
                            }

                        }
                        else
                        {
                            if (qe.DropLimitPrice == 0)
                            {
                                this.PriceTxt = qe.cp;
                            }
                            else { this.PriceTxt = qe.DropLimitPrice; }
                            if (qetemp.s1p == 0 && qetemp.b1p == 0)
                            {
                                this.PriceTxtKC = 0;
                            }
                            else if (qetemp.b1p == 0)
                            {
                                this.PriceTxtKC = qetemp.s1p;
                            }
                            else
                            {
                                this.PriceTxtKC = qetemp.b1p;
                            }
                        }
                    }
                    else
                    {

                        // Limit buy: PriceTxtKC takes s1p, then b1p, then cp, then Ytp. The last
                        // two cases set isFallbackPrice so a later refresh can replace the
                        // fallback. PriceTxt then copies PriceTxtKC.
                        if (isBuyOrSell)
                        {

                            if (qetemp.s1p == 0 && qetemp.b1p == 0 && qetemp.cp == 0)
                            {
                                isFallbackPrice = true;
                                PriceTxtKC = qetemp.Ytp;
                            }
                            else if (qetemp.s1p == 0 && qetemp.b1p == 0)
                            {
                                PriceTxtKC = qetemp.cp;
                                isFallbackPrice = true;
                            }
                            else if (qetemp.s1p == 0)
                            {
                                PriceTxtKC = qetemp.b1p;
                            }
                            else
                            {
                                PriceTxtKC = qetemp.s1p;
                            }
                            PriceTxt = PriceTxtKC;
                        }
                        else
                        {
                            if (qetemp.s1p == 0 && qetemp.b1p == 0 && qetemp.cp == 0)
                            {
                                isFallbackPrice = true;
                                PriceTxtKC = qetemp.Ytp;
                            }
                            else if (qetemp.s1p == 0 && qetemp.b1p == 0)
                            {
                                isFallbackPrice = true;
                                PriceTxtKC = qetemp.cp; ;
                            }
                            else if (qetemp.b1p == 0)
                            {
                                PriceTxtKC = qetemp.s1p;
                            }
                            else
                            {
                                PriceTxtKC = qetemp.b1p;
                            }
                            PriceTxt = PriceTxtKC;
                        }
                    }
                }
                else
                {
                    // Other boards in market mode show UpLimitPrice here, or cp when there is
                    // none. Further down, the board check after the refresh block replaces it with
                    // cp.
                    if (IsMarketPrice)
                    {
                        this.PriceTxt = qe.UpLimitPrice;
                        if (qe.UpLimitPrice == 0)
                        {
                            this.PriceTxt = qe.cp;
                        }
                    }
                    else
                    {
                        // Limit mode on other boards: a buy takes s1p, then b1p; a sell takes b1p,
                        // then s1p. With both sides empty, cp and then Ytp are used and
                        // isFallbackPrice is set.
                        if (isBuyOrSell)
                        {
                            if (qetemp.s1p == 0 && qetemp.b1p == 0 && qetemp.cp == 0)
                            {
                                isFallbackPrice = true;
                                PriceTxt = qetemp.Ytp;
                            }
                            else if (qetemp.s1p == 0 && qetemp.b1p == 0)
                            {
                                PriceTxt = qetemp.cp;
                                isFallbackPrice = true;
                            }
                            else if (qetemp.s1p == 0)
                            {
                                PriceTxt = qetemp.b1p;
                            }
                            else
                            {
                                PriceTxt = qetemp.s1p;
                            }
                        }
                        else
                        {

                            if (qetemp.s1p == 0 && qetemp.b1p == 0 && qetemp.cp == 0)
                            {
                                isFallbackPrice = true;
                                PriceTxt = qetemp.Ytp;
                            }
                            else if (qetemp.s1p == 0 && qetemp.b1p == 0)
                            {
                                isFallbackPrice = true;
                                PriceTxt = qetemp.cp;
                            }
                            else if (qetemp.b1p == 0)
                            {
                                PriceTxt = qetemp.s1p;
                            }
                            else
                            {
                                PriceTxt = qetemp.b1p;
                            }
                        }
                    }
                }
                // Funds are read from the first entry only. Available keeps its previous value
                // when the funds list is null or empty.
                if (FoundsViewModel.Instance().Founds != null && FoundsViewModel.Instance().Founds.Count > 0)
                {
                    this.Available = FoundsViewModel.Instance().Founds[0].AllowUseFunds;
                }
                // Buy quantity. Normal mode: board 4 floors Available / PriceTxt, other boards in
                // market mode use UpLimitPrice in 100-share lots, and limit mode uses PriceTxt in
                // 100-share lots. KC mode floors Available / PriceTxtKC and rounds to lots only on
                // board 2.
                if (this.isBuyOrSell)
                {
                    if (qe.cp == 0)
                    {
                        TradeVolume = 0;
                    }
                    if (!IsKCTrade)
                    {
                        if (IsMarketPrice)
                        {

                            if (lisse == 4)
                            {
                                this.TradeVolume = (long)(this.Available / PriceTxt);
                            }
                            else
                            {
                                if (qetemp.UpLimitPrice == 0)
                                {
                                    TradeVolume = 0;
                                }
                                else
                                {
                                    this.TradeVolume = (long)(this.Available / qetemp.UpLimitPrice) / 100 * 100;
                                }
                            }
                        }
                        else
                        {
                            if (lisse == 4)
                            {
                                this.TradeVolume = (long)(this.Available / PriceTxt);
                            }
                            else
                            {
                                this.TradeVolume = (long)(this.Available / PriceTxt) / 100 * 100;
                            }
                        }
                    }
                    else
                    {
                        this.TradeVolume = (long)(this.Available / PriceTxtKC);
                        if (lisse == 2)
                        {
                            this.TradeVolume = (long)(this.Available / PriceTxtKC) / 100 * 100;
                        }
                    }
                }
                else
                {
                    // The sell quantity is the CanSellVolume of the position whose ContractId
                    // equals the stock code, or 0 when there is no such position.
                    var position = PotionViewModel.Instance().Tempall.FirstOrDefault(x => x.ContractId == qe.StockCode);
                    if (position == null)
                    {
                        this.TradeVolume = 0;
                    }
                    else
                    {
                        TradeVolume = position.CanSellVolume;
                    }
                }
            }
            //为了解决，鉴定提示框的时候  价格没有赋值的问题
            if ((this.PriceTxt == 0 && !IsKCTrade || this.PriceTxtKC == 0 && IsKCTrade) && isUpdate)
            {
                //科创板的委托价格
                if (qe.Lissectorcd == 4)
                {
                    // Reached only on a refresh (isUpdate) while the price to be sent is still 0:
                    // PriceTxtKC in KC mode, PriceTxt otherwise, because && binds tighter than ||
                    // in the enclosing condition. On board 4 both prices are derived again only
                    // when PriceTxtKC itself is 0.
                    if (this.PriceTxtKC == 0)
                    {
                        if (IsMarketPrice)
                        {
                            if (this.isBuyOrSell)
                            {
                                if (qe.UpLimitPrice == 0)
                                {
                                    this.PriceTxt = qe.cp;
                                }
                                else
                                {
                                    this.PriceTxt = qe.UpLimitPrice;
                                }
                                if (qetemp.s1p == 0 && qetemp.b1p == 0)
                                {
                                    this.PriceTxtKC = 0;
                                }
                                else if (qetemp.s1p == 0)
                                {
                                    PriceTxtKC = qetemp.b1p;
                                }
                                else
                                {
                                    this.PriceTxtKC = qetemp.s1p;
                                }

                            }
                            else
                            {
                                this.PriceTxt = qe.DropLimitPrice;
                                if (qe.DropLimitPrice == 0)
                                {
                                    this.PriceTxt = qe.cp;
                                }

                                if (qetemp.s1p == 0 && qetemp.b1p == 0)
                                {
                                    this.PriceTxtKC = 0;
                                }
                                else if (qetemp.b1p == 0)
                                {
                                    this.PriceTxtKC = qetemp.s1p;
                                }
                                else
                                {
                                    this.PriceTxtKC = qetemp.b1p;
                                }
                            }
                        }
                        else
                        {
                            // In limit mode the price is rebuilt only when the previous derivation
                            // had fallen back to cp or Ytp. The flag is cleared first, so this
                            // happens once per fallback.
                            if (isFallbackPrice)
                            {
                                isFallbackPrice = false;
                                if (isBuyOrSell)
                                {

                                    if (qetemp.s1p == 0 && qetemp.b1p == 0 && qetemp.cp == 0)
                                    {
                                        PriceTxtKC = qetemp.Ytp;
                                    }
                                    else if (qetemp.s1p == 0 && qetemp.b1p == 0)
                                    {
                                        PriceTxtKC = qetemp.cp;
                                    }
                                    else if (qetemp.s1p == 0)
                                    {
                                        PriceTxtKC = qetemp.b1p;
                                    }
                                    else
                                    {
                                        PriceTxtKC = qetemp.s1p;
                                    }
                                    PriceTxt = PriceTxtKC;
                                }
                                else
                                {
                                    if (qetemp.s1p == 0 && qetemp.b1p == 0 && qetemp.cp == 0)
                                    {
                                        PriceTxtKC = qetemp.Ytp;
                                    }
                                    else if (qetemp.s1p == 0 && qetemp.b1p == 0)
                                    {
                                        PriceTxtKC = qetemp.cp;
                                    }
                                    else if (qetemp.b1p == 0)
                                    {
                                        PriceTxtKC = qetemp.s1p;
                                    }
                                    else
                                    {
                                        PriceTxtKC = qetemp.b1p;
                                    }
                                    PriceTxt = PriceTxtKC;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Other boards: market mode takes cp, and limit mode repeats the fallback
                    // derivation under the same one-shot flag.
                    if (IsMarketPrice)
                    {
                        this.PriceTxt = qe.cp;
                    }
                    else if (isFallbackPrice)
                    {
                        isFallbackPrice = false;
                        if (this.isBuyOrSell)
                        {
                            if (qetemp.s1p == 0 && qetemp.b1p == 0 && qetemp.cp == 0)
                            {
                                PriceTxt = qetemp.Ytp;
                            }
                            else if (qetemp.s1p == 0 && qetemp.b1p == 0)
                            {
                                PriceTxt = qetemp.cp;
                            }
                            else if (qetemp.s1p == 0)
                            {
                                PriceTxt = qetemp.b1p;
                            }
                            else
                            {
                                PriceTxt = qetemp.s1p;
                            }
                        }
                        else
                        {
                            if (qetemp.s1p == 0 && qetemp.b1p == 0 && qetemp.cp == 0)
                            {
                                PriceTxt = qetemp.Ytp;
                            }
                            else if (qetemp.s1p == 0 && qetemp.b1p == 0)
                            {
                                PriceTxt = qetemp.cp;
                            }
                            else if (qetemp.s1p == 0 && qetemp.b1p == 0)
                            {
                                PriceTxt = 0;
                            }
                            else if (qetemp.b1p == 0)
                            {
                                PriceTxt = qetemp.s1p;
                            }
                            else
                            {
                                PriceTxt = qetemp.b1p;
                            }
                        }
                    }
                }
                // The maximum quantity is recomputed with the same rules as for a new selection,
                // with two differences: a zero cp leaves it at 0, and KC mode uses the floored
                // Available / PriceTxtKC without lot rounding.
                if (this.isBuyOrSell)
                {
                    if (qe.cp == 0)
                    {
                        TradeVolume = 0;
                    }
                    else if (!IsKCTrade)
                    {
                        if (IsMarketPrice)
                        {
                            if (lisse == 4)
                            {
                                this.TradeVolume = (long)(this.Available / PriceTxt);
                            }
                            else
                            {
                                if (qetemp.UpLimitPrice == 0)
                                {
                                    TradeVolume = 0;
                                }
                                else
                                {
                                    this.TradeVolume = (long)(this.Available / qetemp.UpLimitPrice) / 100 * 100;
                                }
                            }
                        }
                        else
                        {
                            if (lisse == 4)
                            {
                                this.TradeVolume = (long)(this.Available / PriceTxt);
                            }
                            else
                            {
                                this.TradeVolume = (long)(this.Available / PriceTxt) / 100 * 100;
                            }
                        }
                    }
                    else
                    {
                        this.TradeVolume = (long)(this.Available / PriceTxtKC);
                    }
                }
                else
                {
                    var position = PotionViewModel.Instance().Tempall.FirstOrDefault(x => x.ContractId == qe.StockCode);
                    if (position == null)
                    {
                        this.TradeVolume = 0;
                    }
                    else
                    {
                        TradeVolume = position.CanSellVolume;
                    }
                }
            }
            // On every call, new selection or refresh, any board other than 4 in market mode shows
            // cp. The PriceTxt setter then sizes the buy against UpLimitPrice again.
            if (qe.Lissectorcd != 4)
            {
                if (IsMarketPrice)
                {
                      PriceTxt = qe.cp;
                }
            }
            // Ladder levels are copied unless the KC mode is active without a KC code, which keeps
            // the zeroed ladder from CleartWuDang.
            if (!IsKCTrade || !string.IsNullOrEmpty(StockCodeKC))
            {
                S1 = qe.s1;
                S1P = qe.s1p;
                S2 = qe.s2;
                S2P = qe.s2p;
                S3 = qe.s3;
                S3P = qe.s3p;
                S4 = qe.s4;
                S4P = qe.s4p;
                S5 = qe.s5;
                S5P = qe.s5p;
                
                B1 = qe.b1;
                B1P = qe.b1p;
                B2 = qe.b2;
                B2P = qe.b2p;
                B3 = qe.b3;
                B3P = qe.b3p;
                B4 = qe.b4;
                B4P = qe.b4p;
                B5 = qe.b5;
                B5P = qe.b5p;
            }
            // Each level is coloured against Ytp. Example: with Ytp 10.00, a level at 10.01 gets
            // Red, while a level at 10.00, or an empty level at 0, gets #229022.
            if (qe.s1p - qe.Ytp > 0)
            {
                S1Color = _upBrush;
            }
            else
            {
                S1Color = _darkDownBrush;
            }
            if (qe.s2p - qe.Ytp > 0)
            {
                S2Color = _upBrush;
            }
            else
            {
                S2Color = _darkDownBrush;
            }
            if (qe.s3p - qe.Ytp > 0)
            {
                S3Color = _upBrush;
            }
            else
            {
                S3Color = _darkDownBrush;
            }
            if (qe.s4p - qe.Ytp > 0)
            {
                S4Color = _upBrush;
            }
            else
            {
                S4Color = _darkDownBrush;
            }
            if (qe.s5p - qe.Ytp > 0)
            {
                S5Color = _upBrush;
            }
            else
            {
                S5Color = _darkDownBrush;
            }

            if (qe.b1p - qe.Ytp > 0)
            {
                B1Color = _upBrush;
            }
            else
            {
                B1Color = _darkDownBrush;
            }
            if (qe.b2p - qe.Ytp > 0)
            {
                B2Color = _upBrush;
            }
            else
            {
                B2Color = _darkDownBrush;
            }
            if (qe.b3p - qe.Ytp > 0)
            {
                B3Color = _upBrush;
            }
            else
            {
                B3Color = _darkDownBrush;
            }
            if (qe.b4p - qe.Ytp > 0)
            {
                B4Color = _upBrush;
            }
            else
            {
                B4Color = _darkDownBrush;
            }
            if (qe.b5p - qe.Ytp > 0)
            {
                B5Color = _upBrush;
            }
            else
            {
                B5Color = _darkDownBrush;
            }
            // Board 4 in market mode labels the price as a protective limit and keeps it editable.
            // Other boards in market mode lock the price box, and their tick is forced to 100,
            // overriding what the StockVolume setter chose.
            if (qe.Lissectorcd == 4)
            {
                if (IsMarketPrice)
                {
                    TradeText = "保护限价：";
                    IsPriceEnabled = true;
                }
                else
                {
                    TradeText = "委托价格：";
                }
            }
            else
            {
                if (IsMarketPrice)
                {
                    this.IsPriceEnabled = false;
                }
                VolumeTick = 100;
                TradeText = "委托价格：";
            }

        }

        /// <summary>
        /// 设置行情和可能买入卖出值
        /// </summary>
        /// <param name="qe"></param>
        public void SetQuotationCode(StockViewModel qe)
        {
            // Shorter form of a new selection. It always takes over the code, name and prices of
            // qe without the cp and Ytp fallbacks, so an empty side gives price 0. It copies the
            // full ladder in either mode and does not touch TradeText or IsPriceEnabled.
            if (qe == null) { return; }
            qetemp = qe;

            // Clears the entered quantity while lisse still holds the previous board.
            this.StockVolume = 0;

            //  先选中行情， 在点击买入

            lisse = qe.Lissectorcd;
            StockCode = qe.StockCode;
            StockName = qe.StockName;
            // Boards 4 and 2 in market mode. PriceTxt is the direction's limit price (cp when it
            // is 0), and PriceTxtKC is s1p for a buy and b1p for a sell. In limit mode a buy sets
            // both prices to s1p, and a sell both to b1p.
            if (qe.Lissectorcd == 4 || qe.Lissectorcd == 2)
            {
                if (IsMarketPrice)
                {
                    if (this.isBuyOrSell)
                    {
                        this.PriceTxt = qe.UpLimitPrice;
                        if (qe.UpLimitPrice == 0)
                        {
                            this.PriceTxt = qe.cp;
                        }

                        this.PriceTxtKC = qe.s1p;
                    }
                    else
                    {
                        this.PriceTxt = qe.DropLimitPrice;
                        if (qe.DropLimitPrice == 0)
                        {
                            this.PriceTxt = qe.cp;
                        }
                        this.PriceTxtKC = qe.b1p;
                    }
                }
                else
                {
                    if (isBuyOrSell)
                    {
                        PriceTxt = qetemp.s1p;
                        PriceTxtKC = qetemp.s1p;
                    }
                    else
                    {
                        PriceTxt = qetemp.b1p;
                        PriceTxtKC = qetemp.b1p;
                    }
                }
            }
            else
            {

                // Other boards use cp in market mode, otherwise s1p for a buy and b1p for a sell.
                if (IsMarketPrice)
                {
                    this.PriceTxt = qe.cp;
                }
                else if (isBuyOrSell)
                {
                    PriceTxt = qetemp.s1p;
                }
                else
                {
                    PriceTxt = qetemp.b1p;
                }
            }
            // Funds again come from the first entry only, unchanged when the list is null or
            // empty.
            if (FoundsViewModel.Instance().Founds != null && FoundsViewModel.Instance().Founds.Count > 0)
            {
                this.Available = FoundsViewModel.Instance().Founds[0].AllowUseFunds;
            }
            // A zero cp gives no buy quantity. In KC mode the quantity is the floored Available /
            // PriceTxtKC with no lot rounding. Otherwise board 4 gets floored shares and other
            // boards get 100-share lots, and market orders on other boards are sized against
            // UpLimitPrice.
            if (qe.cp == 0) { this.TradeVolume = 0; }
            if (this.isBuyOrSell)
            {
                if (qe.cp == 0)
                {
                    TradeVolume = 0;
                }
                else if (IsKCTrade)
                {
                    this.TradeVolume = (long)(this.Available / PriceTxtKC);
                }
                else if (IsMarketPrice)
                {
                    if (lisse == 4)
                    {
                        this.TradeVolume = (long)(this.Available / PriceTxt);
                    }
                    else
                    {
                        if (qetemp.UpLimitPrice == 0)
                        {
                            TradeVolume = 0;
                        }
                        else
                        {
                            this.TradeVolume = (long)(this.Available / qetemp.UpLimitPrice) / 100 * 100;
                        }
                    }
                }
                else
                {
                    if (lisse == 4)
                    {
                        this.TradeVolume = (long)(this.Available / PriceTxt);
                    }
                    else
                    {
                        this.TradeVolume = (long)(this.Available / PriceTxt) / 100 * 100;
                    }
                }
            }
            else
            {
                // Selling offers the CanSellVolume of the position with the same ContractId, or 0
                // without one.
                var position = PotionViewModel.Instance().Tempall.FirstOrDefault(x => x.ContractId == qe.StockCode);
                if (position == null)
                {
                    this.TradeVolume = 0;
                }
                else
                {
                    TradeVolume = position.CanSellVolume;
                }
            }
            // The ladder is copied unconditionally here, even in KC mode.
            S1 = qe.s1;
            S1P = qe.s1p;
            S2 = qe.s2;
            S2P = qe.s2p;
            S3 = qe.s3;
            S3P = qe.s3p;
            S4 = qe.s4;
            S4P = qe.s4p;
            S5 = qe.s5;
            S5P = qe.s5p;

            B1 = qe.b1;
            B1P = qe.b1p;
            B2 = qe.b2;
            B2P = qe.b2p;
            B3 = qe.b3;
            B3P = qe.b3p;
            B4 = qe.b4;
            B4P = qe.b4p;
            B5 = qe.b5;
            B5P = qe.b5p;

            // The colours follow the same rule as in SetQuotationEntity: strictly above Ytp is
            // _upBrush, anything else is _darkDownBrush.
            if (qe.s1p - qe.Ytp > 0)
            {
                S1Color = _upBrush;
            }
            else
            {
                S1Color = _darkDownBrush;
            }
            if (qe.s2p - qe.Ytp > 0)
            {
                S2Color = _upBrush;
            }
            else
            {
                S2Color = _darkDownBrush;
            }
            if (qe.s3p - qe.Ytp > 0)
            {
                S3Color = _upBrush;
            }
            else
            {
                S3Color = _darkDownBrush;
            }
            if (qe.s4p - qe.Ytp > 0)
            {
                S4Color = _upBrush;
            }
            else
            {
                S4Color = _darkDownBrush;
            }
            if (qe.s5p - qe.Ytp > 0)
            {
                S5Color = _upBrush;
            }
            else
            {
                S5Color = _darkDownBrush;
            }

            if (qe.b1p - qe.Ytp > 0)
            {
                B1Color = _upBrush;
            }
            else
            {
                B1Color = _darkDownBrush;
            }
            if (qe.b2p - qe.Ytp > 0)
            {
                B2Color = _upBrush;
            }
            else
            {
                B2Color = _darkDownBrush;
            }
            if (qe.b3p - qe.Ytp > 0)
            {
                B3Color = _upBrush;
            }
            else
            {
                B3Color = _darkDownBrush;
            }
            if (qe.b4p - qe.Ytp > 0)
            {
                B4Color = _upBrush;
            }
            else
            {
                B4Color = _darkDownBrush;
            }
            if (qe.b5p - qe.Ytp > 0)
            {
                B5Color = _upBrush;
            }
            else
            {
                B5Color = _darkDownBrush;
            }

        }
        #endregion

        #region 全部，二分 …… 处理

        /// <summary>
        /// 全部
        /// </summary>
        public ICommand RbAllCommand
        {
            // Each command getter builds a new RelayCommand on every read. All of them use
            // RbAllCanExecuteChanged, which always returns true, so no command disables itself.
            get { return new RelayCommand(RbAllExecuteChanged, RbAllCanExecuteChanged); }
        }

        /// <summary>
        /// Fills StockVolume with the whole affordable or sellable quantity. A buy needs at least
        /// one full unit, 200 shares on board 4 or one 100-share lot elsewhere, and anything
        /// smaller becomes 0. Example: Available 3000 at 20 gives 150, which is 0 on board 4 and
        /// one lot of 100 on board 2 in KC mode.
        /// </summary>
        public void RbAllExecuteChanged()
        {
            if (isBuyOrSell)
            {
                if (IsKCTrade)
                {
                    if (lisse == 4)
                    {
                        this.StockVolume = (long)(Available / PriceTxtKC);
                        if (this.StockVolume < 200)
                        {
                            this.StockVolume = 0;
                        }
                    }
                    else
                    {
                        this.StockVolume = (long)(Available / PriceTxtKC) / 100 * 100;
                        if (this.StockVolume < 100)
                        {
                            this.StockVolume = 0;
                        }
                    }

                }
                else
                {
                    // With no price in the normal mode nothing can be sized, so the quantity is 0.
                    if (PriceTxt == 0)
                    {
                        this.StockVolume = 0;
                    }
                    else
                    {
                        if (IsMarketPrice)
                        {
                            if(lisse == 4)
                            {
                                this.StockVolume = (long)(Available / PriceTxt);
                                if (this.StockVolume < 200)
                                {
                                    this.StockVolume = 0;
                                }
                            }
                            else
                            {
                                // Other boards at market price are sized against UpLimitPrice in
                                // 100-share lots, and get 0 when no quote or no limit is known.
                                if (qetemp == null || qetemp.UpLimitPrice == 0) { 
                                    this.StockVolume = 0;
                                }else
                                this.StockVolume = (long)(Available / qetemp.UpLimitPrice) / 100 * 100;
                            }
                        }
                        else if (lisse == 4)
                        {
                            this.StockVolume = (long)(Available / PriceTxt);
                            if (this.StockVolume < 200)
                            {
                                this.StockVolume = 0;
                            }
                        }
                        else
                        {
                            this.StockVolume = (long)(Available / PriceTxt) / 100 * 100;
                        }
                       
                    }
                }
            }
            else
            {
                // Selling offers the full CanSellVolume of the matching position, with no lot
                // rounding.
                var position = PotionViewModel.Instance().Tempall.FirstOrDefault(x => x.ContractId == StockCode);
                if (position == null)
                {
                    StockVolume = 0;
                }
                else
                    StockVolume = position.CanSellVolume;
            }
        }

        /// <summary>
        /// 切换标签的时候，重新计算数量。
        /// </summary>
        public void JSSellORBuyNum()
        {
            // Recomputes TradeVolume for the current direction and mode without touching prices.
            // It does nothing in KC mode while StockNameKC is empty, or before any quote is
            // stored. Example: a KC buy with Available 10000 and PriceTxtKC 23.5 gives 425, or 400
            // on board 2.
            if (IsKCTrade && string.IsNullOrEmpty(StockNameKC))
            {
                return;
            }
            if (qetemp == null) { return; }
            if (isBuyOrSell)
            {
                if (IsKCTrade)
                {
                    this.TradeVolume = (long)(this.Available / PriceTxtKC);
                    if (lisse == 2)
                    {
                        this.TradeVolume = (long)(this.Available / PriceTxtKC) / 100 * 100;
                    }
                }
                else
                {
                    if (IsMarketPrice)
                    {
                        if (lisse == 4)
                        {
                            this.TradeVolume = (long)(this.Available / PriceTxt);
                        }
                        else
                        {
                            if (qetemp.UpLimitPrice == 0)
                            {
                                TradeVolume = 0;
                            }
                            else
                            {
                                this.TradeVolume = (long)(this.Available / qetemp.UpLimitPrice) / 100 * 100;
                            }
                        }
                    }
                    else
                    {
                        if (lisse == 4)
                        {
                            this.TradeVolume = (long)(this.Available / PriceTxt);
                        }
                        else
                        {
                            this.TradeVolume = (long)(this.Available / PriceTxt) / 100 * 100;
                        }
                    }
                }
            }
            else
            {
                var position = PotionViewModel.Instance().Tempall.FirstOrDefault(x => x.ContractId == StockCode);
                if (position == null)
                {
                    TradeVolume = 0;
                }
                else
                    TradeVolume = position.CanSellVolume;
            }
        }
        /// <summary>
        /// Shared can-execute check for every command in this class; it always returns true.
        /// </summary>
        public bool RbAllCanExecuteChanged()
        {
            return true;
        }

        /// <summary>
        /// 二分
        /// </summary>
        public ICommand RbSecondCommand
        {
            get { return new RelayCommand(RbSecondExecuteChanged, RbAllCanExecuteChanged); }
        }

        /// <summary>
        /// Half of what RbAllExecuteChanged would offer, with the same minimums. Halving before or
        /// after lot rounding gives the same result: with 950 affordable shares, KC mode gives 950
        /// / 2 = 475, rounded to 400, and the normal mode gives 9 lots halved to 4, also 400.
        /// </summary>
        public void RbSecondExecuteChanged()
        {
            if (isBuyOrSell)
            {
                if (IsKCTrade)
                {
                    if (lisse == 4)
                    {
                        this.StockVolume = (long)(Available / PriceTxtKC) / 2;
                        if (this.StockVolume < 200)
                        {
                            this.StockVolume = 0;
                        }
                    }
                    else
                    {
                        this.StockVolume = (long)(Available / PriceTxtKC) / 2 / 100 * 100;
                        if (this.StockVolume < 100)
                        {
                            this.StockVolume = 0;
                        }
                    }

                }
                else
                {
                    if (this.PriceTxt == 0)
                    {
                        this.StockVolume = 0;
                    }
                    else
                    {
                        if (IsMarketPrice)
                        {
                            if(lisse == 4)
                            {
                                this.StockVolume = (long)(Available / PriceTxt) / 2;
                                if (this.StockVolume < 200)
                                {
                                    this.StockVolume = 0;
                                }
                            }
                            else
                            {
                                if (qetemp == null || qetemp.UpLimitPrice == 0)
                                {
                                    this.StockVolume = 0;
                                }
                                else
                                    this.StockVolume = (long)(Available / qetemp.UpLimitPrice) / 100 / 2 * 100;
                            }
                        }
                        else if (lisse == 4)
                        {
                            this.StockVolume = (long)(Available / PriceTxt) / 2;
                            if (this.StockVolume < 200)
                            {
                                this.StockVolume = 0;
                            }
                        }
                        else
                        {
                            this.StockVolume = (long)(Available / PriceTxt) / 100 / 2 * 100;
                        }
                    }
                }
            }
            else
            {
                var position = PotionViewModel.Instance().Tempall.FirstOrDefault(x => x.ContractId == StockCode);
                if (position == null)
                {
                    StockVolume = 0;
                }
                else
                {

                    // Selling halves the position. Board 4 uses (int)(CanSellVolume / 2) and sets
                    // it to 0 below 200; elsewhere whole 100-share lots of the half. Example: 1050
                    // sellable gives 525 on board 4 and (int)5.25 * 100 = 500 elsewhere.
                    double sellableVolume = position.CanSellVolume;
                    if (lisse == 4)
                    {
                        StockVolume = (int)(sellableVolume / 2d);
                        if (StockVolume < 200)
                        {
                            StockVolume = 0;
                        }
                    }
                    else
                    {
                        StockVolume = (int)(sellableVolume / 100d / 2d) * 100;
                    }
                }
            }
        }

        /// <summary>
        /// 三分
        /// </summary>
        public ICommand RbThirdCommand
        {
            get { return new RelayCommand(RbThirdExecuteChanged, RbAllCanExecuteChanged); }
        }

        /// <summary>
        /// A third of the full quantity, with the same rules as the half. Example: Available 10000
        /// at 12.34 gives 810 shares. Board 4 offers 810 / 3 = 270, and other boards offer 8 lots /
        /// 3 = 2 lots, so 200.
        /// </summary>
        public void RbThirdExecuteChanged()
        {
            if (isBuyOrSell)
            {
                if (IsKCTrade)
                {
                    if (lisse == 4)
                    {
                        this.StockVolume = (long)(Available / PriceTxtKC) / 3;
                        if (this.StockVolume < 200)
                        {
                            this.StockVolume = 0;
                        }
                    }
                    else
                    {
                        this.StockVolume = (long)(Available / PriceTxtKC) / 3 / 100 * 100;
                        if (this.StockVolume < 100)
                        {
                            this.StockVolume = 0;
                        }
                    }

                }
                else
                {
                    if (this.PriceTxt == 0)
                    {
                        this.StockVolume = 0;
                    }
                    else
                    {
                        if (IsMarketPrice)
                        {
                            if (lisse == 4)
                            {
                                this.StockVolume = (long)(Available / PriceTxt) / 3;
                                if (this.StockVolume < 200)
                                {
                                    this.StockVolume = 0;
                                }
                            }
                            else
                            {
                                if (qetemp == null || qetemp.UpLimitPrice == 0)
                                {
                                    this.StockVolume = 0;
                                }
                                else
                                    this.StockVolume = (long)(Available / qetemp.UpLimitPrice) / 100 / 3 * 100;
                            }
                        }
                        else if (lisse == 4)
                        {
                            this.StockVolume = (long)(Available / PriceTxt) / 3;
                            if (this.StockVolume < 200)
                            {
                                this.StockVolume = 0;
                            }
                        }
                        else
                        {
                            this.StockVolume = (long)(Available / PriceTxt) / 100 / 3 * 100;
                        }
                    }
                }
            }
            else
            {
                var position = PotionViewModel.Instance().Tempall.FirstOrDefault(x => x.ContractId == StockCode);
                if (position == null)
                {
                    StockVolume = 0;
                }
                else
                {
                    // Board 4 gives a third of the position, set to 0 below 200; elsewhere whole
                    // lots. Example: 1050 sellable gives 350 on board 4 and (int)3.5 * 100 = 300
                    // elsewhere.
                    double sellableVolume = position.CanSellVolume;
                    if (lisse == 4)
                    {
                        StockVolume = (int)(sellableVolume / 3d);
                        if (StockVolume < 200)
                        {
                            StockVolume = 0;
                        }
                    }
                    else
                    {
                        StockVolume = (int)(sellableVolume / 100d / 3d) * 100;
                    }
                }
            }
        }


        /// <summary>
        /// 四分
        /// </summary>
        public ICommand RbFourCommand
        {
            get { return new RelayCommand(RbFourExecuteChanged, RbAllCanExecuteChanged); }
        }

        /// <summary>
        /// A quarter of the full quantity. Example: 810 affordable shares give 810 / 4 = 202 on
        /// board 4, just over the 200 minimum, and 8 / 4 = 2 lots, so 200, elsewhere.
        /// </summary>
        public void RbFourExecuteChanged()
        {
            if (isBuyOrSell)
            {
                if (IsKCTrade)
                {
                    if (lisse == 4)
                    {
                        this.StockVolume = (long)(Available / PriceTxtKC) / 4;
                        if (this.StockVolume < 200)
                        {
                            this.StockVolume = 0;
                        }
                    }
                    else
                    {
                        this.StockVolume = (long)(Available / PriceTxtKC) / 4 / 100 * 100;
                        if (this.StockVolume < 100)
                        {
                            this.StockVolume = 0;
                        }
                    }

                }
                else
                {
                    if (this.PriceTxt == 0)
                    {
                        this.StockVolume = 0;
                    }
                    else
                    {
                        if (IsMarketPrice)
                        {
                            if(lisse == 4)
                            {
                                this.StockVolume = (long)(Available / PriceTxt) / 4;
                                if (this.StockVolume < 200)
                                {
                                    this.StockVolume = 0;
                                }
                            }
                            else
                            {
                                if (qetemp == null || qetemp.UpLimitPrice == 0)
                                {
                                    this.StockVolume = 0;
                                }
                                else
                                    this.StockVolume = (long)(Available / qetemp.UpLimitPrice) / 100 / 4 * 100;
                            }
                        }
                        else if (lisse == 4)
                        {
                            this.StockVolume = (long)(Available / PriceTxt) / 4;
                            if (this.StockVolume < 200)
                            {
                                this.StockVolume = 0;
                            }
                        }
                        else
                        {
                            this.StockVolume = (long)(Available / PriceTxt) / 100 / 4 * 100;
                        }
                    }
                }
            }
            else
            {
                var position = PotionViewModel.Instance().Tempall.FirstOrDefault(x => x.ContractId == StockCode);
                if (position == null)
                {
                    StockVolume = 0;
                }
                else
                {
                    // Example: 1050 sellable gives (int)262.5 = 262 on board 4 and (int)2.625 *
                    // 100 = 200 elsewhere.
                    double sellableVolume = position.CanSellVolume;
                    if (lisse == 4)
                    {
                        StockVolume = (int)(sellableVolume / 4d);
                        if (StockVolume < 200)
                        {
                            StockVolume = 0;
                        }
                    }
                    else
                    {
                        StockVolume = (int)(sellableVolume / 100d / 4d) * 100;
                    }
                }
            }
        }

        /// <summary>
        /// 市场处理数据
        /// </summary>
        public ICommand MarketCommand
        {
            get { return new RelayCommand(MarketExecuteChanged, RbAllCanExecuteChanged); }
        }

        public void MarketExecuteChanged()
        {
            // Acts on the value IsMarketPrice already holds when the command runs. The
            // reassignments below do not change the flag, because its setter returns on an equal
            // value.
            if (IsMarketPrice)
            {
                this.IsMarketPrice = true;
                IsPriceEnabled = false;
                // Reruns whichever fraction choice is selected, so StockVolume follows the
                // market-mode sizing.
                if (RbAll)
                {
                    RbAllExecuteChanged();
                }
                if (RbSecond)
                {
                    RbSecondExecuteChanged();
                }
                if (RbThird)
                {
                    RbThirdExecuteChanged();
                }
                if (RbFour)
                {
                    RbFourExecuteChanged();
                }

                // Board 4 ends with an editable protective-limit price. The earlier IsPriceEnabled
                // = false only sticks on other boards.
                if (lisse == 4)
                {
                    TradeText = "保护限价：";
                    IsPriceEnabled = true;
                }
                else
                {
                    IsPriceEnabled = false;
                }
                
            }
            else
            {
                TradeText = "委托价格：";
                this.IsMarketPrice = false;
                this.IsPriceEnabled = true;
                // Leaving market mode resizes TradeVolume for a buy with a positive price. KC mode
                // uses the floored Available / PriceTxtKC; otherwise board 4 gets floored shares
                // and other boards 100-share lots at PriceTxt.
                if (this.isBuyOrSell && PriceTxt > 0)
                {
                    if (IsKCTrade)
                    {
                        this.TradeVolume = (long)(this.Available / PriceTxtKC);
                    }
                    else if (IsMarketPrice)
                    {
                        if (lisse == 4)
                        {
                            this.TradeVolume = (long)(this.Available / PriceTxt);
                        }
                        else
                        {
                            if (qetemp.UpLimitPrice == 0)
                            {
                                TradeVolume = 0;
                            }
                            else
                            {
                                this.TradeVolume = (long)(this.Available / qetemp.UpLimitPrice) / 100 * 100;
                            }
                        }
                    }
                    else
                    {
                        if (lisse == 4)
                        {
                            this.TradeVolume = (long)(this.Available / PriceTxt);
                        }
                        else
                        {
                            this.TradeVolume = (long)(this.Available / PriceTxt) / 100 * 100;
                        }
                    }
                }

                // With no price, the entered quantity is cleared.
                if (PriceTxt == 0)
                {
                    this.StockVolume = 0;
                }


            }
        }

        /// <summary>
        /// 下单处理
        /// </summary>
        public ICommand ActionCommand
        {
            get { return new RelayCommand(ActionCommandExecuteChanged, RbAllCanExecuteChanged); }
        }

        /// <summary>
        /// 委托处理
        /// </summary>
        public void ActionCommandExecuteChanged()
        {
            // Validation returns after the first failed check and shows its message. First, the
            // price to be sent (PriceTxtKC in KC mode, PriceTxt otherwise) must not be 0. Next,
            // StockVolume must not be 0. Then the per-board limits apply.
            if (IsKCTrade)
            {
                if (PriceTxtKC == 0)
                {
                    if (isBuyOrSell)
                    {
                        Utilities.StockMessageBox.Show("委托失败：买入价格必选大于0");
                    }
                    else
                        Utilities.StockMessageBox.Show("委托失败：卖出价格必选大于0");
                    return;
                }
            }
            else
            {
                
                    //如果价格为0警告信息提示
                    if (PriceTxt == 0)
                    {
                        if (isBuyOrSell)
                        {
                            Utilities.StockMessageBox.Show("委托失败：买入价格必选大于0");
                        }
                        else
                            Utilities.StockMessageBox.Show("委托失败：卖出价格必选大于0");
                        return;
                    }
                
            }

            //如果手数为0提示信息
            if (StockVolume == 0)
            {
                if (isBuyOrSell)
                {
                    Utilities.StockMessageBox.Show("委托失败：买入手数必须大于0");
                }
                else
                    Utilities.StockMessageBox.Show("委托失败：卖出手数必须大于0");
                return;

            }
            //科创板买入数量大于200小于1000000
            if (lisse == 4 || lisse == 2)
            {
                
                    //科创板买入
                    if (isBuyOrSell)
                    {
                    //买入市价
                        if (!IsKCTrade)
                        {
                            // Normal-mode buys on boards 4 and 2. Board 4 needs 200 to 50000
                            // shares at market and 200 to 100000 at a limit. Board 2 needs whole
                            // 100-share lots, up to 150000 at market and 300000 at a limit.
                            // Example: 201 shares pass on board 4, while 250 fail on board 2
                            // because 250 % 100 = 50.
                            if (IsMarketPrice)
                            {
                                if (lisse == 4)
                                {
                                    if (StockVolume < 200)
                                    {
                                        Utilities.StockMessageBox.Show("委托失败：委托数量必须大于等于200股");
                                        return;
                                    }
                                    if (StockVolume > 50000)
                                    {
                                        Utilities.StockMessageBox.Show("委托失败：单笔买入不能超过5w股");
                                        return;
                                    }
                                }
                                else
                                {
                                    if (StockVolume % 100 > 0)
                                    {
                                        Utilities.StockMessageBox.Show("委托失败：买入手数必须是100的倍数");
                                        return;
                                    }
                                    if (StockVolume > 150000)
                                    {
                                        Utilities.StockMessageBox.Show("委托失败：单笔买入不能超过15w股");
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                if (lisse == 4)
                                {
                                    if (StockVolume < 200)
                                    {
                                        Utilities.StockMessageBox.Show("委托失败：委托数量必须大于等于200股");
                                        return;
                                    }
                                    if (StockVolume > 100000)
                                    {
                                        Utilities.StockMessageBox.Show("委托失败：单笔买入不能超过10w股");
                                        return;
                                    }
                                }
                                else
                                {
                                    if (StockVolume % 100 > 0)
                                    {
                                        Utilities.StockMessageBox.Show("委托失败：买入手数必须是100的倍数");
                                        return;
                                    }
                                    if (StockVolume > 300000)
                                    {
                                        Utilities.StockMessageBox.Show("委托失败：单笔买入不能超过30w股");
                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // KC-mode buys allow up to 1000000 shares on both boards, with the
                            // 200-share minimum on board 4 and whole lots on board 2.
                            if (lisse == 4)
                            {
                                if (StockVolume < 200)
                                {
                                    Utilities.StockMessageBox.Show("委托失败：委托数量必须大于等于200股");
                                    return;
                                }
                                if (StockVolume > 1000000)
                                {
                                    Utilities.StockMessageBox.Show("委托失败：单笔买入不能超过100w股");
                                    return;
                                }
                            }
                            else
                            {
                                if (StockVolume % 100 > 0)
                                {
                                    Utilities.StockMessageBox.Show("委托失败：买入手数必须是100的倍数");
                                    return;
                                }
                                if (StockVolume > 1000000)
                                {
                                    Utilities.StockMessageBox.Show("委托失败：单笔买入不能超过100w股");
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        //科创板卖空大于1000000报错
                        if (IsKCTrade && StockVolume > 1000000)
                        {
                            Utilities.StockMessageBox.Show("委托失败：单笔卖出不能超过100w股");
                            return;
                        }
                    }

            }
            else
            {
                // Boards other than 4 and 2 only require whole 100-share lots when buying. Sells
                // are never checked for lots, and on boards 4 and 2 only a KC-mode sell above
                // 1000000 is refused.
                if (StockVolume % 100 > 0 && isBuyOrSell)
                {
                    Utilities.StockMessageBox.Show("委托失败：买入手数必须是100的倍数");
                    return;
                }
            }

            // Builds the order. contractId comes from _StockCode, direction is 1 for a buy and 2
            // for a sell, and message holds the confirmation text, whose price line depends on the
            // mode and board.
            Models.OrderInfo order = new Models.OrderInfo();
            order.contractId = _StockCode;
            string message = null;
            string extraMessage = null;
            if (isBuyOrSell)//买入委托
            {
                order.direction = 1;
                if (IsKCTrade)
                {
                    message = "          股票代码             " + StockCode + Environment.NewLine +
                    "          股票名称             " + StockName + Environment.NewLine +
                    "          买入价格             " + PriceTxtKC + Environment.NewLine +
                    "          买入数量             " + StockVolume + Environment.NewLine +
                    Environment.NewLine + "          确认提交此笔委托？";

                }
                else if (lisse == 4)
                {
                    if (IsMarketPrice)
                    {
                        message = "          股票代码             " + StockCode + Environment.NewLine +
                     "          股票名称             " + StockName + Environment.NewLine +
                     "          保护限价              " + PriceTxt + Environment.NewLine +
                    "          买入数量             " + StockVolume + Environment.NewLine +
                    Environment.NewLine + "          确认提交此笔委托？";
                    }
                    else
                    {
                        message = "          股票代码             " + StockCode + Environment.NewLine +
                        "          股票名称             " + StockName + Environment.NewLine +
                        "          买入价格              " + PriceTxt + Environment.NewLine +
                        "          买入数量             " + StockVolume + Environment.NewLine +
                        Environment.NewLine + "          确认提交此笔委托？";
                    }

                }
                else
                {
                    // Other boards at market price show the text 市价 instead of a number in the
                    // dialog, matching the price 0 that is sent.
                    if (IsMarketPrice)
                    {
                        message = "          股票代码             " + StockCode + Environment.NewLine +
                        "          股票名称             " + StockName + Environment.NewLine +
                        "          买入价格             市价" + Environment.NewLine +
                        "          买入数量             " + StockVolume + Environment.NewLine +
                        Environment.NewLine + "          确认提交此笔委托？";
                    }
                    else
                    {
                        message = "          股票代码             " + StockCode + Environment.NewLine +
                        "          股票名称             " + StockName + Environment.NewLine +
                        "          买入价格             " + PriceTxt + Environment.NewLine +
                        "          买入数量             " + StockVolume + Environment.NewLine +
                        Environment.NewLine + "          确认提交此笔委托？";
                        // Board 2 limit orders add a second line, passed to the dialog as
                        // extraMessage, with the price-band notice.
                        if (lisse == 2)
                        {
                            extraMessage = "买入申报价格不得高于买入基准价格的102%";
                        }
                    }
                }
            }
            else//卖出委托
            {
                order.direction = 2;
                if (IsKCTrade)
                {
                    message = "          股票代码             " + StockCode + Environment.NewLine +
                        "          股票名称             " + StockName + Environment.NewLine +
                        "          卖出价格             " + PriceTxtKC + Environment.NewLine +
                        "          卖出数量             " + StockVolume + Environment.NewLine +
                        Environment.NewLine + "          确认提交此笔委托？";
                }
                else if (lisse == 4)
                {
                    if (IsMarketPrice)
                    {
                        message = "          股票代码             " + StockCode + Environment.NewLine +
                     "          股票名称             " + StockName + Environment.NewLine +
                     "          保护限价              " + PriceTxt + Environment.NewLine +
                    "          卖出数量             " + StockVolume + Environment.NewLine +
                    Environment.NewLine + "          确认提交此笔委托？";
                    }
                    else
                    {
                        message = "          股票代码             " + StockCode + Environment.NewLine +
                        "          股票名称             " + StockName + Environment.NewLine +
                        "          卖出价格              " + PriceTxt + Environment.NewLine +
                        "          卖出数量             " + StockVolume + Environment.NewLine +
                        Environment.NewLine + "          确认提交此笔委托？";
                    }
                }
                else
                {
                    if (IsMarketPrice)
                    {
                        message = "          股票代码             " + StockCode + Environment.NewLine +
                        "          股票名称             " + StockName + Environment.NewLine +
                        "          卖出价格             市价" + Environment.NewLine +
                        "          卖出数量             " + StockVolume + Environment.NewLine +
                        Environment.NewLine + "          确认提交此笔委托？";
                    }
                    else
                    {
                        message = "          股票代码             " + StockCode + Environment.NewLine +
                        "          股票名称             " + StockName + Environment.NewLine +
                        "          卖出价格              " + PriceTxt + Environment.NewLine +
                        "          卖出数量             " + StockVolume + Environment.NewLine +
                        Environment.NewLine + "          确认提交此笔委托？";
                        if (lisse == 2)
                        {
                            extraMessage = "卖出申报价格不得低于卖出基准价格的98%";
                        }
                    }
                }

            }

            // Price fields are set in two steps. Market mode sends priceType 2, with PriceTxt on
            // board 4 and 0 elsewhere; limit mode sends priceType 1 with PriceTxt. The KC block
            // then overrides both with priceType 3 and PriceTxtKC, so it has to stay after this
            // one.
            if (IsMarketPrice)
            {
                order.priceType = 2;

                if (lisse == 4)
                {
                    order.price = PriceTxt;
                }
                else
                {
                    order.price = 0;
                }
            }
            else
            {
                order.priceType = 1;
                order.price = PriceTxt;
            }

            if (IsKCTrade)
            {
                order.priceType = 3;
                order.price = PriceTxtKC;

            }

            order.userId = Utilities.UserInfoHelper.UserId;
            // The quantity is narrowed from long to int for the request.
            order.volume = (int)this.StockVolume;

            // Request code 4090 wraps the order. The serial number is ServerHelper.GuidString,
            // created only when it is empty and then reused by later orders and single cancels.
            Models.ReqOrderModel reqorder = new Models.ReqOrderModel();
            reqorder.code = 4090;
            
            if (string.IsNullOrEmpty(ServerHelper.GuidString))
            {
                ServerHelper.GuidString = Guid.NewGuid().ToString();
            }
            
            reqorder.serialNum = ServerHelper.GuidString;
            reqorder.data = order;
            // Nothing is sent unless the confirmation dialog returns OK. The request is then
            // serialized to JSON and sent through ServerHelper.tSClient.
            if (Utilities.StockMessageBox.Show(message, "委托确认", MessageBoxButton.OKCancel, true, extraMessage) == MessageBoxResult.OK)
            {
                ServerHelper.tSClient.sendMessage(Newtonsoft.Json.JsonConvert.SerializeObject(reqorder));
            }

        }
        #endregion

        #region 处理撤单
        /// <summary>
        /// 撤单
        /// </summary>
        public ICommand CannelOrderCommand
        {
            get { return new RelayCommand(CannelOrderExecuteChanged, RbAllCanExecuteChanged); }
        }

        public void CannelOrderExecuteChanged()
        {
            // Cancels the order selected in OrderViewModel. Only states 1, 2 and 4 are accepted;
            // no selection, or any other state, shows a message and sends nothing.
            var selectedOrder = OrderViewModel.Instance().SelectItem;
            if (selectedOrder == null) { Utilities.StockMessageBox.Show("请选择撤单项", "操作提示 ", MessageBoxButton.OK); return; }
            if (!EnumData.CanCancel(selectedOrder.State)) { Utilities.StockMessageBox.Show("当前选中项委托状态不可撤", "操作提示 ", MessageBoxButton.OK); return; }
            Models.RequestCannelOrdelModel reqOrder = new Models.RequestCannelOrdelModel();
            // Cancel requests use code 4091 and carry the selected order's DelegateId and the user
            // id, with the same shared serial number as orders.
            reqOrder.code = 4091;
            Models.CannelOrderInfo canelOrder = new Models.CannelOrderInfo();
            canelOrder.delegateId = selectedOrder.DelegateId;
            canelOrder.userId = Utilities.UserInfoHelper.UserId;
            if (string.IsNullOrEmpty(ServerHelper.GuidString))
            {
                ServerHelper.GuidString = Guid.NewGuid().ToString();
            }
            reqOrder.serialNum = ServerHelper.GuidString;
            reqOrder.data = canelOrder;
            if (Utilities.StockMessageBox.Show("是否确认撤销此笔委托？", "撤单确认", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                ServerHelper.tSClient.sendMessage(Newtonsoft.Json.JsonConvert.SerializeObject(reqOrder));
            }
        }

        /// <summary>
        /// 撤销全部委托
        /// </summary>
        public ICommand CannelALLOrderCommand
        {
            get { return new RelayCommand(CannelALLOrderExecuteChanged, RbAllCanExecuteChanged); }
        }

        public void CannelALLOrderExecuteChanged()
        {
            // Sends one 4091 request for each entry of OrderViewModel.CannelOrders after a single
            // confirmation. A null or empty list shows a message instead.
            if (OrderViewModel.Instance().CannelOrders == null || OrderViewModel.Instance().CannelOrders.Count <= 0)
            {
                Utilities.StockMessageBox.Show("没有可撤的数据", "操作提示 ", MessageBoxButton.OK); return;
            }
            if (Utilities.StockMessageBox.Show("是否确认撤销所有委托？", "全部撤单确认  ", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                foreach (var order in OrderViewModel.Instance().CannelOrders)
                {
                    Models.RequestCannelOrdelModel reqOrder = new Models.RequestCannelOrdelModel();
                    reqOrder.code = 4091;
                    Models.CannelOrderInfo canelOrder = new Models.CannelOrderInfo();
                    canelOrder.delegateId = order.DelegateId;
                    canelOrder.userId = Utilities.UserInfoHelper.UserId;
                    reqOrder.data = canelOrder;
                    ServerHelper.tSClient.sendMessage(Newtonsoft.Json.JsonConvert.SerializeObject(reqOrder));
                }
            }

        }

        /// <summary>
        /// TabControl选项切换事件
        /// </summary>
        public ICommand SelectionChangedCommand
        {
            get
            {
                return new RelayCommand(SelectionChangedExecuteChanged, RbAllCanExecuteChanged);
            }
        }

        public void SelectionChangedExecuteChanged()
        {
            // Shows the cancel controls only while tab index 1 is selected.
            if (SelectIndex == 1)
            {
                ISCnanelOrder = Visibility.Visible;
            }
            else
            {
                ISCnanelOrder = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public ICommand RefreshCommand
        {
            get { return new RelayCommand(RefreshExecuteChanged, RbAllCanExecuteChanged); }
        }

        public void RefreshExecuteChanged()
        {
            // Disables refreshing, then clears the selected tab's cached list and sends the
            // matching code. Tab 0 clears PotionViewModel.Tempall and sends 8010. Tab 1 clears
            // both order lists and sends 8009. Tab 2 clears TradeViewModel.Tempall and sends 8011.
            // Tab 3 clears the funds and sends 1510. Tab 4 reloads nothing.
            IsRefresh = false;
            StockPC.WebScoketKLine.TradeServerWSClient.Instance(null, null).CreateNewList();
            switch (SelectIndex)
            {
                case 0:
                    PotionViewModel.Instance().Tempall.Clear();
                    ServerHelper.SendCommCode(8010);
                    break;
                case 1:
                    OrderViewModel.Instance().CannelOrders.Clear();
                    OrderViewModel.Instance().Tempall.Clear();
                    ServerHelper.SendCommCode(8009);
                    break;
                case 2:
                    TradeViewModel.Instance().Tempall.Clear();
                    ServerHelper.SendCommCode(8011);
                    break;
                case 3:
                    FoundsViewModel.Instance().Founds.Clear();
                    ServerHelper.SendCommCode(1510);
                    break;
                case 4:
                    break;
            }
            // The wait runs on a thread-pool thread through BeginInvoke, so the command returns at
            // once while refreshing stays disabled.
            Action action = SleepRefresh;
            action.BeginInvoke(null, action);
        }
        /// <summary>
        /// 防止粗暴刷新，5秒刷新一次
        /// </summary>
        void SleepRefresh()
        {
            // Re-reads the clock in a loop until more than five seconds have passed since the
            // start, then sets IsRefresh back to true. The thread stays busy for the whole wait.
            DateTime dtStartTime = DateTime.Now;
            TimeSpan dtLateTimeSpan;
            do
            {
                dtLateTimeSpan = DateTime.Now - dtStartTime;
            }
            while (dtLateTimeSpan.TotalSeconds <= 5);
            IsRefresh = true;
           
        }
        #endregion

        #region 复位
        /// <summary>
        /// 复位
        /// </summary>
        public ICommand FuWeiCommand
        {
            get { return new RelayCommand(FuWeiExecuteChanged, RbAllCanExecuteChanged); }
        }

        public void FuWeiExecuteChanged()
        {
            // Resets only the entered quantity. Through the StockVolume setter this also resets
            // StockVolumeKC and the tick, while prices and TradeVolume stay as they are.
            StockVolume = 0;
        }
        public void KCMRExecuteChanged()
        {
            // KC-mode buy. The underline moves to DownLine, which SetBuySellCK reads as buy; the
            // isBuyOrSell assignment here is rewritten from DownLine inside that call.
            isBuyOrSell = true;
            DownLineSell = null;
            DownLine = "Underline";

            // SetBuySellCK runs before the price is set, so its JSSellORBuyNum sizes against the
            // previous PriceTxtKC. Assigning s1p afterwards, once a quote is stored, resizes
            // TradeVolume through the PriceTxtKC setter when the price is positive and has changed.
            SetBuySellCK();
            if (qetemp != null) { this.PriceTxtKC = qetemp.s1p; }
        }
        public void KCMCExecuteChanged()
        {
            // KC-mode sell. DownLine is cleared so SetBuySellCK selects sell, and PriceTxtKC then
            // becomes b1p once a quote is stored. The PriceTxtKC setter does not resize TradeVolume
            // when selling, so the sellable quantity from JSSellORBuyNum stays.
            isBuyOrSell = false;
            DownLine = null;
            DownLineSell = "Underline";
            SetBuySellCK();

            if (qetemp != null) { PriceTxtKC = qetemp.b1p; }
        }
        #endregion

    }
}
