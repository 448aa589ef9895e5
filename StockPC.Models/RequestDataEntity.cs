/*
 * A pair of strings: a type label and its data.
 */
namespace StockPC.Models
{
    public class RequestDataEntity
    {
        public string type { set; get; }
        public string data { set; get; }
    }
}
