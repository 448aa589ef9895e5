/*
 * Turns order replies pushed by the trading server into entries of the shared OrderViewModel.
 * Tempall holds every order shown, and CannelOrders holds those whose state is UnDeal, PartDeal or
 * Commit. Each public Revc method only posts its payload to the main loop handle, and the matching
 * Execute method does the work there, so all list changes go through that loop. The bulk reply
 * appends a sorted batch, the single-order reply appends one of today's orders, and the cancel and
 * send replies find an existing entry by DelegateId and copy the new fields onto it. Failed
 * replies are logged, and every handler except the bulk one also shows them to the user; any
 * exception is caught and logged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StockPC.Models;
using StockPC.ViewModelsKLine.Comm;
using StockPC.ViewModelsKLine.Enum;
using StockPC.ViewModelsKLine.ViewModel;
using StockPC.WebScoketKLine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Utilities;

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// 委托单帮助类
    /// </summary>
    public class OrderViewModelHelper
    {
        #region 委托查询方法
        /// <summary>
        /// 委托查询
        /// </summary>
        /// <param name="para"></param>
        public void RevcOrderData(object para)
        {
            // Entry point for the bulk reply: it only hands para to the main loop handle's Post,
            // and ExecuteRevcOrderData does the parsing and list updates when that loop runs it.
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcOrderData, para);
        }
        /// <summary>
        /// 执行委托查询所有历史委托单
        /// </summary>
        /// <param name="para"></param>
        public void ExecuteRevcOrderData(object para)
        {
            try
            {
                // A payload of any other type, or null, makes the as-cast yield null, and the
                // reply is ignored without logging.
                var pm = para as ResultOrderInfoModel;
                if (pm == null)
                {
                    return;
                }
                // errorCode 0 marks success; any other value is only logged here, with no message
                // box, unlike the other handlers.
                if (pm.errorCode == 0)
                {
                    if (pm != null && pm.data != null && pm.data.Count > 0)
                    {
                        // Sorting by createTime appends orders oldest first, so orders made at
                        // 09:31 and 09:30 are added as 09:30, then 09:31. There is no check
                        // against entries already in Tempall, so a repeated reply adds the same
                        // orders again.
                        foreach (var item in (pm.data).OrderBy(x => x.createTime))
                        {
                            if (item != null)
                            {
                                // The same wrapper object goes into both lists, so a later field
                                // update made through Tempall also shows in CannelOrders.
                                OrderModelViewModel order = new OrderModelViewModel(item);
                                OrderViewModel.Instance().Tempall.Add(order);
                                if (EnumData.CanCancel(item.state))
                                {
                                    OrderViewModel.Instance().CannelOrders.Add(order);
                                }
                            }
                        }
                        // RecDoMethod runs once after the whole batch rather than per order, and
                        // only when at least one order arrived; an empty data list leaves the view
                        // untouched.
                        OrderViewModel.Instance().RecDoMethod();
                    }
                }
                else
                {
                    LogHelper.Info(pm.message);
                }

            }
            catch (Exception ex)
            {
                // An exception thrown mid-loop stops the rest of the batch; orders already added
                // stay in both lists, and RecDoMethod is not called.
                LogHelper.Info(ex.ToString());
            }
        }
        #endregion
        #region 委托查询所有(当天的委托单)
        /// <summary>
        /// 委托查询所有(当天的委托单)
        /// </summary>
        /// <param name="para"></param>
        public void RevcDownOrderData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcDownOrderData, para);
        }
        /// <summary>
        /// 执行委托查询所有(当天的委托单)
        /// </summary>
        /// <param name="para"></param>
        public void ExecuteRevcDownOrderData(object para)
        {
            try
            {
                var pm = para as ResultOrderModel;
                if (pm == null)
                {
                    return;
                }
                if (pm.errorCode == 0)
                {
                    if (pm.data != null)
                    {
                        // Only orders created today by the local clock are kept. createTime and
                        // DateTime.Now are both formatted as yyyy-MM-dd and compared as strings,
                        // so an order from an earlier day returns here without touching any list.
                        // A createTime that Convert.ToDateTime cannot read throws and is logged by
                        // the catch below.
                        if (Convert.ToDateTime(pm.data.createTime).ToString("yyyy-MM-dd") != DateTime.Now.ToString("yyyy-MM-dd"))
                        {
                            return;
                        }
                        #region 没毛病的代码
                        OrderModelViewModel order = new OrderModelViewModel(pm.data);
                        OrderViewModel.Instance().Tempall.Add(order);
                        if (EnumData.CanCancel(pm.data.state))
                        {
                            OrderViewModel.Instance().CannelOrders.Add(order);
                        }
                        OrderViewModel.Instance().RecDoMethod();
                        // ServerHelper.GuidString acts as a one-shot flag: when it holds a value,
                        // it is cleared before the notice is shown, so only the first reply after
                        // it was set shows the confirmation.
                        if (!string.IsNullOrEmpty(ServerHelper.GuidString))
                        {
                            ServerHelper.GuidString = null;
                            StockMessageBox.Show("委托已提交！");
                        }
                        #endregion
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
        #region 委托查询撤单
        /// <summary>
        /// 委托查询撤单
        /// </summary>
        /// <param name="para"></param>
        public void RevcCannelOrderData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcCannelOrderData, para);
        }
        /// <summary>
        /// 执行委托查询撤单
        /// </summary>
        /// <param name="para"></param>
        public void ExecuteRevcCannelOrderData(object para)
        {
            try
            {

                var pm = para as ResultOrderModel;
                if (pm == null)
                {
                    return;
                }
                if (pm.errorCode == 0)
                {
                    #region 处理委托单变化
                    if (pm.data != null)
                    {
                        // The reply is matched to an existing order by DelegateId; when none is
                        // found, no fields change, but the confirmation below can still be shown.
                        OrderModelViewModel item = OrderViewModel.Instance().Tempall.FirstOrDefault(x => x.DelegateId == pm.data.delegateId);
                        if (item != null)
                        {
                            // Fields are copied in place rather than replacing the wrapper, so the
                            // shared object in CannelOrders sees the new values; a state outside
                            // UnDeal, PartDeal and Commit, such as cancelled, takes it out of
                            // CannelOrders.
                            item.CancelVolume = pm.data.cancelVolume;
                            item.ContractId = pm.data.contractId;
                            item.ContractName = pm.data.contractName;
                            item.CreateTime = pm.data.createTime;
                            item.DelegateCode = pm.data.delegateCode;
                            item.EffectVolume = pm.data.effectVolume;
                            item.Direction = pm.data.direction;
                            item.ExchangeId = pm.data.exchangeId;
                            item.FailMessage = pm.data.failMessage;
                            item.FreezeFund = pm.data.freezeFund;
                            item.Price = pm.data.price;
                            item.PriceType = pm.data.priceType;
                            item.Remark = pm.data.remark;
                            item.State = pm.data.state;
                            item.UpdateTime = pm.data.updateTime;
                            item.Volume = pm.data.volume;
                            item.StateName = pm.data.stateName;
                            if (!EnumData.CanCancel(item.State))
                            {
                                OrderViewModel.Instance().CannelOrders.Remove(item);
                            }
                        }
                        #endregion
                    }
                    // This check sits outside the data check, so a success reply with null data
                    // still clears GuidString and shows the notice.
                    if (!string.IsNullOrEmpty(ServerHelper.GuidString))
                    {
                        ServerHelper.GuidString = null;
                        StockMessageBox.Show("撤单已提交！");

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
        #region 委托查询发送委托
        /// <summary>
        /// 委托查询发送委托
        /// </summary>
        /// <param name="para"></param>
        public void RevcSendOrderData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcSendOrderData, para);
        }
        /// <summary>
        /// 执行委托查询发送委托
        /// </summary>
        /// <param name="para"></param>
        public void ExecuteRevcSendOrderData(object para)
        {
            try
            {
                var pm = para as ResultOrderModel;
                if (pm == null)
                {
                    return;
                }
                if (pm.errorCode == 0)
                {
                    if (pm.data != null)
                    {
                        if (Convert.ToDateTime(pm.data.createTime).ToString("yyyy-MM-dd") != DateTime.Now.ToString("yyyy-MM-dd"))
                        {
                            return;
                        }
                        #region 处理委托单变化
                        // The Tempall entry found by DelegateId gets the new fields; an order
                        // missing from Tempall is not added here, and item stays null for the
                        // steps below.
                        OrderModelViewModel item = OrderViewModel.Instance().Tempall.FirstOrDefault(x => x.DelegateId == pm.data.delegateId);
                        if (item != null)
                        {
                            item.CancelVolume = pm.data.cancelVolume;
                            item.ContractId = pm.data.contractId;
                            item.ContractName = pm.data.contractName;
                            item.CreateTime = pm.data.createTime;
                            item.DelegateCode = pm.data.delegateCode;
                            item.EffectVolume = pm.data.effectVolume;
                            item.Direction = pm.data.direction;
                            item.ExchangeId = pm.data.exchangeId;
                            item.FailMessage = pm.data.failMessage;
                            item.FreezeFund = pm.data.freezeFund;
                            item.Price = pm.data.price;
                            item.PriceType = pm.data.priceType;
                            item.Remark = pm.data.remark;
                            item.State = pm.data.state;
                            item.UpdateTime = pm.data.updateTime;
                            item.Volume = pm.data.volume;
                            item.StateName = pm.data.stateName;
                        }
                        #endregion
                        // listed is the order's entry in CannelOrders, if any, before the new
                        // state adjusts its membership.
                        OrderModelViewModel listed = OrderViewModel.Instance().CannelOrders.FirstOrDefault(x => x.DelegateId == pm.data.delegateId);
                        // An order now in UnDeal, PartDeal or Commit is added to CannelOrders
                        // once, and only if it was found in Tempall; for example, a Commit push
                        // for an order already listed leaves the list unchanged.
                        if (EnumData.CanCancel(pm.data.state))
                        {
                            if (listed == null && item != null)
                            {
                                OrderViewModel.Instance().CannelOrders.Add(item);
                            }
                        }
                        else
                        {
                            // Any other state takes the order out of CannelOrders if it was there,
                            // which keeps that list limited to the three states above.
                            if (listed != null)
                            {
                                OrderViewModel.Instance().CannelOrders.Remove(item);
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
        #endregion
    }


}
