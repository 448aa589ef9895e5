using System.Collections.Generic;
namespace StockPC.Models
{
    /// <summary>
    /// Paged fund-record reply, using the same code, errorCode, message and serialNum envelope as
    /// the other replies.
    /// </summary>
    public class ResultFundsRecordRes
    {
        public int code { get; set; }
        public AllFundsRecord data { get; set; }
        public int errorCode { get; set; }
        public string message { get; set; }
        public string serialNum { get; set; }
    }
    public class AllFundsRecord
    {
        /// <summary>
        /// A page of records. totalCount can be larger than the number of rows in this list.
        /// </summary>
        public List<FundsRecord> body { get; set; }
        public int totalCount { get; set; }
    }
    public class FundsRecord
    {
        /// <summary>
        /// Every before and after pair comes from the server. This model does not check that before
        /// plus changeMoney equals after.
        /// </summary>
        public double beforeMargin { get; set; }
        /// <summary>
        /// 操作后金额
        /// </summary>
        public double afterMargin { get; set; }
        /// <summary>
        /// 操作前余额
        /// </summary>
        public double beforeBalance { get; set; }
        /// <summary>
        /// 操作后余额
        /// </summary>
        public double afterBalance { get; set; }
        /// <summary>
        /// 操作前配资
        /// </summary>
        public double beforeAllocate { get; set; }
        /// <summary>
        /// 操作后配资
        /// </summary>
        public double afterAllocate { get; set; }
        /// <summary>
        /// 操作前配资余额
        /// </summary>
        public double beforeAllocateBalance { get; set; }
        /// <summary>
        /// 操作后配资余额
        /// </summary>
        public double afterAllocateBalance { get; set; }
        /// <summary>
        /// 金额变动类型
        /// </summary>
        public int changeMoneyType { get; set; }
        /// <summary>
        /// 变动金额
        /// </summary>
        public double changeMoney { get; set; }
        /// <summary>
        /// 变动类型
        /// </summary>
        public int changeType { get; set; }
        /// <summary>
        /// 变动名称
        /// </summary>
        public string changeName { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// The institution id is paired with institutionName below.
        /// </summary>
        public string institutionId { get; set; }
        /// <summary>
        /// 部门名
        /// </summary>
        public string institutionName { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// nickName, userId and userName are copied as received, with no lookup or check.
        /// </summary>
        public string nickName { get; set; }
        public string userId { get; set; }
        public string userName { get; set; }
    }
}
