/*
 * Applies fund account results to the shared fund, main and buy/sell view models. Each public Revc
 * method posts its Execute counterpart to the main loop handle with the raw payload. The Execute
 * method casts that payload to ResultFoundModel and returns on any other type. On errorCode 0 it
 * writes the data into FoundsViewModel.Founds and copies the account totals into MainViewModel and
 * BySellViewModel. On any other code it logs the message and shows it, and exceptions are logged
 * and not rethrown.
 */
using StockPC.Models;
using StockPC.ViewModelsKLine.ViewModel;
using System;
using System.Linq;
using Utilities;

namespace StockPC.ViewModelsKLine
{
    public class FoundViewModelHelper
    {
        /// <summary>
        /// Only queues ExecuteRevcFoundData on the main loop handle with the payload unchanged; all
        /// view model work happens inside the posted method.
        /// </summary>
        public void RevcFoundData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcFoundData, para);
        }
        /// <summary>
        /// Adds a fund entry only when no existing entry has the same UserName, and only then
        /// copies totals to the other view models. Example: if Founds already holds an entry for
        /// the same userName, the call changes nothing, so repeated results for that user refresh
        /// neither the entry nor the totals; ExecuteRevcSendFoundData is the path that overwrites
        /// existing values.
        /// </summary>
        public void ExecuteRevcFoundData( object para)
        {
            try
            {
                ResultFoundModel pm = para as ResultFoundModel;
                if (pm == null)
                    return;

                if (pm.errorCode == 0)
                {
                    if (pm != null && pm.data != null)
                    {
                        // The match is on UserName alone, so a result for a different user adds a
                        // second entry to Founds.
                        if (FoundsViewModel.Instance().Founds.Where(x => x.UserName == pm.data.userName).FirstOrDefault() == null)
                        {
                            FoundsViewModel.Instance().Founds.Add(new FoundModelViewModel(pm.data));
                            // Main Available takes selfFunds, while BySellViewModel.Available
                            // takes allowUseFunds, the same value given to main Balance; both
                            // Execute methods use this mapping and should stay in step.
                            MainViewModel.GetInstance().Total = pm.data.totalFunds;
                            MainViewModel.GetInstance().Available = pm.data.selfFunds;
                            MainViewModel.GetInstance().Balance = pm.data.allowUseFunds;
                            MainViewModel.GetInstance().AllowGetFunds = pm.data.allowGetFunds;
                            BySellViewModel.Instance().Available = pm.data.allowUseFunds;
                        }
                    }
                }
                else
                {
                    // A non-zero errorCode logs the result's message and shows it in a message
                    // box; no view model is touched.
                    LogHelper.Info(pm.message);
                    StockMessageBox.Show(pm.message);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.ToString());
            }
        }
        /// <summary>
        /// Only queues ExecuteRevcSendFoundData on the main loop handle with the payload unchanged.
        /// </summary>
        public void RevcSendFoundData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcSendFoundData, para);
        }
        /// <summary>
        /// Creates the first fund entry when Founds is empty and otherwise overwrites the entry at
        /// index 0 field by field, so within this method only the first entry is refreshed,
        /// whatever its UserName.
        /// </summary>
        public void ExecuteRevcSendFoundData(object para)
        {
            try
            {
                ResultFoundModel rfm = para as ResultFoundModel;
                if (rfm == null)
                    return;

                if (rfm.errorCode == 0)
                {
                    if (rfm != null && rfm.data != null)
                    {
                        // With an empty list this does the same insertion as ExecuteRevcFoundData,
                        // but without the UserName check.
                        if (FoundsViewModel.Instance().Founds.Count == 0)
                        {
                            FoundsViewModel.Instance().Founds.Add(new FoundModelViewModel(rfm.data));
                            MainViewModel.GetInstance().Total = rfm.data.totalFunds;
                            MainViewModel.GetInstance().Available = rfm.data.selfFunds;
                            MainViewModel.GetInstance().Balance = rfm.data.allowUseFunds;
                            MainViewModel.GetInstance().AllowGetFunds = rfm.data.allowGetFunds;
                            BySellViewModel.Instance().Available = rfm.data.allowUseFunds;
                        }
                        else
                        {
                            // Setting properties on the existing FoundModelViewModel keeps the
                            // same object in the collection instead of replacing it; a field added
                            // to the result is refreshed here only if a line is added for it.
                            FoundsViewModel.Instance().Founds[0].UsePercent = rfm.data.realUsePercent;
                            FoundsViewModel.Instance().Founds[0].Allocate = rfm.data.allocate;
                            FoundsViewModel.Instance().Founds[0].AllocateBalance = rfm.data.allocateBalance;
                            FoundsViewModel.Instance().Founds[0].AllocateUsed = rfm.data.allocateUsed;
                            FoundsViewModel.Instance().Founds[0].AllocateUsedT1 = rfm.data.allocateUsedT1;
                            FoundsViewModel.Instance().Founds[0].AllowGetFunds = rfm.data.allowGetFunds;
                            FoundsViewModel.Instance().Founds[0].AllowUseFunds = rfm.data.allowUseFunds;
                            FoundsViewModel.Instance().Founds[0].Balance = rfm.data.balance;
                            FoundsViewModel.Instance().Founds[0].DeferredCharges = rfm.data.deferredCharges;
                            FoundsViewModel.Instance().Founds[0].FloatingFunds = rfm.data.floatingFunds;
                            FoundsViewModel.Instance().Founds[0].ForceLine = rfm.data.forceLine;
                            FoundsViewModel.Instance().Founds[0].FrozenFunds = rfm.data.frozenFunds;
                            FoundsViewModel.Instance().Founds[0].GainAndLossRate = rfm.data.gainAndLossRate;
                            FoundsViewModel.Instance().Founds[0].LimitLine = rfm.data.limitLine;
                            FoundsViewModel.Instance().Founds[0].Margin = rfm.data.margin;
                            FoundsViewModel.Instance().Founds[0].MarginUsed = rfm.data.marginUsed;
                            FoundsViewModel.Instance().Founds[0].OffsetGainAndLoss = rfm.data.offsetGainAndLoss;
                            FoundsViewModel.Instance().Founds[0].OpenCost = rfm.data.openCost;
                            FoundsViewModel.Instance().Founds[0].PositionValue = rfm.data.positionValue;
                            FoundsViewModel.Instance().Founds[0].RealForceLine = rfm.data.realForceLine;
                            FoundsViewModel.Instance().Founds[0].RealLimitLine = rfm.data.realLimitLine;
                            FoundsViewModel.Instance().Founds[0].RealWarningLine = rfm.data.realWarningLine;
                            FoundsViewModel.Instance().Founds[0].TotalFunds = rfm.data.totalFunds;
                            FoundsViewModel.Instance().Founds[0].SelfFunds = rfm.data.selfFunds;
                            FoundsViewModel.Instance().Founds[0].WarningLine = rfm.data.warningLine;
                            FoundsViewModel.Instance().Founds[0].TotalProfitLoss = rfm.data.totalProfitLoss;
                            FoundsViewModel.Instance().Founds[0].TotalOutInGold = rfm.data.totalOutInGold;

                            // The totals sent to MainViewModel and BySellViewModel are refreshed
                            // on both branches, with the same mapping as the insert branch.
                            MainViewModel.GetInstance().Total = rfm.data.totalFunds;
                            MainViewModel.GetInstance().Available = rfm.data.selfFunds;
                            MainViewModel.GetInstance().Balance = rfm.data.allowUseFunds;
                            MainViewModel.GetInstance().AllowGetFunds = rfm.data.allowGetFunds;
                            BySellViewModel.Instance().Available = rfm.data.allowUseFunds;
                        }
                    }
                }
                else
                {
                    LogHelper.Info(rfm.message);
                    StockMessageBox.Show(rfm.message);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.ToString());
            }
        }
    }
}
