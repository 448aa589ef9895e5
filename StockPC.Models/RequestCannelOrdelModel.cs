/*
 * Envelope asking to cancel an order, which it identifies by delegate id together with the user
 * id.
 */
namespace StockPC.Models
{
    public class RequestCannelOrdelModel
    {
        public int code { get; set; }
        public CannelOrderInfo data { get; set; }
        public string serialNum { get; set; }
    }
    public class CannelOrderInfo
    {
        public string delegateId { get; set; }
        public string userId { get; set; }
    }
}
