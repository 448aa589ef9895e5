/*
 * Position data: ResultPostionModel carries a list of PostionModel, and SendPostionModel is the
 * same envelope with one position. A position holds contract and exchange ids, cost and current
 * price, and direction as an integer. Its held, frozen and sellable volumes are separate integers
 * that nothing here relates to each other.
 */
using System.Collections.Generic;
namespace StockPC.Models
{
    /// <summary>
    /// 查询持仓列表
    /// </summary>
    public class ResultPostionModel
    {
        public int code { get; set; }
        public List<PostionModel> data { get; set; }
        public int errorCode { get; set; }
        public string message { get; set; }
        public string serialNum { get; set; }
    }
    /// <summary>
    /// Differs from ResultPostionModel only in that data holds a single PostionModel.
    /// </summary>
    public class SendPostionModel
    {
        public int code { get; set; }
        public PostionModel data { get; set; }
        public int errorCode { get; set; }
        public string message { get; set; }
        public string serialNum { get; set; }
    }
    public class PostionModel
    {
        /// <summary>
        /// 当前成本价
        /// </summary>
        public double averagePrice { get; set; }
        /// <summary>
        /// 合约代码
        /// </summary>
        public string contractId { get; set; }
        /// <summary>
        /// 合约名称
        /// </summary>
        public string contractName { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { get; set; }

        public string delegateId { get; set; }

        /// <summary>
        /// 买卖方向
        /// </summary>
        public int direction { get; set; }
        /// <summary>
        /// 交易市场
        /// </summary>
        public string exchangeId { get; set; }

        public string exchangeTradeId { get; set; }
        /// <summary>
        /// 冻结数量
        /// </summary>
        public int freezeVolume { get; set; }

        /// <summary>
        /// openCost is a public field, not a property, so reflection through Type.GetProperties and
        /// property-only binding do not see it.
        /// </summary>
        public double openCost;
        /// <summary>
        /// 持仓code
        /// </summary>
        public string positionCode { get; set; }     
        /// <summary>
        /// 持仓id
        /// </summary>
        public string positionId { get; set; }

        /// <summary>
        /// 现价
        /// </summary>
        public double price { get; set; }

        /// <summary>
        /// 持有数量
        /// </summary>
        public int volume { get; set; }

        /// <summary>
        /// 可卖出部分
        /// </summary>
        public int ableSellVolume { get; set; }
        /// <summary>
        /// bLast is a plain flag with no logic behind it in these models.
        /// </summary>
        public bool bLast { get; set; }
    }
}
