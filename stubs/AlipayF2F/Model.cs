// Billing stand-in for the Alipay face-to-face payment SDK: the result types, only what
// VIPWindow uses.
using Aop.Api.Response;

namespace Com.Alipay.Model
{
    public enum ResultEnum
    {
        SUCCESS,
        FAILED,
        UNKNOWN
    }

    public class AlipayF2FPrecreateResult
    {
        public ResultEnum Status { get; set; }
        public AlipayTradePrecreateResponse response { get; set; }
    }

    public class AlipayF2FQueryResult
    {
        public ResultEnum Status { get; set; }
        public AlipayTradeQueryResponse response { get; set; }
    }
}
