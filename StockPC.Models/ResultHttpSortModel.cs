/*
 * Result with retCode and message in place of code and errorCode, and data as a plain list of
 * strings.
 */
using System.Collections.Generic;
namespace StockPC.Models
{
    public class ResultHttpSortModel
    {
        /// <summary>
        /// 返回编号
        /// </summary>
        public int retCode { get; set; }
        /// <summary>
        /// 返回消息
        /// </summary>
        public string message { get; set; }
        public List<string> data { get; set; }
    }
}
