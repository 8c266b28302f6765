// Billing stand-in: precreate gives a QR text made from the order, every query answers unpaid.
using Aop.Api.Response;
using Com.Alipay.Domain;
using Com.Alipay.Model;

namespace Com.Alipay.Business
{
    public interface IAlipayTradeService
    {
        AlipayF2FPrecreateResult tradePrecreate(AlipayTradePrecreateContentBuilder builder);

        AlipayF2FQueryResult tradeQuery(string outTradeNo);
    }

    public static class F2FBiz
    {
        /// <summary>
        /// Ignores every setting it is given, unlike the real SDK, which signs its requests with
        /// them.
        /// </summary>
        public static IAlipayTradeService CreateClientInstance(string serverUrl, string appId, string merchant_private_key, string version, string sign_type, string alipay_public_key, string charset)
        {
            return new UnpaidTradeService();
        }
    }

    internal class UnpaidTradeService : IAlipayTradeService
    {
        public AlipayF2FPrecreateResult tradePrecreate(AlipayTradePrecreateContentBuilder builder)
        {
            AlipayF2FPrecreateResult result = new AlipayF2FPrecreateResult();
            result.Status = ResultEnum.SUCCESS;
            result.response = new AlipayTradePrecreateResponse();
            result.response.Body = "";
            result.response.QrCode = "ALIPAY-STANDIN:" + builder.out_trade_no + ":" + builder.total_amount;
            return result;
        }

        /// <summary>
        /// Always reports FAILED, so no order ever reads as paid.
        /// </summary>
        public AlipayF2FQueryResult tradeQuery(string outTradeNo)
        {
            AlipayF2FQueryResult result = new AlipayF2FQueryResult();
            result.Status = ResultEnum.FAILED;
            result.response = new AlipayTradeQueryResponse();
            result.response.Body = "";
            result.response.TradeNo = "";
            return result;
        }
    }
}
