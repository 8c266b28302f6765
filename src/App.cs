using DMSkin.CloudMusic.Helper;
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows;

namespace DMSkin.CloudMusic
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        public static  String imgurl { get; set; }
        /// <summary>
        /// 用户头像
        /// </summary>
        public static string userimage { get; set; }
        /// <summary>
        /// 登陆用户名
        /// </summary>
        public static string username { get; set; }
        /// <summary>
        /// 普通用户或者企业用户 0普通用户 1企业用户
        /// </summary>
        public static string usertype { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public static string userid { get; set; }
        /// <summary>
        /// 是否有会员 单独产品线为空， 永久季度半年1年为别为 3 2 1 0  
        /// </summary>
        public static string isvip { get; set; }
        /// <summary>
        /// 会员类型
        /// </summary>
        public static string viptype { get; set; }
        /// <summary>
        /// 到期时间
        /// </summary>
        public static string endtime { get; set; }
        /// <summary>
        /// 会员折获取的剩余次数
        /// </summary>
        public static string vipnum { get; set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            WpfSingleInstance.Make("JLPDFConverter", this);


            Helper.APIHelper apihelper = new Helper.APIHelper();
            string version = System.Configuration.ConfigurationSettings.AppSettings["version"];
            try
            {
                string version_str = apihelper.GetProductVersion();
                Newtonsoft.Json.Linq.JObject ob = Newtonsoft.Json.Linq.JObject.Parse(version_str);
                version_str = ob["code"].ToString();
                // Any difference between the two strings triggers the prompt, whether the online code
                // is newer or older. A missing "version" key also triggers it.
                if (version != version_str)
                {
                    // This runs inside OnStartup, so the prompt appears before the StartupUri window
                    // opens.
                    MessageBoxResult isok = MessageBox.Show("有新版本，请至官网下载最新版本。", "提示", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                    //表示 OK
                    if (isok == MessageBoxResult.OK)
                    {
                        Process.Start(@"explorer.exe", "http://pdf-converter.example/");//打开Url地址  
                    }
                 
                }
            }
            catch (Exception)
            {
                // No network, an error page or a reply without a "code" member skips the prompt.
            }
            try
            {
                base.OnStartup(e);
                Core.Common.Execute.InitializeWithDispatcher();
            }
            catch (Exception ex) { 
            
            }
        }
    }
}
