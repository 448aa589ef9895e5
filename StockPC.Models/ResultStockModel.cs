/*
 * Contract listing results: ResultStockModel wraps StockModelList, a body of StockModelCode with a
 * separate totalCount, while StockModeInfro wraps a single StockModelCode. Each entry holds
 * contract id and name, exchange id, integer isBlack and lissectorcd codes, listsector, total
 * shares and pinyin.
 */
using System.Collections.Generic;
namespace StockPC.Models
{
    public class ResultStockModel
    {
        public int code { get; set; }
        public StockModelList data { get; set; }
        public int errorCode { get; set; }
        public string message { get; set; }
        public string serialNum { get; set; }
    }
    public class StockModelList
    {
        /// <summary>
        /// totalCount is independent of body.Count.
        /// </summary>
        public int totalCount { get; set; }
        public List<StockModelCode> body { get; set; }
    }
    public class StockModeInfro
    {
        public int code { get; set; }
        public StockModelCode data { get; set; }
        public int errorCode { get; set; }
        public string message { get; set; }
        public string serialNum { get; set; }
    }
    public class StockModelCode
    {
        /// <summary>
        /// 合约代码
        /// </summary>
        public string contractId { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string contractName { get; set; }
        /// <summary>
        /// 交易市场
        /// </summary>
        public string exchangeId { get; set; }
        /// <summary>
        /// 证券类型
        /// </summary>
        public int isBlack { get; set; }

        public int lissectorcd { get; set; }

        public string listsector { get; set; }

        public double totalShares { get; set; }
        /// <summary>
        /// bLast has no logic behind it here; it is neither derived from the other fields nor set
        /// by them.
        /// </summary>
        public bool bLast { get; set; }
        public string pinyin { get; set; }
    }
}
