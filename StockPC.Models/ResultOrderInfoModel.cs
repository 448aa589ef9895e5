/*
 * Standard result envelope whose data is a list of OrderInfoModel, unlike the single order in
 * ResultOrderModel.
 */
using System.Collections.Generic;
namespace StockPC.Models
{
    public class ResultOrderInfoModel
    {
        public int code { get; set; }
        public List<OrderInfoModel> data { get; set; }
        public int errorCode { get; set; }
        public string message { get; set; }
        public string serialNum { get; set; }
    }
}
