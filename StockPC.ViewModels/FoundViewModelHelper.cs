/*
 * Applies fund-account responses to the shared view-model singletons. Each public Revc method
 * hands its argument to the matching Execute method through the main loop handle's Post. The
 * Execute method casts the argument to ResultFoundModel and writes the account into
 * FoundsViewModel's Founds list. It also mirrors the same four totals into MainViewModel and
 * allowUseFunds into BySellViewModel. A nonzero errorCode is logged and shown in a message box,
 * while exceptions are only logged.
 */
using MicroMvvm;
using Newtonsoft.Json.Linq;
using StockPC.Models;
using StockPC.ViewModels.Comm;
using StockPC.ViewModels.ViewModel;
using StockPC.WebScoket;
using System;
using System.Linq;
using Utilities;

namespace StockPC.ViewModels
{
	public class FoundViewModelHelper
	{
		/// <summary>
		/// Passes ExecuteRevcFoundData and para to the main loop handle's Post rather than running
		/// the handler on the caller's thread.
		/// </summary>
		public void RevcFoundData(object para)
		{
			AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcFoundData, para);
		}

		public void ExecuteRevcFoundData(object para)
		{
			try
			{
				// Anything that is not a ResultFoundModel, including null, is dropped without
				// logging.
				var pm = para as ResultFoundModel;
				if (pm == null)
				{
					return;
				}
				if (pm.errorCode == 0)
				{
					if (pm != null)
					{
						if (pm.data != null)
						{
							// Rows are keyed by userName, so this path only seeds new accounts: a
							// response for a user already in Founds changes nothing, not even the
							// MainViewModel totals.
							var model = FoundsViewModel.Instance().Founds.FirstOrDefault(x => x.UserName == pm.data.userName);
							if (model == null)
							{
								FoundsViewModel.Instance().Founds.Add(new FoundModelViewModel(pm.data));
								// Same mapping as ExecuteRevcSendFoundData: Total comes from
								// totalFunds and Available from selfFunds, while Balance and
								// BySellViewModel.Available both take allowUseFunds.
								MainViewModel.GetInstance().Total = pm.data.totalFunds;
								MainViewModel.GetInstance().Available = pm.data.selfFunds;
								MainViewModel.GetInstance().Balance = pm.data.allowUseFunds;
								MainViewModel.GetInstance().AllowGetFunds = pm.data.allowGetFunds;
								BySellViewModel.Instance().Available = pm.data.allowUseFunds;
							}
						}
					}
				}
				else
				{
					LogHelper.Info(pm.message);
					StockMessageBox.Show(pm.message);
				}
			}
			catch (System.Exception e)
			{
				LogHelper.Info(e.ToString());
			}
		}

		/// <summary>
		/// Passes ExecuteRevcSendFoundData, the handler for pushed fund updates, to the main loop
		/// handle's Post.
		/// </summary>
		public void RevcSendFoundData(object para)
		{
			AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcSendFoundData, para);
		}

		public void ExecuteRevcSendFoundData(object para)
		{
			try
			{
				var pm = para as ResultFoundModel;
				if (pm == null)
				{
					return;
				}
				if (pm.errorCode == 0)
				{
					if (pm != null)
					{
						if (pm.data != null)
						{
							// With no row yet, the push seeds Founds exactly as the initial
							// response would, and the early return skips the field-by-field copy
							// below.
							if (FoundsViewModel.Instance().Founds.Count == 0)
							{
								FoundsViewModel.Instance().Founds.Add(new FoundModelViewModel(pm.data));
								MainViewModel.GetInstance().Total = pm.data.totalFunds;
								MainViewModel.GetInstance().Available = pm.data.selfFunds;
								MainViewModel.GetInstance().Balance = pm.data.allowUseFunds;
								MainViewModel.GetInstance().AllowGetFunds = pm.data.allowGetFunds;
								BySellViewModel.Instance().Available = pm.data.allowUseFunds;
								return;
							}
							// Otherwise every field is copied onto Founds[0] without comparing
							// userName, so a push updates the first row in place and the row
							// object itself is kept rather than replaced.
							FoundsViewModel.Instance().Founds[0].UsePercent = pm.data.realUsePercent;
							FoundsViewModel.Instance().Founds[0].Allocate = pm.data.allocate;
							FoundsViewModel.Instance().Founds[0].AllocateBalance = pm.data.allocateBalance;
							FoundsViewModel.Instance().Founds[0].AllocateUsed = pm.data.allocateUsed;
							FoundsViewModel.Instance().Founds[0].AllocateUsedT1 = pm.data.allocateUsedT1;
							FoundsViewModel.Instance().Founds[0].AllowGetFunds = pm.data.allowGetFunds;
							FoundsViewModel.Instance().Founds[0].AllowUseFunds = pm.data.allowUseFunds;
							FoundsViewModel.Instance().Founds[0].Balance = pm.data.balance;
							FoundsViewModel.Instance().Founds[0].DeferredCharges = pm.data.deferredCharges;
							FoundsViewModel.Instance().Founds[0].FloatingFunds = pm.data.floatingFunds;
							FoundsViewModel.Instance().Founds[0].ForceLine = pm.data.forceLine;
							FoundsViewModel.Instance().Founds[0].FrozenFunds = pm.data.frozenFunds;
							FoundsViewModel.Instance().Founds[0].GainAndLossRate = pm.data.gainAndLossRate;
							FoundsViewModel.Instance().Founds[0].LimitLine = pm.data.limitLine;
							FoundsViewModel.Instance().Founds[0].Margin = pm.data.margin;
							FoundsViewModel.Instance().Founds[0].MarginUsed = pm.data.marginUsed;
							FoundsViewModel.Instance().Founds[0].OffsetGainAndLoss = pm.data.offsetGainAndLoss;
							FoundsViewModel.Instance().Founds[0].OpenCost = pm.data.openCost;
							FoundsViewModel.Instance().Founds[0].PositionValue = pm.data.positionValue;
							FoundsViewModel.Instance().Founds[0].RealForceLine = pm.data.realForceLine;
							FoundsViewModel.Instance().Founds[0].RealLimitLine = pm.data.realLimitLine;
							FoundsViewModel.Instance().Founds[0].RealWarningLine = pm.data.realWarningLine;
							FoundsViewModel.Instance().Founds[0].TotalFunds = pm.data.totalFunds;
							FoundsViewModel.Instance().Founds[0].SelfFunds = pm.data.selfFunds;
							FoundsViewModel.Instance().Founds[0].WarningLine = pm.data.warningLine;
							FoundsViewModel.Instance().Founds[0].TotalProfitLoss = pm.data.totalProfitLoss;
							FoundsViewModel.Instance().Founds[0].TotalOutInGold = pm.data.totalOutInGold;
							// The totals are mirrored again on every push, so MainViewModel and
							// BySellViewModel follow the latest values.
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
					// A server-side failure is logged and also shown to the user; only the
					// exceptions caught below are logged without a message box.
					LogHelper.Info(pm.message);
					StockMessageBox.Show(pm.message);
				}
			}
			catch (System.Exception e)
			{
				LogHelper.Info(e.ToString());
			}
		}

	}
}
