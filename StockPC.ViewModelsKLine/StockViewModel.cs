/*
 * Wraps one quote record so WPF can bind to it, exposing the latest price, open, high, low, five
 * bid and ask levels, limit prices and status as properties that raise change notifications. Most
 * properties read and write the wrapped entity directly. The volume, change, percentage and
 * amplitude figures are kept in fields of this class, which start as NaN until a feed sets them.
 * Each price setter also raises the name of the colour property built from that price, so bound
 * cells re-read a colour that compares the price with the previous close (Ytp). An index record is
 * mapped onto a quote entity so the same properties serve both kinds of row.
 */
using System;
using MicroMvvm;
using StockPC.Models;

namespace StockPC.ViewModelsKLine
{
    public class StockViewModel : ObservableObject 
    {
        //数据实体类对象
        private QuotationEntity _entity;
        /// <summary>
        /// 1 when built from a quote record, 0 when built from an index record; bindings can read
        /// it through Type to tell the two kinds of row apart.
        /// </summary>
        private int _Type;
        private bool _isOptionalStock;
        public string Pin = "";

        //红绿色的定义
        private readonly string _upBrush = "Red";
        private readonly string _downBrush = "#00ff00";
        private readonly string _defaultBrush = "White";

        /// <summary>
        /// Quote rows wrap the given record as is, with no field mapping.
        /// </summary>
        public StockViewModel(QuotationEntity item)
        {
            Type = 1;
            _entity = item;
        }
        /// <summary>
        /// Index rows are translated into a new quote entity: jk goes to tp, zs to ytp, cps to cp,
        /// zg to tmp and zd to tip, so they surface through the same Tp, Ytp, cp, Tmp and Tip
        /// properties as a quote. Bid and ask levels, status and limit prices are not copied from
        /// the index record.
        /// </summary>
        public StockViewModel(QuotationEntityIdex item)
        {
            Type = 0;
            var qe = new QuotationEntity()
            {
                sd = item.sd,
                sn = item.sn,
                ed = item.ed,
                tp = item.jk,
                ytp = item.zs,
                cp = item.cps,
                tmp = item.zg,
                tip = item.zd,
                dsn = item.dsn,
                dsm=item.dsm,
                Date=item.Date,
                Time=item.Time,
                pinyin=item.pinyin
            };
                
            _entity = qe;
            qe.lissectorcd = item.lissectorcd;
        }

        /// <summary>
        /// No record is wrapped here, so only the properties with their own backing fields (Type,
        /// IsOptionalStock, the volume and change figures) can be used on an instance built this
        /// way.
        /// </summary>
        public StockViewModel()
        {
        }

        public int Type
        {
            get { return _Type; }
            set
            {
                // Notifies only on a real change, so setting the same kind twice stays silent.
                if (value != _Type)
                {
                    _Type = value;
                    RaisePropertyChanged("Type");
                }
            }
        }

        public bool IsOptionalStock
        {
            get { return _isOptionalStock; }
            set
            {
                if (_isOptionalStock == value) return;
                _isOptionalStock = value;
                RaisePropertyChanged("IsOptionalStock");
            }
        }

        public string InstrumentNameAndCode
        {
            // Name and code joined by one space, e.g. sn "Foo" and sd "123" give "Foo 123".
            get { return _entity.sn + " " + _entity.sd; }
        }

        public string StockCode
        {
            get { return _entity.sd; }
            set
            {
                _entity.sd = value;
                RaisePropertyChanged("StockCode");
                // InstrumentNameAndCode is built from sd, so it must be raised here too or bound
                // labels would keep the old code.
                RaisePropertyChanged("InstrumentNameAndCode");
            }
        }

        public string StockName
        {
            get { return _entity.sn; }
            set
            {
                _entity.sn = value;
                RaisePropertyChanged("StockName");
            }
        }

        public string ExchangeCD
        {
            get { return _entity.ed; }
            set
            {
                _entity.ed = value;
                RaisePropertyChanged("ExchangeCD");
            }
        }

        /// <summary>
        /// 最新价格
        /// </summary>
        public double cp
        {
            get { return _entity.cp; }
            // This setter has no equality check, so every assignment raises cp. It also raises
            // TotalMarketValue, which multiplies the volume by this price, and the price colour.
            set
            {
                _entity.cp = value;
                RaisePropertyChanged("cp");
                RaisePropertyChanged("TotalMarketValue");
                RaisePropertyChanged("LastPriceColor");
            }
        }

        /// <summary>
        /// 今开盘
        /// </summary>
        public double Tp
        {
            get { return _entity.tp; }
            set
            {
                if (value != _entity.tp)
                {
                    _entity.tp = value;
                    RaisePropertyChanged("Tp");
                    // The open-price cell's colour depends on Tp, so it is refreshed together with
                    // it.
                    RaisePropertyChanged("OpenPriceColor");
                }
            }
        }

        /// <summary>
        /// 昨收盘
        /// </summary>
        public double Ytp
        {
            get { return _entity.ytp; }
            set
            {
                // Every price colour is measured against this value, so an empty name is raised as
                // well, which makes bound cells re-read every property, the colours included.
                if (value != _entity.ytp)
                {
                    _entity.ytp = value;
                    RaisePropertyChanged("Ytp");
                    RaisePropertyChanged(string.Empty);
                }
            }
        }

        /// <summary>
        /// 今最高
        /// </summary>
        public double Tmp
        {
            get { return _entity.tmp; }
            set
            {
                if (value != _entity.tmp)
                {
                    _entity.tmp = value;
                    RaisePropertyChanged("Tmp");
                    RaisePropertyChanged("HighPriceColor");
                }
            }
        }

        /// <summary>
        /// 今最低
        /// </summary>
        public double Tip
        {
            get { return _entity.tip; }
            set
            {
                if (value != _entity.tip)
                {
                    _entity.tip = value;
                    RaisePropertyChanged("Tip");
                    RaisePropertyChanged("LowPriceColor");
                }
            }
        }

        /// <summary>
        /// 点数乘数
        /// </summary>
        public double Dsm
        {
            get { return _entity.dsm; }
            set
            {
                if (value != _entity.dsm)
                {
                    _entity.dsm = value;
                    RaisePropertyChanged("Dsm");
                }
            }
        }

        /// <summary>
        /// 买一数量
        /// </summary>
        public double b1
        {
            // Quantities are floored on read, e.g. a stored 300.7 is shown as 300. The setter
            // compares the raw stored value, so changing 300.7 to 300.2 still notifies even though
            // the shown number stays at 300.
            get { return Math.Floor(_entity.b1); }
            set
            {
                if (value != _entity.b1)
                {
                    _entity.b1 = value;
                    RaisePropertyChanged("b1");
                }
            }
        }

        /// <summary>
        /// 买一报价
        /// </summary>
        public double b1p
        {
            get { return _entity.b1p; }
            set
            {
                if (value != _entity.b1p)
                {
                    _entity.b1p = value;
                    RaisePropertyChanged("b1p");
                    // Each bid and ask price setter raises the matching colour property in the
                    // same way, so the level's colour follows its new price.
                    RaisePropertyChanged("BidP1Color");
                }
            }
        }

        /// <summary>
        /// 买二数量
        /// </summary>
        public double b2
        {
            get { return Math.Floor(_entity.b2); }
            set
            {
                if (value != _entity.b2)
                {
                    _entity.b2 = value;
                    RaisePropertyChanged("b2");
                }
            }
        }

        /// <summary>
        /// 买二报价
        /// </summary>
        public double b2p
        {
            get { return _entity.b2p; }
            set
            {
                if (value != _entity.b2p)
                {
                    _entity.b2p = value;
                    RaisePropertyChanged("b2p");
                    RaisePropertyChanged("BidP2Color");
                }
            }
        }

        /// <summary>
        /// 买三数量
        /// </summary>
        public double b3
        {
            get { return Math.Floor(_entity.b3); }
            set
            {
                if (value != _entity.b3)
                {
                    _entity.b3 = value;
                    RaisePropertyChanged("b3");
                }
            }
        }

        /// <summary>
        /// 买三报价
        /// </summary>
        public double b3p
        {
            get { return _entity.b3p; }
            set
            {
                if (value != _entity.b3p)
                {
                    _entity.b3p = value;
                    RaisePropertyChanged("b3p");
                    RaisePropertyChanged("BidP3Color");
                }
            }
        }

        /// <summary>
        /// 买四数量
        /// </summary>
        public double b4
        {
            get { return Math.Floor(_entity.b4); }
            set
            {
                if (value != _entity.b4)
                {
                    _entity.b4 = value;
                    RaisePropertyChanged("b4");
                }
            }
        }

        /// <summary>
        /// 买四报价
        /// </summary>
        public double b4p
        {
            get { return _entity.b4p; }
            set
            {
                if (value != _entity.b4p)
                {
                    _entity.b4p = value;
                    RaisePropertyChanged("b4p");
                    RaisePropertyChanged("BidP4Color");
                }
            }
        }

        /// <summary>
        /// 买五数量
        /// </summary>
        public double b5
        {
            get { return  Math.Floor(_entity.b5); }
            set
            {
                if (value != _entity.b5)
                {
                    _entity.b5 = value;
                    RaisePropertyChanged("b5");
                }
            }
        }

        /// <summary>
        /// 买五报价
        /// </summary>
        public double b5p
        {
            get { return _entity.b5p; }
            set
            {
                if (value != _entity.b5p)
                {
                    _entity.b5p = value;
                    RaisePropertyChanged("b5p");
                    RaisePropertyChanged("BidP5Color");
                }
            }
        }

        /// <summary>
        /// 卖一数量
        /// </summary>
        public double s1
        {
            get { return Math.Floor(_entity.s1); }
            set
            {
                if (value != _entity.s1)
                {
                    _entity.s1 = value;
                    RaisePropertyChanged("s1");
                }
            }
        }

        /// <summary>
        /// 卖一报价
        /// </summary>
        public double s1p
        {
            get { return _entity.s1p; }
            set
            {
                if (value != _entity.s1p)
                {
                    _entity.s1p = value;
                    RaisePropertyChanged("s1p");
                    RaisePropertyChanged("AskP1Color");
                }
            }
        }

        /// <summary>
        /// 卖二数量
        /// </summary>
        public double s2
        {
            get { return   Math.Floor(_entity.s2);; }
            set
            {
                if (value != _entity.s2)
                {
                    _entity.s2 = value;
                    RaisePropertyChanged("s2");
                }
            }
        }

        /// <summary>
        /// 卖二报价
        /// </summary>
        public double s2p
        {
            get { return _entity.s2p; }
            set
            {
                if (value != _entity.s2p)
                {
                    _entity.s2p = value;
                    RaisePropertyChanged("s2p");
                    RaisePropertyChanged("AskP2Color");
                }
            }
        }

        /// <summary>
        /// 卖三数量
        /// </summary>
        public double s3
        {
            get { return   Math.Floor(_entity.s3);; }
            set
            {
                if (value != _entity.s3)
                {
                    _entity.s3 = value;
                    RaisePropertyChanged("s3");
                }
            }
        }

        /// <summary>
        /// 卖三报价
        /// </summary>
        public double s3p
        {
            get { return _entity.s3p; }
            set
            {
                if (value != _entity.s3p)
                {
                    _entity.s3p = value;
                    RaisePropertyChanged("s3p");
                    RaisePropertyChanged("AskP3Color");
                }
            }
        }

        /// <summary>
        /// 卖四数量
        /// </summary>
        public double s4
        {
            get { return Math.Floor(_entity.s4); }
            set
            {
                if (value != _entity.s4)
                {
                    _entity.s4 = value;
                    RaisePropertyChanged("s4");
                }
            }
        }

        /// <summary>
        /// 卖四报价
        /// </summary>
        public double s4p
        {
            get { return _entity.s4p; }
            set
            {
                if (value != _entity.s4p)
                {
                    _entity.s4p = value;
                    RaisePropertyChanged("s4p");
                    RaisePropertyChanged("AskP4Color");
                }
            }
        }

        /// <summary>
        /// 卖五数量
        /// </summary>
        public double s5
        {
            get { return  Math.Floor(_entity.s5);; }
            set
            {
                if (value != _entity.s5)
                {
                    _entity.s5 = value;
                    RaisePropertyChanged("s5");
                }
            }
        }

        /// <summary>
        /// 卖五报价
        /// </summary>
        public double s5p
        {
            get { return _entity.s5p; }
            set
            {
                if (value != _entity.s5p)
                {
                    _entity.s5p = value;
                    RaisePropertyChanged("s5p");
                    RaisePropertyChanged("AskP5Color");
                }
            }
        }

        /// <summary>
        /// 日期
        /// </summary>
        public String Date
        {
            get { return _entity.Date; }
            set
            {
                if (value != _entity.Date)
                {
                    _entity.Date = value;
                    RaisePropertyChanged("Date");
                }
            }
        }

        /// <summary>
        /// 时间
        /// </summary>
        public String Time
        {
            get { return _entity.Time; }
            set
            {
                if (value != _entity.Time)
                {
                    _entity.Time = value;
                    RaisePropertyChanged("Time");
                }
            }
        }

        /// <summary>
        /// 证券状态
        /// </summary>
        public String ST
        {
            get { return _entity.st; }
            set
            {
                if (value != _entity.st)
                {
                    _entity.st = value;
                    RaisePropertyChanged("ST");
                }
            }
        }

        /// <summary>
        /// 当前成交量
        /// </summary>
        public double dsn
        {
            get { return _entity.dsn; }
            set
            {
                if (value != _entity.dsn)
                {
                    _entity.dsn = value;
                    RaisePropertyChanged("dsn");
                }
            }
        }

        //最近一笔成交量；
        private double _lastVolume = 0;

        /// <summary>
        /// 最近一笔成交量；
        /// </summary>
        public double LastVolume
        {
            get { return _lastVolume; }
            set
            {
                if (value >= _lastVolume)
                {
                    value = value - _lastVolume;
                }
                if (_lastVolume.Equals(value)) return;
                _lastVolume = value;
                RaisePropertyChanged("LastVolume");
            }
        }

        //持仓总量
        private double _cjlVolume = Double.NaN;

        /// <summary>
        /// 持仓总量
        /// </summary>
        public double CjlVolume
        {
            get { return _cjlVolume; }
            set
            {
                if (_cjlVolume.Equals(value)) return;
                _cjlVolume = value;
                RaisePropertyChanged("CjlVolume");
            }
        }

        //当日成交总量；
        private double _totalVolume = Double.NaN;

        /// <summary>
        /// 当日成交总量；
        /// </summary>
        public double TotalVolume
        {
            get { return _totalVolume; }
            set
            {
                if (_totalVolume.Equals(value)) return;
                _totalVolume = value;
                RaisePropertyChanged("TotalVolume");
            }
        }

        /// <summary>
        /// 成交额
        /// </summary>
        public double TotalMarketValue
        {
            get
            {
                // Falls back to the previous close when there is no latest price yet, e.g.
                // TotalVolume 1000, cp 0 and Ytp 12.5 give 12500. It stays NaN until TotalVolume
                // is set. Changing TotalVolume raises no notification for this property; only the
                // cp setter does.
                if (cp > 1E-06) return TotalVolume*cp;
                return TotalVolume*this.Ytp;
            }
        }

        //涨幅
        private double _changePct = Double.NaN;

        /// <summary>
        /// 涨幅
        /// </summary>
        public double ChangePct
        {
            get { return _changePct; }
            set
            {
                // Unlike the Equals-based setters, != is true for NaN against NaN, so each NaN
                // assignment raises ChangePct again.
                if (value != _changePct)
                {
                    _changePct = value;
                    RaisePropertyChanged("ChangePct");
                }
            }
        }

        //当前价格和昨收差额
        private double _change = Double.NaN;

        /// <summary>
        /// 当前价格和昨收差额
        /// </summary>
        public double Change
        {
            get { return _change; }
            set
            {
                if (_change.Equals(value)) return;
                _change = value;
                RaisePropertyChanged("Change");
                // Color is derived from Change, so the sign colour is refreshed with every new
                // difference.
                RaisePropertyChanged("Color");
            }
        }

        //振幅
        private double _amplitude = Double.NaN;

        /// <summary>
        /// 振幅
        /// </summary>
        public double Amplitude
        {
            get { return _amplitude; }
            set
            {
                if (_amplitude.Equals(value)) return;
                _amplitude = value;
                RaisePropertyChanged("Amplitude");
            }
        }

        /// <summary>
        /// 涨停价
        /// </summary>
        public double UpLimitPrice
        {
            get { return _entity.pul; }
            set
            {
                // Negative limits are stored as 0, e.g. -1 becomes 0. The equality check runs
                // before the clamp, so a repeated -1 is compared with the stored 0, is stored
                // again and notifies again.
                if (_entity.pul.Equals(value)) return;
                if (value < 0)
                {
                    _entity.pul = 0;
                }
                else
                {
                    _entity.pul = value;
                }
                RaisePropertyChanged("UpLimitPrice");
            }
        }

        /// <summary>
        /// 跌停价
        /// </summary>
        public double DropLimitPrice
        {
            get { return _entity.pdl; }
            set
            {
                if (_entity.pdl.Equals(value)) return;
                if (value < 0)
                {
                    _entity.pdl = 0;
                }
                else
                {
                    _entity.pdl = value;
                }
                RaisePropertyChanged("DropLimitPrice");
            }
        }

        /// <summary>
        /// 获取当前股票颜色
        /// </summary>
        public String Color
        {
            get
            {
                // Differences within 1e-7 of zero count as unchanged and get the default brush. A
                // NaN Change fails both tests and falls through to the down brush, so rows show
                // that colour until Change is first set.
                if (Math.Abs(Change - 0) < 0.0000001)
                {
                    return _defaultBrush;
                }
                if (Change >= 0)
                {
                    return _upBrush;
                }
                return _downBrush;
            }
        }

        public String OpenPriceColor
        {
            get { return GetColorW(Tp); }
        }

        public String HighPriceColor
        {
            get { return GetColorW(Tmp); }
        }

        public String LowPriceColor
        {
            get { return GetColorW(Tip); }
        }

        public String LastPriceColor
        {
            get { return GetColorW(cp); }
        }

        /// <summary>
        /// Ties go to the up brush, e.g. Ytp 10.00 gives 10.00 red and 9.98 the down brush. An
        /// empty level priced 0 gets the down brush whenever Ytp is positive.
        /// </summary>
        private String GetColorW(double price)
        {
            if (price >= Ytp)
            {
                return _upBrush;
            }
            return _downBrush;
        }

        public String AskP5Color
        {
            get { return GetColorW(s5p); }
        }

        public String AskP4Color
        {
            get { return GetColorW(s4p); }
        }

        public String AskP3Color
        {
            get { return GetColorW(s3p); }
        }

        public String AskP2Color
        {
            get { return GetColorW(s2p); }
        }

        public String AskP1Color
        {
            get { return GetColorW(s1p); }
        }

        public String BidP1Color
        {
            get { return GetColorW(b1p); }
        }

        public String BidP5Color
        {
            get { return GetColorW(b5p); }
        }

        public String BidP2Color
        {
            get { return GetColorW(b2p); }
        }

        public String BidP3Color
        {
            get { return GetColorW(b3p); }
        }

        public String BidP4Color
        {
            get { return GetColorW(b4p); }
        }

        public String PY
        {
            get { return _entity.pinyin; }
            set
            {
                // Calls Equals on the stored pinyin, so that value must already be non-null before
                // this setter runs.
                if (_entity.pinyin.Equals(value))return;
                _entity.pinyin = value;
                RaisePropertyChanged("PY");

            }
        }

        public int Lissectorcd
        {
            get { return _entity.lissectorcd; }
            set
            {
                // Notifies only when the sector code actually changes.
                if (_entity.lissectorcd.Equals(value)) return;
                _entity.lissectorcd = value;
                RaisePropertyChanged("Lissectorcd");
            }
        }
    }
}
