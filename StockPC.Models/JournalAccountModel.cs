/*
 * One account change entry: user name, changed amount, integer change type, a remark and the
 * creation time kept as a string.
 */
namespace StockPC.Models
{
    public class JournalAccountModel
    {
        public string UserName { get; set; }
        public double ChangeMoney { get; set; }
        public int ChangeType { get; set; }
        public string Remark { get; set; }
        public string CreateTime { get; set; }
    }
}
