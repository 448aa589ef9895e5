/*
 * History order result whose data pairs a body list of OrderInfoModel with an integer totalCount
 * that nothing here keeps in step with the list.
 */
namespace StockPC.Models
{
    public class ResultHisOrderInfoModel
    {
        public int code { get; set; }

        public HisOrderInfoModel data { get; set; }

        public int errorCode { get; set; }

        public string message { get; set; }

        public string serialNum { get; set; }
    }
    public class HisOrderInfoModel
    {
        public System.Collections.Generic.List<OrderInfoModel> body { get; set; }

        public int totalCount { get; set; }
    }
}
