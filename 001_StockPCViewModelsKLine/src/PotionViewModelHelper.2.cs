using StockPC.Models;
using StockPC.ViewModelsKLine;
using StockPC.ViewModelsKLine.ViewModel;
using StockPC.WebScoketKLine;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace StockPC.ViewModelsKLine
{
    public class PotionViewModelHelper
    {
        public void RevcPotionData(Object para)
        {
            // Replies arrive off the UI thread; posting to the main loop keeps every change to the
            // bound Potions collection on the thread that owns it.
            AppUtils.GetInstance().getMainLoopHandle().Post(new System.Threading.SendOrPostCallback(ExecuteRevcPotionData), para);
        }

        /// <summary>
        /// Handles a full holdings reply: adds only contracts not already listed, so a repeated
        /// reply never duplicates a row, and existing rows are left as they are.
        /// </summary>
        public void ExecuteRevcPotionData(Object para)
        {
            try
            {
                ResultPostionModel pm = para as ResultPostionModel;
                if (pm == null)
                {
                    return;
                }

                // A nonzero errorCode shows the server message and changes nothing; an empty or
                // null data list is a no-op.
                if (pm.errorCode == 0)
                {
                    if (pm != null && pm.data != null && pm.data.Count > 0)
                    {
                        foreach (PostionModel item in pm.data)
                        {
                            // Rows are matched by contract id alone, so two holdings with the same
                            // contract id on different exchanges collapse into one row.
                            if (PotionViewModel.Instance().Potions.FirstOrDefault(x => x.ContractId == item.contractId) == null)
                            {
                                PostionModelViewModel model = new PostionModelViewModel(item);
                                PotionViewModel.Instance().Potions.Add(model);

                                // Seeds the current price from the quote list so the row has a
                                // price before the first pushed quote arrives.
                                StockViewModel sv = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == item.contractId);
                                if (sv != null)
                                    model.CurrentPrice = sv.cp;

                                // Subscribes by exchange id followed by contract id; the same
                                // concatenated key is the one recorded in PositionQuotesSubscribed
                                // and later used to unsubscribe.
                                ScoketManager.GetInstance().SendSubscribeInfo(1, item.exchangeId + item.contractId);//订阅持仓的行情

                                if (!QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Contains(item.exchangeId + item.contractId))
                                    QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Add(item.exchangeId + item.contractId);//添加K线的持仓代码

                                // Repeats the check above with the same key, so after the first
                                // add it is always false.
                                if (!QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Contains(item.exchangeId + item.contractId))
                                    QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Add(item.exchangeId + item.contractId);//普通行情的添加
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
            catch (Exception ex)
            {
                // Any exception is only logged, so a failing item stops the loop and later items
                // in the same reply are not added.
                LogHelper.Info(ex.ToString());
            }
        }

        //推送的持仓
        public void RevcSendPotionData(Object para)
        {
            // Pushed holding changes are also posted to the main loop for the same threading
            // reason as full replies.
            AppUtils.GetInstance().getMainLoopHandle().Post(new System.Threading.SendOrPostCallback(ExecuteRevcSendPotionData), para);
        }

        /// <summary>
        /// Applies one pushed holding: unknown with volume 0 is ignored, unknown with volume adds a
        /// row, known with volume 0 removes it, otherwise the row is updated in place.
        /// </summary>
        public void ExecuteRevcSendPotionData(Object para)
        {
            try
            {
                SendPostionModel pm = para as SendPostionModel;
                if (pm == null)
                {
                    return;
                }
                if (pm.errorCode == 0)
                {
                    if (pm.data != null)
                    {
                        // Lookup is by contract id only, matching the rule used for full replies.
                        PostionModelViewModel model = PotionViewModel.Instance().Potions.FirstOrDefault(x => x.ContractId == pm.data.contractId);

                        if (model == null)
                        {
                            if (pm.data.volume != 0)
                            {
                                PostionModelViewModel tempModel = new PostionModelViewModel(pm.data);
                                StockViewModel sv = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == pm.data.contractId);
                                if (sv != null)
                                    tempModel.CurrentPrice = sv.cp;

                                PotionViewModel.Instance().Potions.Add(tempModel);

                                ScoketManager.GetInstance().SendSubscribeInfo(1, pm.data.exchangeId + pm.data.contractId);//订阅持仓的行情

                                if (!QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Contains(pm.data.exchangeId + pm.data.contractId))
                                    QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Add(pm.data.exchangeId + pm.data.contractId);//普通行情的添加
                            }
                        }
                        else
                        {
                            if (pm.data.volume == 0)
                            {
                                PotionViewModel.Instance().Potions.Remove(model);
                                //行情删除
                                if (QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Contains(pm.data.exchangeId + pm.data.contractId))
                                    QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Remove(pm.data.exchangeId + pm.data.contractId);

                                // The quote is unsubscribed only when the normal quote list does
                                // not also hold this key, so a stock still watched elsewhere keeps
                                // its feed.
                                if (!QuotaTabControlViewModel.Instance().QuotesSubscribed.Contains(pm.data.exchangeId + pm.data.contractId))
                                    ScoketManager.GetInstance().SendSubscribeInfo(2, pm.data.exchangeId + pm.data.contractId);//取消订阅持仓的行情

                                LogHelper.Info("移除：" + pm.data.contractId + ":" + pm.data.contractName);
                            }
                            else
                            {
                                LogHelper.Info("修改：" + pm.data.contractId + ":" + pm.data.contractName+"数量:"+pm.data.volume);
                                model.CreateTime = pm.data.createTime;
                                model.OpenCost = pm.data.openCost;
                                // ContractId is overwritten with the same value it was matched on;
                                // ExchangeId is never updated here, so the key built below uses
                                // the exchange stored when the row was created.
                                model.ContractId = pm.data.contractId;
                                model.ContractName = pm.data.contractName;
                                model.DelegateId = pm.data.delegateId;
                                model.Direction = pm.data.direction;
                                model.FreezeVolume = pm.data.freezeVolume;
                                model.PositionCode = pm.data.positionCode;
                                model.PositionId = pm.data.positionId;
                                model.Price = pm.data.price;
                                model.CanSellVolume = pm.data.ableSellVolume;
                                model.Volume = pm.data.volume;
                                model.AveragePrice = pm.data.averagePrice;

                                StockViewModel sv = QuotaTabControlViewModel.Instance().Stocks.FirstOrDefault(x => x.StockCode == model.ContractId);
                                if (sv != null)
                                    model.CurrentPrice = sv.cp;

                                // No subscribe request is sent on update; this only re-records the
                                // key in case it was missing.
                                if (!QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Contains(model.ExchangeId + model.ContractId))
                                    QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Add(model.ExchangeId + model.ContractId);//添加K线的持仓代码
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
            catch (Exception ex)
            {
                LogHelper.Info(ex.ToString());
            }
        }
    }
}
