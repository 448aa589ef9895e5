/*
 * Exposes one FoundModel account snapshot for data binding. Most properties pass straight through
 * to a model field and raise a notification when a setter changes it. Four read-only text
 * properties derive display strings from the model: the gain-and-loss rate as a percentage, and
 * the three real line values rounded to two decimals, with a percent sign only when the
 * use-percent flag is 1. These strings have no setters, so each setter whose field feeds one also
 * raises that string's name to keep the text in step. All state lives in the wrapped model.
 */
using System;
using StockPC.Models;
using MicroMvvm;
namespace StockPC.ViewModelsKLine.ViewModel
{
    public class FoundModelViewModel : ObservableObject
    {
        /// <summary>
        /// The field is private, so code outside this class can't swap the wrapped model. Another
        /// reference to the same FoundModel can still change its fields, and those writes raise no
        /// notifications here.
        /// </summary>
        private FoundModel found;
        /// <summary>
        /// The model is not checked for null. With null, every property here throws
        /// NullReferenceException on first access.
        /// </summary>
        public FoundModelViewModel(FoundModel foundModel)
        {
            found = foundModel;
        }
        /// <summary>
        /// The property is named differently from its field realUsePercent, so bindings must use
        /// the name UsePercent.
        /// </summary>
        public int UsePercent
        {
            get
            {
                return found.realUsePercent;
            }
            set
            {
                // Only the exact value 1 switches the three Real…Str strings to percent text. Any
                // other value, including 0, gives plain numbers.
                if (found.realUsePercent != value)
                {

                    found.realUsePercent = value;
                    RaisePropertyChanged("UsePercent");
                    // The three string properties read realUsePercent to choose their format. They
                    // must be re-announced here, or views would keep the old format after the flag
                    // changes.
                    RaisePropertyChanged("RealWarningLineStr");
                    RaisePropertyChanged("RealLimitLineStr");
                    RaisePropertyChanged("RealForceLineStr");
                }
            }
        }

        public double Allocate
        {
            get
            {
                return found.allocate;
            }
            set
            {
                // Like the other double setters here, this uses exact equality. A value that
                // differs only in its last bit still counts as a change and notifies, and
                // assigning NaN always notifies.
                if (found.allocate != value)
                {

                    found.allocate = value;
                    RaisePropertyChanged("Allocate");
                }
            }
        }

        public double AllocateBalance
        {
            get
            {
                return found.allocateBalance;
            }
            set
            {
                if (found.allocateBalance != value)
                {

                    found.allocateBalance = value;
                    RaisePropertyChanged("AllocateBalance");
                }
            }
        }

        public double AllowGetFunds
        {
            get
            {
                return found.allowGetFunds;
            }
            set
            {
                if (found.allowGetFunds != value)
                {

                    found.allowGetFunds = value;
                    RaisePropertyChanged("AllowGetFunds");
                }
            }
        }

        public double AllowUseFunds
        {
            get
            {
                return found.allowUseFunds;
            }
            set
            {
                if (found.allowUseFunds != value)
                {

                    found.allowUseFunds = value;
                    RaisePropertyChanged("AllowUseFunds");
                }
            }
        }

        public double SelfFunds
        {
            get
            {
                return found.selfFunds;
            }
            set
            {
                if (found.selfFunds != value)
                {

                    found.selfFunds = value;
                    RaisePropertyChanged("SelfFunds");
                }
            }
        }
        public double Balance
        {
            get
            {
                return found.balance;
            }
            set
            {
                if (found.balance != value)
                {

                    found.balance = value;
                    RaisePropertyChanged("Balance");
                }
            }
        }

        public double DeferredCharges
        {
            get
            {
                return found.deferredCharges;
            }
            set
            {
                if (found.deferredCharges != value)
                {

                    found.deferredCharges = value;
                    RaisePropertyChanged("DeferredCharges");
                }
            }
        }

        public double FloatingFunds
        {
            get
            {
                return found.floatingFunds;
            }
            set
            {
                if (found.floatingFunds != value)
                {

                    found.floatingFunds = value;
                    RaisePropertyChanged("FloatingFunds");
                }
            }
        }

        /// <summary>
        /// The plain WarningLine, LimitLine and ForceLine are independent of their Real
        /// counterparts. Setting one never updates or notifies the other, and none of the plain
        /// ones has a formatted string.
        /// </summary>
        public double ForceLine
        {
            get
            {
                return found.forceLine;
            }
            set
            {
                if (found.forceLine != value)
                {

                    found.forceLine = value;
                    RaisePropertyChanged("ForceLine");
                }
            }
        }

        public double FrozenFunds
        {
            get
            {
                return found.frozenFunds;
            }
            set
            {
                if (found.frozenFunds != value)
                {

                    found.frozenFunds = value;
                    RaisePropertyChanged("FrozenFunds");
                }
            }
        }

        public double Margin
        {
            get
            {
                return found.margin;
            }
            set
            {
                if (found.margin != value)
                {

                    found.margin = value;
                    RaisePropertyChanged("Margin");
                }
            }
        }

        public double OpenCost
        {
            get
            {
                return found.openCost;
            }
            set
            {
                if (found.openCost != value)
                {

                    found.openCost = value;
                    RaisePropertyChanged("OpenCost");
                }
            }
        }

        public double PositionValue
        {
            get
            {
                return found.positionValue;
            }
            set
            {
                if (found.positionValue != value)
                {

                    found.positionValue = value;
                    RaisePropertyChanged("PositionValue");
                }
            }
        }

        public double TotalFunds
        {
            get
            {
                return found.totalFunds;
            }
            set
            {
                if (found.totalFunds != value)
                {

                    found.totalFunds = value;
                    RaisePropertyChanged("TotalFunds");
                }
            }
        }

        public double WarningLine
        {
            get
            {
                return found.warningLine;
            }
            set
            {
                if (found.warningLine != value)
                {

                    found.warningLine = value;
                    RaisePropertyChanged("WarningLine");
                }
            }
        }
        public string UserName
        {
            get
            {
                return found.userName;
            }
            set
            {
                if (found.userName != value)
                {

                    found.userName = value;
                    RaisePropertyChanged("UserName");
                }
            }
        }

        public double MarginUsed
        {
            get
            {
                return found.marginUsed;
            }
            set
            {
                if (found.marginUsed != value)
                {

                    found.marginUsed = value;
                    RaisePropertyChanged("MarginUsed");
                }
            }
        }

        public double AllocateUsed
        {
            get
            {
                return found.allocateUsed;
            }
            set
            {
                if (found.allocateUsed != value)
                {

                    found.allocateUsed = value;
                    RaisePropertyChanged("AllocateUsed");
                }
            }
        }

        /// <summary>
        /// The rate is multiplied by 100 and a percent sign is appended, with no rounding; for
        /// example, 0.25 gives "25%". Concatenation converts the double using the current culture,
        /// so the decimal separator follows the user's settings.
        /// </summary>
        public string GainAndLossRatestr
        {
            get
            {
                return found.gainAndLossRate *100 + "%";
            }
        }

        public double GainAndLossRate
        {
            get
            {
                return found.gainAndLossRate;
            }
            set
            {
                if (found.gainAndLossRate != value)
                {

                    found.gainAndLossRate = value;
                    RaisePropertyChanged("GainAndLossRate");
                    // GainAndLossRatestr has no setter, so it is raised here along with the raw
                    // rate. The lowercase "str" suffix must match the binding exactly.
                    RaisePropertyChanged("GainAndLossRatestr");
                }
            }
        }

        public double LimitLine
        {
            get
            {
                return found.limitLine;
            }
            set
            {
                if (found.limitLine != value)
                {

                    found.limitLine = value;
                    RaisePropertyChanged("LimitLine");
                }
            }
        }

        public double OffsetGainAndLoss
        {
            get
            {
                return found.offsetGainAndLoss;
            }
            set
            {
                if (found.offsetGainAndLoss != value)
                {

                    found.offsetGainAndLoss = value;
                    RaisePropertyChanged("OffsetGainAndLoss");
                }
            }
        }


        /// <summary>
        /// Each Real line setter raises only its own formatted string. Each string reads just one
        /// line value plus the flag, so the other two strings are unaffected.
        /// </summary>
        public double RealWarningLine
        {
            get
            {
                return found.realWarningLine;
            }
            set
            {
                if (found.realWarningLine != value)
                {

                    found.realWarningLine = value;
                    RaisePropertyChanged("RealWarningLine");
                    RaisePropertyChanged("RealWarningLineStr");
                }
            }
        }

        public double RealForceLine
        {
            get
            {
                return found.realForceLine;
            }
            set
            {
                if (found.realForceLine != value)
                {

                    found.realForceLine = value;
                    RaisePropertyChanged("RealForceLine");
                    RaisePropertyChanged("RealForceLineStr");
                }
            }
        }

        public double RealLimitLine
        {
            get
            {
                return found.realLimitLine;
            }
            set
            {
                if (found.realLimitLine != value)
                {

                    found.realLimitLine = value;
                    RaisePropertyChanged("RealLimitLine");
                    RaisePropertyChanged("RealLimitLineStr");
                }
            }
        }

        /// <summary>
        /// The value is rounded to two decimals with Math.Round, whose default midpoint rule rounds
        /// to even, and is then formatted in the current culture. For example, a realWarningLine of
        /// 12.3456 gives "12.35%" when realUsePercent is 1, and "12.35" otherwise.
        /// </summary>
        public string RealWarningLineStr
        {
            get
            {
                // The percent sign is only appended; the number is never scaled by 100 here,
                // unlike in GainAndLossRatestr.
                if (found.realUsePercent == 1)
                {
                    return Math.Round(found.realWarningLine,2) + "%";
                }
                else { 
                    return Math.Round(found.realWarningLine, 2).ToString();
                }
            }
        }

        /// <summary>
        /// This follows the same rounding and flag rule as RealWarningLineStr, applied to
        /// realForceLine.
        /// </summary>
        public string RealForceLineStr
        {
            get
            {
                if (found.realUsePercent == 1)
                {
                    return Math.Round(found.realForceLine, 2) + "%";
                }
                else
                {
                    return Math.Round(found.realForceLine, 2).ToString();
                }
            }
        }

        /// <summary>
        /// This follows the same rule again, applied to realLimitLine. RealLimitLine and UsePercent
        /// are the only setters that refresh it.
        /// </summary>
        public string RealLimitLineStr
        {
            get
            {
                if (found.realUsePercent == 1)
                {
                    return Math.Round(found.realLimitLine, 2) + "%";
                }
                else
                {
                    return Math.Round(found.realLimitLine, 2).ToString();
                }
            }
        }

        /// <summary>
        /// These two fields are plain pass-throughs. No derived text reads them, so each setter
        /// raises only its own name.
        /// </summary>
        public double UseAllocateT1
        {
            get
            {
                return found.useAllocateT1;
            }
            set
            {
                if (found.useAllocateT1 != value)
                {

                    found.useAllocateT1 = value;
                    RaisePropertyChanged("UseAllocateT1");
                }
            }
        }

        public double AllocateUsedT1
        {
            get
            {
                return found.allocateUsedT1;
            }
            set
            {
                if (found.allocateUsedT1 != value)
                {

                    found.allocateUsedT1 = value;
                    RaisePropertyChanged("AllocateUsedT1");
                }
            }
        }


        /// <summary>
        /// The two totals are stored as given. Nothing here relates them to Balance or to the
        /// gain-and-loss fields.
        /// </summary>
        public double TotalOutInGold
        {
            get
            {
                return found.totalOutInGold;
            }
            set
            {
                if (found.totalOutInGold != value)
                {

                    found.totalOutInGold = value;
                    RaisePropertyChanged("TotalOutInGold");
                }
            }
        }

        public double TotalProfitLoss
        {
            get
            {
                return found.totalProfitLoss;
            }
            set
            {
                if (found.totalProfitLoss != value)
                {

                    found.totalProfitLoss = value;
                    RaisePropertyChanged("TotalProfitLoss");
                }
            }
        }

    }
}
