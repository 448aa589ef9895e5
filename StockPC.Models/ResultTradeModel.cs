/*
 * Trade results in three envelopes: ResultTradeModel holds a list of TradeInfo,
 * ResultHisTradeModel holds a HisTradeModel with a body and a count, and SentTradeModel holds a
 * single trade. A TradeInfo gives price, volume, fees and closeProfit, and its children list of
 * ChildrenTradeInfo repeats contract, direction, price and volume for each child, along with a
 * parentId and positionType. Nothing here checks that child volumes or totals add up to the
 * parent.
 */
using System.Collections.Generic;
namespace StockPC.Models
{
    public class ResultTradeModel
    {
        public int code { get; set; }
        public List<TradeInfo> data { get; set; }
        public int errorCode { get; set; }
        public string message { get; set; }
        public string serialNum { get; set; }
    }

    public class ResultHisTradeModel
    {
        public int code { get; set; }

        public HisTradeModel data { get; set; }

        public int errorCode { get; set; }

        public string message { get; set; }

        public string serialNum { get; set; }
    }

    public class HisTradeModel
    {
        public System.Collections.Generic.List<TradeInfo> body { get; set; }

        /// <summary>
        /// This is spelled totalcount with a lowercase c, unlike totalCount in the other paged
        /// models, so any case-sensitive name matching must use this spelling.
        /// </summary>
        public int totalcount { get; set; }
    }

    /// <summary>
    /// Same envelope as ResultTradeModel, but data holds one TradeInfo.
    /// </summary>
    public class SentTradeModel
    {
        public int code { get; set; }
        public TradeInfo data { get; set; }
        public int errorCode { get; set; }
        public string message { get; set; }
        public string serialNum { get; set; }
    }

    public class TradeInfo
    {
        /// <summary>
        /// 合约代码
        /// </summary>
        public string contractId { get; set; }
        /// <summary>
        /// 合约名称
        /// </summary>
        public string contractName { get; set; }
        /// <summary>
        /// 成交时间
        /// </summary>
        public string dealTime { get; set; }
        /// <summary>
        /// 买卖静向
        /// </summary>
        public int direction { get; set; }
        /// <summary>
        /// 交易市场
        /// </summary>
        public string exchangeId { get; set; }

        public string exchangeTradeId { get; set; }
        /// <summary>
        /// 仓位ID
        /// </summary>
        public string positionId { get; set; }
        /// <summary>
        /// 成交均价
        /// </summary>
        public double price { get; set; }
        /// <summary>
        /// 成交编号
        /// </summary>
        public string tradeCode { get; set; }
        /// <summary>
        /// 成交主键
        /// </summary>
        public string tradeId { get; set; }
        //成交数量
        public int volume { get; set; }

        /// <summary>
        /// 佣金
        /// </summary>
        public double commissionFee { get; set; }

        public double infoMatchFee { get; set; }

        public double stampFee { get; set; }

        public double totalPrice { get; set; }

        public double transferFee { get; set; }

        public double closeProfit { get; set; }

        /// <summary>
        /// children is null until a list is assigned, so code that iterates it must check first.
        /// </summary>
        public List<ChildrenTradeInfo> children { get; set; }
        /// <summary>
        /// bLast has no logic behind it in these models.
        /// </summary>
        public bool bLast { get; set; }
    }

    /// <summary>
    /// A child entry has its own childrenTradeCode and delegateId but no fee fields, so fees live
    /// only on the parent TradeInfo.
    /// </summary>
    public class ChildrenTradeInfo
    {
        public string childrenTradeCode { get; set; }

        public string contractId { get; set; }

        public string contractName { get; set; }

        public string dealTime { get; set; }

        public string delegateId { get; set; }

        public int direction { get; set; }

        public string exchangeTradeId { get; set; }

        public string fundAccount { get; set; }

        public string parentId { get; set; }

        public int positionType { get; set; }

        public double price { get; set; }

        public double totalPrice { get; set; }

        public int volume { get; set; }
    }
}
