// Billing stand-in for the WeChat Pay native-payment SDK (not served by any registry): only what
// VIPWindow uses. Nothing is sent anywhere; the pay URL is made from the order and every query
// answers NOTPAY, so no order can ever be paid.
using System;

namespace WxPayAPI
{
    public class NativePay
    {
        public string GetPayUrl(string productId, string body, int totalFee, string outTradeNo)
        {
            return "weixin-standin://pay?product_id=" + productId + "&out_trade_no=" + outTradeNo + "&total_fee=" + totalFee;
        }
    }

    public static class WxPayApi
    {
        public static string GenerateOutTradeNo()
        {
            return Guid.NewGuid().ToString("N");
        }
    }

    public static class OrderQuery
    {
        /// <summary>
        /// Always the unpaid state, as key=value lines.
        /// </summary>
        public static string Run(string transactionId, string outTradeNo)
        {
            return "out_trade_no=" + outTradeNo + "\ntrade_state=NOTPAY\n";
        }
    }
}
