using MicroMvvm;
using Utilities;
using System;
using System.Linq;
using System.Windows.Input;
using StockPC.Models;
using System.Windows;
using StockPC.ViewModelsKLine.Comm;
using StockPC.WebScoketKLine;
using Newtonsoft.Json;

namespace StockPC.ViewModelsKLine.ViewModel
{
    /// <summary>
    /// 买入卖出公用的ViewModel
    /// </summary>
    public class BySellViewModel : ObservableObject
    {
        public static BySellViewModel _BySellViewModel;

        /// <summary>
        /// The first call creates the shared instance and later calls return that same object. The
        /// private constructor keeps this the only way in.
        /// </summary>
        public static BySellViewModel Instance()
        {
            if (_BySellViewModel == null)
            {
                _BySellViewModel = new BySellViewModel();
            }
            return _BySellViewModel;
        }
        #region 页面属性定义
        //是否刷新
        private bool _IsRefresh = true;
        private string _FontColor;
        private string _HXFontColor;
        private String _StockName;
        private String _StockOpera;
        private String _BuyVolume;
        private String _CanBuyVolume;
        public Visibility _ISBuy;
        public Visibility _ISSell = Visibility.Collapsed;
        public Visibility _ISCnanelOrder = Visibility.Collapsed;

        public string FontColor
        {
            get { return _FontColor; }
            set
            {
                if (_FontColor == value) return;
                _FontColor = value;
                RaisePropertyChanged("FontColor");
            }
        }
        public string HXFontColor
        {
            get { return _HXFontColor; }
            set
            {
                if (_HXFontColor == value) return;
                _HXFontColor = value;
                RaisePropertyChanged("HXFontColor");
            }
        }
        public String StockName
        {
            get
            {
                return _StockName;
            }
            set
            {
                if (_StockName == value) return;
                _StockName = value;
                RaisePropertyChanged("StockName");
            }
        }
        public String StockOpera
        {
            get
            {
                return _StockOpera;
            }
            set
            {
                if (_StockOpera == value) return;
                _StockOpera = value;
                RaisePropertyChanged("StockOpera");
            }
        }
        public String BuyVolume
        {
            get
            {
                return _BuyVolume;
            }
            set
            {
                if (_BuyVolume == value) return;
                _BuyVolume = value;
                RaisePropertyChanged("BuyVolume");
            }
        }
        public String CanBuyVolume
        {
            get
            {
                return _CanBuyVolume;
            }
            set
            {
                if (_CanBuyVolume == value) return;
                _CanBuyVolume = value;
                RaisePropertyChanged("CanBuyVolume");
            }
        }
        public Visibility ISBuy
        {
            get
            {
                return _ISBuy;
            }
            set
            {
                if (_ISBuy == value) return;
                _ISBuy = value;
                RaisePropertyChanged("ISBuy");
            }
        }
        public Visibility ISSell
        {
            get
            {
                return _ISSell;
            }
            set
            {
                if (_ISSell == value) return;
                _ISSell = value;
                RaisePropertyChanged("ISSell");
            }
        }
        public Visibility ISCnanelOrder
        {
            get
            {
                return _ISCnanelOrder;
            }
            set
            {
                if (_ISCnanelOrder == value) return;
                _ISCnanelOrder = value;
                RaisePropertyChanged("ISCnanelOrder");
            }
        }
        //股票代码
        private string _StockCode;
        //是否市价
        private bool _IsMarketPrice;
        //可用
        private double _Available;
        //买卖数量
        private Int64 _TradeVolume;
        //是否能用当前页面的股票代码
        private bool _IsEnabled;
        //价格文字框
        private double priceTxt;
        //价格是否可编辑
        private bool _IsPriceEnabled = true;

        //---------------------------------
        //买入卖出按钮
        private bool _rbAll;
        private bool _rbSecond;
        private bool _rbThird;
        private bool _rbFour;
        //单选股票数量
        private int _StockVolume;
        //买手颜色
        private string _B1Color;
        private string _B2Color;
        private string _B3Color;
        private string _B4Color;
        private string _B5Color;
        //卖手颜色
        private string _S1Color;
        private string _S2Color;
        private string _S3Color;
        private string _S4Color;
        private string _S5Color;
        //五档挂单量与挂单价
        private double b1;
        private double b1p;
        private double b5;
        private double b5p;
        private double b2;
        private double b2p;
        private double b3;
        private double b3p;
        private double b4;
        private double b4p;
        private double s1;
        private double s1p;
        private double s2;
        private double s2p;
        private double s3;
        private double s3p;
        private double s4;
        private double s4p;
        private double s5;
        private double s5p;

        /// <summary>
        /// Quote colours: _upBrush marks prices above the previous close. _downBrushTemp is used
        /// for all others, and _downBrush is not used here.
        /// </summary>
        private readonly string _upBrush = "Red";
        private readonly string _downBrush = "#00ff00";
        private readonly string _downBrushTemp = "#229022";
        //是否买入
        private bool isBuyOrSell = true;
        //tabcontrol的索引
        private int _SelectIndex;
        //最后一次设置的股票行情
        private StockViewModel qetemp;
            
        #endregion

        private BySellViewModel()
        {
            //初始化系统设置（委托方式）
            Action action = HandleSystemSet;
            // BeginInvoke runs HandleSystemSet on a thread-pool thread, so the constructor returns
            // before the settings arrive. IsMarketPrice and IsPriceEnabled can therefore change
            // after the panel is already shown.
            action.BeginInvoke(null, null);
        }

        private void HandleSystemSet()
        {
            // Any empty reply, nonzero errorCode or null data leaves the defaults in place: limit
            // price, with the price box editable.
            string rJSChuShiHua = Utilities.HttpHelper.HttpPost("http://" + ServerHelper.SitePath.IP + ":" + ServerHelper.SitePath.IPPort + "/cache/getSystemSetting", "");
            if (!string.IsNullOrEmpty(rJSChuShiHua))
            {
                ResultSystemSetModel obj = JsonConvert.DeserializeObject<ResultSystemSetModel>(rJSChuShiHua);
                if (obj.errorCode == 0 && obj.data != null)
                {
                    // Only placeOrderPriceType "2" forces market-price orders and locks the price
                    // box. Every other value keeps limit-price mode.
                    if (string.Equals(obj.data.placeOrderPriceType, "2"))
                    {
                        IsPriceEnabled = false;
                        IsMarketPrice = true;
                    }
                }
            }
        }

        #region Get/Set属性定义
        public bool IsRefresh
        {
            get
            {
                return _IsRefresh;
            }
            set
            {
                if (_IsRefresh == value) return;
                _IsRefresh = value;
                RaisePropertyChanged("IsRefresh");
            }
        }
        public string StockCode
        {
            get
            {
                return _StockCode;
            }
            set
            {
                if (_StockCode == value) return;
                _StockCode = value;
                RaisePropertyChanged("StockCode");
            }
        }
        public bool IsMarketPrice
        {
            get
            {
                return _IsMarketPrice;
            }
            set
            {
                if (_IsMarketPrice == value) return;
                _IsMarketPrice = value;
                //最后一次买卖股票的信息
                if (isBuyOrSell&&qetemp != null)
                {
                    if (qetemp.cp > 0)
                    {
                        if (value)
                        {
                            PriceTxt = qetemp.cp;
                            // In market mode the buyable count is priced at UpLimitPrice, not the
                            // current price. For example, Available 10000 and up limit 13.57 give
                            // 736.9, truncated to 736, then cut to whole lots of 100: 700.
                            TradeVolume = (Int64)(Available/qetemp.UpLimitPrice)/100*100;
                        }
                        else
                        {
                            // Integer division by 100 then multiplying by 100 rounds down to a
                            // whole lot. Available 10000 at price 12.34 gives 810.37, then 810,
                            // then 800.
                            TradeVolume = (Int64)(Available/PriceTxt)/100*100;
                        }
                    }
                }
                RaisePropertyChanged("IsMarketPrice");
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
                if (_Available == value) return; ;
                _Available = value;
                RaisePropertyChanged("Available");
            }
        }

        public Int64 TradeVolume
        {
            get
            {
                return _TradeVolume;
            }
            set
            {
                if (_TradeVolume == value) return;
                _TradeVolume = value;
                RaisePropertyChanged("TradeVolume");
            }
        }

        public bool RbAll
        {
            get
            {
                return this._rbAll;
            }
            set
            {
                if (this._rbAll == value)
                    return;
                this._rbAll = value;
                RaisePropertyChanged("RbAll");
            } 
        }

        public bool RbSecond
        {
            get
            {
                return this._rbSecond;
            }
            set
            {
                if (this._rbSecond == value)
                    return;
                this._rbSecond = value;
                RaisePropertyChanged("RbSecond");
            }
        }
        public bool RbThird
        {
            get
            {
                return this._rbThird;
            }
            set
            {
                if (this._rbThird == value)
                    return;
                this._rbThird = value;
                RaisePropertyChanged("RbThird");
            }
        }
        public bool RbFour
        {
            get
            {
                return this._rbFour;
            }
            set
            {
                if (this._rbFour == value)
                    return;
                this._rbFour = value;
                RaisePropertyChanged("RbFour");
            }
        }

        public int StockVolume
        {
            get
            {
                return _StockVolume;
            }
            set
            {
                if (_StockVolume == value) return;
                _StockVolume = value;
                RaisePropertyChanged("StockVolume");
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                if (_IsEnabled == value) return;
                _IsEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        public  double PriceTxt
        {
            get
            {
                return priceTxt;
            }
            set
            {
                // This setter has no equality check, so every assignment recomputes and raises
                // PriceTxt, TradeVolume and StockVolume. That keeps the quantity fields in step
                // even when the same price is set again.
                priceTxt = value;
                //最后一次买卖股票的信息
                if (isBuyOrSell)
                {
                    // Buy quantities are recomputed only for a positive price. A price of 0 leaves
                    // TradeVolume unchanged but clears the chosen StockVolume.
                    if (value > 0)
                    {
                        if (IsMarketPrice)
                        {
                            //最后一次买卖股票的信息
                            TradeVolume = (Int64)(Available / qetemp.UpLimitPrice) / 100 * 100;

                        }
                        else
                        {
                            TradeVolume = (Int64)(Available / PriceTxt) / 100 * 100;

                        }
                    }
                }
                if (value == 0)
                {
                    StockVolume = 0;
                }
                RaisePropertyChanged("PriceTxt");
                RaisePropertyChanged("TradeVolume");
                RaisePropertyChanged("StockVolume");
            }
        }
        public bool IsPriceEnabled
        {
            get
            {
                return this._IsPriceEnabled;
            }
            set
            {
                if (this._IsPriceEnabled == value)
                    return;
                this._IsPriceEnabled = value;
                RaisePropertyChanged("IsPriceEnabled");
            }
        }

        public string B1Color
        {
            get
            {
                return this._B1Color;
            }
            set
            {
                this._B1Color = value;
                RaisePropertyChanged("B1Color");
            }
        }
        public string B2Color
        {
            get
            {
                return this._B2Color;
            }
            set
            {
                this._B2Color = value;
                RaisePropertyChanged("B2Color");
            }
        }
        public string B3Color
        {
            get
            {
                return this._B3Color;
            }
            set
            {
                this._B3Color = value;
                RaisePropertyChanged("B3Color");
            }
        }
        public string B4Color
        {
            get
            {
                return this._B4Color;
            }
            set
            {
                this._B4Color = value;
                RaisePropertyChanged("B4Color");
            }
        }
        public string B5Color
        {
            get
            {
                return this._B5Color;
            }
            set
            {
                this._B5Color = value;
                RaisePropertyChanged("B5Color");
            }
        }

        public string S1Color
        {
            get
            {
                return this._S1Color;
            }
            set
            {
                this._S1Color = value;
                RaisePropertyChanged("S1Color");
            }
        }
        public string S2Color
        {
            get
            {
                return this._S2Color;
            }
            set
            {
                this._S2Color = value;
                RaisePropertyChanged("S2Color");
            }
        }
        public string S3Color
        {
            get
            {
                return this._S3Color;
            }
            set
            {
                this._S3Color = value;
                RaisePropertyChanged("S3Color");
            }
        }
        public string S4Color
        {
            get
            {
                return this._S4Color;
            }
            set
            {
                this._S4Color = value;
                RaisePropertyChanged("S4Color");
            }
        }
        public string S5Color
        {
            get
            {
                return this._S5Color;
            }
            set
            {
                this._S5Color = value;
                RaisePropertyChanged("S5Color");
            }
        }

        public double B1
        {
            get
            {
                return this.b1;
            }
            set
            {
                
                this.b1 = value;
                RaisePropertyChanged("B1");
            }
        }
        public double B1P
        {
            get
            {
                    return this.b1p;
            }
            set
            {
                
                this.b1p = value;
                RaisePropertyChanged("B1P");
            }
        }
        public double B5
        {
            get
            {
                
                return this.b5;
            }
            set
            {
                
                this.b5 = value;
                RaisePropertyChanged("B5");
            }
        }
        public double B5P
        {
            get
            {
                return this.b5p;
            }
            set
            {
                
                this.b5p = value;
                RaisePropertyChanged("B5P");
            }
        }
        public double B2
        {
            get
            {
                
                return this.b2;
            }
            set
            {
                
                this.b2 = value;
                RaisePropertyChanged("B2");
            }
        }
        public double B2P
        {
            get
            {
                return this.b2p;
            }
            set
            {
                
                this.b2p = value;
                RaisePropertyChanged("B2P");
            }
        }
        public double B3
        {
            get
            {
                
                return this.b3;
            }
            set
            {
                
                this.b3 = value;
                RaisePropertyChanged("B3");
            }
        }
        public double B3P
        {
            get
            {
                return this.b3p;
            }
            set
            {
                
                this.b3p = value;
                RaisePropertyChanged("B3P");
            }
        }
        public double B4
        {
            get
            {
                
                return this.b4;
            }
            set
            {
                
                this.b4 = value;
                RaisePropertyChanged("B4");
            }
        }
        public double B4P
        {
            get
            {
                return this.b4p;
            }
            set
            {
                
                this.b4p = value;
                RaisePropertyChanged("B4P");
            }
        }

        public double S1
        {
            get
            {
                
                return this.s1;
            }
            set
            {
                
                this.s1 = value;
                RaisePropertyChanged("S1");
            }
        }
        public double S1P
        {
            get
            {
                return this.s1p;
            }
            set
            {
                this.s1p = value;
                RaisePropertyChanged("S1P");
            }
        }
        public double S2
        {
            get
            {
                
                return this.s2;
            }
            set
            {
                
                this.s2 = value;
                RaisePropertyChanged("S2");
            }
        }
        public double S2P
        {
            get
            {
                
                return this.s2p;
            }
            set
            {
                
                this.s2p = value;
                RaisePropertyChanged("S2P");
            }
        }
        public double S3
        {
            get
            {
                
                return this.s3;
            }
            set
            {
                
                this.s3 = value;
                RaisePropertyChanged("S3");
            }
        }
        public double S3P
        {
            get
            {

                return this.s3p;
            }
            set
            {
                
                this.s3p = value;
                RaisePropertyChanged("S3P");
            }
        }
        public double S4
        {
            get
            {
                
                return this.s4;
            }
            set
            {
                
                this.s4 = value;
                RaisePropertyChanged("S4");
            }
        }
        public double S4P
        {
            get
            {
                
                return this.s4p;
            }
            set
            {
                
                this.s4p = value;
                RaisePropertyChanged("S4P");
            }
        }
        public double S5
        {
            get
            {
                
                return this.s5;
            }
            set
            {
                
                this.s5 = value;
                RaisePropertyChanged("S5");
            }
        }
        public double S5P
        {
            get
            {
                
                return this.s5p;
            }
            set
            {
                
                this.s5p = value;
                RaisePropertyChanged("S5P");
            }
        }
        public int SelectIndex
        {
            get
            {
                return _SelectIndex;
            }
            set
            {
                _SelectIndex = value;
                RaisePropertyChanged("SelectIndex");
            }
        }
        #endregion
        /// <summary>
        /// 设置买入卖出属性
        /// </summary>
        /// <param name="isBuy"></param>
        public void SetBuySell(bool isBuy)
        {
            // The mode has to be stored before the last quote is reapplied, because
            // SetQuotationEntity and JSSellORBuyNum branch on it.
            isBuyOrSell = isBuy;
            if (isBuy)//买入股票
            {
                StockOpera = "买入股票：";
                FontColor = "#FFeb1919";
                ISBuy = Visibility.Visible;
                ISSell = Visibility.Collapsed;
                CanBuyVolume = "可买数量：";
                BuyVolume = "买入数量：";
                HXFontColor = "#FF0000";
            }
            else//卖出
            {
                StockOpera = "卖出股票：";
                FontColor = "#00BE00";
                ISBuy = Visibility.Collapsed;
                ISSell = Visibility.Visible;
                CanBuyVolume = "可卖数量：";
                BuyVolume = "卖出数量：";
                HXFontColor = "#00BE00";
            }
            // The last quote is replayed as a push (isSend true). Its code equals StockCode, so it
            // is accepted and keeps the user's price. TradeVolume is then recomputed for the new
            // side.
            if (qetemp != null)
            {
                SetQuotationEntity(qetemp,true);
                JSSellORBuyNum();
            }
        }

        /// <summary>
        /// 合约管理选中行时切换参数
        /// </summary>
        /// <param name="qe">股票实体</param>
        public void SetQuotationEntity(StockViewModel qe,bool isSend=false)
        {
            // With isSend true this is a quote push for the current stock. Pushes for any other
            // code are dropped, and the user's price and chosen volume are kept. With isSend false
            // a new stock is being selected, so the chosen volume is reset and every field is
            // reloaded.
            if (qe == null) return;
            if (isSend)
            {
                if (qe.StockCode != StockCode)
                {
                    return;
                }
            }
            else
            {
                StockVolume = 0;
            }
            // The last quote is kept so that SetBuySell and the fraction commands can recompute
            // from it later.
            qetemp = qe;
            if (!isSend)
            {
                StockName = qe.StockName;
                StockCode = qe.StockCode;
                // The PriceTxt setter runs here with the previous Available. Available is then
                // refreshed from the first funds row and TradeVolume is recomputed below, so the
                // final count uses the new funds.
                PriceTxt = qe.cp;

                // The funds list may be empty before the account data arrives. In that case
                // Available keeps its old value.
                if (FoundsViewModel.Instance().Founds != null && FoundsViewModel.Instance().Founds.Count > 0)
                {
                    Available = FoundsViewModel.Instance().Founds[0].AllowUseFunds;
                }

                if (isBuyOrSell)
                {
                    // A current price of 0 (no trade yet) gives a buyable count of 0 instead of a
                    // division by zero.
                    if (qe.cp == 0)
                    {
                        TradeVolume = 0;
                    }
                    else if (!IsMarketPrice)
                    {
                        //最后一次买卖股票的信息
                        TradeVolume = (Int64)(Available / PriceTxt) / 100 * 100;
                    }
                    else
                    {
                        // This path uses the quote's own Available rather than the panel's
                        // Available, priced at UpLimitPrice.
                        TradeVolume = (Int64)(qetemp.Available / qetemp.UpLimitPrice) / 100 * 100;
                    }

                }
                else
                {
                    // On the sell side the quantity is the CanSellVolume of the position whose
                    // ContractId matches. If no position matches, it is 0.
                    PostionModelViewModel pmvm = PotionViewModel.Instance().Potions.FirstOrDefault(x => x.ContractId == qe.StockCode);
                    if (pmvm == null)
                    {
                        TradeVolume = 0;
                    }
                    else
                    {
                        TradeVolume = pmvm.CanSellVolume;
                    }
                }
            }

            // This covers a push that arrives while the price box is still 0: it takes the current
            // price and derives quantities the same way as a new selection.
            if (PriceTxt == 0)
            {
                //最后一次买卖股票的信息
                PriceTxt = qe.cp;
                if (isBuyOrSell)
                {
                    if (qe.cp == 0)
                    {
                        TradeVolume = 0;
                    }
                    else
                    {
                        if (!IsMarketPrice)
                        {
                            //最后一次买卖股票的信息
                            TradeVolume = (Int64)(Available / PriceTxt) / 100 * 100;
                        }
                        else
                        {
                            TradeVolume = (Int64)(qetemp.Available / qetemp.UpLimitPrice) / 100 * 100;
                        }
                    }
                }
                else
                {
                    PostionModelViewModel pmvm = PotionViewModel.Instance().Potions.FirstOrDefault(x => x.ContractId == qe.StockCode);
                    if (pmvm == null)
                    {
                        TradeVolume = 0;
                    }
                    else
                    {
                        TradeVolume = pmvm.CanSellVolume;
                    }
                }
                
            }

            // In market mode the shown price always follows the latest current price, even on a
            // push.
            if (IsMarketPrice)
            {
                PriceTxt = qe.cp;
            }
            
            #region 买卖五档行情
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
            // Each level is coloured against the previous close (Ytp). Only a price strictly above
            // it is shown in _upBrush. An equal price, a lower one, or an empty level with price 0
            // gets _downBrushTemp.
            if (qe.s1p - qe.Ytp > 0)
            {
                S1Color = this._upBrush;
            }
            else
            {
                S1Color = this._downBrushTemp;

            }
            if (qe.s2p - qe.Ytp > 0)
            {
                S2Color = this._upBrush;
            }
            else
            {
                S2Color = this._downBrushTemp;

            }
            if (qe.s3p - qe.Ytp > 0)
            {
                S3Color = this._upBrush;
            }
            else
            {
                S3Color = this._downBrushTemp;

            }
            if (qe.s4p - qe.Ytp > 0)
            {
                S4Color = this._upBrush;
            }
            else
            {
                S4Color = this._downBrushTemp;

            }
            if(qe.s5p - qe.Ytp > 0)
            {
                S5Color = this._upBrush;
            }
            else
            {
                S5Color = this._downBrushTemp;

            }
            
            if (qe.b1p - qe.Ytp > 0)
            {
                B1Color = this._upBrush;
            }
            else
            {
                B1Color = this._downBrushTemp;

            }
            if (qe.b2p - qe.Ytp > 0)
            {
                B2Color = this._upBrush;
            }
            else
            {
                B2Color = this._downBrushTemp;

            }
            if (qe.b3p - qe.Ytp > 0)
            {
                B3Color = this._upBrush;
            }
            else
            {
                B3Color = this._downBrushTemp;

            }
            if (qe.b4p - qe.Ytp > 0)
            {
                B4Color = this._upBrush;
            }
            else
            {
                B4Color = this._downBrushTemp;

            }
            if (qe.b5p - qe.Ytp > 0)
            {
                B5Color = this._upBrush;
            }
            else {
                B5Color = this._downBrushTemp;

            }
            #endregion
        }

        /// <summary>
        /// 合约管理选中行时切换参数
        /// </summary>
        /// <param name="qe">股票实体</param>
        public void SetQuotationCode(StockViewModel qe)
        {
            // This is like a new selection in SetQuotationEntity, but the buy count always uses
            // the limit price PriceTxt, even in market mode. It also leaves qetemp unchanged.
            if (qe == null) return;
            StockVolume = 0;
            
            StockName = qe.StockName;
            StockCode = qe.StockCode;
            PriceTxt = qe.cp;
            if (FoundsViewModel.Instance().Founds != null && FoundsViewModel.Instance().Founds.Count > 0)
            {
                Available = FoundsViewModel.Instance().Founds[0].AllowUseFunds;
            }
            // A current price of 0 gives 0 on both sides here. The sell branch below then
            // overwrites it with the position's CanSellVolume.
            if (qe.cp == 0)
            {
                TradeVolume = 0;
            }
            if (isBuyOrSell)
            {
                if (qe.cp == 0)
                {
                    TradeVolume = 0;
                }
                else
                {
                    //最后一次买卖股票的信息
                    TradeVolume = (Int64)(Available / PriceTxt) / 100 * 100;

                }
            }
            else
            {
                PostionModelViewModel pmvm = PotionViewModel.Instance().Potions.FirstOrDefault(x => x.ContractId == qe.StockCode);
                if (pmvm == null)
                {
                    TradeVolume = 0;
                }
                else
                {
                    TradeVolume = pmvm.CanSellVolume;
                }
            }

            #region 买卖五档行情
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
            if (qe.s1p - qe.Ytp > 0)
            {
                S1Color = this._upBrush;
            }
            else
            {

                S1Color = this._downBrushTemp;
            }
            if (qe.s2p - qe.Ytp > 0)
            {
                S2Color = this._upBrush;
            }
            else
            {

                S2Color = this._downBrushTemp;
            }
            if (qe.s3p - qe.Ytp > 0)
            {
                S3Color = this._upBrush;
            }
            else
            {

                S3Color = this._downBrushTemp;
            }
            if (qe.s4p - qe.Ytp > 0)
            {
                S4Color = this._upBrush;
            }
            else
            {

                S4Color = this._downBrushTemp;
            }
            if (qe.s5p - qe.Ytp > 0)
            {
                S5Color = this._upBrush;
            }
            else
            {

                S5Color = this._downBrushTemp;

            }

            if (qe.b1p - qe.Ytp > 0)
            {
                B1Color = this._upBrush;
            }
            else
            {

                B1Color = this._downBrushTemp;
            }
            if (qe.b2p - qe.Ytp > 0)
            {
                B2Color = this._upBrush;
            }
            else
            {

                B2Color = this._downBrushTemp;
            }
            if (qe.b3p - qe.Ytp > 0)
            {
                B3Color = this._upBrush;
            }
            else
            {

                B3Color = this._downBrushTemp;
            }
            if (qe.b4p - qe.Ytp > 0)
            {
                B4Color = this._upBrush;
            }
            else
            {

                B4Color = this._downBrushTemp;
            }
            if (qe.b5p - qe.Ytp > 0)
            {
                B5Color = this._upBrush;
            }
            else
            {

                B5Color = this._downBrushTemp;

            }
            #endregion
        }

        #region 买卖数量刷新
        /// <summary>
        /// 全仓按钮选中并执行时
        /// </summary>
        public ICommand RbAllCommand
        {
            get
            {
                // Each read of this property builds a new RelayCommand around the same methods.
                return new RelayCommand(RbAllExecuteChanged, RbAllCanExecuteChanged);
            }
        }

        /// <summary>
        /// 按钮选中时执行的方法
        /// </summary>
        public void RbAllExecuteChanged()
        {
            //买入时
            if (isBuyOrSell)
            {
                // In market mode the full amount is priced at UpLimitPrice. Limit mode uses the
                // typed price and gives 0 when that price is 0.
                if (IsMarketPrice)
                {
                    StockVolume = (int)(Available / qetemp.UpLimitPrice) / 100 * 100;
                }
                else
                {
                    if (PriceTxt == 0)
                    {
                        StockVolume = 0;
                        return;
                    }
                    StockVolume = (int)(Available / PriceTxt) / 100 * 100;
                }
            }
            else//卖出时
            {
                PostionModelViewModel pmvm = PotionViewModel.Instance().Potions.FirstOrDefault(x => x.ContractId == StockCode);
                if (pmvm == null)
                {
                    StockVolume = 0;
                }
                else
                {
                    // Selling "all" takes CanSellVolume as it is, without rounding to 100, so an
                    // odd lot can be sold in full.
                    StockVolume = (int)pmvm.CanSellVolume;
                }
                
            }
        }

        /// <summary>
        /// This recomputes the maximum tradable count (TradeVolume) for the current side without
        /// touching the chosen StockVolume. It does nothing until a quote has been set.
        /// </summary>
        public void JSSellORBuyNum()
        {
            if (qetemp == null) return;
            //买入时
            if (isBuyOrSell)
            {
                if (IsMarketPrice)
                {
                    TradeVolume = (Int64)(Available / qetemp.UpLimitPrice) / 100 * 100;
                }
                else
                {
                    TradeVolume = (Int64)(Available / PriceTxt) / 100 * 100;
                }
            }
            else//卖出时
            {
                PostionModelViewModel pmvm = PotionViewModel.Instance().Potions.FirstOrDefault(x => x.ContractId == StockCode);
                if (pmvm == null)
                {
                    TradeVolume = 0;
                }
                else
                {
                    TradeVolume = pmvm.CanSellVolume;
                }

            }
        }

        /// <summary>
        /// 单选按钮可用
        /// </summary>
        /// <returns></returns>
        public bool RbAllCanExecuteChanged()
        {
            // Every command in this class shares this check, so all of them are always enabled.
            return true;
        }

        /// <summary>
        /// 半仓按钮选中并执行时
        /// </summary>
        public ICommand RbSecondCommand
        {
            get
            {
                return new RelayCommand(RbSecondExecuteChanged, RbAllCanExecuteChanged);
            }
        }

        /// <summary>
        /// 按钮选中时执行的方法
        /// </summary>
        public void RbSecondExecuteChanged()
        {
            //买入时
            if (isBuyOrSell)
            {
                if (IsMarketPrice)
                {
                    // The lot count is halved with integer division. For example, 750 affordable
                    // shares make 7 lots, halved to 3, which gives 300 shares.
                    StockVolume = (int)(Available / qetemp.UpLimitPrice) / 100 / 2 * 100;
                }
                else
                {
                    if (PriceTxt == 0)
                    {
                        StockVolume = 0;
                        return;
                    }
                    StockVolume = (int)(Available / PriceTxt) / 100 / 2 * 100;
                }
            }
            else//卖出时
            {
                PostionModelViewModel pmvm = PotionViewModel.Instance().Potions.FirstOrDefault(x => x.ContractId == StockCode);
                if (pmvm == null)
                {
                    StockVolume = 0;
                }
                else
                {
                    // Selling half rounds down to whole lots. CanSellVolume 1250 gives 6.25,
                    // truncated to 6, which gives 600.
                    StockVolume = (int)(pmvm.CanSellVolume / 100.0 / 2) * 100;
                }
            }
        }

        /// <summary>
        /// 三分之一仓按钮选中并执行时
        /// </summary>
        public ICommand RbThirdCommand
        {
            get
            {
                return new RelayCommand(RbThirdExecuteChanged, RbAllCanExecuteChanged);
            }
        }

        /// <summary>
        /// 按钮选中时执行的方法
        /// </summary>
        public void RbThirdExecuteChanged()
        {
            //买入时
            if (isBuyOrSell)
            {
                if (IsMarketPrice)
                {
                    // One third in whole lots: 1000 shares make 10 lots, divided by 3 gives 3,
                    // which gives 300 shares.
                    StockVolume = (int)(Available / qetemp.UpLimitPrice) / 100 / 3 * 100;
                }
                else
                {
                    if (PriceTxt == 0)
                    {
                        StockVolume = 0;
                        return;
                    }
                    StockVolume = (int)(Available / PriceTxt) / 100 / 3 * 100;
                }
            }
            else//卖出时
            {
                PostionModelViewModel pmvm = PotionViewModel.Instance().Potions.FirstOrDefault(x => x.ContractId == StockCode);
                if (pmvm == null)
                {
                    StockVolume = 0;
                }
                else
                {
                    // 1000 sellable shares give 3.33, truncated to 3, which gives 300.
                    StockVolume = (int)(pmvm.CanSellVolume / 100.0 / 3) * 100;
                }
            }
        }

        /// <summary>
        /// 四分之一仓按钮选中并执行时
        /// </summary>
        public ICommand RbFourCommand
        {
            get
            {
                return new RelayCommand(RbFourExecuteChanged, RbAllCanExecuteChanged);
            }
        }
        /// <summary>
        /// 按钮选中时执行的方法
        /// </summary>
        public void RbFourExecuteChanged()
        {
            //买入时
            if (isBuyOrSell)
            {
                if (IsMarketPrice)
                {
                    // One quarter in whole lots: 1000 shares make 10 lots, divided by 4 gives 2,
                    // which gives 200 shares.
                    StockVolume = (int)(Available / qetemp.UpLimitPrice) / 100 / 4 * 100;
                }
                else
                {
                    if (PriceTxt == 0)
                    {
                        StockVolume = 0;
                        return;
                    }
                    StockVolume = (int)(Available / PriceTxt) / 100 / 4 * 100;
                }
            }
            else//卖出时
            {
                PostionModelViewModel pmvm = PotionViewModel.Instance().Potions.FirstOrDefault(x => x.ContractId == StockCode);
                if (pmvm == null)
                {
                    StockVolume = 0;
                }
                else
                {
                    // 1000 sellable shares give 2.5, truncated to 2, which gives 200.
                    StockVolume = (int)(pmvm.CanSellVolume / 100.0 / 4) * 100;
                }
            }
        }
        #endregion

        #region 行情Command
        /// <summary>
        /// 市价Command
        /// </summary>
        public ICommand MarketCommand
        {
            get
            {
                return new RelayCommand(MarketExecuteChanged, RbAllCanExecuteChanged);
            }
        }

        /// <summary>
        /// 市价Command执行方法
        /// </summary>
        public void MarketExecuteChanged()
        {
            // This branches on IsMarketPrice as it already is when the command runs. Every
            // fraction whose radio flag is set is recomputed, so the chosen volume follows the new
            // pricing basis.
            if(IsMarketPrice)
            {
                IsMarketPrice = true;
                IsPriceEnabled = false;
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
            }
            else
            {
                IsMarketPrice = false;
                IsPriceEnabled = true;
                //最后一次买卖股票的信息
                if (isBuyOrSell && PriceTxt > 0)
                {
                    if (IsMarketPrice)
                    {
                        TradeVolume = (Int64)(Available / qetemp.UpLimitPrice) / 100 * 100;
                    }
                    else
                    {
                        TradeVolume = (Int64)(Available / PriceTxt) / 100 * 100;
                    }
                }
                if (PriceTxt == 0)
                {
                    StockVolume = 0;
                }
            }
        }
        #endregion

        #region 交易操作
        /// <summary>
        /// 委托Command
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                return new RelayCommand(ActionCommandExecuteChanged, RbAllCanExecuteChanged);
            }
        }

        /// <summary>
        /// 委托Command执行方法
        /// </summary>
        public void ActionCommandExecuteChanged()
        {
           
            //价格不可为空
            if (PriceTxt == 0)
            {
                if (isBuyOrSell)
                    StockMessageBox.Show("委托失败：买入价格必选大于0");
                else
                    StockMessageBox.Show("委托失败：卖出价格必选大于0");
                return;
            }
            if (StockVolume == 0)
            {
                if (isBuyOrSell)
                    StockMessageBox.Show("委托失败：买入手数必须大于0");
                else
                    StockMessageBox.Show("委托失败：卖出手数必须大于0");
                return;
            }
            //买入时需要有100的倍数
            if (StockVolume % 100 > 0 && isBuyOrSell)
            {
                
                StockMessageBox.Show("委托失败：买入手数必须是100的倍数");
                return;
            }
            OrderInfo orderinfo = new OrderInfo();
            orderinfo.contractId = this._StockCode;
            string strInfo = null;
            if (isBuyOrSell)
            {
                // Direction 1 means buy and 2 means sell. The confirmation text differs only in
                // labels and in showing the market-price text instead of a number.
                orderinfo.direction = 1;
                if (IsMarketPrice)
                {
                    strInfo = "          股票代码             " + StockCode + Environment.NewLine +
                          "          股票名称             " + StockName + Environment.NewLine +
                          "          买入价格             " + "市价" + Environment.NewLine +
                          "          买入数量             " + StockVolume + Environment.NewLine + Environment.NewLine +
                          "          确认提交此笔委托？";
                }
                else
                {
                    strInfo = "          股票代码             " + StockCode + Environment.NewLine +
                          "          股票名称             " + StockName + Environment.NewLine +
                          "          买入价格             " + PriceTxt.ToString() + Environment.NewLine +
                          "          买入数量             " + StockVolume + Environment.NewLine + Environment.NewLine +
                          "          确认提交此笔委托？";
                }
            }
            else
            {
                orderinfo.direction = 2;
                if (IsMarketPrice)
                {
                    strInfo = "          股票代码             " + StockCode + Environment.NewLine +
                          "          股票名称             " + StockName + Environment.NewLine +
                          "          卖出价格             " + "市价" + Environment.NewLine +
                          "          卖出数量             " + StockVolume + Environment.NewLine + Environment.NewLine +
                          "          确认提交此笔委托？";
                }
                else
                {
                    strInfo = "          股票代码             " + StockCode + Environment.NewLine +
                      "          股票名称             " + StockName + Environment.NewLine +
                      "          卖出价格             " + PriceTxt.ToString() + Environment.NewLine +
                      "          卖出数量             " + StockVolume + Environment.NewLine + Environment.NewLine +
                      "          确认提交此笔委托？";
                }
            }
            // A market order is sent as priceType 2 with price 0. A limit order is sent as
            // priceType 1 with PriceTxt.
            if (IsMarketPrice)
            {
                orderinfo.priceType = 2;
                orderinfo.price = 0;
            }
            else
            {
                orderinfo.priceType = 1;
                orderinfo.price = PriceTxt;
            }
           
            orderinfo.userId = UserInfoHelper.UserId;
            orderinfo.volume = StockVolume;
            ReqOrderModel info = new ReqOrderModel();
            // 4090 is the request code for placing an order.
            info.code = 4090;
            // One GUID is created the first time it is needed and then reused as serialNum for
            // later requests.
            if (string.IsNullOrEmpty(ServerHelper.GuidString))
            {
                ServerHelper.GuidString = Guid.NewGuid().ToString();
            }
            info.serialNum = ServerHelper.GuidString;
            info.data = orderinfo;
            // The request is sent over the socket only if the user confirms with OK. Cancel
            // discards the built request.
            if (StockMessageBox.Show(strInfo, "委托确认",
                      MessageBoxButton.OKCancel, true) == MessageBoxResult.OK)
            {
                ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(info));
            }
            
        }

        /// <summary>
        /// 撤单Command
        /// </summary>
        public ICommand CannelOrderCommand
        {
            get
            {
                return new RelayCommand(CannelOrderExecuteChanged, RbAllCanExecuteChanged);
            }
        }

        /// <summary>
        /// 撤单Command执行方法
        /// </summary>
        public void CannelOrderExecuteChanged()
        {
            // The selected row in the order list is the order to cancel.
            OrderModelViewModel info = OrderViewModel.Instance().SelectItem;
            if (info == null)
            {
                StockMessageBox.Show("请选择撤单项", "操作提示 ", MessageBoxButton.OK, false);
                return;
            }
            //已报（2）、已成交（4）：可撤销
            if (info.State != 2 && info.State != 4)
            {
                StockMessageBox.Show("当前选中项委托状态不可撤", "操作提示 ", MessageBoxButton.OK, false);
                return;
            }
            RequestCannelOrdelModel requestCannelOrdelMode = new RequestCannelOrdelModel();
            // 4091 is the request code for cancelling an order.
            requestCannelOrdelMode.code = 4091;
            CannelOrderInfo cannelInfo = new CannelOrderInfo();
            cannelInfo.delegateId = info.DelegateId;
            cannelInfo.userId = UserInfoHelper.UserId;
            if (string.IsNullOrEmpty(ServerHelper.GuidString))
            {
                ServerHelper.GuidString = Guid.NewGuid().ToString();
            }
            requestCannelOrdelMode.serialNum = ServerHelper.GuidString;
            requestCannelOrdelMode.data = cannelInfo;
            if (StockMessageBox.Show("是否确认撤销此笔委托？", "撤单确认",
                     MessageBoxButton.OKCancel, false) == MessageBoxResult.OK)
            {
                ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(requestCannelOrdelMode));
            }
            
        }

        /// <summary>
        /// 撤所有单Command
        /// </summary>
        public ICommand CannelALLOrderCommand
        {
            get
            {
                return new RelayCommand(CannelALLOrderExecuteChanged, RbAllCanExecuteChanged);
            }
        }

        /// <summary>
        /// 撤所有单Command执行方法
        /// </summary>
        public void CannelALLOrderExecuteChanged()
        {
            // A null or empty list of cancellable orders stops the command before the confirmation
            // is shown.
            if (OrderViewModel.Instance().CannelOrders == null || OrderViewModel.Instance().CannelOrders.Count <= 0)
            {
                StockMessageBox.Show("没有可撤的数据", "操作提示 ", MessageBoxButton.OK, false);
                return;
            }

            if (StockMessageBox.Show("是否确认撤销所有委托？", "全部撤单确认  ",
                     MessageBoxButton.OKCancel, false) == MessageBoxResult.OK)
            {
                // A single confirmation sends one 4091 request for each cancellable order, in list
                // order.
                foreach (OrderModelViewModel info in OrderViewModel.Instance().CannelOrders)
                {
                    RequestCannelOrdelModel requestCannelOrdelMode = new RequestCannelOrdelModel();
                    requestCannelOrdelMode.code = 4091;
                    CannelOrderInfo cannelInfo = new CannelOrderInfo();
                    cannelInfo.delegateId = info.DelegateId;
                    cannelInfo.userId = UserInfoHelper.UserId;
                    requestCannelOrdelMode.data = cannelInfo;
                    ServerHelper.tSClient.sendMessage(JsonConvert.SerializeObject(requestCannelOrdelMode));
                }
            }

        }
        #endregion

        #region 刷新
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

        /// <summary>
        /// TabControl选项切换事件
        /// </summary>
        public void SelectionChangedExecuteChanged()
        {
            // Tab index 1 is the day's orders, the only tab that shows the cancel buttons.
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
        /// 刷新Command
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(RefreshExecuteChanged, RbAllCanExecuteChanged);
            }
        }
        /// <summary>
        /// 刷新事件
        /// </summary>
        public void RefreshExecuteChanged()
        {
            // Turning IsRefresh off first blocks a second refresh until SleepRefresh turns it back
            // on about 5 seconds later.
            IsRefresh = false;
            // Each case clears the tab's local list before sending its request code, so the server
            // reply refills an empty list. Case 4 sends nothing.
            TradeServerWSClient.Instance(null, null).CreateNewList();
            //设置当前页面的刷新状态
            switch (SelectIndex)
            {
                //持仓
                case 0:
                    // 8010 requests positions, 8009 the day's orders, 8011 the day's trades and
                    // 1510 account funds.
                    PotionViewModel.Instance().Potions.Clear();
                    ServerHelper.SendCommCode(8010);
                    break;
                //当日委托
                case 1:
                    OrderViewModel.Instance().CannelOrders.Clear();
                    OrderViewModel.Instance().Orders.Clear();
                    ServerHelper.SendCommCode(8009);
                    break;
                //当日成交
                case 2:
                    TradeViewModel.Instance().Trades.Clear();
                    ServerHelper.SendCommCode(8011);
                    break;
                //账户资金
                case 3:
                    FoundsViewModel.Instance().Founds.Clear();
                    ServerHelper.SendCommCode(1510);
                    
                    break;
                //风险率
                case 4:
                    
                    break;
                default:
                    break;

            }
            // The re-enable wait runs through BeginInvoke on a thread-pool thread, so
            // RefreshExecuteChanged returns at once and the UI stays responsive.
            Action action =  SleepRefresh;
            action.BeginInvoke(null, action);
        }
        /// <summary>
        /// 5秒后再可刷新
        /// </summary>
        private void SleepRefresh()
        {
            // Runs on a worker thread and spins until more than 5 seconds have passed, then sets
            // IsRefresh back to true so the refresh button works again. Nothing else ends the
            // wait.
            DateTime startTime = DateTime.Now;
            TimeSpan ts;
            do
            {
                ts = DateTime.Now - startTime;
            } while (!(ts.TotalSeconds > 5)) ;
            IsRefresh = true;
        }
        #endregion

        /// <summary>
        /// 复位
        /// </summary>
        public ICommand FuWeiCommand
        {
            get
            {
                return new RelayCommand(FuWeiExecuteChanged, RbAllCanExecuteChanged);
            }
        }

        /// <summary>
        /// 复位事件
        /// </summary>
        public void FuWeiExecuteChanged()
        {
            // Reset clears only the chosen volume. Price, mode and TradeVolume stay as they are.
            StockVolume = 0;
        }
    }

    
}
