/*
 * Same code, data and serialNum envelope as ReqComm, but here data carries a single contract id.
 */
namespace StockPC.Models
{
    public class ReqComm2
    {
        public int code { get; set; }
        public ParaContent2 data { get; set; }
        public string serialNum { get; set; }
    }
    public class ParaContent2
    {
        public string contractId { get; set; }
    }
}
