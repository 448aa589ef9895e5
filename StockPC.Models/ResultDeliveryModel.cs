/*
 * Delivery record result: ResultDeliveryModel wraps ResDeliveryModel, whose body lists
 * DeliveryModel rows. Each row holds contract, user and institution details, price, volume and
 * total, separate commission, stamp, transfer and info-match fees, and happenMoney, lastMoney and
 * stockBalance as doubles. Times are plain strings.
 */
using System.Collections.Generic;
namespace StockPC.Models
{
    public class ResultDeliveryModel
    {
        public int code { get; set; }
        public ResDeliveryModel data { get; set; }
        public int errorCode { get; set; }
        public string message { get; set; }
        public string serialNum { get; set; }
    }
    public class ResDeliveryModel
    {
        public List<DeliveryModel> body { get; set; }
        /// <summary>
        /// totalCount is set on its own, so nothing keeps it equal to body.Count.
        /// </summary>
        public int totalCount { get; set; }
    }
    public class DeliveryModel
    {
        /// <summary>
        /// The fees are doubles, and no code here sums them into totalPrice.
        /// </summary>
        public double commissionFee { get; set; }

        public string contractId { get; set; }

        public string contractName { get; set; }

        public string createTime { get; set; }

        public string dealTime { get; set; }

        public int direction { get; set; }

        public string fundAccount { get; set; }

        public double happenMoney { get; set; }

        public double infoMatchFee { get; set; }

        public string institutionId { get; set; }

        public string institutionName { get; set; }

        public double lastMoney { get; set; }

        public string nickName { get; set; }

        public double price { get; set; }

        public double stampFee { get; set; }

        public double stockBalance { get; set; }

        public double totalPrice { get; set; }

        public string tradeCode { get; set; }

        public string tradeId { get; set; }

        public double transferFee { get; set; }

        public string userId { get; set; }

        public string userName { get; set; }

        public int volume { get; set; }
    }
}
