using StockPC.Models;
using StockPC.Models.Response;
using StockPC.ViewModelsKLine.Common;
using StockPC.ViewModelsKLine.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace StockPC.ViewModelsKLine
{
    public class TradeViewModelHelper
    {
        public void RevcOrderData(Object para)
        {
            // Posted to the main loop so Trades is changed only on the UI thread.
            AppUtils.GetInstance().getMainLoopHandle().Post(new System.Threading.SendOrPostCallback(ExecuteRevcOrderData), para);
        }

        /// <summary>
        /// Handles a full trade reply; trades are appended in dealTime order without checking for
        /// existing TradeIds, so a repeated reply adds duplicate rows.
        /// </summary>
        public void ExecuteRevcOrderData(Object para)
        {
            try
            {
                ResultTradeModel pm = para as ResultTradeModel;
                if (pm == null)
                {
                    return;
                }

                if (pm.errorCode == 0)
                {
                    if (pm != null && pm.data != null && pm.data.Count > 0)
                    {
                        foreach (var item in pm.data.OrderBy(x=>x.dealTime))
                        {
                            TradeViewModel.Instance().Trades.Add(new TradeModelViewModel(item));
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

        public void RevcSendTrderData(Object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(new System.Threading.SendOrPostCallback(ExecuteRevcSenTraderData), para);
        }

        /// <summary>
        /// Applies one pushed trade: volume above 0 updates or adds by TradeId, otherwise the
        /// matching row is removed; then a trade alert is raised.
        /// </summary>
        public void ExecuteRevcSenTraderData(Object para)
        {
            try
            {
                SentTradeModel pm = para as SentTradeModel;
                if (pm == null)
                {
                    return;
                }

                if (pm.errorCode == 0)
                {
                    if (pm.data != null)
                    {
                        // Only trades dated today by local clock are shown; a deal from another
                        // day is dropped before any change or alert. An unparsable dealTime throws
                        // and is only logged.
                        if(Convert.ToDateTime(pm.data.dealTime).ToString("yyyy-MM-dd")!=DateTime.Now.ToString("yyyy-MM-dd"))
                        return;

                        TradeModelViewModel model = TradeViewModel.Instance().Trades.FirstOrDefault(x => x.TradeId == pm.data.tradeId);

                        if (pm.data.volume > 0)
                        {
                            if (model != null)
                            {
                                model.Price = pm.data.price;
                                model.StampFee = pm.data.stampFee;
                                model.TotalPrice = pm.data.totalPrice;
                                model.Volume = pm.data.volume;
                                model.TransferFee = pm.data.transferFee;
                                model.InfoMatchFee = pm.data.infoMatchFee;
                                model.CommissionFee = pm.data.commissionFee;
                                model.Children = pm.data.children;
                                model.CloseProfit = pm.data.closeProfit;
                            }
                            else
                            {
                                TradeViewModel.Instance().Trades.Add(new TradeModelViewModel(pm.data));
                            }

                        }
                        else
                        {
                            // When no row matches, model is null and Remove simply returns false.
                            TradeViewModel.Instance().Trades.Remove(model);
                        }
                    
                        string direction = null;
                        // Any direction other than 1 is shown as a sell.
                        if (pm.data.direction == 1)
                        {
                            direction = "买入";
                        }
                        else
                        {
                            direction = "卖出";
                        }

                        string str = pm.data.contractName + "    " + pm.data.contractId + Environment.NewLine + "以" + pm.data.price + "    " + direction + "    " + pm.data.volume + "股";

                        // The alert is raised for removals as well as adds and updates.
                        CommHelper.Instance().DoTradeHandelEvent(0, 2, str);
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
