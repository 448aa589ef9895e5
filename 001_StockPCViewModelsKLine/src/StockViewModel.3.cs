using System;
using StockPC.Models;
using MicroMvvm;

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// Wraps one QuotationEntity and exposes its fields for binding. Setters write through to that
    /// shared entity, so anything else holding the same entity sees the changes.
    /// </summary>
    public class StockViewModel : ObservableObject
    {
        private QuotationEntity _StockViewModel;
        private int _Type;
        private bool _isOptionalStock;
        private double _lastVolume=0;
        private readonly string _upBrush = "Red";
        private readonly string _downBrush = "#00ff00";
        private readonly string _defaultBrush = "White";
        /// <summary>
        /// The volume and change fields start as NaN so that a value that has never been set can be
        /// told apart from a real zero.
        /// </summary>
        private double _cjlVolume = double.NaN;
        private double _totalVolume = double.NaN;
        private double _changePct = double.NaN;
        private double _change = double.NaN;
        private double _amplitude = double.NaN;

        /// <summary>
        /// Pin is a plain field, not a property, so changing it raises no change notification.
        /// </summary>
        public string Pin = "";
        /// <summary>
        /// Type 1 marks an instance built from a stock quote, and the entity passed in is kept by
        /// reference.
        /// </summary>
        public StockViewModel(QuotationEntity item)
        {
            this.Type = 1;
            this._StockViewModel = item;
        }

        /// <summary>
        /// Type 0 marks an instance built from an index quote. The index fields are copied into a
        /// new QuotationEntity so the rest of the class reads a single shape. For example, jk
        /// becomes the open price tp, zs the previous close ytp, cps the last price cp, and zg and
        /// zd the high and low.
        /// </summary>
        public StockViewModel(QuotationEntityIdex item)
        {
            Type = 0;
            QuotationEntity quotationEntity = new QuotationEntity();
            quotationEntity.sd = item.sd;
            quotationEntity.sn = item.sn;
            quotationEntity.ed = item.ed;
            quotationEntity.tp = item.jk;
            quotationEntity.ytp = item.zs;
            quotationEntity.cp = item.cps;
            quotationEntity.tmp = item.zg;
            quotationEntity.tip = item.zd;
            quotationEntity.dsn = item.dsn;
            quotationEntity.dsm = item.dsm;
            quotationEntity.Date = item.Date;
            quotationEntity.Time = item.Time;
            quotationEntity.pinyin = item.pinyin;
            // No bid, ask, limit or suspension fields are copied, so for an index they keep the
            // entity's defaults.
            this._StockViewModel = quotationEntity;
        }

        /// <summary>
        /// USE only for quotaTabControl other control may caught exceptios wti thid control
        /// </summary>
        public StockViewModel()
        {
        }

        /// <summary>
        /// A notification is raised only when the value really changes, so reassigning the same
        /// type is silent.
        /// </summary>
        public int Type//type=1 list view only and viewmodel='stockviewmodel'
        {
            get { return this._Type; }
            set
            {
                if (value != _Type)
                {
                    this._Type = value;

                    this.RaisePropertyChanged("Type");
                }

            }
        }

        /// <summary>
        /// whether is in option stock list target
        /// </summary>
        public bool IsOptionalStock
        {
            get { return _isOptionalStock; }
            set
            {
                if (_isOptionalStock == value) return;

                _isOptionalStock = value;
                this.RaisePropertyChanged("IsOptionalStock");
            }
        }
        /// <summary>
        /// instrument code and name
        /// </summary>
        public string InstrumentNameAndCode
        {
            get
            {
                // Name comes first, then a space, then the code. StockCode's setter raises this
                // property as well, because the text depends on the code.
                return _StockViewModel.sn + " " + _StockViewModel.sd;
            }
        }
        /// <summary>
        /// StockCode
        /// </summary>
        public string StockCode
        {
            get { return this._StockViewModel.sd; }
            // There is no equality check here, so every assignment raises StockCode and
            // InstrumentNameAndCode even when the value is unchanged.
            set
            {
                this._StockViewModel.sd = value;
                this.RaisePropertyChanged("StockCode");
                this.RaisePropertyChanged("InstrumentNameAndCode");
            }
        }

        /// <summary>
        /// StockName
        /// </summary>
        public string StockName
        {
            get { return this._StockViewModel.sn; }
            // StockName's setter does not raise InstrumentNameAndCode, so a bound name-and-code
            // label keeps its old name until StockCode is set.
            set
            {
                this._StockViewModel.sn = value;
                this.RaisePropertyChanged("StockName");
            }
        }


        /// <summary>
        /// Exchange code
        /// </summary>
        public string ExchangeCD
        {
            get { return this._StockViewModel.ed; }
            set
            {
                this._StockViewModel.ed = value;
                this.RaisePropertyChanged("ExchangeCD");
            }
        }

        /// <summary>
        /// lastPrice成交价
        /// </summary>
        public double cp
        {
            get { return this._StockViewModel.cp; }
            // Always raises TotalMarketValue, because that value is derived from the last price.
            set
            {
                this._StockViewModel.cp = value;
                this.RaisePropertyChanged("cp");
                this.RaisePropertyChanged("TotalMarketValue");
            }
        }

        /// <summary>
        /// TodayOpenPrice 开盘价
        /// </summary>
        public double Tp
        {
            get { return this._StockViewModel.tp; }
            set
            {
                if (value != this._StockViewModel.tp)
                {
                    this._StockViewModel.tp = value;
                    this.RaisePropertyChanged("Tp");
                    this.RaisePropertyChanged("OpenPriceColor");
                }
            }
        }

        /// <summary>
        /// Yesterday ClosePrice 昨收
        /// </summary>
        public double Ytp
        {
            get { return this._StockViewModel.ytp; }
            // Changing the previous close raises no colour properties. Colours that compare
            // against it only refresh when their own price changes.
            set
            {
                if (value != this._StockViewModel.ytp)
                {
                    this._StockViewModel.ytp = value;
                    this.RaisePropertyChanged("Ytp");
                }
            }
        }

        /// <summary>
        /// TodayMaxPrice
        /// </summary>
        public double Tmp
        {
            get { return this._StockViewModel.tmp; }
            set
            {
                if (value != this._StockViewModel.tmp)
                {
                    this._StockViewModel.tmp = value;
                    this.RaisePropertyChanged("Tmp");
                    this.RaisePropertyChanged("HighPriceColor");
                }

            }
        }

        /// <summary>
        /// TodayMinPrice
        /// </summary>
        public double Tip
        {
            get { return this._StockViewModel.tip; }
            set
            {
                if (value != this._StockViewModel.tip)
                {
                    this._StockViewModel.tip = value;
                    this.RaisePropertyChanged("Tip");
                    this.RaisePropertyChanged("LowPriceColor");
                }
            }
        }

        public double Dsm
        {
            get { return _StockViewModel.dsm; }
            set
            {
                if (value != _StockViewModel.dsm)
                {
                    _StockViewModel.dsm = value;
                    this.RaisePropertyChanged("Dsm");

                }
            }
        }


        /// <summary>
        /// BidPrice 买1价
        /// </summary>
        public double b1
        {
            // Bid and ask level fields are returned rounded down. For example, a stored 1234.7
            // reads as 1234. The setter compares the incoming value against the stored, unrounded
            // value.
            get { return Math.Floor(this._StockViewModel.b1); }
            set
            {
                if (value != this._StockViewModel.b1)
                {
                    this._StockViewModel.b1 = value;
                    this.RaisePropertyChanged("b1");
                }
            }
        }

        /// <summary>
        /// BidPrice 买1价显示
        /// </summary>
        public double b1p
        {
            // The "p" level properties hold the displayed price and raise the matching colour
            // property when they change.
            get { return this._StockViewModel.b1p; }
            set
            {
                if (value != this._StockViewModel.b1p)
                {
                    this._StockViewModel.b1p = value;
                    this.RaisePropertyChanged("b1p");
                    this.RaisePropertyChanged("BidP1Color");
                }
            }
        }

        /// <summary>
        /// BidPrice 买2字段
        /// </summary>
        public double b2
        {
            get { return Math.Floor(this._StockViewModel.b2); }
            set
            {
                if (value != this._StockViewModel.b2)
                {
                    this._StockViewModel.b2 = value;
                    this.RaisePropertyChanged("b2");
                }
            }
        }


        /// <summary>
        /// BidPrice 买2价显示
        /// </summary>
        public double b2p
        {
            get { return this._StockViewModel.b2p; }
            set
            {
                if (value != this._StockViewModel.b2p)
                {
                    this._StockViewModel.b2p = value;
                    this.RaisePropertyChanged("b2p");
                    this.RaisePropertyChanged("BidP2Color");
                }
            }
        }

        /// <summary>
        /// BidPrice 买3价字段
        /// </summary>
        public double b3
        {
            get { return Math.Floor(this._StockViewModel.b3); }
            set
            {
                if (value != this._StockViewModel.b3)
                {
                    this._StockViewModel.b3 = value;
                    this.RaisePropertyChanged("b3");
                }
            }
        }


        /// <summary>
        /// BidPrice 买3价显示
        /// </summary>
        public double b3p
        {
            get { return this._StockViewModel.b3p; }
            set
            {
                if (value != this._StockViewModel.b3p)
                {
                    this._StockViewModel.b3p = value;
                    this.RaisePropertyChanged("b3p");
                    this.RaisePropertyChanged("BidP3Color");
                }
            }
        }


        /// <summary>
        /// BidPrice 买4价字段
        /// </summary>
        public double b4
        {
            get { return Math.Floor(this._StockViewModel.b4); }
            set
            {
                if (value != this._StockViewModel.b4)
                {
                    this._StockViewModel.b4 = value;
                    this.RaisePropertyChanged("b4");
                }
            }
        }

        /// <summary>
        /// BidPrice 买4价显示
        /// </summary>
        public double b4p
        {
            get { return this._StockViewModel.b4p; }
            set
            {
                if (value != this._StockViewModel.b4p)
                {
                    this._StockViewModel.b4p = value;
                    this.RaisePropertyChanged("b4p");
                    this.RaisePropertyChanged("BidP4Color");
                }
            }
        }


        /// <summary>
        /// BidPrice 买5价
        /// </summary>
        public double b5
        {
            get { return Math.Floor(this._StockViewModel.b5); }
            set
            {
                if (value != this._StockViewModel.b5)
                {
                    this._StockViewModel.b5 = value;
                    this.RaisePropertyChanged("b5");
                }
            }
        }

        /// <summary>
        /// BidPrice 买5价显示
        /// </summary>
        public double b5p
        {
            get { return this._StockViewModel.b5p; }
            set
            {
                if (value != this._StockViewModel.b5p)
                {
                    this._StockViewModel.b5p = value;
                    this.RaisePropertyChanged("b5p");
                    this.RaisePropertyChanged("BidP5Color");
                }
            }
        }


        /// <summary>
        /// SaleSkPrice 卖1价
        /// </summary>
        public double s1
        {
            get { return Math.Floor(this._StockViewModel.s1); }
            set
            {
                if (value != this._StockViewModel.s1)
                {
                    this._StockViewModel.s1 = value;
                    this.RaisePropertyChanged("s1");
                }
            }
        }


        /// <summary>
        /// SaleSkPrice 卖1价显示
        /// </summary>
        public double s1p
        {
            get { return this._StockViewModel.s1p; }
            set
            {
                if (value != this._StockViewModel.s1p)
                {
                    this._StockViewModel.s1p = value;
                    this.RaisePropertyChanged("s1p");
                    this.RaisePropertyChanged("AskP1Color");
                }
            }
        }

        /// <summary>
        /// SaleSkPrice 卖2价字段
        /// </summary>
        public double s2
        {
            get { return Math.Floor(this._StockViewModel.s2); }
            set
            {
                if (value != this._StockViewModel.s2)
                {
                    this._StockViewModel.s2 = value;
                    this.RaisePropertyChanged("s2");
                }
            }
        }

        /// <summary>
        /// SaleSkPrice 卖2价显示
        /// </summary>
        public double s2p
        {
            get { return this._StockViewModel.s2p; }
            set
            {
                if (value != this._StockViewModel.s2p)
                {
                    this._StockViewModel.s2p = value;
                    this.RaisePropertyChanged("s2p");
                    this.RaisePropertyChanged("AskP2Color");
                }
            }
        }


        /// <summary>
        /// SaleSkPrice 卖3价字段
        /// </summary>
        public double s3
        {
            get { return Math.Floor(this._StockViewModel.s3); }
            set
            {
                if (value != this._StockViewModel.s3)
                {
                    this._StockViewModel.s3 = value;
                    this.RaisePropertyChanged("s3");
                }
            }
        }

        /// <summary>
        /// SaleSkPrice 卖3价显示
        /// </summary>
        public double s3p
        {
            get { return this._StockViewModel.s3p; }
            set
            {
                if (value != this._StockViewModel.s3p)
                {
                    this._StockViewModel.s3p = value;
                    this.RaisePropertyChanged("s3p");
                    this.RaisePropertyChanged("AskP3Color");
                }
            }
        }


        /// <summary>
        /// SaleSkPrice 卖4价字段
        /// </summary>
        public double s4
        {
            get { return Math.Floor(this._StockViewModel.s4); }
            set
            {
                if (value != this._StockViewModel.s4)
                {
                    this._StockViewModel.s4 = value;
                    this.RaisePropertyChanged("s4");
                }
            }
        }

        /// <summary>
        /// SaleSkPrice 卖4价显示
        /// </summary>
        public double s4p
        {
            get { return this._StockViewModel.s4p; }
            set
            {
                if (value != this._StockViewModel.s4p)
                {
                    this._StockViewModel.s4p = value;
                    this.RaisePropertyChanged("s4p");
                    this.RaisePropertyChanged("AskP4Color");
                }
            }
        }


        /// <summary>
        /// SaleSkPrice 卖5价
        /// </summary>
        public double s5
        {
            get { return Math.Floor(this._StockViewModel.s5); }
            set
            {
                if (value != this._StockViewModel.s5)
                {
                    this._StockViewModel.s5 = value;
                    this.RaisePropertyChanged("s5");
                }
            }
        }

        /// <summary>
        /// SaleSkPrice 卖5价显示
        /// </summary>
        public double s5p
        {
            get { return this._StockViewModel.s5p; }
            set
            {
                if (value != this._StockViewModel.s5p)
                {
                    this._StockViewModel.s5p = value;
                    this.RaisePropertyChanged("s5p");
                    this.RaisePropertyChanged("AskP5Color");
                }
            }
        }


        /// <summary>
        /// CurrentDate
        /// </summary>
        public string Date
        {
            get { return this._StockViewModel.Date; }
            set
            {
                if (value != this._StockViewModel.Date)
                {
                    this._StockViewModel.Date = value;
                    this.RaisePropertyChanged("Date");
                }
            }
        }


        /// <summary>
        /// CurrentTime
        /// </summary>
        public string Time
        {
            get { return this._StockViewModel.Time; }
            set
            {
                if (value != this._StockViewModel.Time)
                {
                    this._StockViewModel.Time = value;
                    this.RaisePropertyChanged("Time");
                }
            }
        }


        /// <summary>
        /// Suspension 停牌标志
        /// </summary>
        public string ST
        {
            get { return this._StockViewModel.st; }
            set
            {
                if (value != this._StockViewModel.st)
                {
                    this._StockViewModel.st = value;
                    this.RaisePropertyChanged("ST");
                }
            }
        }

        /// <summary>
        /// Amount成交额
        /// </summary>
        public double dsn { get { return _StockViewModel.dsn; }
            set
            {
                if (value != _StockViewModel.dsn)
                {
                    _StockViewModel.dsn = value;
                    this.RaisePropertyChanged("dsn");
                }
            }
        }


        /// <summary>
        /// 最后 交易量
        /// </summary>
        public double LastVolume
        {
            get { return _lastVolume; }
            set
            {
                // When the new value is at least the stored one, the stored value is first
                // replaced by the difference before it is compared with the new value.
                if (value >= _lastVolume)
                {
                    _lastVolume = value - _lastVolume;
                }

                if (_lastVolume.Equals(value)) return;
                _lastVolume = value;
                this.RaisePropertyChanged("LastVolume");
            }
        }

        /// <summary>
        /// 现量
        /// </summary>
        public double CjlVolume
        {
            get { return _cjlVolume; }
            set
            {
                // double.Equals treats NaN as equal to NaN, so assigning NaN again raises no
                // notification.
                if (_cjlVolume.Equals(value)) return;
                _cjlVolume = value;
                this.RaisePropertyChanged("CjlVolume");
            }
        }

        /// <summary>
        /// 总手-总交易量
        /// </summary>
        public double TotalVolume
        {
            get { return _totalVolume; }
            set
            {
                if (_totalVolume.Equals(value)) return;
                _totalVolume = value;
                this.RaisePropertyChanged("TotalVolume");
            }
        }


        /// <summary>
        /// 总市值
        /// </summary>
        public double TotalMarketValue
        {
            get
            {
                // Below 1e-6 the last price counts as absent, for example before the first trade,
                // and the previous close is used instead. For example, 500 × 10.2 gives 5100; with
                // cp = 0 and Ytp = 10, it gives 5000.
                if (this.cp > 1e-6)
                {
                    // If TotalVolume is still NaN, the result is NaN.
                    return this.TotalVolume * this.cp;
                }
                else
                {
                    return this.TotalVolume * Ytp;
                }
            }
        }


        /// <summary>
        /// 涨幅
        /// </summary>
        public double ChangePct
        {
            get { return _changePct; }
            // This uses != instead of Equals. Since NaN != NaN is true, assigning NaN raises
            // ChangePct on every set.
            set
            {
                if (value != _changePct)
                {
                    _changePct = value;
                    this.RaisePropertyChanged("ChangePct");
                }
            }
        }

        /// <summary>
        /// 涨跌
        /// </summary>
        public double Change
        {
            get { return _change; }
            set
            {
                // Also raises Color, which is derived from Change.
                if (_change.Equals(value)) return;
                _change = value;
                this.RaisePropertyChanged("Change");
                this.RaisePropertyChanged("Color");
            }
        }

        /// <summary>
        /// 波动
        /// </summary>
        public double Amplitude
        {
            get { return _amplitude; }
            set
            {
                if (_amplitude.Equals(value)) return;
                _amplitude = value;
                this.RaisePropertyChanged("Amplitude");
            }
        }



        /// <summary>
        /// 涨停价
        /// </summary>
        public double UpLimitPrice
        {
            get { return _StockViewModel.pul; }
            set
            {
                if (_StockViewModel.pul.Equals(value)) return;
                _StockViewModel.pul = value;
                RaisePropertyChanged("UpLimitPrice");
            }
        }

        /// <summary>
        /// 跌停价
        /// </summary>
        public double DropLimitPrice
        {
            get { return _StockViewModel.pdl; }
            set
            {
                if (_StockViewModel.pdl.Equals(value)) return;
                _StockViewModel.pdl = value;
                RaisePropertyChanged("DropLimitPrice");
            }
        }

       

        public string Color
        {
            // A positive change shows in the up colour. A change within 1e-7 of zero shows in the
            // default colour. Anything else, including NaN, shows in the down colour, because NaN
            // fails both comparisons.
            get
            {
                if (Change > 0)
                {
                    return _upBrush;
                }

                // ReSharper disable once CompareOfFloatsByEqualityOperator
                if (Math.Abs(Change - 0) < 1e-7)
                {
                    return _defaultBrush;
                }
                return _downBrush;
            }
        }
        /// <summary>
        /// OpenPriceColor
        /// </summary>
        public string OpenPriceColor
        {
            get { return GetColorW(this.Tp); }
        }
        /// <summary>
        /// HighPriceColor
        /// </summary>
        public string HighPriceColor { get { return GetColorW(this.Tmp); } }
        /// <summary>
        /// LowPriceColor
        /// </summary>
        public string LowPriceColor { get { return GetColorW(this.Tip); } }
        /// <summary>
        /// LastPriceColor
        /// </summary>
        public string LastPriceColor { get { return GetColorW(this.cp); } }

        /// <summary>
        /// Colours a price against the previous close. Equal counts as up. For example, with Ytp =
        /// 10, a price of 10 is red and 9.99 is green. There is no neutral colour and no special
        /// case for a zero price.
        /// </summary>
        private string GetColorW(double price)
        {
            if (price>=Ytp)
            {
                return _upBrush;
            }
            return _downBrush;
        }
        /// <summary>
        /// AskP5Color
        /// </summary>
        public string AskP5Color { get { return GetColorW(this.s5p); } }
        /// <summary>
        /// AskP4Color
        /// </summary>
        public string AskP4Color { get { return GetColorW(this.s4p); } }
        /// <summary>
        /// AskP3Color
        /// </summary>
        public string AskP3Color { get { return GetColorW(this.s3p); } }
        /// <summary>
        /// AskP2Color
        /// </summary>
        public string AskP2Color { get { return GetColorW(this.s2p); } }
        /// <summary>
        /// AskP1Color
        /// </summary>
        public string AskP1Color { get { return GetColorW(this.s1p); } }
        /// <summary>
        /// BidP1Color
        /// </summary>
        public string BidP1Color { get { return GetColorW(this.b1p); } }
        /// <summary>
        /// BidP5Color
        /// </summary>
        public string BidP5Color { get { return GetColorW(this.b5p); } }
        /// <summary>
        /// BidP2Color
        /// </summary>
        public string BidP2Color { get { return GetColorW(this.b2p); } }
        /// <summary>
        /// BidP3Color
        /// </summary>
        public string BidP3Color { get { return GetColorW(this.b3p); } }
        /// <summary>
        /// BidP4Color
        /// </summary>
        public string BidP4Color { get { return GetColorW(this.b4p); } }


        /// <summary>
        /// 拼音码
        /// </summary>
        public string PY
        {
            get { return _StockViewModel.pinyin; }
            set
            {
                // Equals is called on the stored pinyin, so the stored value must not be null when
                // this setter runs.
                if (_StockViewModel.pinyin.Equals(value)) return;
                _StockViewModel.pinyin = value;
                RaisePropertyChanged("PY");
            }
        }
    }

}
