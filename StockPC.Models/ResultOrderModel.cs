/*
 * Standard result envelope that carries one OrderInfoModel in data rather than a list.
 */
namespace StockPC.Models
{
    public class ResultOrderModel
    {
        public int code { get; set; }
        public OrderInfoModel data { get; set; }
        public int errorCode { get; set; }
        public string message { get; set; }
        public string serialNum { get; set; }
    }
}
