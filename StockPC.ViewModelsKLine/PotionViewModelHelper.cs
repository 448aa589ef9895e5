/*
 * Keeps PotionViewModel.Tempall in step with position replies, holding one entry per ContractId,
 * and tracks quote subscriptions for the held stocks. A new position takes its starting
 * CurrentPrice from the matching QuotaTabControlViewModel stock, sends a subscribe request for
 * exchangeId plus contractId, and records that key in PositionQuotesSubscribed. The bulk reply
 * only adds contracts not yet listed; the change reply adds, updates or, on zero volume, removes
 * one entry. Each Revc method posts its payload to the main loop handle, and its Execute method
 * does the work there.
 */
using StockPC.Models;
using StockPC.ViewModelsKLine.ViewModel;
using StockPC.WebScoketKLine;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// 持仓查询帮助类
    /// </summary>
    public class PotionViewModelHelper
    {
        #region 持仓查询方法
        /// <summary>
        /// 持仓查询
        /// </summary>
        /// <param name="para"></param>
        public void RevcPotionData(object para)
        {
            // Hands the bulk position reply to the main loop handle; ExecuteRevcPotionData then
            // runs the update.
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcPotionData, para);
        }
        /// <summary>
        /// 持仓查询
        /// </summary>
        /// <param name="para"></param>
        public void ExecuteRevcPotionData(object para)
        {
            try
            {
                var pm = para as ResultPostionModel;
                if (pm == null)
                {
                    return;
                }
                if (pm.errorCode == 0)
                {
                    if (pm != null && pm.data != null && pm.data.Count > 0)
                    {
                        foreach (var item in pm.data)
                        {
                            // Contracts already in Tempall are skipped without refreshing their
                            // fields; for example, a reply with two contracts, one of them already
                            // listed, adds a single entry.
                            if (PotionViewModel.Instance().Tempall.FirstOrDefault(x => x.ContractId == item.contractId) == null)
                            {
                                PostionModelViewModel position = new PostionModelViewModel(item);
                                PotionViewModel.Instance().Tempall.Add(position);
                                // The price comes from the quote list entry whose StockCode equals
                                // contractId; if no quote is loaded yet, CurrentPrice keeps the
                                // value the constructor gave it.
                                var sv = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == item.contractId);
                                if (sv != null)
                                {
                                    position.CurrentPrice = sv.cp;
                                }
                                // The key is exchangeId and contractId joined with no separator,
                                // and the same string is what PositionQuotesSubscribed stores and
                                // what removal later looks for.
                                ScoketManager.GetInstance().SendSubscribeInfo(1, item.exchangeId + item.contractId);
                                // The Contains check keeps PositionQuotesSubscribed free of
                                // duplicates when several replies name the same contract.
                                if (!QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Contains(item.exchangeId + item.contractId))
                                {
                                    QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Add(item.exchangeId + item.contractId);
                                }
                                if (!QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Contains(item.exchangeId + item.contractId))
                                {
                                    QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Add(item.exchangeId + item.contractId);
                                }
                            }
                        }
                        // RecDoMethod runs once after the batch, and only when the reply carried
                        // at least one position.
                        PotionViewModel.Instance().RecDoMethod();
                    }
                }
                else
                {
                    LogHelper.Info(pm.message);
                    StockMessageBox.Show(pm.message);
                }

            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.ToString());
            }
        }
        #endregion
        #region 持仓修改
        /// <summary>
        /// 持仓修改
        /// </summary>
        /// <param name="para"></param>
        public void RevcSendPotionData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcSendPotionData, para);
        }
        /// <summary>
        /// 持仓修改
        /// </summary>
        /// <param name="para"></param>
        public void ExecuteRevcSendPotionData(object para)
        {
            try
            {
                var pm = para as SendPostionModel;
                if (pm == null)
                {
                    return;
                }
                if (pm.errorCode == 0)
                {
                    if (pm.data != null)
                    {
                        #region 处理持仓方法
                        // A change is matched by ContractId alone, so Tempall holds at most one
                        // entry per contract.
                        PostionModelViewModel item = PotionViewModel.Instance().Tempall.FirstOrDefault(x => x.ContractId == pm.data.contractId);
                        if (item == null)
                        {
                            // A zero-volume push for a contract that is not listed is ignored, so
                            // an empty position is never added.
                            if (pm.data.volume != 0)
                            {
                                PostionModelViewModel position = new PostionModelViewModel(pm.data);
                                var sv = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == pm.data.contractId);
                                if (sv != null)
                                {
                                    position.CurrentPrice = sv.cp;
                                }
                                PotionViewModel.Instance().Tempall.Add(position);
                                //股票行情
                                ScoketManager.GetInstance().SendSubscribeInfo(1, pm.data.exchangeId + pm.data.contractId);
                                if (!QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Contains(pm.data.exchangeId + pm.data.contractId))
                                {
                                    QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Add(pm.data.exchangeId + pm.data.contractId);
                                }
                            }
                        }
                        else
                        {
                            // Volume 0 on a listed contract removes the entry and its
                            // PositionQuotesSubscribed key.
                            if (pm.data.volume == 0)
                            {
                                PotionViewModel.Instance().Tempall.Remove(item);
                                if (QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Contains(pm.data.exchangeId + pm.data.contractId))
                                {
                                    QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Remove(pm.data.exchangeId + pm.data.contractId);
                                }
                                // After removal, the subscribe request is sent again only when the
                                // key is absent from QuotesSubscribed and the contract matches
                                // BySellViewModel's current StockCode.
                                if (!QuotaTabControlViewModel.Instance().QuotesSubscribed.Contains(pm.data.exchangeId + pm.data.contractId) && BySellViewModel.Instance().StockCode == pm.data.contractId)
                                {
                                    ScoketManager.GetInstance().SendSubscribeInfo(1, pm.data.exchangeId + pm.data.contractId);
                                }
                                LogHelper.Info("移除：" + pm.data.contractId + ":" + pm.data.contractName);
                            }
                            else
                            {
                                // A nonzero volume updates the entry in place. ExchangeId is not
                                // among the copied fields, so the key below uses the exchange
                                // stored when the entry was created.
                                LogHelper.Info("修改：" + pm.data.contractId + ":" + pm.data.contractName + "数量:" + pm.data.volume);
                                item.CreateTime = pm.data.createTime;
                                item.OpenCost = pm.data.openCost;
                                item.ContractId = pm.data.contractId;
                                item.ContractName = pm.data.contractName;
                                item.DelegateId = pm.data.delegateId;
                                item.Direction = pm.data.direction;
                                item.FreezeVolume = pm.data.freezeVolume;
                                item.PositionCode = pm.data.positionCode;
                                item.PositionId = pm.data.positionId;
                                item.Price = pm.data.price;
                                item.CanSellVolume = pm.data.ableSellVolume;
                                item.Volume = pm.data.volume;
                                item.AveragePrice = pm.data.averagePrice;
                                var sv = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == item.ContractId);
                                if (sv != null)
                                {
                                    item.CurrentPrice = sv.cp;
                                }
                                // Only the key is recorded here; unlike the new-position path, no
                                // subscribe request is sent for an existing entry.
                                if (!QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Contains(item.ExchangeId + item.ContractId))
                                {
                                    QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Add(item.ExchangeId + item.ContractId);
                                }
                            }
                        }
                        #endregion
                    }
                    // RecDoMethod runs on every success reply, even when data is null or nothing
                    // changed.
                    PotionViewModel.Instance().RecDoMethod();
                }
                else
                {
                    LogHelper.Info(pm.message);
                    StockMessageBox.Show(pm.message);
                }

            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.ToString());
            }
        }
        #endregion
    }
}
