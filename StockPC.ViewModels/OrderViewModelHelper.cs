/*
 * Applies order responses and pushes to OrderViewModel's two lists: Orders, which holds order
 * rows, and CannelOrders, which holds the rows whose state is 2 or 4. Each Revc method passes its
 * argument through the main loop handle's Post to its Execute counterpart. That handler casts the
 * argument, checks errorCode, and adds rows or updates the rows matched by DelegateId. The same
 * OrderModelViewModel instance is placed in both lists, so an update made through Orders shows in
 * CannelOrders too. ServerHelper.GuidString works as a one-shot flag: when it is set, a successful
 * submit or cancel reply clears it and shows one confirmation.
 */
using MicroMvvm;
using Newtonsoft.Json.Linq;
using StockPC.Models;
using StockPC.ViewModels.Comm;
using StockPC.ViewModels.ViewModel;
using StockPC.WebScoket;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace StockPC.ViewModels
{
    public class OrderViewModelHelper
    {
		public void RevcOrderData(object para)
		{
			AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcOrderData, para);
		}

		public void ExecuteRevcOrderData(object para)
		{
			try
			{
				var pm = para as ResultOrderInfoModel;
				if (pm == null)
				{
					return;
				}
				if (pm.errorCode == 0)
				{
					if (pm != null)
					{
						if (pm.data != null)
						{
							if (pm.data.Count > 0)
							{
								// Rows are appended in ascending createTime order. Existing rows
								// are not cleared, so a repeated list response adds every order
								// again.
								foreach (var item in pm.data.OrderBy(x=>x.createTime))
								{
									if (item != null)
									{
										OrderModelViewModel order = new OrderModelViewModel(item);
										OrderViewModel.Instance().Orders.Add(order);
										// State 2 or 4 also puts the same row object into
										// CannelOrders, the same rule ExecuteRevcSendOrderData
										// keeps for later pushes.
										if (item.state == 2 || item.state == 4)
										{
											OrderViewModel.Instance().CannelOrders.Add(order);
										}
									}
								}
							}
						}
					}
				}
				else
				{
					// Unlike the other handlers, a failed list request is only logged and no
					// message box is shown.
					LogHelper.Info(pm.message);
				}
			}
			catch (System.Exception e)
			{
				LogHelper.Info(e.ToString());
			}
		}

		public void RevcDownOrderData(object para)
		{
			AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcDownOrderData, para);
		}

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
						// The new row is appended without a DelegateId check; later cancel replies
						// and pushes find it by that id.
						OrderViewModel.Instance().Orders.Add(new OrderModelViewModel(pm.data));
						// Clearing GuidString before showing the message means only the first
						// reply after it was set gets a confirmation.
						if (!string.IsNullOrEmpty(ServerHelper.GuidString))
						{
							ServerHelper.GuidString = null;
							StockMessageBox.Show("委托已提交！");
						}
					}
				}
				else
				{
					LogHelper.Info(pm.message);
					StockMessageBox.Show(pm.message);
				}
			}
			catch (System.Exception e)
			{
				LogHelper.Info(e.ToString());
			}
		}

		public void RevcCannelOrderData(object para)
		{
			AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcCannelOrderData, para);
		}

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
					if (pm.data != null)
					{
						// A reply for a DelegateId that is not in Orders is ignored, and no row is
						// created for it.
						var vm = OrderViewModel.Instance().Orders.FirstOrDefault(x => x.DelegateId == pm.data.delegateId);
						if (vm != null)
						{
							// Every displayed field except DelegateId is overwritten in place, so
							// the row object, and its place in CannelOrders if it has one, stays
							// the same.
							vm.CancelVolume = pm.data.cancelVolume;
							vm.ContractId = pm.data.contractId;
							vm.ContractName = pm.data.contractName;
							vm.CreateTime = pm.data.createTime;
							vm.DelegateCode = pm.data.delegateCode;
							vm.EffectVolume = pm.data.effectVolume;
							vm.Direction = pm.data.direction;
							vm.ExchangeId = pm.data.exchangeId;
							vm.FailMessage = pm.data.failMessage;
							vm.FreezeFund = pm.data.freezeFund;
							vm.Price = pm.data.price;
							vm.PriceType = pm.data.priceType;
							vm.Remark = pm.data.remark;
							vm.State = pm.data.state;
							vm.UpdateTime = pm.data.updateTime;
							vm.Volume = pm.data.volume;
							vm.StateName = pm.data.stateName;
						}
					}

					// This check sits outside the data check, so a successful reply with null data
					// still shows the confirmation when GuidString is set.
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
			catch (System.Exception e)
			{
				LogHelper.Info(e.ToString());
			}
		}

		/// <summary>
		/// 推送委托信息
		/// </summary>
		/// <param name="para"></param>
		public void RevcSendOrderData(object para)
		{
			AppUtils.GetInstance().getMainLoopHandle().Post(ExecuteRevcSendOrderData, para);
		}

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
						// This is the same in-place update as the cancel reply; a push for an
						// unknown order updates nothing here.
						var vm = OrderViewModel.Instance().Orders.FirstOrDefault(x => x.DelegateId == pm.data.delegateId);
						if (vm != null)
						{
							vm.CancelVolume = pm.data.cancelVolume;
							vm.ContractId = pm.data.contractId;
							vm.ContractName = pm.data.contractName;
							vm.CreateTime = pm.data.createTime;
							vm.DelegateCode = pm.data.delegateCode;
							vm.EffectVolume = pm.data.effectVolume;
							vm.Direction = pm.data.direction;
							vm.ExchangeId = pm.data.exchangeId;
							vm.FailMessage = pm.data.failMessage;
							vm.FreezeFund = pm.data.freezeFund;
							vm.Price = pm.data.price;
							vm.PriceType = pm.data.priceType;
							vm.Remark = pm.data.remark;
							vm.State = pm.data.state;
							vm.UpdateTime = pm.data.updateTime;
							vm.Volume = pm.data.volume;
							vm.StateName = pm.data.stateName;
						}

						// CannelOrders is looked up separately because the row may or may not
						// already be in it.
						var listed = OrderViewModel.Instance().CannelOrders.FirstOrDefault(x => x.DelegateId == pm.data.delegateId);
						if (pm.data.state == 2 || pm.data.state == 4)
						{
							if (listed == null && vm != null)
							{
								// The shared row object is added, so both lists show the same
								// instance; an order not in Orders is not added.
								OrderViewModel.Instance().CannelOrders.Add(vm);
							}
						}
						else
						{
							// Any other state removes the listed row, even when the order is not
							// found in Orders.
							if (listed != null)
							{
								OrderViewModel.Instance().CannelOrders.Remove(listed);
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
			catch (System.Exception e)
			{
				LogHelper.Info(e.ToString());
			}
		}
    }
}
