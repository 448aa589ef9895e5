/*
 * Envelope for an order request: OrderInfo names the contract, integer direction and price type,
 * price, user id and volume.
 */
namespace StockPC.Models
{
    public class ReqOrderModel
    {
        public int code { get; set; }
        public OrderInfo data { get; set; }
        public string serialNum { get; set; }
    }
    public class OrderInfo
    {
        public string contractId { get; set; }
        public int direction { get; set; }
        public double price { get; set; }
        public int priceType { get; set; }
        public string userId { get; set; }
        public int volume { get; set; }
    }
}
