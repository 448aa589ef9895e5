/*
 * Turns quote and contract results into StockViewModel entries held by the shared
 * QuotaTabControlViewModel and keeps those entries current. Each public Revc method posts its
 * private Execute counterpart to the main loop handle with the raw payload, and the Execute method
 * casts the payload and ignores other types. The stock list result fills Stocks, the sector lists
 * and the subscription keys, sends the subscription and finishes the login. Quote and index pushes
 * then update the Stocks or IndexList entry with the matching StockCode. Contract results add to
 * or remove from OptList in QuotaTabControlViewModel and ZXGForKLineViewModel, and subscription
 * keys are ExchangeCD followed by StockCode.
 */
using StockPC.Models;
using StockPC.Models.Result;
using StockPC.WebScoketKLine;
using StockPC.ViewModelsKLine.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace StockPC.ViewModelsKLine
{
    public class StockViewModelHelper
    {
        private List<StockViewModel> Model = new List<StockViewModel>();
        /// <summary>
        /// Only queues ExecuteRevcStockInfoData on the main loop handle with the payload unchanged.
        /// </summary>
        public void RevcStockInfoData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcStockInfoData, para);
        }

        /// <summary>
        /// Builds a StockViewModel for each stock code and registers each code once. Three counters
        /// cap subscriptions: the first 50 new stocks overall, the first 50 new ones with
        /// lissectorcd 2 and the first 50 with lissectorcd 3 go into QuotesSubscribed. Example: a
        /// body of 120 new stocks, 80 of them sector 2, adds the first 50 stocks of the list and
        /// the first 50 sector 2 stocks, and the list is then sent in one SendSubscribeInfo call.
        /// </summary>
        private void ExecuteRevcStockInfoData(object state)
        {
            try
            {
                ResultStockModel rsm = state as ResultStockModel;
                if (rsm != null)
                {
                    if (rsm.errorCode == 0)
                    {
                        if (rsm.data != null && rsm.data.body != null && rsm.data.body.Count > 0)
                        {
                            // The counters advance only for stocks that are actually added, so
                            // null entries and codes already in Stocks use up none of the 50
                            // places.
                            int hq50Num = 0;
                            int gemNum = 0;
                            int smeNum = 0;
                            QuotaTabControlViewModel qm = QuotaTabControlViewModel.Instance();
                            foreach (StockModelCode smc in rsm.data.body)
                            {
                                if (smc != null)
                                {
                                    // Only code, name, exchange, pinyin and sector come from the
                                    // result here; ExecuteRevcChangeStockInfoData fills in the
                                    // prices on this same entry.
                                    QuotationEntity q = new QuotationEntity();
                                    q.sd = smc.contractId;
                                    q.sn = smc.contractName;
                                    q.ed = smc.exchangeId;
                                    q.pinyin = smc.pinyin;
                                    q.lissectorcd = smc.lissectorcd;
                                    StockViewModel svm = new StockViewModel(q);
                                    svm.TotalVolume = smc.totalShares;

                                    // A duplicate code is skipped entirely, whether it repeats
                                    // within the body or is left from an earlier result, so it
                                    // never reaches the sector lists or the subscription keys.
                                    if (QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == svm.StockCode) == null)
                                    {
                                        QuotaTabControlViewModel.Instance().Stocks.Add(svm);
                                        // lissectorcd 2 goes to GEMList and 3 goes to SMEList; any
                                        // other value is kept only in Stocks and counts only
                                        // toward the overall cap.
                                        if (smc.lissectorcd == 2)
                                        {
                                            QuotaTabControlViewModel.Instance().GEMList.Add(svm);
                                            if (gemNum < 50)
                                            {
                                                qm.QuotesSubscribed.Add(svm.ExchangeCD + svm.StockCode);
                                            }
                                            gemNum++;
                                        }
                                        else if (smc.lissectorcd == 3)
                                        {
                                            QuotaTabControlViewModel.Instance().SMEList.Add(svm);
                                            if (smeNum < 50)
                                            {
                                                qm.QuotesSubscribed.Add(svm.ExchangeCD + svm.StockCode);
                                            }
                                            smeNum++;
                                        }

                                        if (hq50Num < 50)
                                        {
                                            qm.QuotesSubscribed.Add(svm.ExchangeCD + svm.StockCode);
                                        }
                                        hq50Num++;
                                    }
                                }
                            }
                            // Sent once after the loop with the whole of QuotesSubscribed; this
                            // method never clears that list, so any keys it already held are sent
                            // again.
                            ScoketManager.GetInstance().SendSubscribeInfo(1, qm.QuotesSubscribed);
                        }
                        // Login completion and re-enabling run for any successful result, even
                        // when the body is empty and nothing was subscribed.
                        LoginViewModel.Instace().HandleRecvLogin();
                        LoginViewModel.Instace().IsEnable = true;
                        QuotaTabControlViewModel.Instance().SetStock();
                    }
                    else
                    {
                        LogHelper.Info(rsm.message);
                        StockMessageBox.Show(rsm.message);
                        // IsEnable is also set back to true on this error branch and in the catch,
                        // so it ends true whenever the payload was a ResultStockModel or the
                        // handler threw.
                        LoginViewModel.Instace().IsEnable = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LoginViewModel.Instace().IsEnable = true;
                LogHelper.Info(ex.ToString());
            }
        }
        public void RevcChangeStockInfoData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcChangeStockInfoData, para);
        }
        /// <summary>
        /// Applies a pushed quote to the Stocks entry with the same code, then passes that entry to
        /// BySellViewModel, PotionViewModel and CommHelper.
        /// </summary>
        private void ExecuteRevcChangeStockInfoData(object state)
        {
            try
            {
                QuotationEntity rsm = state as QuotationEntity;
                if (rsm == null)
                    return;

                StockViewModel stockModel = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == rsm.sd);
                if (stockModel != null)
                {
                    stockModel.ExchangeCD = rsm.ed;
                    // Sizes b1 to b5 and s1 to s5 are divided by 100 and rounded to a whole
                    // number, while their prices b1p to s5p are copied as they are; example: 12345
                    // becomes 123.45 and then 123.
                    stockModel.b1 = Math.Round(rsm.b1 / 100, 0);
                    stockModel.b1p = rsm.b1p;
                    stockModel.b2 = Math.Round(rsm.b2 / 100, 0);
                    stockModel.b2p = rsm.b2p;
                    stockModel.b3 = Math.Round(rsm.b3 / 100, 0);
                    stockModel.b3p = rsm.b3p;
                    stockModel.b4 = Math.Round(rsm.b4 / 100, 0);
                    stockModel.b4p = rsm.b4p;
                    stockModel.b5 = Math.Round(rsm.b5 / 100, 0);
                    stockModel.b5p = rsm.b5p;
                    stockModel.dsn = rsm.dsn;
                    stockModel.Date = rsm.Date;
                    stockModel.Dsm = rsm.dsm;
                    stockModel.s1 = Math.Round(rsm.s1 / 100, 0);
                    stockModel.s1p = rsm.s1p;
                    stockModel.s2 = Math.Round(rsm.s2 / 100, 0);
                    stockModel.s2p = rsm.s2p;
                    stockModel.s3 = Math.Round(rsm.s3 / 100, 0);
                    stockModel.s3p = rsm.s3p;
                    stockModel.s4 = Math.Round(rsm.s4 / 100, 0);
                    stockModel.s4p = rsm.s4p;
                    stockModel.s5 = Math.Round(rsm.s5 / 100, 0);
                    stockModel.s5p = rsm.s5p;
                    stockModel.ST = rsm.st;
                    stockModel.Ytp = rsm.ytp;
                    stockModel.cp = rsm.cp;
                    stockModel.Tp = rsm.tp;
                    stockModel.StockCode = rsm.sd;
                    stockModel.StockName = rsm.sn;
                    stockModel.Time = rsm.Time;
                    stockModel.Tip = rsm.tip;
                    stockModel.Tmp = rsm.tmp;
                    stockModel.UpLimitPrice = rsm.pul;
                    stockModel.DropLimitPrice = rsm.pdl;
                    // A cp of 0 sets both change values to zero instead of measuring them against
                    // ytp.
                    if (rsm.cp == 0)
                    {
                        stockModel.ChangePct = 0;
                        stockModel.Change = 0;
                    }
                    else
                    {
                        // Example: with ytp 10 and cp 11, Change is 1 and ChangePct is (11 - 10) /
                        // 10 * 100 = 10.
                        stockModel.ChangePct = (rsm.cp - rsm.ytp) / rsm.ytp * 100;
                        stockModel.Change = rsm.cp - rsm.ytp;
                    }
                    // Amplitude is computed on both branches as (tmp - tip) as a percent of ytp;
                    // tmp 11.5, tip 9.8 and ytp 10 give 17.
                    stockModel.Amplitude = (rsm.tmp - rsm.tip) / rsm.ytp * 100;
                    // CjlVolume is dsn divided by 100, while dsn itself is stored unscaled.
                    stockModel.CjlVolume = rsm.dsn / 100;
                }
                BySellViewModel.Instance().SetQuotationEntity(stockModel, true);
                PotionViewModel.Instance().SetQuotationEntity(stockModel);
                CommHelper.Instance().SendStoket(stockModel);
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
            }
        }
        public void RevcChangeIndexData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcIndexData, para);
        }
        /// <summary>
        /// Updates the IndexList entry with the same code from an index push, mapping cps to cp, zs
        /// to Ytp, jk to Tp, zd to Tip and zg to Tmp; pushes for codes not in IndexList are
        /// dropped. Unlike the stock quote handler, it notifies no other view model.
        /// </summary>
        private void ExecuteRevcIndexData(object state)
        {
            try
            {
                QuotationEntityIdex data = state as QuotationEntityIdex;
                if (data == null)
                    return;

                StockViewModel stockModel = QuotaTabControlViewModel.Instance().IndexList.FirstOrDefault(x => x.StockCode == data.sd);
                if (stockModel != null)
                {
                    stockModel.cp = data.cps;

                    stockModel.Dsm = data.dsm;
                    // dsn is divided by 100 for the three listed codes and copied unchanged for
                    // every other index.
                    if (data.sd == "399001" || data.sd == "399005" || data.sd == "399006")
                        stockModel.dsn = (data.dsn) / 100;
                    else
                        stockModel.dsn = data.dsn;
                    stockModel.ExchangeCD = data.ed;

                    stockModel.Ytp = data.zs;
                    stockModel.Tp = data.jk;

                    stockModel.StockCode = data.sd;
                    stockModel.StockName = data.sn;
                    stockModel.Time = data.Time;
                    stockModel.Tip = data.zd;
                    stockModel.Tmp = data.zg;

                    // This is the same rule as for stocks: a cps of 0 zeroes both change values;
                    // otherwise, with zs 3000 and cps 3030, Change is 30 and ChangePct is 1.
                    if (data.cps == 0)
                    {
                        stockModel.ChangePct = 0;
                        stockModel.Change = 0;
                    }
                    else
                    {
                        stockModel.ChangePct = (data.cps - data.zs) / data.zs * 100;
                        stockModel.Change = (data.cps - data.zs);
                    }
                }
               
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
            }
        }
        //查询合约
        public void RevcContratBllStockInfoData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcContratBllStockInfoData, para);
        }

        /// <summary>
        /// Marks each returned contract found in Stocks as IsOptionalStock, and adds it to both
        /// OptList collections only if QuotaTabControlViewModel.OptList does not hold it yet;
        /// contracts missing from Stocks are ignored.
        /// </summary>
        private void ExecuteRevcContratBllStockInfoData(object state)
        {
            ResultContractBllModel rsm = state as ResultContractBllModel;
            if (rsm != null)
            {
                if (rsm.errorCode == 0)
                {
                    if (rsm.data != null && rsm.data != null && rsm.data.Count > 0)
                    {
                        foreach (ContractBllModel item in rsm.data)
                        {
                            StockViewModel svm = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == item.contractId);
                            if (svm != null)
                                svm.IsOptionalStock = true;
                            if (svm != null && QuotaTabControlViewModel.Instance().OptList.FirstOrDefault(x => x.StockCode == svm.StockCode) == null)
                            {
                                QuotaTabControlViewModel.Instance().OptList.Add(svm);
                                ZXGForKLineViewModel.Instance().OptList.Add(svm);
                                QuotaTabControlViewModel qm = QuotaTabControlViewModel.Instance();
                                // PositionQuotesSubscribed records the keys subscribed one at a
                                // time, so this path subscribes a stock at most once, even when
                                // the result repeats it.
                                if (!qm.PositionQuotesSubscribed.Contains(svm.ExchangeCD + svm.StockCode))
                                {
                                    ScoketManager.GetInstance().SendSubscribeInfo(1, svm.ExchangeCD + svm.StockCode);
                                    qm.PositionQuotesSubscribed.Add(svm.ExchangeCD + svm.StockCode);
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
        //添加合约
        public void RevcContratAddStockInfoData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcContratAddStockInfoData, para);
        }

        /// <summary>
        /// Appends the stock named by contractId to both OptList collections when it exists in
        /// Stocks. A non-zero errorCode shows the result's message, and a payload of another type
        /// shows a fixed failure message.
        /// </summary>
        private void ExecuteRevcContratAddStockInfoData(object state)
        {
            try
            {
                ResultContractBllModel1 rsm = state as ResultContractBllModel1;
                if (rsm != null)
                {
                    if (rsm.errorCode == 0)
                    {
                        if (rsm.data != null)
                        {
                            StockViewModel svm = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == rsm.data.contractId);
                            if (svm != null)
                            {
                                ZXGForKLineViewModel.Instance().OptList.Add(svm);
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
                    StockMessageBox.Show("添加自选失败", "系统提示");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.ToString());
            }
        }
        //删除合约
        public void RevcContratDelStockInfoData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcContratDelStockInfoData, para);
        }

        /// <summary>
        /// Removes the StockViewModel that Stocks holds for contractId from both OptList
        /// collections; the add and query handlers insert that same instance. Errors are reported
        /// the same way as in the add handler.
        /// </summary>
        private void ExecuteRevcContratDelStockInfoData(object state)
        {
            try
            {
                ResultContractBllModel1 rsm = state as ResultContractBllModel1;
                if (rsm != null)
                {
                    if (rsm.errorCode == 0)
                    {
                        if (rsm.data != null)
                        {
                            StockViewModel svm = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == rsm.data.contractId);
                            if (svm != null)
                            {
                                QuotaTabControlViewModel.Instance().OptList.Remove(svm);
                                ZXGForKLineViewModel.Instance().OptList.Remove(svm);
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
            catch (Exception ex)
            {
                LogHelper.Info(ex.ToString());
            }
        }
    }
}
