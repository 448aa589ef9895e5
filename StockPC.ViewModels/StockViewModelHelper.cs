/*
 * Turns quotation and watch-list responses into StockViewModel rows held by the
 * QuotaTabControlViewModel singleton. The initial contract list builds Stocks and its GEMList and
 * SMEList subsets, collects subscription keys, sends them through ScoketManager and then calls
 * LoginViewModel's HandleRecvLogin. Later quote pushes find rows in Stocks by StockCode and
 * overwrite their prices in place, and index pushes do the same for IndexList. Watch-list replies
 * add or remove the same row objects taken from Stocks in OptList. Stocks must be filled first,
 * because quote and watch-list handlers find nothing for codes not yet in it.
 */
using MicroMvvm;
using Newtonsoft.Json.Linq;
using StockPC.Models;
using StockPC.Models.Result;
using StockPC.ViewModels.Comm;
using StockPC.ViewModels.ViewModel;
using StockPC.WebScoket;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace StockPC.ViewModels
{
	//行情账户
    public class StockViewModelHelper
    {
		private List<StockViewModel> Model = new List<StockViewModel>(); 
		/// <summary>
		/// Passes ExecuteRevcStockInfoData and para to the main loop handle's Post.
		/// </summary>
		public void RevcStockInfoData(object para) {
			AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcStockInfoData, para);
        }

		void ExecuteRevcStockInfoData(object state)
		{
			try
			{
				if (state is ResultStockModel)
				{
					var rsm = state as ResultStockModel;
					if (rsm.errorCode == 0)
					{
						if (rsm.data != null)
						{
							if (rsm.data.body != null)
							{
								if (rsm.data.body.Count > 0)
								{
									// i counts every newly added stock, j those with lissectorcd
									// 2, and k those with lissectorcd 3; each counter lets only
									// its first 50 stocks into QuotesSubscribed.
									int i = 0;
									int j = 0;
									int k = 0;
									QuotaTabControlViewModel vm = QuotaTabControlViewModel.Instance();

									foreach (var item in rsm.data.body)
									{
										StockViewModel svm;
										if (item != null)
										{
											QuotationEntity quotation = new QuotationEntity();
											quotation.sd = item.contractId;
											quotation.sn = item.contractName;
											quotation.ed = item.exchangeId;
											quotation.pinyin = item.pinyin;
											// Only code, name, exchange and pinyin are set on this
											// entity; the prices are filled in later by
											// ExecuteRevcChangeStockInfoData.
											svm = new StockViewModel(quotation);
											svm.TotalVolume = item.totalShares;
											var sItem = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == svm.StockCode);
											if (sItem == null)
											{
												QuotaTabControlViewModel.Instance().Stocks.Add(svm);
											}
											else
											{
												// A code already in Stocks is skipped before any
												// counter moves, so it neither reaches the sector
												// lists nor uses up a subscription slot.
												continue;
											}

											if (item.lissectorcd == 2)
											{
												QuotaTabControlViewModel.Instance().GEMList.Add(svm);
												if (j < 50)
												{
													vm.QuotesSubscribed.Add(svm.ExchangeCD + svm.StockCode);
												}
												j++;
											}
											else if (item.lissectorcd == 3)
											{
												QuotaTabControlViewModel.Instance().SMEList.Add(svm);   
												if (k < 50)
												{
													vm.QuotesSubscribed.Add(svm.ExchangeCD + svm.StockCode);
												}
													k++;
											}

											// Keys are ExchangeCD followed by StockCode. For
											// example, with 120 new stocks of which 70 have
											// lissectorcd 2, Add runs for the first 50 overall and
											// for the first 50 of those 70, so a stock in both
											// groups has its key added twice.
											if (i < 50)
											{
												vm.QuotesSubscribed.Add(svm.ExchangeCD + svm.StockCode);
											}
												i++;
											
										}
									}
									
									// One subscribe call of type 1 carries the whole collected
									// set, and it is sent only when the body had entries.
									ScoketManager.GetInstance().SendSubscribeInfo(1, vm.QuotesSubscribed);
								}
							}
						}
						// Login completion runs for every errorCode 0 reply, even when data or
						// body is empty; on an error reply or an exception, IsEnable is still set
						// back to true.
						LoginViewModel.Instace().HandleRecvLogin();
						LoginViewModel.Instace().IsEnable = true;
						QuotaTabControlViewModel.Instance().SetStock();
					}
					else
					{
						LogHelper.Info(rsm.message);
						StockMessageBox.Show(rsm.message);
						LoginViewModel.Instace().IsEnable = true;
					}
				}
				
			}
			catch (System.Exception e)
			{
				LoginViewModel.Instace().IsEnable = true;
				LogHelper.Info(e.ToString());
			}
		}

		/// <summary>
		/// 行情推送
		/// </summary>
		/// <param name="para"></param>
		public void RevcChangeStockInfoData(object para)
		{
			AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcChangeStockInfoData, para);
		}
		void ExecuteRevcChangeStockInfoData(object state)
		{
			try
			{
				var rsm = state as QuotationEntity;
				if (rsm == null)
				{
					return;
				}
				var list = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == rsm.sd);
				if (list != null)
				{
					list.ExchangeCD = rsm.ed;
					// Depth volumes are divided by 100 and rounded with Math.Round's default
					// to-even rule, so 12345 becomes 123 and 250 becomes 2; the price fields
					// beside them are copied unchanged.
					list.b1 = Math.Round(rsm.b1 / 100, 0);
					list.b1p = rsm.b1p;
					list.b2 = Math.Round(rsm.b2 / 100, 0);
					list.b2p = rsm.b2p;
					list.b3 = Math.Round(rsm.b3 / 100, 0);
					list.b3p = rsm.b3p;
					list.b4 = Math.Round(rsm.b4 / 100, 0);
					list.b4p = rsm.b4p;
					list.b5 = Math.Round(rsm.b5 / 100, 0);
					list.b5p = rsm.b5p;
					list.dsn = rsm.dsn;
					list.Date = rsm.Date;
					list.Dsm = rsm.dsm;
					list.s1 = Math.Round(rsm.s1 / 100, 0);
					list.s1p = rsm.s1p;
					list.s2 = Math.Round(rsm.s2 / 100, 0);
					list.s2p = rsm.s2p;
					list.s3 = Math.Round(rsm.s3 / 100, 0);
					list.s3p = rsm.s3p;
					list.s4 = Math.Round(rsm.s4 / 100, 0);
					list.s4p = rsm.s4p;
					list.s5 = Math.Round(rsm.s5 / 100, 0);
					list.s5p = rsm.s5p;
					list.ST = rsm.st;
					list.Ytp = rsm.ytp;
					list.cp = rsm.cp;
					list.Tp = rsm.tp;
					list.StockCode = rsm.sd;
					list.StockName = rsm.sn;
					list.Time = rsm.Time;
					list.Tip = rsm.tip;
					list.Tmp = rsm.tmp;
					list.UpLimitPrice = rsm.pul;
					list.DropLimitPrice = rsm.pdl;
					// A zero cp gives zero change. Otherwise change is measured against ytp: cp
					// 10.5 with ytp 10 gives Change 0.5 and ChangePct 5.
					if (rsm.cp == 0)
					{
						list.ChangePct = 0;
						list.Change = 0;
					}
					else
					{
						list.ChangePct = (rsm.cp - rsm.ytp) / rsm.ytp * 100;
						list.Change = rsm.cp - rsm.ytp;
					}
					// Amplitude is the high minus the low over ytp, so tmp 10.8 and tip 9.9
					// against ytp 10 give 9. CjlVolume divides dsn by 100.0, so 35000 becomes 350.
					list.Amplitude = (rsm.tmp - rsm.tip) / rsm.ytp * 100;
					list.CjlVolume = rsm.dsn / 100.0;
				}
				// The updated row is then handed to BySellViewModel, PotionViewModel and
				// CommHelper.
				BySellViewModel.Instance().SetQuotationEntity(list, true);
				PotionViewModel.Instance().SetQuotationEntity(list);
				//行情晒单
				CommHelper.Instance().SendStoket(list);

				var votlist = QuotaTabControlViewModel.Instance().OptList.FirstOrDefault(x => x.StockCode == rsm.sd);
				var sme = QuotaTabControlViewModel.Instance().SMEList.FirstOrDefault(x => x.StockCode == rsm.sd);
				var gem = QuotaTabControlViewModel.Instance().GEMList.FirstOrDefault(x => x.StockCode == rsm.sd);
			}
			catch (System.Exception e)
			{
				LogHelper.Info(e.Message);
			}
		}

		/// <summary>
		/// 行情指数推送
		/// </summary>
		/// <param name="para"></param>
		public void RevcChangeIndexData(object para)
		{
			AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcIndexData, para);
		}
		void ExecuteRevcIndexData(object state)
		{
			try
			{
				var rsm = state as QuotationEntityIdex;
				if (rsm == null)
				{
					return;
				}
				// Index rows come from IndexList, not Stocks. Here cps and zs take the roles that
				// cp and ytp have for stocks.
				var re = QuotaTabControlViewModel.Instance().IndexList.FirstOrDefault(x => x.StockCode == rsm.sd);
				if (re != null)
				{
					re.cp = rsm.cps;
					re.Dsm = rsm.dsm;
					// Volume is divided by 100 only for these three codes; any other index keeps
					// dsn as sent.
					if (rsm.sd == "399001" || rsm.sd == "399005" || rsm.sd == "399006")
					{
						re.dsn = rsm.dsn / 100;
					}
					else  //上证综合
					{
						re.dsn = rsm.dsn;
					}
					re.ExchangeCD = rsm.ed;
					re.Ytp = rsm.zs;
					re.Tp = rsm.jk;
					re.StockCode = rsm.sd;
					re.StockName = rsm.sn;
					re.Time = rsm.Time;
					re.Tip = rsm.zd;
					re.Tmp = rsm.zg;
					if (rsm.cps == 0)//暂停交易
					{
						re.ChangePct = 0;
						re.Change = 0;
					}
					else
					{
						// For example, cps 3050 with zs 3000 gives Change 50 and ChangePct about
						// 1.67.
						re.ChangePct = (rsm.cps - rsm.zs) / rsm.zs * 100; //涨跌幅
						re.Change = (rsm.cps - rsm.zs);
					}
				}
			}
			catch (System.Exception e)
			{
				LogHelper.Info(e.Message);
			}
		}

		/// <summary>
		/// 初始化合约合集
		/// </summary>
		/// <param name="para"></param>
		public void RevcContratBllStockInfoData(object para)
		{
			AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcContratBllStockInfoData, para);
		}
		void ExecuteRevcContratBllStockInfoData(object state)
		{
			if (state is ResultContractBllModel)
			{
				var rsm = state as ResultContractBllModel;
				if (rsm.errorCode == 0)
				{
					if (rsm.data != null)
					{
						if (rsm.data != null)
						{
							if (rsm.data.Count > 0)
							{
								// Builds OptList from the saved watch list: each contractId found
								// in Stocks is added once, and codes that are not in Stocks are
								// passed over.
								foreach (var item in rsm.data)
								{
									StockViewModel svm = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == item.contractId);
									if (svm != null)
									{
										var sItem = QuotaTabControlViewModel.Instance().OptList.FirstOrDefault(x => x.StockCode == svm.StockCode);
										if (sItem == null)
										{
											QuotaTabControlViewModel.Instance().OptList.Add(svm);
										}
									}
								}
							}
						}
					}
				}
				else
				{
					LogHelper.Info(rsm.message);
				}
			}
		}

		/// <summary>
		/// 增加自选 
		/// </summary>
		/// <param name="para"></param>
		public void RevcContratAddStockInfoData(object para)
		{
			AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcContratAddStockInfoData, para);
		}
		void ExecuteRevcContratAddStockInfoData(object state)
		{
			try
			{
				var rsm = state as ResultContractBllModel1;
				if (rsm != null)
				{
					if (rsm.errorCode == 0)
					{
						if (rsm.data != null)
						{
							// The row is taken from Stocks, so OptList and Stocks share that
							// object and quote pushes update both; a code that is not in Stocks
							// adds nothing.
							StockViewModel svm = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == rsm.data.contractId);
							if (svm != null)
							{
								QuotaTabControlViewModel.Instance().OptList.Add(svm);
							}
						}
					}
					else
					{
						StockMessageBox.Show(rsm.message, "系统提示");
					}
				}
				else
				{
					// A reply that is not a ResultContractBllModel1, including null, shows a fixed
					// failure message instead of being dropped silently.
					StockMessageBox.Show("添加自选失败", "系统提示");
				}
			}
			catch (System.Exception e)
			{
				LogHelper.Info(e.ToString());
			}
		}

		/// <summary>
		/// 删除自选 
		/// </summary>
		/// <param name="para"></param>
		public void RevcContratDelStockInfoData(object para)
		{
			AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcContratDelStockInfoData, para);
		}
		void ExecuteRevcContratDelStockInfoData(object state)
		{
			try
			{
				var rsm = state as ResultContractBllModel1;
				if (rsm != null)
				{
					if (rsm.errorCode == 0)
					{
						if (rsm.data != null)
						{
							// The row to drop is the one found in Stocks by contractId; when that
							// code has no row in Stocks, OptList is left unchanged.
							StockViewModel svm = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == rsm.data.contractId);
							if (svm != null)
							{
								QuotaTabControlViewModel.Instance().OptList.Remove(svm);
							}
						}
					}
					else
					{
						StockMessageBox.Show(rsm.message, "系统提示");
					}
				}
				else
				{
					StockMessageBox.Show("删除自选失败", "系统提示");
				}
			}
			catch (System.Exception e)
			{
				LogHelper.Info(e.ToString());
			}
		}
    }
}
