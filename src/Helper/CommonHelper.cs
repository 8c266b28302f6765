/*
 * Two small machine helpers. One is a WMI query returning the processor ID that serves as the
 * machine code. The other is a blocking download of raw bytes with an optional Cookie header.
 */
using System.Management;
using System.Net;

namespace DMSkin.CloudMusic.Helper
{
    public static class CommonHelper
    {
        /// <summary>
        /// 本机处理器 ID（WMI Win32_Processor.ProcessorId），用作机器码
        /// </summary>
        public static string GetCpuID()
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_Processor"))
            {
                // The first processor reporting a non-null ProcessorId is used, trimmed; when none
                // reports one, the result is an empty string.
                foreach (ManagementBaseObject processor in searcher.Get())
                {
                    object id = processor["ProcessorId"];
                    if (id != null)
                    {
                        return id.ToString().Trim();
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// 下载 url 处的内容（头像图片），可带 Cookie
        /// </summary>
        public static byte[] GetImageFromResponse(string url, string cookie = null)
        {
            using (WebClient client = new WebClient())
            {
                // A null or empty cookie sends no Cookie header; DownloadData throws WebException
                // when the request fails.
                if (!string.IsNullOrEmpty(cookie))
                {
                    client.Headers.Add(HttpRequestHeader.Cookie, cookie);
                }
                return client.DownloadData(url);
            }
        }
    }
}
