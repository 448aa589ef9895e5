/*
 * Password change request envelope whose data holds the old and new password strings.
 */
namespace StockPC.Models
{
    public class ReqUpdatePswModel
    {
        public int code { get; set; }
        public PswModel data { get; set; }
        public string serialNum { get; set; }
    }
    public class PswModel
    {
        public string newPassword { get; set; }
        public string oldPassword { get; set; }
    }
}
