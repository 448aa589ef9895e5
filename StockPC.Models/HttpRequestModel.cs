/*
 * Query parameters: begin and end times as strings, the user id and token, and a list of integer
 * change types.
 */
using System.Collections.Generic;
namespace StockPC.Models
{
    public class HttpRequestModel
    {
        public string beginTime { get; set; }
        public string endTime { get; set; }
        public string userId { get; set; }
        public string token { get; set; }
        public List<int> changeType { get; set; }
    }
}
