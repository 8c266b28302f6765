// Billing stand-in for the Alipay face-to-face payment SDK: the request and response types,
// only what VIPWindow uses.
namespace Aop.Api
{
    public abstract class AopResponse
    {
        public string Body { get; set; }
    }
}

namespace Aop.Api.Request
{
    /// <summary>
    /// Kept so the namespace VIPWindow imports exists; the stand-in sends no request.
    /// </summary>
    public class AlipayTradeQueryRequest
    {
        public string BizContent { get; set; }
    }
}

namespace Aop.Api.Response
{
    public class AlipayTradePrecreateResponse : AopResponse
    {
        public string QrCode { get; set; }
    }

    public class AlipayTradeQueryResponse : AopResponse
    {
        public string TradeNo { get; set; }
    }
}
