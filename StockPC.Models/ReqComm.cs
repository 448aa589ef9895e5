/*
 * Request envelope whose data is ParaContent, an empty class, so data carries no fields.
 */
namespace StockPC.Models
{
    public class ReqComm
    {
        public int code { get; set; }
        public ParaContent data { get; set; }
        public string serialNum { get; set; }
    }
    public class ParaContent
    {
    }
}
