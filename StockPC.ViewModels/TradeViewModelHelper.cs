/*
 * Applies trade data from server replies to the trade list held by TradeViewModel. Each Revc
 * method hands its payload and the matching Execute method to the main loop handle's Post, and the
 * Execute method does the work. ExecuteRevcOrderData appends a list of trades.
 * ExecuteRevcSenTraderData applies one trade change matched by trade id and then raises a trade
 * notice through CommHelper.
 */
using MicroMvvm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StockPC.Models;
using StockPC.ViewModels.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Utilities;

namespace StockPC.ViewModels
{
    public class TradeViewModelHelper
    {
        public void RevcOrderData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcOrderData, para);
        }

        public void ExecuteRevcOrderData(object para)
        {
            try
            {
                // Payloads of another type, or null, are ignored; a nonzero errorCode is logged
                // and shown instead of applied.
                ResultTradeModel responseMessageContent = para as ResultTradeModel;
                if (responseMessageContent == null)
                {
                    return;
                }

                if (responseMessageContent.errorCode == 0)
                {
                    if (responseMessageContent != null && responseMessageContent.data != null && responseMessageContent.data.Count > 0)
                    {
                        // Items are appended in ascending dealTime order, after any trades already
                        // in the list.
                        foreach (TradeInfo item in responseMessageContent.data.OrderBy(x=>x.dealTime))
                        {

                            TradeViewModel.Instance().Trades.Add(new TradeModelViewModel(item));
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
                LogHelper.Info(ex.ToString());
            }
        }


        public void RevcSendTrderData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcSenTraderData, para);
        }

        public void ExecuteRevcSenTraderData(object para)
        {
            try
            {
                SentTradeModel responseMessageContent = para as SentTradeModel;
                if (responseMessageContent == null)
                {
                    return;
                }

                if (responseMessageContent.errorCode == 0)
                {
                    if (responseMessageContent != null && responseMessageContent.data != null)
                    {

                        // Lookup by trade id; trade is null when the id is not yet listed.
                        var trade = TradeViewModel.Instance().Trades.Where(x => x.TradeId == responseMessageContent.data.tradeId).FirstOrDefault();

                        // A positive volume updates the matching row in place, or adds a new row
                        // when none matches; zero or negative volume removes the matching row.
                        if (responseMessageContent.data.volume > 0)
                        {
                            if (trade != null)
                            {
                                trade.Price = responseMessageContent.data.price;
                                trade.StampFee = responseMessageContent.data.stampFee;
                                trade.TotalPrice = responseMessageContent.data.totalPrice;
                                trade.Volume = responseMessageContent.data.volume;
                                trade.TransferFee = responseMessageContent.data.transferFee;
                                trade.InfoMatchFee = responseMessageContent.data.infoMatchFee;
                                trade.CommissionFee = responseMessageContent.data.commissionFee;
                                trade.Children = responseMessageContent.data.children;
                                trade.CloseProfit = responseMessageContent.data.closeProfit;                            
                            }
                            else
                            {
                                TradeViewModel.Instance().Trades.Add(new TradeModelViewModel(responseMessageContent.data));
                            }
                        }
                        else
                        {
                            TradeViewModel.Instance().Trades.Remove(trade);
                        }

                        // A direction of 1 picks the first label; every other value, 0 included,
                        // picks the second.
                        string msg = null;

                        if (responseMessageContent.data.direction == 1)
                        {
                            msg = "买入";
                        }
                        else
                        {
                            msg = "卖出";
                        }

                        // Notice text: contract name and id on the first line, then the price, the
                        // direction label and the volume. For example, price 10.5 and volume 200
                        // put 10.5 after the leading literal and 200 before the trailing one.
                        string value = responseMessageContent.data.contractName + "    " + responseMessageContent.data.contractId + Environment.NewLine + "以" + responseMessageContent.data.price + "    " + msg + "    "
               + responseMessageContent.data.volume + "股";

                        // The notice is raised on every successful change, including a removal,
                        // with the codes 0 and 2 passed as they are.
                        CommHelper.Instance().DoTradeHandelEvent(0, 2, value);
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
                // Any exception is only logged, so a failure after the list change leaves that
                // change in place without a notice.
                LogHelper.Info(ex.ToString());
            }
        }
    }


}
