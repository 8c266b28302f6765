/*
 * Runs a login dialog with two routes: a QR-code login page in an embedded browser, and a phone
 * number plus SMS code. For the QR route, a one-second timer polls the page until an element with
 * id "userid" appears. For the phone route, the user must request a code first, which starts a
 * 60-second countdown on the send button. Both routes end the same way: read the account from the
 * service, register this machine's CPU ID, write Login.txt, fill named controls on the main
 * window, copy the values into the static fields on App, and set DialogResult to true.
 */
using DMSkin.CloudMusic.Helper;
using DMSkin.CloudMusic.View.PromptForm;
using mshtml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;

namespace DMSkin.CloudMusic
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml
    /// </summary>
    public partial class LoginWindow : Window
    {
        /// <summary>
        /// Starts as a placeholder image path; wechatlogin_LoadCompleted replaces it with the
        /// address read from the loaded page.
        /// </summary>
        public string imgurl { get; set; }

        /// <summary>
        /// Set by whichever login route succeeds, then mirrored into the matching static fields on
        /// App.
        /// </summary>
        public string userimage { get; set; }
        public string username { get; set; }
        public string usertype { get; set; }
        public string userid { get; set; }

        /// <summary>
        /// VIP values are taken from the user data only when the machine-code reply has code "1".
        /// Otherwise they are reset to "false" and empty strings.
        /// </summary>
        public string isvip { get; set; }
        public string viptype { get; set; }
        public string endtime { get; set; }
        public string vipnum { get; set; }

        /// <summary>
        /// Polls the embedded page once a second. Each successful login path stops it, so polling
        /// does not continue after the dialog result is set.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        APIHelper apiHelper = new APIHelper();

        /// <summary>
        /// The phone number captured when a code was last requested. Login is refused if the phone
        /// box no longer matches it.
        /// </summary>
        private string Ephone = "";//手机号

        public LoginWindow()
        {
            InitializeComponent();
            // Makes the main window the owner, because every login path writes directly into
            // controls found by name on that window.
            this.Owner = Application.Current.MainWindow;
            imgurl = "/Image/emptycode.png";
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Starts loading the QR login page as soon as the window is built. The timer below
            // starts at once too, so its early ticks throw before a document exists and are
            // swallowed.
            wechatlogin.Navigate(new Uri("https://open.weixin.qq.com/connect/qrconnect?appid=YOUR_WECHAT_APPID&redirect_uri=http://service.example/WechatAuth/Index&response_type=code&scope=snsapi_login&state=STATE#wechat_redirect"));
            wechatlogin.Navigated += (sender, args) =>
            {
                // Runs on every navigation, because the browser Document that SetSilent needs only
                // exists after a page has been navigated to.
                SetSilent(wechatlogin, true); // make it silent
            };
            wechatlogin.LoadCompleted += wechatlogin_LoadCompleted;
            timer.Interval = TimeSpan.FromMilliseconds(1000);
            timer.Tick += Timer_Tick;
            timer.Start();
        }
         
        /// <summary>
        /// Each tick looks for the "userid" input that the post-login page carries. Any failure,
        /// such as a missing document, a network error or a missing JSON key, is swallowed, so the
        /// tick simply repeats a second later.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                 
                HTMLDocument doc = wechatlogin.Document as HTMLDocument;
                // The cast throws while the page has no such element. The catch below turns that
                // into another polling round.
                IHTMLInputElement ie = (IHTMLInputElement)doc.getElementById("userid");
                if (ie != null)
                {
                    String str = ie.value;
                    WebClient wc = new WebClient();
                    string urlid = "http://service.example/ProductAPI/GetUserDataByUserId?userid=" + str;
                    // Fetches the account record by the id found on the page. The fields below are
                    // read from its "data" object.
                    var sid = System.Text.Encoding.UTF8.GetString(wc.DownloadData(urlid));
                    JObject jojir = JObject.Parse(sid);
                    userid = jojir["data"]["id"].ToString();
                    // Registers this machine's CPU ID against the account. The reply's "code"
                    // picks the outcome: "2" rejects the login, "1" enables the VIP display, and
                    // anything else treats the user as non-VIP.
                    string machineCode = apiHelper.InsertMachineCode(CommonHelper.GetCpuID(), int.Parse(userid), "PDF");
                    JObject jlistcode = JObject.Parse(machineCode);
                    var jucode = jlistcode["code"].ToString();
                    // On "2" the dialog closes without setting DialogResult, so the caller sees
                    // the dialog as cancelled. The App fields are left untouched.
                    if (jucode == "2")
                    {
                        ConfirmWindow win2 = new ConfirmWindow("当前会员已经安装超过三台机器，不再享受会员优惠，请重新充值注册！");
                        win2.ShowDialog();
                        timer.Stop();
                       this.Close();
                        return;
                    }
                    string avatarurl = jojir["data"]["avarturl"].ToString();
                    string nickname = jojir["data"]["nickname"].ToString();
                    userimage = avatarurl;
                    username = nickname;

                    // These FindName calls depend on the main window defining controls with
                    // exactly these names. A missing name gives null, and the exception that
                    // follows aborts this tick silently.
                    TextBlock textusername = (TextBlock)Application.Current.MainWindow.FindName("username");
                    WrapPanel loginbox = (WrapPanel)Application.Current.MainWindow.FindName("login");
                    WrapPanel login2box = (WrapPanel)Application.Current.MainWindow.FindName("login2");

                    textusername.Text = nickname;

                    TextBlock username2 = (TextBlock)Application.Current.MainWindow.FindName("uname2");
                    username2.Text = nickname;

                    TextBlock uname = (TextBlock)Application.Current.MainWindow.FindName("uname");
                    uname.Text = nickname;

                    // The avatar bytes are downloaded and decoded once, and the same bitmap is
                    // shared by all three brushes.
                    if (userimage != "" && userimage != null)
                    {
                        ImageBrush uimage = (ImageBrush)Application.Current.MainWindow.FindName("userimage");
                        ImageBrush vimage = (ImageBrush)Application.Current.MainWindow.FindName("vimage");
                        ImageBrush vimage2 = (ImageBrush)Application.Current.MainWindow.FindName("vimage2");

                        byte[] imagePics = CommonHelper.GetImageFromResponse(userimage);
                        var ms = new System.IO.MemoryStream(imagePics);
                        BitmapFrame bitmap = BitmapFrame.Create(ms, BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.None);
                        uimage.ImageSource = bitmap;
                        vimage.ImageSource = bitmap;
                        vimage2.ImageSource = bitmap;
                    }
                    // Login.txt in the application folder is overwritten (FileMode.Create) with
                    // "yyyy-MM-dd$userid" in the system default encoding, for example "$" joined
                    // to today's date and id 42.
                    string incomFilePath = System.AppDomain.CurrentDomain.BaseDirectory + "Login.txt";
                    FileStream fsInfo = new FileStream(incomFilePath, FileMode.Create);
                    byte[] strUser = Encoding.Default.GetBytes(DateTime.Now.ToString("yyyy-MM-dd") + "$" + userid);
                    fsInfo.Write(strUser, 0, strUser.Length);
                    fsInfo.Flush();
                    fsInfo.Close();

                    // For "1", the user's name and VIP details go into the main window, and the
                    // panel named "login2" replaces "login".
                    if (jucode == "1")
                    {
                        isvip = jojir["data"]["isvip"].ToString();
                        viptype = jojir["data"]["viptype"].ToString();
                        endtime = jojir["data"]["endtime"].ToString();
                        vipnum = jojir["data"]["vipnum"].ToString();

                        WrapPanel vipbox = (WrapPanel)Application.Current.MainWindow.FindName("vip");
                        WrapPanel hyzxbox = (WrapPanel)Application.Current.MainWindow.FindName("hyzx");
                        TextBlock textviptype = (TextBlock)Application.Current.MainWindow.FindName("viptype");
                        TextBlock textviptype2 = (TextBlock)Application.Current.MainWindow.FindName("viptype2");
                        TextBlock textvipnum = (TextBlock)Application.Current.MainWindow.FindName("vipnum");
                        TextBlock textvipnum2 = (TextBlock)Application.Current.MainWindow.FindName("vipnum2");

                        vipbox.Visibility = Visibility.Hidden;
                        hyzxbox.Visibility = Visibility.Visible;
                        textviptype.Text = viptype;
                        textviptype2.Text = viptype;
                        // Removes every occurrence of the current four-digit year from the VIP
                        // number and trims the result. For example, "YYYY 0007" becomes "0007"
                        // when YYYY is this year.
                        textvipnum.Text = vipnum.Replace(DateTime.Now.Year.ToString(), "").Trim();
                        textvipnum2.Text = vipnum.Replace(DateTime.Now.Year.ToString(), "").Trim();

                        TextBlock vipendtime = (TextBlock)Application.Current.MainWindow.FindName("vipendtime");
                        TextBlock vipendtime2 = (TextBlock)Application.Current.MainWindow.FindName("vipendtime2");
                        // The endtime is parsed with the current culture and shown as a date only.
                        // An unparsable value throws, and the tick silently retries.
                        vipendtime.Text = DateTime.Parse(endtime).ToString("yyyy-MM-dd");
                        vipendtime2.Text = DateTime.Parse(endtime).ToString("yyyy-MM-dd");

                        loginbox.Visibility = Visibility.Hidden;
                        login2box.Visibility = Visibility.Visible;

                    }
                    else
                    {
                        // Non-VIP state is stored as the string "false" and empty strings, not
                        // null. Code reading these App fields relies on that.
                        isvip = "false";
                        viptype = "";
                        endtime = "";
                        vipnum = "";

                        if (machineCode == "0")
                        {
                            loginbox.Visibility = Visibility.Visible;
                            login2box.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            loginbox.Visibility = Visibility.Hidden;
                            login2box.Visibility = Visibility.Visible;
                        }
                    }
                    // Mirrors the collected values into the static fields on App, which outlive
                    // this dialog.
                    usertype = "wx";
                    App.userimage = avatarurl;
                    App.username = nickname;
                    App.userid = jojir["data"]["id"].ToString();
                    App.isvip = isvip;
                    App.viptype = viptype;
                    App.endtime = endtime;
                    App.vipnum = vipnum;
                    App.usertype = "wx";
                    if (jucode == "2")
                    {
                        App.userimage = "";
                        App.username = "";
                        App.userid = "";
                        App.isvip = "false";
                        App.viptype = "";
                        App.endtime = "";
                        App.vipnum = "";
                        App.usertype = "";
                    }


                    // Stops polling before setting DialogResult. Setting DialogResult on a window
                    // opened with ShowDialog closes it and returns true to the caller.
                    timer.Stop();
                    this.DialogResult = true;
                }
            }
            catch
            {
                
            }
             
        }

        /// <summary>
        /// Runs after each page load. It takes the first img element on the page, reads its href
        /// through late binding, and shows that image in imageLoge.
        /// </summary>
        void wechatlogin_LoadCompleted(object sender, NavigationEventArgs e)
        {
            try
            {
                //避免未加载完成 取不到信息
                mshtml.HTMLDocument htmlDoc = wechatlogin.Document as mshtml.HTMLDocument;
                // Reading the document only after LoadCompleted fires ensures the img elements
                // exist. Before that, the collection may be empty.
                mshtml.IHTMLElementCollection htmlEleList = htmlDoc.getElementsByTagName("img");
                object html = htmlEleList.item(0, System.Type.Missing);
                // Uses dynamic dispatch because the item is a COM object. If the property is
                // missing or there is no image, this throws and the catch leaves imgurl unchanged.
                string thref = ((dynamic)html).href;


                imgurl = thref;
                // A null href means no image source was found, so imageLoge keeps its current
                // picture.
                if (imgurl != null)
                {
                    BitmapImage image = new BitmapImage(new Uri(imgurl, UriKind.Absolute));
                    imageLoge.Source = image;
                }
            }
            catch
            {
                
            }
             
        }

        /// <summary>
        /// A COM import of the service provider interface, needed to reach the native browser
        /// object behind the WPF WebBrowser's document.
        /// </summary>
        [ComImport, Guid("6D5140C1-7436-11CE-8034-00AA006009FA"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IOleServiceProvider
        {
            /// <summary>
            /// PreserveSig returns the HRESULT instead of throwing. The code does not check it and
            /// relies only on whether webBrowser comes back non-null.
            /// </summary>
            [PreserveSig]
            int QueryService([In] ref Guid guidService, [In] ref Guid riid, [MarshalAs(UnmanagedType.IDispatch)] out object ppvObject);
        }

        /// <summary>
        /// Sets the native browser's Silent property, which stops the control from showing its own
        /// dialogs, such as script error prompts. It does nothing when the document is not yet
        /// available.
        /// </summary>
        public static void SetSilent(WebBrowser browser, bool silent)
        {
            if (browser == null)
                throw new ArgumentNullException("browser");

            // get an IWebBrowser2 from the document
            IOleServiceProvider sp = browser.Document as IOleServiceProvider;
            // Before the first navigation the Document is null, so sp is null and the method
            // returns without effect.
            if (sp != null)
            {
                // These are the service ID and interface ID for IWebBrowserApp and IWebBrowser2,
                // as the variable names show.
                Guid IID_IWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
                Guid IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E");

                object webBrowser;
                sp.QueryService(ref IID_IWebBrowserApp, ref IID_IWebBrowser2, out webBrowser);
                if (webBrowser != null)
                {
                    // Silent is set through late-bound IDispatch (PutDispProperty) because no
                    // managed interface for IWebBrowser2 is declared here.
                    webBrowser.GetType().InvokeMember("Silent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.PutDispProperty, null, webBrowser, new object[] { silent });
                }
            }
        }

        /// <summary>
        /// These two handlers switch between the QR panel and the phone panel by showing one and
        /// hiding the other.
        /// </summary>
        private void Weixinbtn_Click(object sender, RoutedEventArgs e)
        {
            phonebox.Visibility = Visibility.Hidden;
            weixinbox.Visibility = Visibility.Visible;
        }

        private void Phonebtn_Click(object sender, RoutedEventArgs e)
        {
            weixinbox.Visibility = Visibility.Hidden;
            phonebox.Visibility = Visibility.Visible;
        }

        private void Closewin_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Asks the service to send an SMS code to a valid number and starts the 60-second resend
        /// countdown. Btn_plogin_Click reads that countdown as proof that a code was requested.
        /// </summary>
        private void Btn_vecode_Click(object sender, RoutedEventArgs e)
        {
            string text = phone.Text;

            // Stored even when the number is invalid. Login only succeeds when the phone box still
            // equals the number last entered here.
            Ephone = text;

            if (IsMobile(text))
            {
                //验证码由服务端生成并发送，登录时由服务端校验
                string GetPhoneCodeByTencent = "http://service.example/ProductAPI/GetPhoneCodeByTencent?phone=" + text;
                WebClient wc = new WebClient();
                wc.Encoding = Encoding.UTF8;
                try
                {
                    // Only a WebException is caught. The reply body is ignored, so any successful
                    // HTTP response counts as the code having been sent.
                    wc.DownloadString(GetPhoneCodeByTencent);
                }
                catch (WebException)
                {
                    NoFileWindow win = new NoFileWindow("短信发送失败，请检查网络");
                    win.ShowDialog();
                    return;
                }

                // Resetting to 60 is required, because the previous countdown leaves countSecond
                // at 1.
                countSecond = 60;
                disTimer.Interval = new TimeSpan(0, 0, 0, 1);
                // Removing the handler before adding it keeps repeated clicks from attaching it
                // twice, which would make the count drop two per second.
                disTimer.Tick -= new EventHandler(disTimer_Tick);
                disTimer.Tick += new EventHandler(disTimer_Tick);
                disTimer.Start();
            }
            else
            {
                NoFileWindow win = new NoFileWindow("手机号格式错误,请重新填写");
                win.ShowDialog();
            }
        }

        /// <summary>
        /// Sends the phone number and code to the service for verification, then follows the same
        /// machine-registration and main-window update steps as the QR path.
        /// </summary>
        private void Btn_plogin_Click(object sender, RoutedEventArgs e)
        {
            string phoneinfo = phone.Text;
            string vecodeinfo = VerificationCode.Text;

            string btnbadge = btn_vecode.Content.ToString();

            // The button still reads "发送短信" (send SMS) until a code has been requested, and again
            // once the countdown ends. So login is accepted only within about 60 seconds of a
            // request, and only for the same phone number.
            if (vecodeinfo != "" && btnbadge != "发送短信" && phoneinfo == Ephone && phoneinfo != "")
            {
                btn_plogin.Content = "登录中";
                // Only the verification code is URL-escaped. The phone number already matched a
                // digits-only pattern when the code was requested.
                string loginUrl = "http://service.example/ProductAPI/LoginRegistWithPhone?phone=" + phoneinfo + "&producttype=PDF&verifycode=" + Uri.EscapeDataString(vecodeinfo);

                WebClient wc = new WebClient();
                wc.Encoding = Encoding.UTF8;
                JObject jojir;
                string machineCode;
                string jucode;
                try
                {
                    string reply = wc.DownloadString(loginUrl);
                    jojir = JObject.Parse(reply);
                    // A reply whose "code" is anything but "1" is treated as a wrong code. The
                    // button text is restored so the user can try again.
                    if (jojir["code"].ToString() != "1")
                    {
                        NoFileWindow win = new NoFileWindow("验证码输入错误");
                        win.ShowDialog();
                        btn_plogin.Content = "登录";
                        return;
                    }
                    userid = jojir["data"]["id"].ToString();
                    // Parse errors and missing keys in either reply fall into the catch below and
                    // are reported as a network failure.
                    machineCode = apiHelper.InsertMachineCode(CommonHelper.GetCpuID(), int.Parse(userid), "PDF");
                    JObject jlistcode = JObject.Parse(machineCode);
                    jucode = jlistcode["code"].ToString();
                }
                catch (Exception)
                {
                    NoFileWindow win = new NoFileWindow("登录失败，请检查网络");
                    win.ShowDialog();
                    btn_plogin.Content = "登录";
                    return;
                }

                // Same rejection as the QR path: the dialog closes without a true DialogResult.
                if (jucode == "2")
                {
                    ConfirmWindow win2 = new ConfirmWindow("该账号已绑定3台电脑，如继续使用，请更换账号登录！");
                    win2.ShowDialog();
                    timer.Stop();
                    this.Close();
                    return;
                }

                string phonestr = jojir["data"]["phone"].ToString();
                username = phonestr;
                usertype = "phone";

                // Writes the same date$userid record to Login.txt as the QR path.
                string incomFilePath = System.AppDomain.CurrentDomain.BaseDirectory + "Login.txt";
                FileStream fsInfo = new FileStream(incomFilePath, FileMode.Create);
                byte[] strUser = Encoding.Default.GetBytes(DateTime.Now.ToString("yyyy-MM-dd") + "$" + userid);
                fsInfo.Write(strUser, 0, strUser.Length);
                fsInfo.Flush();
                fsInfo.Close();

                TextBlock textusername = (TextBlock)Application.Current.MainWindow.FindName("username");
                WrapPanel loginbox = (WrapPanel)Application.Current.MainWindow.FindName("login");
                WrapPanel login2box = (WrapPanel)Application.Current.MainWindow.FindName("login2");

                // The user name is pushed to the main window only in the "1" branch. Otherwise
                // only the login panels change.
                if (jucode == "1")
                {

                    textusername.Text = phonestr;

                    TextBlock username2 = (TextBlock)Application.Current.MainWindow.FindName("uname2");
                    username2.Text = phonestr;

                    TextBlock uname = (TextBlock)Application.Current.MainWindow.FindName("uname");
                    uname.Text = phonestr;
                    isvip = jojir["data"]["isvip"].ToString();
                    viptype = jojir["data"]["viptype"].ToString();
                    endtime = jojir["data"]["endtime"].ToString();
                    vipnum = jojir["data"]["vipnum"].ToString();

                    WrapPanel vipbox = (WrapPanel)Application.Current.MainWindow.FindName("vip");
                    WrapPanel hyzxbox = (WrapPanel)Application.Current.MainWindow.FindName("hyzx");
                    TextBlock textviptype = (TextBlock)Application.Current.MainWindow.FindName("viptype");
                    TextBlock textviptype2 = (TextBlock)Application.Current.MainWindow.FindName("viptype2");
                    TextBlock textvipnum = (TextBlock)Application.Current.MainWindow.FindName("vipnum");
                    TextBlock textvipnum2 = (TextBlock)Application.Current.MainWindow.FindName("vipnum2");

                    vipbox.Visibility = Visibility.Hidden;
                    hyzxbox.Visibility = Visibility.Visible;
                    textviptype.Text = viptype;
                    textviptype2.Text = viptype;
                    textvipnum.Text = vipnum.Replace(DateTime.Now.Year.ToString(), "").Trim();
                    textvipnum2.Text = vipnum.Replace(DateTime.Now.Year.ToString(), "").Trim();
                    TextBlock vipendtime = (TextBlock)Application.Current.MainWindow.FindName("vipendtime");
                    TextBlock vipendtime2 = (TextBlock)Application.Current.MainWindow.FindName("vipendtime2");
                    vipendtime.Text = DateTime.Parse(endtime).ToString("yyyy-MM-dd");
                    vipendtime2.Text = DateTime.Parse(endtime).ToString("yyyy-MM-dd");

                    loginbox.Visibility = Visibility.Hidden;
                    login2box.Visibility = Visibility.Visible;
                }
                else
                {
                    if (machineCode == "0")
                    {
                        loginbox.Visibility = Visibility.Visible;
                        login2box.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        loginbox.Visibility = Visibility.Hidden;
                        login2box.Visibility = Visibility.Visible;
                    }

                    isvip = "false";
                    viptype = "";
                    endtime = "";
                    vipnum = "";
                }

                // Unlike the QR path, App.userimage is not set here.
                App.userid = jojir["data"]["id"].ToString();
                App.username = phonestr;
                App.usertype = usertype;
                App.isvip = isvip;
                App.viptype = viptype;
                App.endtime = endtime;
                App.vipnum = vipnum;
                timer.Stop();
                this.DialogResult = true;
                // Once the dialog result is set, the window is closing. This only restores the
                // button label.
                if (userid != "")
                {
                    btn_plogin.Content = "登录";
                }
            }
            else
            {
                // Both checks can apply at once, so the user may see two messages in turn. A phone
                // that no longer matches Ephone, with a code entered and the countdown running,
                // shows neither.
                if (phoneinfo == "")
                {
                    NoFileWindow win = new NoFileWindow("请输入手机号");
                    win.ShowDialog();
                }
                if (vecodeinfo == "" || btnbadge == "发送短信")
                {
                    NoFileWindow win = new NoFileWindow("验证码输入错误");
                    win.ShowDialog();
                }
            }

        }

        /// <summary>
        /// Accepts 11 digits that start with 1 and whose second digit is 3 to 9. For example,
        /// "13912345678" passes, while "12912345678" and a 10-digit number fail.
        /// </summary>
        public bool IsMobile(string source)
        {
            return Regex.IsMatch(source, @"^1[3456789]\d{9}$", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Builds a string of Length decimal digits. Each digit comes from four cryptographic
        /// random bytes read as an unsigned integer, modulo 10. Length 0 or less returns an empty
        /// string.
        /// </summary>
        public static string GenerateRandomNumber(int Length)
        {
            StringBuilder newRandom = new StringBuilder(62);
            using (RNGCryptoServiceProvider rd = new RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < Length; i++)
                {
                    rd.GetBytes(buffer);
                    // For example, bytes that read as 1234567 give 1234567 % 10 = 7, which is
                    // appended as the character '7'.
                    int num = (int)(BitConverter.ToUInt32(buffer, 0) % 10);
                    newRandom.Append(num);
                }
            }
            return newRandom.ToString();
        }

        /// <summary>
        /// Drives the SMS resend countdown. It is separate from the QR polling timer.
        /// </summary>
        System.Windows.Threading.DispatcherTimer disTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// The seconds left before the button label resets. It is set to 60 each time a code is
        /// sent.
        /// </summary>
        int countSecond = 60;

        /// <summary>
        /// Counts down by one each second and shows the remainder on the button. Starting from 60,
        /// the label reads 59 down to 1, and the 60th tick restores "发送短信" and stops the timer.
        /// </summary>
        private void disTimer_Tick(object sender, EventArgs e)
        {
            // Checking for 1 before decrementing means the label never shows 0. countSecond stays
            // at 1 after the timer stops.
            if (countSecond == 1)
            {
                btn_vecode.Content = "发送短信";
                disTimer.Stop();
            }
            else
            {
                countSecond--;
                btn_vecode.Content = countSecond + "秒后重发送";
            }
        }

    }
}
