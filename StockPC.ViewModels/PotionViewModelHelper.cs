/*
 * Applies position data from server replies to the position list held by PotionViewModel, and
 * keeps QuotaTabControlViewModel's set of position quote keys and the quote subscriptions in step
 * with it. Each Revc method hands its payload and the matching Execute method to the main loop
 * handle's Post; the Execute method does the work when it runs there. ExecuteRevcPotionData adds
 * positions from a full list reply. ExecuteRevcSendPotionData applies a single position change by
 * adding, updating or removing one row. Rows are matched by contract id alone, while quote keys
 * are the exchange id followed directly by the contract id.
 */
using MicroMvvm;
using Newtonsoft.Json;
using StockPC.Models;
using StockPC.ViewModels.ViewModel;
using StockPC.WebScoket;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace StockPC.ViewModels
{
    public class PotionViewModelHelper
    {
        /// <summary>
        /// Entry point for a full position list reply; it does no work itself.
        /// </summary>
        public void RevcPotionData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcPotionData, para);
        }

        public void ExecuteRevcPotionData(object para)
        {
            try
            {
                // A payload of any other type, or null, is dropped without notice.
                ResultPostionModel responseMessageContent = para as ResultPostionModel;
                if (responseMessageContent == null)
                {
                    return;
                }

                // A nonzero errorCode means the server message is logged and shown to the user,
                // and the list is left untouched.
                if (responseMessageContent.errorCode == 0)
                {
                    if (responseMessageContent != null && responseMessageContent.data != null && responseMessageContent.data.Count > 0)
                    {
                        // A position already listed for the same contract id is skipped, so a
                        // repeated reply adds nothing and does not refresh existing rows.
                        foreach (PostionModel item in responseMessageContent.data)
                        {
                            if (PotionViewModel.Instance().Potions.Where(x => x.ContractId == item.contractId).FirstOrDefault() == null)
                            {
                                PostionModelViewModel position = new PostionModelViewModel(item);
                                PotionViewModel.Instance().Potions.Add(position);
                                // Seeds the current price from the quote list when that stock is
                                // loaded; otherwise CurrentPrice stays as the row's constructor
                                // left it.
                                StockViewModel sq = QuotaTabControlViewModel.Instance().Stocks.Where(x => x.StockCode == item.contractId).FirstOrDefault();
                                if (sq != null)
                                {
                                    position.CurrentPrice = sq.cp;
                                }
                                // Sends subscribe code 1 for the key and records the key; for
                                // example, exchange "X" and contract "123" give "X123". The
                                // Contains check means the key is stored at most once.
                                ScoketManager.GetInstance().SendSubscribeInfo(1, item.exchangeId + item.contractId);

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

                    }
                }
                else
                {
                    LogHelper.Info(responseMessageContent.message);
                    StockMessageBox.Show(responseMessageContent.message);

                }



            }
            catch (Exception ex)
            {
                // Any exception is only logged; rows added before the failure stay in the list.
                LogHelper.Info(ex.ToString());
            }

        }
        /// <summary>
        /// Entry point for a single position change pushed by the server.
        /// </summary>
        public void RevcSendPotionData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcSendPotionData, para);
        }

        public void ExecuteRevcSendPotionData(object para)
        {
            try
            {
                SendPostionModel responseMessageContent = para as SendPostionModel;
                if (responseMessageContent == null)
                {
                    return;
                }

                if (responseMessageContent.errorCode == 0)
                {
                    if (responseMessageContent.data != null)
                    {
                        // This lookup picks the branch. An unknown contract with volume 0 is
                        // ignored, an unknown contract with volume adds a row, a known contract
                        // with volume 0 removes its row, and a known contract with volume updates
                        // its row in place.
                        var temp = PotionViewModel.Instance().Potions.Where(x => x.ContractId == responseMessageContent.data.contractId).FirstOrDefault();
                        if (temp == null)
                        {
                            if (responseMessageContent.data.volume != 0)
                            {
                                // New row: it is priced from the quote list when available, then
                                // added, subscribed with code 1, and recorded by its key.
                                PostionModelViewModel position = new PostionModelViewModel(responseMessageContent.data);
                                StockViewModel sq = QuotaTabControlViewModel.Instance().Stocks.Where(x => x.StockCode == responseMessageContent.data.contractId).FirstOrDefault();
                                if (sq != null)
                                {
                                    position.CurrentPrice = sq.cp;
                                }
                                PotionViewModel.Instance().Potions.Add(position);
                                ScoketManager.GetInstance().SendSubscribeInfo(1, responseMessageContent.data.exchangeId + responseMessageContent.data.contractId);



                                if (!QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Contains(responseMessageContent.data.exchangeId + responseMessageContent.data.contractId))
                                {
                                    QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Add(responseMessageContent.data.exchangeId + responseMessageContent.data.contractId);
                                }
                            }
                        }
                        else
                        {
                            if (responseMessageContent.data.volume == 0)
                            {
                                // Closed position: the row and its key in PositionQuotesSubscribed
                                // are removed. No code 2 call is sent for a contract that
                                // QuotesSubscribed still lists.
                                PotionViewModel.Instance().Potions.Remove(temp);


                                if (QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Contains(responseMessageContent.data.exchangeId + responseMessageContent.data.contractId))
                                {
                                    QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Remove(responseMessageContent.data.exchangeId + responseMessageContent.data.contractId);
                                }

                                if (!QuotaTabControlViewModel.Instance().QuotesSubscribed.Contains(responseMessageContent.data.exchangeId + responseMessageContent.data.contractId))
                                {                          
                                ScoketManager.GetInstance().SendSubscribeInfo(2, responseMessageContent.data.exchangeId + responseMessageContent.data.contractId);                                
                                }

                                LogHelper.Info("移除：" + responseMessageContent.data.contractId + ":" + responseMessageContent.data.contractName);
                            }
                            else
                            {
                                LogHelper.Info("修改：" + responseMessageContent.data.contractId + ":" + responseMessageContent.data.contractName + "数量:" + responseMessageContent.data.volume);
                                // The existing row is overwritten field by field, so anything
                                // bound to it sees the new values without the row being replaced.
                                // ExchangeId is not among these fields and keeps its earlier
                                // value.
                                temp.CreateTime = responseMessageContent.data.createTime;
                                temp.OpenCost = responseMessageContent.data.openCost;
                                temp.ContractId = responseMessageContent.data.contractId;
                                temp.ContractName = responseMessageContent.data.contractName;
                                temp.DelegateId = responseMessageContent.data.delegateId;
                                temp.Direction = responseMessageContent.data.direction;
                                temp.FreezeVolume = responseMessageContent.data.freezeVolume;
                                temp.PositionCode = responseMessageContent.data.positionCode;
                                temp.PositionId = responseMessageContent.data.positionId;
                                temp.Price = responseMessageContent.data.price;
                                temp.CanSellVolume = responseMessageContent.data.ableSellVolume;
                                temp.Volume = responseMessageContent.data.volume;
                                temp.AveragePrice = responseMessageContent.data.averagePrice;

                                // The price lookup uses the just-assigned ContractId, which equals
                                // the id the row was found by.
                                StockViewModel sq = QuotaTabControlViewModel.Instance().Stocks.Where(x => x.StockCode == temp.ContractId).FirstOrDefault();
                                if (sq != null)
                                {
                                    temp.CurrentPrice = sq.cp;
                                }

                                // Only the key is recorded here; unlike the add paths, no
                                // subscribe call is sent.
                                if (!QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Contains(temp.ExchangeId + temp.ContractId))
                                {

                                    QuotaTabControlViewModel.Instance().PositionQuotesSubscribed.Add(temp.ExchangeId + temp.ContractId);
                                }
                            }            
                        }
                    }
                }
                else
                {

                    // Error reply: the server message is logged and shown, and no row changes.
                    LogHelper.Info(responseMessageContent.message);
                    StockMessageBox.Show(responseMessageContent.message);
                }



            }
            catch (Exception ex)
            {
                // Any exception is only logged; changes made before it stay applied.
                LogHelper.Info(ex.ToString());
            }
        }
    }


}
