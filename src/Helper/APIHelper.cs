/*
 * Synchronous client for the product web service. Each public method names one service action and
 * passes its arguments as name/value pairs to Get. Get turns them into a query URL, downloads the
 * reply as UTF-8 text and returns it unparsed, so callers read the JSON themselves and deal with
 * any network exception. Every call creates and disposes its own WebClient, so instances hold no
 * state and can be created freely.
 */
using System;
using System.Net;
using System.Text;

namespace DMSkin.CloudMusic.Helper
{
    /// <summary>
    /// 产品服务接口：每个调用都是一次 GET，参数逐个转义，返回服务端的回复文本
    /// </summary>
    public class APIHelper
    {
        /// <summary>
        /// 服务地址，取自 App.config 的 apiurl（以 / 结尾）
        /// </summary>
        public static string BaseUrl { get; set; } = System.Configuration.ConfigurationSettings.AppSettings["apiurl"] ?? "http://service.example/ProductAPI/";

        /// <summary>
        /// 线上版本号 {"code":"版本号"}
        /// </summary>
        public string GetProductVersion()
        {
            return Get("GetProductVersion");
        }

        /// <summary>
        /// 会员价格 {"code":{"pricelevel1":..,"pricelevel2":..,"pricelevel3":..}}
        /// </summary>
        public string GetProductInfo()
        {
            return Get("GetProductInfo");
        }

        /// <summary>
        /// 登记本机机器码 {"code":"0"|"1"|"2"}：1 会员，0 非会员，2 账号已绑定三台电脑
        /// </summary>
        public string InsertMachineCode(string machineCode, int userId, string productType)
        {
            return Get("InsertMachineCode", "machinecode", machineCode, "userid", userId.ToString(), "producttype", productType);
        }

        /// <summary>
        /// 支付后取用户的最新资料
        /// </summary>
        public string UpdateUserInfo(string userId)
        {
            return Get("UpdateUserInfo", "userid", userId);
        }

        /// <summary>
        /// 记录一次转换（type：PDF1 PDF转文件，PDF2 文件转PDF，PDF3 PDF合并等）
        /// </summary>
        public string InserFileConverData(string oldName, string oldPath, string newName, string newPath, string type, int userId)
        {
            return Get("InserFileConverData", "oldname", oldName, "oldpath", oldPath, "newname", newName, "newpath", newPath, "type", type, "userid", userId.ToString());
        }

        /// <summary>
        /// 用户某一类型的转换记录 {"code":"1","data":[{"oldname","oldpath","newname","newpath","type","createtime"}]}
        /// </summary>
        public string GetFileConverData(int userId, string type)
        {
            return Get("GetFileConverData", "userid", userId.ToString(), "type", type);
        }

        /// <summary>
        /// 提交意见反馈 {"code":"1"}，未登录时 userId 为空
        /// </summary>
        public string InsertFeedback(string content, string contact, string userId)
        {
            return Get("InsertFeedback", "content", content, "contact", contact, "userid", userId);
        }

        /// <summary>
        /// Builds BaseUrl + action, then adds the pairs as ?n1=v1&amp;n2=v2. Each value is escaped
        /// with Uri.EscapeDataString and a null value is sent as empty, but names are appended
        /// unescaped. nameValues must hold an even number of items, names at even indexes. Example:
        /// InsertFeedback("hi you", "", null) requests BaseUrl +
        /// "InsertFeedback?content=hi%20you&amp;contact=&amp;userid=".
        /// </summary>
        private static string Get(string action, params string[] nameValues)
        {
            StringBuilder url = new StringBuilder(BaseUrl).Append(action);
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                url.Append(i == 0 ? '?' : '&').Append(nameValues[i]).Append('=').Append(Uri.EscapeDataString(nameValues[i + 1] ?? ""));
            }
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                // DownloadString blocks the calling thread and throws WebException out of Get when
                // the request fails or the server returns an error status.
                return client.DownloadString(url.ToString());
            }
        }
    }
}
