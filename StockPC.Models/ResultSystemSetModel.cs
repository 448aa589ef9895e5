/*
 * Standard result envelope whose SystemSetModel data keeps the price type as a string, unlike the
 * integer priceType on orders.
 */
namespace StockPC.Models
{
    public class ResultSystemSetModel
    {
        public int code { get; set; }
        public SystemSetModel data { get; set; }
        public int errorCode { get; set; }
        public string message { get; set; }
        public string serialNum { get; set; }
    }
    public class SystemSetModel
    {
        //下单默认价格类型
        public string placeOrderPriceType { get; set; }

        //预估盈亏显示时间
        public int profitTime { get; set; }
    }
}
