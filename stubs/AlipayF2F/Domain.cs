// Billing stand-in for the Alipay face-to-face payment SDK: the order builder, only what
// VIPWindow uses.
using System.Collections.Generic;

namespace Com.Alipay.Domain
{
    public class AlipayTradePrecreateContentBuilder
    {
        public string seller_id { get; set; }
        public string out_trade_no { get; set; }
        public string total_amount { get; set; }
        public string subject { get; set; }
        public string timeout_express { get; set; }
        public string body { get; set; }
        public string store_id { get; set; }
        public string operator_id { get; set; }
        public List<GoodsInfo> goods_detail { get; set; }
    }

    public class GoodsInfo
    {
        public string goods_id { get; set; }
        public string goods_name { get; set; }
        public string price { get; set; }
        public string quantity { get; set; }
    }
}
