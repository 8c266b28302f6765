/*
 * Runs a membership purchase window that shows one Alipay and one WeChat Pay QR code for the
 * selected plan, then polls both providers until one reports the order paid. Prices for the three
 * tiers come from the backend in the constructor, and each plan button repeats the same sequence:
 * set amount and productname, create a WeChat code, create an Alipay code. Each code generator
 * stores a fresh order number in a field and starts its own one-second DispatcherTimer, whose tick
 * handler queries that order. On payment the tick handler reports the purchase to the backend,
 * copies the returned VIP data into App's static fields, updates named elements of the main
 * window, stops its timer and closes this window.
 */
using DMSkin.CloudMusic.Helper;
using DMSkin.CloudMusic.View;
using DMSkin.CloudMusic.View.PromptForm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Diagnostics;
using Com.Alipay;
using Com.Alipay.Business;
using Com.Alipay.Domain;
using ThoughtWorks.QRCode.Codec;
using Aop.Api;
using Aop.Api.Request;
using Aop.Api.Response;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Com.Alipay.Model;


namespace DMSkin.CloudMusic
{
    /// <summary>
    /// VIPWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VIPWindow : Window
    {
        /// <summary>
        /// WeChat order number of the code currently shown; GetWechatPayUrl replaces it on every
        /// plan change, so Timer_Tick always queries the latest order only.
        /// </summary>
        private string wechatorderno = "";
        /// <summary>
        /// Alipay order number, written as a side effect of BuildPrecreateContent and read by
        /// TimerAli_Tick for both the status query and the pay log.
        /// </summary>
        private string alorderno = "";
        /// <summary>
        /// Price of the selected plan, reported to the pay log by both tick handlers; these four
        /// initial values are replaced by backend prices in the constructor before any code is
        /// generated.
        /// </summary>
        private decimal amount = 99;
        private decimal level1amount = 39;
        private decimal level2amount = 59;
        private decimal level3amount = 99;
        /// <summary>
        /// Plan name reported to the pay log; it must be changed together with amount, which every
        /// plan handler does before it generates codes.
        /// </summary>
        private string productname = "CALNOLOR永久会员";
        /// <summary>
        /// Field initializer, so the Alipay client exists before the constructor body calls
        /// GetAliPayCode; all its settings come from Config.
        /// </summary>
        IAlipayTradeService serviceClient = F2FBiz.CreateClientInstance(Config.serverUrl, Config.appId, Config.merchant_private_key, Config.version, Config.sign_type, Config.alipay_public_key, Config.charset);

        APIHelper apihelper = new APIHelper();
        /// <summary>
        /// Drives Alipay polling through TimerAli_Tick; being a DispatcherTimer, its ticks run on
        /// the UI thread.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Drives WeChat polling through Timer_Tick, separate from timer so each provider can be
        /// stopped on its own.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer2 = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Builds the window with the permanent tier selected, which means both payment codes exist
        /// and both timers are running before the window is even shown.
        /// </summary>
        public VIPWindow(string ImageUrl, string UserId, string UserName, string LogoType)
        {
            // Owner comes from the application's main window; WindowStartupLocation below still
            // centers the window on the screen rather than on the owner.
            this.Owner = Application.Current.MainWindow;
            InitializeComponent();
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            //获取后端商品价格数据
            string productjson = apihelper.GetProductInfo();
            // The backend reply must hold a "code" object with pricelevel1 to pricelevel3; a
            // missing key or a value decimal.Parse cannot read throws here and the window is never
            // built.
            JObject productparse = JObject.Parse(productjson);
            level1amount = decimal.Parse(productparse["code"]["pricelevel1"].ToString());
            level2amount = decimal.Parse(productparse["code"]["pricelevel2"].ToString());
            level3amount = decimal.Parse(productparse["code"]["pricelevel3"].ToString());
            // The permanent tier is the default, so amount, the price text and both codes use
            // level3amount, in line with productname's initial value.
            amount = level3amount; 
            txtAmount.Text = amount.ToString();
            m_39.Text = level1amount.ToString();
            m_59.Text = level2amount.ToString();
            m_99.Text = level3amount.ToString();
            // WeChat takes whole cents, so the price is multiplied by 100 and truncated; for
            // example 59.9 becomes 5990, and any part below one cent is dropped.
            GetWechatPayUrl((int)(level3amount * 100), "CALNOLOR永久会员");
            GetAliPayCode(level3amount.ToString(), "CALNOLOR永久会员");
            // Only a "wx" login loads the avatar image; every other login type shows just the user
            // name with a different note.
            if (LogoType == "wx")
            {
                if (ImageUrl != "")
                {
                    ///加载图片，并设置图片源
                    byte[] buffer = CommonHelper.GetImageFromResponse(ImageUrl, null);
                    // The stream is left open because BitmapCacheOption.None decodes the image
                    // lazily from it when it is rendered.
                    MemoryStream ms = new MemoryStream(buffer);
                    BitmapFrame frame = BitmapFrame.Create(ms, BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.None);
                    imageurl.ImageSource = frame;
                }
                if (UserName != "")
                {
                    username.Text = UserName + "(您在微信登录账的账号购买)";
                }
            }
            else
            {
                if (UserName != "")
                {
                    username.Text = UserName + "(您在手机登录账的账号购买)";
                }
            }
            // Setting IsChecked raises the option's Checked event, so the permanent tier begins
            // highlighted in the same way a user click would do it.
            alwaysVIP.IsChecked = true;
        }
        /// <summary>
        /// Requests an Alipay precreate for the given price and, only when that succeeds, draws the
        /// returned code and starts polling through DoWaitProcess.
        /// </summary>
        private void GetAliPayCode(string amount, string productname)
        {
            string viptype = "";
            // Maps the plan name to the subject text by substring, tested in this order; a name
            // that matches none of them leaves the subject as an empty string.
            if (productname.Contains("永久会员"))
            {
                viptype = "永久VIP";
            }
            else if (productname.Contains("半年会员"))
            {
                viptype = "半年VIP";
            }
            else if (productname.Contains("一年会员"))
            {
                viptype = "1年VIP";
            }
            //获取创建二维码参数内容
            AlipayTradePrecreateContentBuilder builder = BuildPrecreateContent(amount, viptype);
            //创建订单号
            string out_trade_no = builder.out_trade_no;
            //二维码支付请求
            AlipayF2FPrecreateResult result = serviceClient.tradePrecreate(builder);
            string msg = "";
            // Only SUCCESS changes the image or the timer; FAILED and UNKNOWN fill msg only, so
            // the image and timer state from the previous call stay as they were.
            switch (result.Status)
            {
                case ResultEnum.SUCCESS:
                    //轮询查询请求取消订单
                    DoWaitProcess(result);
                    break;
                case ResultEnum.FAILED:
                    msg = result.response.Body;
                    break;
                case ResultEnum.UNKNOWN:
                    if (result.response == null)
                    {
                        msg = "配置或网络异常，请检查后重试";
                    }
                    else
                    {
                        msg = "系统异常，请更新外部订单后重新发起请求";
                    }
                    break;
            }
        }
        //预构建参数内容
        //这里是根据订单号、订单金额、商品名称生成参数
        private AlipayTradePrecreateContentBuilder BuildPrecreateContent(string amount, string productname)
        {
            // Every call makes a new order number and stores it in alorderno before the request is
            // sent, so the poller switches to this order even if the precreate later fails.
            alorderno = GuidTo16String();
            string out_order_no = alorderno;

            //创建请求builder
            AlipayTradePrecreateContentBuilder builder = new AlipayTradePrecreateContentBuilder();
            builder.seller_id = Config.pid;
            builder.out_trade_no = out_order_no;
            builder.total_amount = amount;
            builder.subject = productname;
            // The code expires after five minutes; the timer does not stop at that point and keeps
            // querying the order.
            builder.timeout_express = "5m";//设置过期时间
            builder.body = "";

            builder.store_id = "t1";
            builder.operator_id = "1";

            //商品明细列表，需填写购买商品详细信息，
            List<GoodsInfo> goodsDetailList = new List<GoodsInfo>();
            // A single line item for the whole price: quantity 1 at the same amount as
            // total_amount, so the item total equals the order total.
            GoodsInfo goods1 = new GoodsInfo();
            goods1.goods_id = "1";
            goods1.goods_name = productname;
            goods1.price = amount;
            goods1.quantity = "1";
            goodsDetailList.Add(goods1);
            builder.goods_detail = goodsDetailList;
            return builder;
        }
        /// <summary>
        /// Builds an order-number string from a new GUID and the clock by multiplying (byte+1) over
        /// all 16 GUID bytes.
        /// </summary>
        public static string GuidTo16String()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            // Each factor lies between 1 and 256, so the product can reach 256^16 and wraps in the
            // default unchecked long arithmetic; after subtracting the current ticks, "x" prints
            // the 64-bit two's-complement value in lowercase hex, so negative results print as 16
            // digits and positive ones print without leading zeros.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// Turns the precreate reply's QR text into an image in imgAli and starts timer on
        /// TimerAli_Tick.
        /// </summary>
        private void DoWaitProcess(AlipayF2FPrecreateResult precreateResult)
        {
            string url = precreateResult.response.QrCode;

            System.Drawing.Bitmap bit;
            // Error correction H and a fixed version 8 fix the symbol's module count; scale 3 sets
            // pixels per module.
            QRCodeEncoder qrcodeEncoder = new QRCodeEncoder();
            //设置编码模式
            qrcodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            //设置编码测量度
            qrcodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.H;
            //设置编码尺寸
            qrcodeEncoder.QRCodeScale = 3;
            //设置编码版本
            qrcodeEncoder.QRCodeVersion = 8;
            //生成二维码
            bit = qrcodeEncoder.Encode(url, System.Text.Encoding.UTF8);
            //构造输出图
            IntPtr ptr = bit.GetHbitmap();
            // Converts the GDI+ bitmap into a WPF BitmapSource by way of a GDI bitmap handle,
            // since the encoder returns System.Drawing.Bitmap.
            BitmapSource bitmapSource =
            System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty,
            BitmapSizeOptions.FromEmptyOptions());
            //显示二维码
            imgAli.Source = bitmapSource;

            timer.Interval = TimeSpan.FromMilliseconds(1000);
            // Removing the handler before adding it keeps exactly one subscription when a plan
            // change calls this method again, so each tick sends only one query.
            timer.Tick -= new EventHandler(TimerAli_Tick);
            timer.Tick += new EventHandler(TimerAli_Tick);
            timer.Start();
        }
        /// <summary>
        /// Runs once a second on the UI thread; only SUCCESS finishes the flow, while every other
        /// status leaves the timer running for the next tick.
        /// </summary>
        private void TimerAli_Tick(object sender, EventArgs e)
        {
            //查询订单支付状态.
            AlipayF2FQueryResult result = serviceClient.tradeQuery(alorderno);
            // The trade number is read before the status is checked; it is only used in the
            // SUCCESS branch.
            string trade_no = result.response.TradeNo;
            switch (result.Status)
            {
                case ResultEnum.SUCCESS:
                    try
                    {
                        WebClient client = new WebClient();
                        // Sends the current amount, productname and alorderno as plain GET
                        // parameters; all of them must describe the plan whose code was paid,
                        // which the plan handlers guarantee by setting both before generating
                        // codes.
                        string url = "http://api.pdfconverter.example/ProductAPI/AddPayLog?userid=" + App.userid + "&amount=" + amount + "&orderid=" + alorderno + "&paytype=支付宝&productname=" + productname + "&trancationid=" + trade_no;
                        client.Encoding = System.Text.Encoding.UTF8;
                        string result2 = client.DownloadString(url);
                        JObject parseresult = JObject.Parse(result2);
                        // The backend reply must hold a "data" object with viptype, endtime and
                        // vipnum; these App statics are then used to fill the main window below.
                        App.isvip = "True";
                        App.viptype = parseresult["data"]["viptype"].ToString();
                        App.endtime = parseresult["data"]["endtime"].ToString();
                        App.vipnum = parseresult["data"]["vipnum"].ToString();
                        APIHelper api = new APIHelper();
                        api.UpdateUserInfo(App.userid);
                        // Registers this machine's CPU id against the user; int.Parse throws if
                        // App.userid is not numeric, and the catch below stops the timer.
                        string result_add = api.InsertMachineCode(CommonHelper.GetCpuID(), int.Parse(App.userid), "PDF");
                        // Stopped before the main window is touched, so a later exception in this
                        // block cannot leave the poller running.
                        timer.Stop();
                        // The main window elements are found by name and cast directly; a missing
                        // name gives null and the first Invoke on it throws into the catch.
                        WrapPanel login = (WrapPanel)Application.Current.MainWindow.FindName("login");
                        WrapPanel login2 = (WrapPanel)Application.Current.MainWindow.FindName("login2");
                        WrapPanel vip = (WrapPanel)Application.Current.MainWindow.FindName("vip");
                        WrapPanel hyzx = (WrapPanel)Application.Current.MainWindow.FindName("hyzx");
                        TextBlock viptype = (TextBlock)Application.Current.MainWindow.FindName("viptype");
                        TextBlock viptype2 = (TextBlock)Application.Current.MainWindow.FindName("viptype2");
                        TextBlock vipnum = (TextBlock)Application.Current.MainWindow.FindName("vipnum");
                        TextBlock vipnum2 = (TextBlock)Application.Current.MainWindow.FindName("vipnum2");

                        // The timer already ticks on the UI thread, so each Invoke runs its
                        // delegate at once and in order.
                        vip.Dispatcher.Invoke(delegate ()
                        {
                            vip.Visibility = Visibility.Collapsed;
                        });
                        hyzx.Dispatcher.Invoke(delegate ()
                        {
                            hyzx.Visibility = Visibility.Visible;
                        });
                        viptype2.Dispatcher.Invoke(delegate ()
                        {
                            viptype2.Text = App.viptype;
                        });
                        viptype.Dispatcher.Invoke(delegate ()
                        {
                            viptype.Text = App.viptype;
                        });
                        vipnum.Dispatcher.Invoke(delegate ()
                        {
                            vipnum.Text = App.vipnum;
                        });
                        vipnum2.Dispatcher.Invoke(delegate ()
                        {
                            vipnum2.Text = App.vipnum;
                        });
                        login.Dispatcher.Invoke(delegate ()
                        {
                            login.Visibility = Visibility.Collapsed;
                        });
                        login2.Dispatcher.Invoke(delegate ()
                        {
                            login2.Visibility = Visibility.Visible;
                        });

                        TextBlock vipendtime = (TextBlock)Application.Current.MainWindow.FindName("vipendtime");
                        TextBlock vipendtime2 = (TextBlock)Application.Current.MainWindow.FindName("vipendtime2");
                        vipendtime.Dispatcher.Invoke(delegate ()
                        {
                            // endtime is parsed with the current culture and shown as
                            // year-month-day only, dropping any time part.
                            vipendtime.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                        });
                        vipendtime2.Dispatcher.Invoke(delegate ()
                        {
                            vipendtime2.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                        });
                    }
                    catch (Exception)
                    {
                        // On any failure polling stops and the window still closes, even though
                        // the main window may have been only partly updated.
                        timer.Stop();
                    }
                    // Runs after both success and failure, so a successful query always ends this
                    // window.
                    this.Close();
                    break;

                // UNKNOWN and FAILED are ignored here, so polling simply continues with the next
                // tick.
                case ResultEnum.UNKNOWN:
                    break;

                case ResultEnum.FAILED:
                    break;
            }
        }
        /// <summary>
        /// Gets a WeChat Pay native payment URL for a new order, draws it into imgWechat and starts
        /// timer2; amount is in cents, which the callers compute.
        /// </summary>
        private void GetWechatPayUrl(int amount, string productName)
        {
            WxPayAPI.NativePay nativePay = new WxPayAPI.NativePay();
            wechatorderno = WxPayAPI.WxPayApi.GenerateOutTradeNo();
            //生成扫码支付模式二url
            string url = nativePay.GetPayUrl("1", productName, amount, wechatorderno);
            // Version 0 lets the encoder choose the smallest version that fits the URL, unlike the
            // fixed version used for Alipay; error correction is level M.
            QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
            //设置二维码编码格式
            qrCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            //设置二维码纠错等级
            qrCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
            //设置二维码码像版本
            qrCodeEncoder.QRCodeVersion = 0;
            //设置二维码像素大小
            qrCodeEncoder.QRCodeScale = 4;
            // Encoding.Default is the system code page, which gives the same bytes as UTF-8 for
            // ASCII text.
            System.Drawing.Bitmap img = qrCodeEncoder.Encode(url, System.Text.Encoding.Default);

            IntPtr ptr = img.GetHbitmap();
            BitmapSource bitmapSource =
            System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty,
            BitmapSizeOptions.FromEmptyOptions());

            imgWechat.Source = bitmapSource;
            timer2.Interval = TimeSpan.FromMilliseconds(1000);
            // Remove-then-add keeps a single Timer_Tick subscription across plan changes.
            timer2.Tick -= new EventHandler(Timer_Tick);
            timer2.Tick += new EventHandler(Timer_Tick);
            timer2.Start();
        }
        /// <summary>
        /// Polls the WeChat order once a second; a reply counts as paid only when it contains
        /// "success" and not "notpay", comparing case-insensitively.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            string result = WxPayAPI.OrderQuery.Run("", wechatorderno);
            if (result.ToLower().Contains("success") && !result.ToLower().Contains("notpay"))
            {
                try
                {
                    // The transaction id is the text after the last '=' with line breaks removed;
                    // for example a reply ending in "id=ABC\n" yields "ABC".
                    string[] resultlist = result.Split('=');
                    string trade_no = resultlist[resultlist.Length - 1];
                    trade_no = trade_no.Replace("\n", "");
                    WebClient client = new WebClient();
                    string url = "http://api.pdfconverter.example/ProductAPI/AddPayLog?userid=" + App.userid + "&amount=" + amount + "&orderid=" + wechatorderno + "&paytype=微信&productname=" + productname + "&trancationid=" + trade_no;
                    client.Encoding = Encoding.UTF8;
                    string result2 = client.DownloadString(url);
                    JObject parseresult = JObject.Parse(result2);
                    App.isvip = "True";
                    App.viptype = parseresult["data"]["viptype"].ToString();
                    App.endtime = parseresult["data"]["endtime"].ToString();
                    App.vipnum = parseresult["data"]["vipnum"].ToString();
                    APIHelper api = new APIHelper();
                    api.UpdateUserInfo(App.userid);
                    string result_add = api.InsertMachineCode(CommonHelper.GetCpuID(), int.Parse(App.userid), "PDF");
                    // Stopped before the main window is updated, as in the Alipay path, so a
                    // failure below cannot keep polling.
                    timer2.Stop();
                    WrapPanel login = (WrapPanel)Application.Current.MainWindow.FindName("login");
                    WrapPanel login2 = (WrapPanel)Application.Current.MainWindow.FindName("login2");
                    WrapPanel vip = (WrapPanel)Application.Current.MainWindow.FindName("vip");
                    WrapPanel hyzx = (WrapPanel)Application.Current.MainWindow.FindName("hyzx");
                    TextBlock viptype = (TextBlock)Application.Current.MainWindow.FindName("viptype");
                    TextBlock viptype2 = (TextBlock)Application.Current.MainWindow.FindName("viptype2");
                    TextBlock vipnum = (TextBlock)Application.Current.MainWindow.FindName("vipnum");
                    TextBlock vipnum2 = (TextBlock)Application.Current.MainWindow.FindName("vipnum2");

                    vip.Dispatcher.Invoke(delegate ()
                    {
                        vip.Visibility = Visibility.Collapsed;
                    });
                    hyzx.Dispatcher.Invoke(delegate ()
                    {
                        hyzx.Visibility = Visibility.Visible;
                    });
                    viptype2.Dispatcher.Invoke(delegate ()
                    {
                        viptype2.Text = App.viptype;
                    });
                    viptype.Dispatcher.Invoke(delegate ()
                    {
                        viptype.Text = App.viptype;
                    });
                    vipnum.Dispatcher.Invoke(delegate ()
                    {
                        vipnum.Text = App.vipnum;
                    });
                    vipnum2.Dispatcher.Invoke(delegate ()
                    {
                        vipnum2.Text = App.vipnum;
                    });
                    login.Dispatcher.Invoke(delegate ()
                    {
                        login.Visibility = Visibility.Collapsed;
                    });
                    login2.Dispatcher.Invoke(delegate ()
                    {
                        login2.Visibility = Visibility.Visible;
                    });

                    TextBlock vipendtime = (TextBlock)Application.Current.MainWindow.FindName("vipendtime");
                    TextBlock vipendtime2 = (TextBlock)Application.Current.MainWindow.FindName("vipendtime2");
                    vipendtime.Dispatcher.Invoke(delegate ()
                    {
                        vipendtime.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                    });
                    vipendtime2.Dispatcher.Invoke(delegate ()
                    {
                        vipendtime2.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                    });
                }
                catch (Exception)
                {
                    timer2.Stop();
                }
                // Closes on both success and failure once the paid condition has matched.
                this.Close();
            }
        }

        /// <summary>
        /// Lets the user drag the window by pressing the left button anywhere on it.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Both pollers are stopped before closing so no more order queries run from this window.
        /// </summary>
        private void Closewin_Click(object sender, RoutedEventArgs e)
        {
            timer.Stop();
            timer2.Stop();
            this.Close();
        }

        /// <summary>
        /// Shows the half-year benefit panel, makes the half-year price current and issues new
        /// codes; the earlier orders are no longer polled because their order numbers are
        /// overwritten.
        /// </summary>
        private void HalfYearVIP_Click(object sender, RoutedEventArgs e)
        {
            qy_1.Visibility = Visibility.Visible;
            qy_2.Visibility = Visibility.Collapsed;
            qy_3.Visibility = Visibility.Collapsed;
            amount = level1amount;
            txtAmount.Text = level1amount.ToString();
            productname = "CALNOLOR半年会员";
            GetWechatPayUrl((int)(level1amount * 100), "CALNOLOR半年会员");
            GetAliPayCode(level1amount.ToString(), "CALNOLOR半年会员");
        }

        /// <summary>
        /// Same sequence for the one-year tier; the Alipay name given here still contains the
        /// substring GetAliPayCode looks for.
        /// </summary>
        private void OneYearVIP_Click(object sender, RoutedEventArgs e)
        {
            qy_1.Visibility = Visibility.Collapsed;
            qy_2.Visibility = Visibility.Visible;
            qy_3.Visibility = Visibility.Collapsed;
            amount = level2amount;
            txtAmount.Text = level2amount.ToString();
            productname = "CALNOLOR一年会员";
            GetWechatPayUrl((int)(level2amount * 100), "CALNOLOR一年会员");
            GetAliPayCode(level2amount.ToString(), "一年会员");
        }

        /// <summary>
        /// Same sequence for the permanent tier, matching what the constructor sets up.
        /// </summary>
        private void AlwaysVIP_Click(object sender, RoutedEventArgs e)
        {
            qy_1.Visibility = Visibility.Collapsed;
            qy_2.Visibility = Visibility.Collapsed;
            qy_3.Visibility = Visibility.Visible; 
            amount = level3amount;
            txtAmount.Text = level3amount.ToString();
            productname = "CALNOLOR永久会员";
            GetWechatPayUrl((int)(level3amount * 100), "CALNOLOR永久会员");
            GetAliPayCode(level3amount.ToString(), "CALNOLOR永久会员");
        }

        /// <summary>
        /// Process.Start with a URL hands it to the system's default handler for that kind of link.
        /// </summary>
        private void linkDmsite_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("http://wpa.qq.com/msgrd?v=3&uin=10000&site=qq&menu=yes"));
        }

        /// <summary>
        /// Highlights the half-year option in blue and greys out the other two; each option has
        /// five elements: three labelled parts, its price text and its border.
        /// </summary>
        private void HalfYearVIP_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so only an explicit true applies the highlight.
            if(halfYearVIP.IsChecked == true)
            {
                b_1.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 215));
                b_2.BorderBrush = new SolidColorBrush(Color.FromRgb(0, 0, 215));
                b_3.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 215));
                m_39.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 215));
                halfYearVIP.BorderBrush = new SolidColorBrush(Color.FromRgb(0, 0, 215));

                y_1.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                y_2.BorderBrush = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                y_3.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                m_59.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                oneYearVIP.BorderBrush = new SolidColorBrush(Color.FromRgb(167, 167, 167));

                a_1.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                a_2.BorderBrush = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                a_3.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                m_99.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                alwaysVIP.BorderBrush = new SolidColorBrush(Color.FromRgb(167, 167, 167));
            }
        }

        /// <summary>
        /// Same highlighting scheme as above, with the one-year elements in blue.
        /// </summary>
        private void OneYearVIP_Checked(object sender, RoutedEventArgs e)
        {
            if (oneYearVIP.IsChecked == true)
            {
                y_1.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 215));
                y_2.BorderBrush = new SolidColorBrush(Color.FromRgb(0, 0, 215));
                y_3.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 215));
                m_59.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 215));
                oneYearVIP.BorderBrush = new SolidColorBrush(Color.FromRgb(0, 0, 215));

                a_1.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                a_2.BorderBrush = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                a_3.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                m_99.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                alwaysVIP.BorderBrush = new SolidColorBrush(Color.FromRgb(167, 167, 167));

                b_1.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                b_2.BorderBrush = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                b_3.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                m_39.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                halfYearVIP.BorderBrush = new SolidColorBrush(Color.FromRgb(167, 167, 167));
            }
        }

        /// <summary>
        /// Same highlighting scheme, with the permanent-tier elements in blue.
        /// </summary>
        private void AlwaysVIP_Checked(object sender, RoutedEventArgs e)
        {
            if (alwaysVIP.IsChecked == true)
            {
                a_1.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 215));
                a_2.BorderBrush = new SolidColorBrush(Color.FromRgb(0, 0, 215));
                a_3.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 215));
                m_99.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 215));
                alwaysVIP.BorderBrush = new SolidColorBrush(Color.FromRgb(0, 0, 215));

                y_1.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                y_2.BorderBrush = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                y_3.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                m_59.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                oneYearVIP.BorderBrush = new SolidColorBrush(Color.FromRgb(167, 167, 167));

                b_1.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                b_2.BorderBrush = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                b_3.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                m_39.Foreground = new SolidColorBrush(Color.FromRgb(167, 167, 167));
                halfYearVIP.BorderBrush = new SolidColorBrush(Color.FromRgb(167, 167, 167));
            }
        }

        /// <summary>
        /// Never cancels, so every close request goes through.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = false;
        }

        /// <summary>
        /// Blocks whichever thread calls it for five seconds, then shows ActivityWindow modally
        /// with no taskbar entry.
        /// </summary>
        private void huodong()
        {
            Thread.Sleep(5000);
            ActivityWindow activity = new ActivityWindow();
            activity.ShowInTaskbar = false;
            activity.ShowDialog();
        }
    }
}
