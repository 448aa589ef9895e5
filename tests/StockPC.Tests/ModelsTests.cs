using Newtonsoft.Json;
using StockPC.Models;
using Xunit;

namespace StockPC.Tests
{
    public class ModelsTests
    {
        [Fact]
        public void ReqComm2_SerializesTheProtocolEnvelope()
        {
            var json = JsonConvert.SerializeObject(new ReqComm2 { code = 4001, data = new ParaContent2 { contractId = "600000" } });
            Assert.Equal("{\"code\":4001,\"data\":{\"contractId\":\"600000\"},\"serialNum\":null}", json);
        }
    }
}
