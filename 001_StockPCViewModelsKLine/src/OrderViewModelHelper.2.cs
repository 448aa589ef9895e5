using StockPC.Models;
using StockPC.ViewModelsKLine.Comm;
using StockPC.ViewModelsKLine.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace StockPC.ViewModelsKLine
{
    /// <summary>
    /// Receives order pushes on the main loop. It keeps Orders, which holds every order, and
    /// CannelOrders, the subset in state 2 or 4 that can still be cancelled.
    /// </summary>
    public class OrderViewModelHelper
    {
        public void RevcOrderData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcOrderData, para);
        }
        /// <summary>
        /// Appends the order list in createTime order. It never clears or checks existing rows, so
        /// a repeated push duplicates every order.
        /// </summary>
        public  void ExecuteRevcOrderData( object para)
        {
            try
            {
                ResultOrderInfoModel rom = para as ResultOrderInfoModel;
                if (rom == null)
                    return;

                if (rom.errorCode == 0)
                {
                    if (rom != null && rom.data != null && rom.data.Count > 0)
                    {
                        foreach (OrderInfoModel om in rom.data.OrderBy(x=>x.createTime))
                        {
                            if (om != null)
                            {
                                OrderModelViewModel o = new OrderModelViewModel(om);
                                OrderViewModel.Instance().Orders.Add(o);//所有委托
                                // State 2 and state 4 are the states that can still be cancelled.
                                // The same object goes into both lists, so edits show in both.
                                if (om.state == 2 || om.state == 4)//可撤委托
                                {
                                    OrderViewModel.Instance().CannelOrders.Add(o);
                                }
                            }
                        }
                    }
                }
                else
                {
                    LogHelper.Info(rom.message);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.ToString());
            }
        }
        public  void RevcDownOrderData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcDownOrderData, para);
        }
        /// <summary>
        /// Adds a newly placed order. Orders whose createTime is not today's local date are
        /// dropped. A createTime that cannot be parsed throws and is only logged.
        /// </summary>
        public  void ExecuteRevcDownOrderData(object para)
        {
            try
            {
                ResultOrderModel rom = para as ResultOrderModel;
                if (rom == null)
                    return;

                if (rom.errorCode == 0)
                {
                    if (rom.data != null)
                    {
                        if (Convert.ToDateTime(rom.data.createTime).ToString("yyyy-MM-dd") != DateTime.Now.ToString("yyyy-MM-dd"))
                        {
                            return;
                        }
                        OrderViewModel.Instance().Orders.Add(new OrderModelViewModel(rom.data));

                        // GuidString being set means this client sent the request, so only that
                        // client shows the confirmation, and clearing it makes the message show
                        // once.
                        if (!String.IsNullOrEmpty(ServerHelper.GuidString))
                        {
                            ServerHelper.GuidString = null;
                            StockMessageBox.Show("委托已提交！");
                        }
                    }
                }
                else
                {
                    LogHelper.Info(rom.message);
                    StockMessageBox.Show(rom.message);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.ToString());
            }
        }
        public  void RevcCannelOrderData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcCannelOrderData, para);
        }
        /// <summary>
        /// Applies a cancel result to the existing order row that has the same delegateId. The
        /// order is not removed from CannelOrders here.
        /// </summary>
        public  void ExecuteRevcCannelOrderData(object para)
        {
            try
            {
                ResultOrderModel rom = para as ResultOrderModel;
                if (rom == null)
                    return;

                if (rom.errorCode == 0)
                {
                    if (rom.data != null)
                    {
                        OrderModelViewModel ovm = OrderViewModel.Instance().Orders.FirstOrDefault(x => x.DelegateId == rom.data.delegateId);
                        if (ovm != null)
                        {
                            ovm.CancelVolume = rom.data.cancelVolume;
                            ovm.ContractId = rom.data.contractId;
                            ovm.ContractName = rom.data.contractName;
                            ovm.CreateTime = rom.data.createTime;
                            ovm.DelegateCode = rom.data.delegateCode;
                            ovm.EffectVolume = rom.data.effectVolume;
                            ovm.Direction = rom.data.direction;
                            ovm.ExchangeId = rom.data.exchangeId;
                            ovm.FailMessage = rom.data.failMessage;
                            ovm.FreezeFund = rom.data.freezeFund;
                            ovm.Price = rom.data.price;
                            ovm.PriceType = rom.data.priceType;
                            ovm.Remark = rom.data.remark;
                            ovm.State = rom.data.state;
                            ovm.UpdateTime = rom.data.updateTime;
                            ovm.Volume = rom.data.volume;
                            ovm.StateName = rom.data.stateName;
                        }
                     }
                    // The confirmation is shown even when data is null or no matching order was
                    // found.
                    if (!String.IsNullOrEmpty(ServerHelper.GuidString))
                    {
                        ServerHelper.GuidString = null;
                        StockMessageBox.Show("撤单已提交！");
                    }
                }
                else
                {
                    LogHelper.Info(rom.message);
                    StockMessageBox.Show(rom.message);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.ToString());
            }
        }
        public void RevcSendOrderData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcSendOrderData, para);
        }
        /// <summary>
        /// Updates the state of an existing order. It also adds the order to or removes it from
        /// CannelOrders so that list holds only state 2 or state 4 orders. An unknown delegateId
        /// creates no row.
        /// </summary>
        public void ExecuteRevcSendOrderData(object para)
        {
            try
            {
                ResultOrderModel rom = para as ResultOrderModel;
                if (rom == null)
                    return;

                if (rom.errorCode == 0)
                {
                    if (rom.data != null)
                    {
                        if (Convert.ToDateTime(rom.data.createTime).ToString("yyyy-MM-dd") != DateTime.Now.ToString("yyyy-MM-dd"))
                        {
                            return;
                        }
                        OrderModelViewModel ovm = OrderViewModel.Instance().Orders.FirstOrDefault(x => x.DelegateId == rom.data.delegateId);
                        if (ovm != null)
                        {
                            ovm.CancelVolume = rom.data.cancelVolume;
                            ovm.ContractId = rom.data.contractId;
                            ovm.ContractName = rom.data.contractName;
                            ovm.CreateTime = rom.data.createTime;
                            ovm.DelegateCode = rom.data.delegateCode;
                            ovm.EffectVolume = rom.data.effectVolume;
                            ovm.Direction = rom.data.direction;
                            ovm.ExchangeId = rom.data.exchangeId;
                            ovm.FailMessage = rom.data.failMessage;
                            ovm.FreezeFund = rom.data.freezeFund;
                            ovm.Price = rom.data.price;
                            ovm.PriceType = rom.data.priceType;
                            ovm.Remark = rom.data.remark;
                            ovm.State = rom.data.state;
                            ovm.UpdateTime = rom.data.updateTime;
                            ovm.Volume = rom.data.volume;
                            ovm.StateName = rom.data.stateName;
                        }
                        OrderModelViewModel ovm1 = OrderViewModel.Instance().CannelOrders.FirstOrDefault(x => x.DelegateId == rom.data.delegateId);
                        // The row is added only when it is known and missing from CannelOrders.
                        // The row is removed whenever its new state can no longer be cancelled.
                        if (rom.data.state==2 || rom.data.state == 4)
                        {
                            if (ovm1 == null && ovm != null)
                            {
                                OrderViewModel.Instance().CannelOrders.Add(ovm);
                            }
                        }
                        else
                        {
                            if (ovm1 != null)
                            {
                                OrderViewModel.Instance().CannelOrders.Remove(ovm);
                            }
                        }
                    }
                }
                else
                {
                    LogHelper.Info(rom.message);
                    StockMessageBox.Show(rom.message);
                }

            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.ToString());
            }
        }
    }
}
