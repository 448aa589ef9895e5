/*
 * Fills TradeViewModel.Tempall with the day's trades and turns each trade push into a user notice.
 * The bulk reply appends trades in dealTime order. The push reply updates the entry with the same
 * TradeId, adds a new one, or removes it when volume is not positive, then builds a text notice
 * and passes it to CommHelper. Both Revc methods post their payload to the main loop handle before
 * the Execute method runs.
 */
using StockPC.Models;
using StockPC.ViewModelsKLine.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace StockPC.ViewModelsKLine
{
    public class TradeViewModelHelper
    {
        #region 成交查询方法
        /// <summary>
        /// 成交查询
        /// </summary>
        /// <param name="para"></param>
        public void RevcOrderData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcOrderData, para);
        }
        /// <summary>
        /// 成交查询
        /// </summary>
        /// <param name="para"></param>
        public void ExecuteRevcOrderData(object para)
        {
            try
            {
                var pm = para as ResultTradeModel;
                if (pm == null)
                {
                    return;
                }
                if (pm.errorCode == 0)
                {
                    if (pm != null && pm.data != null && pm.data.Count > 0)
                    {
                        // Trades are appended oldest first by dealTime with no TradeId check, and
                        // RecDoMethod runs once after the batch.
                        foreach (var item in pm.data.OrderBy(x => x.dealTime))
                        {
                            ViewModel.TradeModelViewModel trade = new ViewModel.TradeModelViewModel(item);
                            ViewModel.TradeViewModel.Instance().Tempall.Add(trade);
                        }
                        ViewModel.TradeViewModel.Instance().RecDoMethod();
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
        #region 成交修改

        /// <summary>
        /// 成交查询发送委托推送
        /// </summary>
        /// <param name="para"></param>
        public void RevcSendTrderData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcSenTraderData, para);
        }
        /// <summary>
        /// 成交查询发送委托推送
        /// </summary>
        /// <param name="para"></param>
        public void ExecuteRevcSenTraderData(object para)
        {
            try
            {
                var pm = para as SentTradeModel;
                if (pm == null)
                {
                    return;
                }
                if (pm.errorCode == 0)
                {
                    if (pm.data != null)
                    {
                        // Pushes dealt on an earlier day are dropped by comparing yyyy-MM-dd
                        // strings of dealTime and the local clock, and no notice is raised for
                        // them.
                        if (Convert.ToDateTime(pm.data.dealTime).ToString("yyyy-MM-dd") != DateTime.Now.ToString("yyyy-MM-dd"))
                        {
                            return;
                        }
                        #region 处理成交
                        // item is the existing entry with the same TradeId, or null for the first
                        // push of that trade.
                        var item = TradeViewModel.Instance().Tempall.FirstOrDefault(x => x.TradeId == pm.data.tradeId);
                        if (pm.data.volume > 0)
                        {
                            // An in-place update changes prices, fees, volume, Children and
                            // CloseProfit without calling RecDoMethod; adding a new entry does
                            // call it.
                            if (item != null)
                            {
                                item.Price = pm.data.price;
                                item.StampFee = pm.data.stampFee;
                                item.TotalPrice = pm.data.totalPrice;
                                item.Volume = pm.data.volume;
                                item.TransferFee = pm.data.transferFee;
                                item.InfoMatchFee = pm.data.infoMatchFee;
                                item.CommissionFee = pm.data.commissionFee;
                                item.Children = pm.data.children;
                                item.CloseProfit = pm.data.closeProfit;
                            }
                            else
                            {
                                TradeViewModel.Instance().Tempall.Add(new TradeModelViewModel(pm.data));
                                TradeViewModel.Instance().RecDoMethod();
                            }
                        }
                        else
                        {
                            // A volume of zero or less removes the matching entry and refreshes
                            // the list.
                            TradeViewModel.Instance().Tempall.Remove(item);
                            TradeViewModel.Instance().RecDoMethod();
                        }
                        #endregion
                        string direction = null;
                        // direction 1 is labelled a buy; every other value is labelled a sell.
                        if (pm.data.direction == 1)
                        {
                            direction = "买入";
                        }
                        else
                        {
                            direction = "卖出";
                        }
                        // The first line holds name and code, and the second holds price, side and
                        // volume; for example, price 10.5 and volume 200 give a second line with
                        // 10.5, the side, then 200 and the share unit.
                        string message = (pm.data.contractName) + "    " + (pm.data.contractId) + Environment.NewLine + "以" + (pm.data.price) + "    " + direction + "    " + (pm.data.volume) + "股";
                        // The notice is raised for every accepted push, including the removal
                        // path, and uses the push's own price and volume.
                        CommHelper.Instance().DoTradeHandelEvent(0, 2, message);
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
    }
}
