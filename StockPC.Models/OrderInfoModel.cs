/*
 * Describes one order and has no behavior of its own: contract and exchange ids, price and
 * volumes, integer codes for direction, price type and state beside a state name, and times kept
 * as strings. The order result envelopes hold it either singly or in lists.
 */
namespace StockPC.Models
{
    public class OrderInfoModel
    {
        public string contractId { get; set; }

        public string contractName { get; set; }

        public string createTime { get; set; }

        public string delegateCode { get; set; }

        public string delegateId { get; set; }

        public int direction { get; set; }

        public int effectVolume { get; set; }

        public string exchangeId { get; set; }

        public string failMessage { get; set; }

        public string remark { get; set; }

        public double price { get; set; }

        public int priceType { get; set; }

        public int state { get; set; }

        public string stateName { get; set; }

        public string updateTime { get; set; }

        public int volume { get; set; }

        public int cancelVolume { get; set; }

        public double freezeFund { get; set; }

        /// <summary>
        /// bLast is a plain flag, and nothing in these models reads or sets it.
        /// </summary>
        public bool bLast { get; set; }
    }
}
