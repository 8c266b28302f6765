// Billing stand-in for the Alipay face-to-face payment SDK (not served by any registry): only
// what VIPWindow uses. Nothing is sent anywhere and no order can ever be paid.
namespace Com.Alipay
{
    /// <summary>
    /// Placeholder settings; the stand-in reads none of them and holds no keys.
    /// </summary>
    public static class Config
    {
        public const string serverUrl = "https://openapi.alipay.example/gateway.do";
        public const string appId = "APPID_PLACEHOLDER";
        public const string merchant_private_key = "";
        public const string version = "1.0";
        public const string sign_type = "RSA2";
        public const string alipay_public_key = "";
        public const string charset = "utf-8";
        public const string pid = "PID_PLACEHOLDER";
    }
}
