/*
 * Runs the main window of a WPF desktop tool. At startup it restores a same-day login from
 * Login.txt, then copies the session values held in static App fields (name, avatar, VIP flag,
 * type, count and end date) onto two sets of labels. Tile clicks load PDF pages into Frame. The
 * login and VIP actions open modal windows, and after each returns the handler copies the App
 * fields back onto the controls. A non-VIP user whose Log.txt date is not today gets a delayed
 * activity prompt on a separate STA thread, which sends its label changes back through each
 * control's Dispatcher. Closing asks for confirmation, and the log-out item empties Login.txt
 * before the application shuts down.
 */
using DMSkin.CloudMusic.Helper;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace DMSkin.CloudMusic
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : DMSkin.WPF.DMSkinSimpleWindow
    {        
        public string UserId { get; set; }
        DispatcherTimer timer = new DispatcherTimer();
        public MainWindow()
        {
            // InitializeComponent must run first, because every named control used below, such as
            // txtversion, login and vip, is created by it.
            InitializeComponent();

            //读取配置文件获得版本号
            this.txtversion.Text = System.Configuration.ConfigurationSettings.AppSettings["version"];

            #region 读取登录信息，判断显示界面在登录框还是显示头像
            // Only the first 100 bytes of Login.txt are read. In a shorter file the unread buffer
            // bytes stay zero and decode to NUL characters, which the loop below drops.
            byte[] drr = new byte[100];
            char[] dcc = new char[100];
            //取得Login.txt文件的物理路径
            string pp = AppDomain.CurrentDomain.BaseDirectory + "Login.txt";
            //建立文件流对象
            FileStream pfs = new FileStream(pp, FileMode.OpenOrCreate, FileAccess.Read);
            //将文件对象指针转到0处，即从文件头开始接收数据
            pfs.Seek(0, SeekOrigin.Begin);
            //读数据
            pfs.Read(drr, 0, 100);
            // The bytes are decoded with the system default code page. At most 100 chars can come
            // out of 100 bytes, so dcc is the same size as drr.
            System.Text.Decoder dd = System.Text.Encoding.Default.GetDecoder();
            dd.GetChars(drr, 0, drr.Length, dcc, 0);

            string strpp = "";
            // Every non-NUL char is kept, so padding is removed but spaces or line breaks in the
            // file stay in strpp. The Trim below is used only for the emptiness test and is never
            // stored.
            foreach (char c in dcc)
            {

                if (c.ToString() != "\0")
                {
                    strpp += c.ToString();
                }
            }
            pfs.Close();

            // A blank Login.txt, whether just created by OpenOrCreate or emptied by
            // Uclose_MouseLeftButtonDown, leaves the window in its logged-out state.
            if (!string.IsNullOrEmpty(strpp.Trim()))
            {
                // Login.txt holds the date, a '$' and the user id. The saved login is reused only
                // when the date part equals today in yyyy-MM-dd form, so a record from an earlier
                // day shows the user as logged out. For example, today's date followed by '$42'
                // splits into the date and '42'.
                string time = strpp.Split('$')[0];
                if (time == DateTime.Now.ToString("yyyy-MM-dd"))
                {
                    // Any text after a second '$' lands in element 2 and is ignored.
                    string userid = strpp.Split('$')[1];
                    // Network errors, JSON that does not parse, or a missing member under data all
                    // fall into the empty catch. A missing key yields null, so the ToString call
                    // throws. App fields assigned before the failing line keep their new values.
                    try
                    {
                        //获取用户个人信息
                        WebClient MyWebClient = new WebClient();
                        string url = "http://pdfservice.example/ProductAPI/GetUserDataByUserId?userid=" + userid + "";
                   
                        // DownloadData blocks, so building the window waits on this network round
                        // trip before it can be shown.
                        Byte[] pageData = MyWebClient.DownloadData(url);
                        // The body is decoded as UTF-8 and parsed as a JSON object whose data
                        // member carries the profile fields read below.
                        string pageHtml = Encoding.UTF8.GetString(pageData);
                        JObject obj = JObject.Parse(pageHtml);
                        string userimage = obj["data"]["avarturl"].ToString();
                        string username = obj["data"]["nickname"].ToString();
                        string phone = obj["data"]["phone"].ToString();
                        App.userimage = userimage;
                        // The displayed name joins nickname and phone with no separator, so
                        // nickname 'abc' and phone '123' show as 'abc123'.
                        App.username = username + phone;
                  
                        App.userid = obj["data"]["id"].ToString();
                        // A JSON boolean converts to 'True' or 'False'. The other handlers compare
                        // against these forms: 'True' exactly, or 'false' after ToLower.
                        App.isvip = obj["data"]["isvip"].ToString();
                        App.viptype = obj["data"]["viptype"].ToString();
                        App.endtime = obj["data"]["endtime"].ToString();
                        App.vipnum = obj["data"]["vipnum"].ToString();

                        // Marks the session as the 'wx' kind, which is the branch in the login
                        // handlers that also reloads the avatar image.
                        App.usertype = "wx";
                        // SetHot is called only after every App field above is set, so it sees the
                        // complete profile.
                        SetHot();
                    }
                    catch (Exception)
                    {
                        //取不到用户信息时按未登录显示
                    }
                }
            }              
            #endregion
        }
        /// <summary>
        /// 登录赋值
        /// </summary>
        public void SetHot()
        {
            // A non-empty App.username alone decides the logged-in layout: login is hidden and
            // login2 shown. Hidden rather than Collapsed keeps the space of the hidden element
            // reserved.
            if (!string.IsNullOrEmpty(App.username))
            {
                username.Text = App.username;
                uname.Text = App.username;
                uname2.Text = App.username;
                login.Visibility = Visibility.Hidden;
                login2.Visibility = Visibility.Visible;
            }
            else
            {
                login.Visibility = Visibility.Visible;
                login2.Visibility = Visibility.Hidden;

            }
            // The avatar is downloaded again on every call. The bytes from
            // CommonHelper.GetImageFromResponse are decoded once, and the same BitmapFrame is
            // shared by all three image brushes.
            if (App.userimage != "" && App.userimage != null)
            {
                byte[] ImageByte = CommonHelper.GetImageFromResponse(App.userimage, null);
                // The MemoryStream is left open because, with BitmapCacheOption.None, the frame
                // may still read from it after Create returns.
                MemoryStream ms = new MemoryStream(ImageByte);
                BitmapFrame bitmap = BitmapFrame.Create(ms, BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.None);

                userimage.ImageSource = bitmap;
                vimage.ImageSource = bitmap;
                vimage2.ImageSource = bitmap;

            }
            // endtime is parsed with the current culture and shown as a date only, so a value with
            // a time part loses the time. SetHot has no catch, so an unparsable value throws to
            // its caller.
            if (App.endtime != "" && App.endtime != null)
            {
              
                vipendtime.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                vipendtime2.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");

            }
            if (App.viptype != "" && App.viptype != null)
            {
                viptype.Text = App.viptype;
                viptype2.Text = App.viptype;
            }
            // Only the exact string 'True' counts as VIP: vip is hidden and hyzx shown. Any other
            // value, including null or 'true', does the reverse.
            if (App.isvip == "True")
            {
                vip.Visibility = Visibility.Hidden;
                hyzx.Visibility = Visibility.Visible;
            }
            else
            {
                vip.Visibility = Visibility.Visible;
                hyzx.Visibility = Visibility.Hidden;
            }
            // As with the image, end time and type above, an empty value is skipped rather than
            // cleared, so the label keeps whatever it showed before.
            if (App.vipnum != "" && App.vipnum != null)
            {
                vipnum.Text = App.vipnum;
                vipnum2.Text=App.vipnum;
            }
        }
        /// <summary>
        /// Applies the same App-to-control mapping as SetHot, including a new avatar download and
        /// the endtime parse, each time it runs.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(App.username))
            {
                username.Text = App.username;
                uname.Text = App.username;
                uname2.Text = App.username;
                login.Visibility = Visibility.Hidden;
                login2.Visibility = Visibility.Visible;
            }
            else
            {
                login.Visibility = Visibility.Visible;
                login2.Visibility = Visibility.Hidden;
            }
            if (App.userimage != "" && App.userimage != null)
            {
                byte[] ImageByte = CommonHelper.GetImageFromResponse(App.userimage, null);
                MemoryStream ms = new MemoryStream(ImageByte);
                BitmapFrame bitmap = BitmapFrame.Create(ms, BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.None);

                userimage.ImageSource = bitmap;
                vimage.ImageSource = bitmap;
                vimage2.ImageSource = bitmap;

            }
            if (App.endtime != "" && App.endtime != null)
            {
                vipendtime.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                vipendtime2.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
            }
            if (App.viptype != "" && App.viptype != null)
            {
                viptype.Text = App.viptype;
                viptype2.Text = App.viptype;
            }
            if (App.isvip == "True")
            {
                vip.Visibility = Visibility.Hidden;
                hyzx.Visibility = Visibility.Visible;
            }
            else
            {
                vip.Visibility = Visibility.Visible;
                hyzx.Visibility = Visibility.Hidden;
            }
            if (App.vipnum != "" && App.vipnum != null)
            {
                vipnum.Text = App.vipnum;
                vipnum2.Text = App.vipnum;
            }
        }


        #region 帮助连接事件
        /// <summary>
        /// 帮助连接事件
        /// </summary>
        private void linkDmsite_Click(object sender, RoutedEventArgs e)
        {
            // The address is given to the shell, which opens it with the default handler for its
            // scheme.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://wpa.qq.com/msgrd?v=3&uin=123456789&site=qq&menu=yes"));

        }
        #endregion

        /// <summary>
        /// 退出软件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // The window closes only when the dialog returns true and also reports YesOrNo as
            // 'OK'. A false result, or any other YesOrNo value, sets Cancel and keeps the window
            // open.
            var win = new View.PromptForm.CloseWindow("您确定要退出CALNOLOR吗？");
            if ((bool)win.ShowDialog())
            {
                if (win.YesOrNo == "OK")
                {
                    e.Cancel = false;      //退出窗口事件             
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                e.Cancel = true;
            }
        }






        #region 动效实现
        /// <summary>
        /// ImageMainthree 鼠标悬浮离开事件 缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMainthree_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The six tiles have paired handlers: enter applies ImageHelper.ImageAmplifier and
            // leave applies ImageHelper.ImageShrink. Each handler passes the tile whose
            // RenderTransform it replaces, so the pairs must stay matched to the same element.
            this.ImageMainthree.RenderTransform = ImageCommon.ImageHelper.ImageShrink(ImageMainthree);
        }
        /// <summary>
        /// ImageMainthree 鼠标悬浮进入事件 放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMainthree_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImageMainthree.RenderTransform = ImageCommon.ImageHelper.ImageAmplifier(ImageMainthree);
        }

        /// <summary>
        /// ImageMainfour 鼠标悬浮进入事件 放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMainfour_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImageMainfour.RenderTransform = ImageCommon.ImageHelper.ImageAmplifier(ImageMainfour);
        }

        /// <summary>
        /// ImageMainfour 鼠标悬浮离开事件 缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMainfour_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImageMainfour.RenderTransform = ImageCommon.ImageHelper.ImageShrink(ImageMainfour);
        }

        /// <summary>
        /// ImageMainfive 鼠标悬浮进入事件 放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMainfive_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImageMainfive.RenderTransform = ImageCommon.ImageHelper.ImageAmplifier(ImageMainfive);
        }

        /// <summary>
        /// ImageMainfive 鼠标悬浮离开事件 缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMainfive_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImageMainfive.RenderTransform = ImageCommon.ImageHelper.ImageShrink(ImageMainfive);
        }
        /// <summary>
        /// ImageMainsix 鼠标悬浮离开事件 缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMainsix_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImageMainsix.RenderTransform = ImageCommon.ImageHelper.ImageShrink(ImageMainsix);
        }

        /// <summary>
        /// ImageMainsix 鼠标悬浮进入事件 放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMainsix_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImageMainsix.RenderTransform = ImageCommon.ImageHelper.ImageAmplifier(ImageMainsix);
        }

        /// <summary>
        /// ImageMaintwo 鼠标悬浮进入事件 放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMaintwo_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImageMaintwo.RenderTransform = ImageCommon.ImageHelper.ImageAmplifier(ImageMaintwo);
        }
        /// <summary>
        /// ImageMaintwo 鼠标悬浮离开事件 缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMaintwo_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImageMaintwo.RenderTransform = ImageCommon.ImageHelper.ImageShrink(ImageMaintwo);
        }

        /// <summary>
        /// ImageMainOne 鼠标悬浮进入事件 放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMainOne_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImageMainOne.RenderTransform = ImageCommon.ImageHelper.ImageAmplifier(ImageMainOne);
        }
        /// <summary>
        /// ImageMainOne 鼠标悬浮离开事件 缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMainOne_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ImageMainOne.RenderTransform = ImageCommon.ImageHelper.ImageShrink(ImageMainOne);
        }

        #endregion

        #region 各导航
        /// <summary>
        /// PDF转文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMainOne_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Hiding UserControlName uncovers Frame, which gets a newly built page on every click.
            // Nothing from an earlier visit to the same tool carries over.
            this.UserControlName.Visibility = Visibility.Hidden;
            this.Frame.Content = new View.PDFPage.PdfToFile();
        }
        /// <summary>
        /// 文件转PDF
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMaintwo_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.UserControlName.Visibility = Visibility.Hidden;
            this.Frame.Content = new View.PDFPage.FileToPDF();
        }

        /// <summary>
        /// PDF合并页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMainthree_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.UserControlName.Visibility = Visibility.Hidden;
            // PDFMerge serves four tiles. The string passed in ('PDFMerge', 'PDFCompress',
            // 'PDFSplit' or 'PDFPageExtract') selects its mode and must be one that page
            // recognises.
            this.Frame.Content = new View.PDFPage.PDFMerge("PDFMerge");
        }
        /// <summary>
        /// PDF压缩
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMainfour_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.UserControlName.Visibility = Visibility.Hidden;
            this.Frame.Content = new View.PDFPage.PDFMerge("PDFCompress");
        }
        /// <summary>
        /// PDF分割
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMainfive_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.UserControlName.Visibility = Visibility.Hidden;
            this.Frame.Content = new View.PDFPage.PDFMerge("PDFSplit");
        }
        /// <summary>
        /// PDF页面提取
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMainsix_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.UserControlName.Visibility = Visibility.Hidden;
            this.Frame.Content =new View.PDFPage.PDFMerge("PDFPageExtract");
        }

        #endregion

        #region 登录页面跳转登录界面 
        /// <summary>
        /// 登录页面跳转登录界面 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Login_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The try covers both the dialog and the copy-back. A failed avatar download or an
            // endtime rejected by DateTime.Parse ends in the NoFileWindow prompt, and controls set
            // before the failure keep their new values.
            try
            {
                LoginWindow loginView = new LoginWindow();
                loginView.ShowInTaskbar = false;
                // The App fields are read only after ShowDialog returns true, so whatever the
                // login window stored there is what gets shown. A false result changes nothing.
                if ((bool)loginView.ShowDialog())
                {
                    // Only the 'wx' branch refreshes the avatar. The other branch leaves the image
                    // brushes as they were and otherwise sets the same labels.
                    if (App.usertype == "wx")   //判断是否通过微信登录
                    {
                        if (App.userimage != "" && App.userimage != null)
                        {
                            byte[] ImageByte = CommonHelper.GetImageFromResponse(App.userimage, null);
                            MemoryStream ms = new MemoryStream(ImageByte);
                            BitmapFrame bitmap = BitmapFrame.Create(ms, BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.None);

                            userimage.ImageSource = bitmap;
                            vimage.ImageSource = bitmap;
                            vimage2.ImageSource = bitmap;
                        }
                        this.username.Text = App.username;
                        uname.Text = App.username;
                        uname2.Text = App.username;

                        if (App.vipnum != "" && App.vipnum != null)
                        {
                            vipnum.Text = App.vipnum;
                            vipnum2.Text=App.vipnum;
                        }
                        if (App.endtime != "" && App.endtime != null)
                        {
                            
                            vipendtime.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                            vipendtime2.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                        }
                        if (App.viptype != "" && App.viptype != null)
                        {
                            viptype.Text = App.viptype;
                            viptype2.Text = App.viptype;
                        }
                        login.Visibility = Visibility.Hidden;
                        login2.Visibility = Visibility.Visible;
                        loginView.Close();
                    }
                    else
                    {


                        this.username.Text = App.username;
                        uname.Text = App.username;
                        uname2.Text = App.username;

                        if (App.vipnum != "" && App.vipnum != null)
                        {
                            vipnum.Text = App.vipnum;
                            vipnum2.Text = App.vipnum;
                        }
                        if (App.endtime != "" && App.endtime != null)
                        {
                            
                            vipendtime.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                            vipendtime2.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                        }
                        if (App.viptype != "" && App.viptype != null)
                        {
                            viptype.Text = App.viptype;
                            viptype2.Text = App.viptype;
                        }
                        login.Visibility = Visibility.Hidden;
                        login2.Visibility = Visibility.Visible;
                        loginView.Close();
                    }

                    // The vip and hyzx toggle runs after both branches and uses the same exact
                    // 'True' test as SetHot.
                    if (App.isvip == "True")
                    {
                        vip.Visibility = Visibility.Hidden;
                        hyzx.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        vip.Visibility = Visibility.Visible;
                        hyzx.Visibility = Visibility.Hidden;
                    }

                }
            }
            catch (Exception ex)
            {
                var win = new View.PromptForm.NoFileWindow("登录信息加载失败，请重新登录");
                win.ShowDialog();
            }

        }
        #endregion

        #region 成为VIP跳转登陆界面


        /// <summary>
        /// 判断是否已经登录，成为VIP跳转登陆界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Vip_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Here a non-empty App.userid is the logged-in test, whereas SetHot and Timer_Tick
            // test App.username.
            if (App.userid != "" && App.userid != null)
            {
                VIPWindow vipview = new VIPWindow(App.userimage, App.userid, App.username, App.usertype);
                vipview.ShowInTaskbar = false;
                vipview.ShowDialog();
                // Called after VIPWindow closes, so any App fields changed while it was open
                // appear on the labels.
                SetHot();
               
                    // Log.txt is read the same way as Login.txt: the first 100 bytes, default code
                    // page, NULs dropped. The whole text must equal today's date to skip the
                    // prompt, so any extra character, such as a newline, counts as a different
                    // day.
                    byte[] drr = new byte[100];
                    char[] dcc = new char[100];
                    //取得Log.txt文件的物理路径
                    string pp = AppDomain.CurrentDomain.BaseDirectory + "Log.txt";
                //建立文件流对象
                FileStream pfs = new FileStream(pp, FileMode.OpenOrCreate, FileAccess.Read);
                    //将文件对象指针转到0处，即从文件头开始接收数据
                    pfs.Seek(0, SeekOrigin.Begin);
                    //读数据
                    pfs.Read(drr, 0, 100);
                    System.Text.Decoder dd = System.Text.Encoding.Default.GetDecoder();
                    dd.GetChars(drr, 0, drr.Length, dcc, 0);

                    string strpp = "";
                    foreach (char c in dcc)
                    {

                        if (c.ToString() != "\0")
                        {
                            strpp += c.ToString();
                        }
                    }
                    pfs.Close();
                    // A non-VIP whose Log.txt is not dated today gets the activity prompt. A
                    // Log.txt just created empty by OpenOrCreate never matches, so it triggers the
                    // prompt too.
                    if (strpp != DateTime.Now.ToString("yyyy-MM-dd"))
                    {
                        // ToLower lets 'False' and 'false' both match, and App.isvip must be
                        // non-null at this point.
                        if (App.isvip.ToLower() == "false")
                        {
                            // huodong shows a window, so its thread is made STA as WPF requires.
                            // IsBackground lets the process exit without waiting for that thread.
                            Thread t = new Thread(huodong);
                            t.SetApartmentState(ApartmentState.STA);
                            t.IsBackground = true;
                            t.Start();
                        }
                    }


            }
            else
            {
                // When no one is logged in, this runs the same login flow as
                // Login_MouseLeftButtonDown but without a surrounding catch. VIPWindow is not
                // opened afterwards, so reaching it takes another click.
                LoginWindow loginView = new LoginWindow();
                loginView.ShowInTaskbar = false;
                if ((bool)loginView.ShowDialog())
                {
                    if (App.usertype == "wx")  //判断是否通过微信登录
                    {
                        if (App.userimage != "" && App.userimage != null)
                        {
                            byte[] ImageByte = CommonHelper.GetImageFromResponse(App.userimage, null);
                            MemoryStream ms = new MemoryStream(ImageByte);
                            BitmapFrame bitmap = BitmapFrame.Create(ms, BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.None);

                            userimage.ImageSource = bitmap;
                            vimage.ImageSource = bitmap;
                            vimage2.ImageSource = bitmap;
                        }
                        this.username.Text = App.username;
                        uname.Text = App.username;
                        uname2.Text = App.username;

                        if (App.vipnum != "" && App.vipnum != null)
                        {
                            vipnum.Text = App.vipnum;
                            vipnum2.Text = App.vipnum;
                        }
                        if (App.endtime != "" && App.endtime != null)
                        {
                            
                            vipendtime.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                            vipendtime2.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                        }
                        if (App.viptype != "" && App.viptype != null)
                        {
                            viptype.Text = App.viptype;
                            viptype2.Text = App.viptype;
                        }
                        login.Visibility = Visibility.Hidden;
                        login2.Visibility = Visibility.Visible;
                        loginView.Close();
                    }
                    else
                    {


                        this.username.Text = App.username;
                        uname.Text = App.username;
                        uname2.Text = App.username;

                        if (App.vipnum != "" && App.vipnum != null)
                        {
                            vipnum.Text = App.vipnum;
                            vipnum2.Text = App.vipnum;
                        }
                        if (App.endtime != "" && App.endtime != null)
                        {
                            
                            vipendtime.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                            vipendtime2.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                        }
                        if (App.viptype != "" && App.viptype != null)
                        {
                            viptype.Text = App.viptype;
                            viptype2.Text = App.viptype;
                        }
                        login.Visibility = Visibility.Hidden;
                        login2.Visibility = Visibility.Visible;
                        loginView.Close();
                    }

                    if (App.isvip == "True")
                    {
                        vip.Visibility = Visibility.Hidden;
                        hyzx.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        vip.Visibility = Visibility.Visible;
                        hyzx.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        /// <summary>
        /// Queues all its work on the UI thread with BeginInvoke, so it may be started from any
        /// thread and returns at once. When logged in, it opens VIPWindow and runs the Log.txt
        /// check as Vip_MouseLeftButtonDown does. Otherwise it runs the login flow and, on success,
        /// starts a thread that calls viplogin again.
        /// </summary>
        private void viplogin()
        {
            Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        // Gives up the rest of the UI thread's current time slice and adds no
                        // fixed delay.
                        Thread.Sleep(0);
                        if (App.userid != "" && App.userid != null)
                        {
                            VIPWindow vipview = new VIPWindow(App.userimage, App.userid, App.username, App.usertype);
                            vipview.ShowInTaskbar = false;
                            vipview.ShowDialog();
                            SetHot();

                            byte[] drr = new byte[100];
                            char[] dcc = new char[100];
                            //取得Log.txt文件的物理路径
                            string pp = AppDomain.CurrentDomain.BaseDirectory + "Log.txt";
                            //建立文件流对象
                            FileStream pfs = new FileStream(pp, FileMode.OpenOrCreate, FileAccess.Read);
                            //将文件对象指针转到0处，即从文件头开始接收数据
                            pfs.Seek(0, SeekOrigin.Begin);
                            //读数据
                            pfs.Read(drr, 0, 100);
                            System.Text.Decoder dd = System.Text.Encoding.Default.GetDecoder();
                            dd.GetChars(drr, 0, drr.Length, dcc, 0);

                            string strpp = "";
                            foreach (char c in dcc)
                            {

                                if (c.ToString() != "\0")
                                {
                                    strpp += c.ToString();
                                }
                            }
                            pfs.Close();
                            if (strpp != DateTime.Now.ToString("yyyy-MM-dd"))
                            {
                                if (App.isvip.ToLower() == "false")
                                {
                                    Thread t = new Thread(huodong);
                                    t.SetApartmentState(ApartmentState.STA);
                                    t.IsBackground = true;
                                    t.Start();
                                }
                            }
                        }
                        else
                        {
                            LoginWindow loginView = new LoginWindow();
                            loginView.ShowInTaskbar = false;
                            if ((bool)loginView.ShowDialog())
                            {
                                if (App.usertype == "wx")  //判断是否通过微信登录
                                {
                                    if (App.userimage != "" && App.userimage != null)
                                    {
                                        byte[] ImageByte = CommonHelper.GetImageFromResponse(App.userimage, null);
                                        MemoryStream ms = new MemoryStream(ImageByte);
                                        BitmapFrame bitmap = BitmapFrame.Create(ms, BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.None);

                                        userimage.ImageSource = bitmap;
                                        vimage.ImageSource = bitmap;
                                        vimage2.ImageSource = bitmap;
                                    }
                                    this.username.Text = App.username;
                                    uname.Text = App.username;
                                    uname2.Text = App.username;

                                    if (App.vipnum != "" && App.vipnum != null)
                                    {
                                        vipnum.Text = App.vipnum;
                                        vipnum2.Text = App.vipnum;
                                    }
                                    if (App.endtime != "" && App.endtime != null)
                                    {
                                        
                                        vipendtime.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                                        vipendtime2.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                                    }
                                    if (App.viptype != "" && App.viptype != null)
                                    {
                                        viptype.Text = App.viptype;
                                        viptype2.Text = App.viptype;
                                    }
                                    login.Visibility = Visibility.Hidden;
                                    login2.Visibility = Visibility.Visible;
                                    loginView.Close();
                                }
                                else
                                {


                                    this.username.Text = App.username;
                                    uname.Text = App.username;
                                    uname2.Text = App.username;

                                    if (App.vipnum != "" && App.vipnum != null)
                                    {
                                        vipnum.Text = App.vipnum;
                                        vipnum2.Text = App.vipnum;
                                    }
                                    if (App.endtime != "" && App.endtime != null)
                                    {
                                        
                                        vipendtime.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                                        vipendtime2.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                                    }
                                    if (App.viptype != "" && App.viptype != null)
                                    {
                                        viptype.Text = App.viptype;
                                        viptype2.Text = App.viptype;
                                    }
                                    login.Visibility = Visibility.Hidden;
                                    login2.Visibility = Visibility.Visible;
                                    loginView.Close();
                                }

                                if (App.isvip == "True")
                                {
                                    vip.Visibility = Visibility.Hidden;
                                    hyzx.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    vip.Visibility = Visibility.Visible;
                                    hyzx.Visibility = Visibility.Hidden;
                                }
                                // This thread only queues another BeginInvoke and then ends. That
                                // second pass runs after the current action finishes on the
                                // dispatcher, now takes the logged-in branch and opens VIPWindow.
                                Thread t = new Thread(viplogin);
                                t.SetApartmentState(ApartmentState.STA);
                                t.IsBackground = true;
                                t.Start();
                            }
                        }
                    }), null);
        }
        #endregion

        #region 菜单弹出事件
        /// <summary>
        /// 菜单弹出事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menu_Click(object sender, RoutedEventArgs e)
        {

            // Only opens menuPop1; closing is left to the popup's own settings.
            this.menuPop1.IsOpen = true;
        }
        #endregion

        #region 菜单选项事件
        /// <summary>
        /// 查看机器码事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Menuone_Click(object sender, RoutedEventArgs e)
        {
            // Each menu item opens its window modally with no taskbar entry, which blocks the main
            // window until that window closes.
            ViewMachineCodeWindow win = new ViewMachineCodeWindow();
            win. ShowInTaskbar = false;
            win.ShowDialog();
            
        }

        private void Menuthree_Click(object sender, RoutedEventArgs e)
        {
            AboutSoftwareWindow win = new AboutSoftwareWindow();
            win.ShowInTaskbar = false;
            win.ShowDialog();
        }

        private void Menutwo_Click(object sender, RoutedEventArgs e)
        {
            var win = new FeedbackWindow();
            win.ShowInTaskbar = false;
            win.ShowDialog();
        }

        #endregion
        /// <summary>
        /// 响应用户名弹出隐藏窗体事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_username_Click(object sender, RoutedEventArgs e)
        {
            userpopup.IsOpen = true;

        }


        /// <summary>
        /// 关闭登录事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Uclose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Logging out empties Login.txt, so the next start finds no saved record and opens
            // logged out. The App fields are left as they are because the application shuts down
            // right after.
            string pp = AppDomain.CurrentDomain.BaseDirectory + "Login.txt";
            FileStream mm = File.Open(pp, FileMode.OpenOrCreate, FileAccess.Write);
            mm.Seek(0, SeekOrigin.Begin); //设置开始位置为零
            mm.SetLength(0);//将文件的二进制数据长度设置为0 相当于清空文件数据
            mm.Close();
            // Shutdown ends the whole application, not only this window.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// 成为vip
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Openvip_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as Vip_MouseLeftButtonDown. When App.userid is set it opens VIPWindow,
            // runs SetHot and does the Log.txt check; otherwise it runs the login dialog and
            // refreshes the labels.
            if (App.userid != "" && App.userid != null)
            {
                VIPWindow vipview = new VIPWindow(App.userimage, App.userid, App.username, App.usertype);
                vipview.ShowInTaskbar = false;
                vipview.ShowDialog();
                SetHot();
               
                    byte[] drr = new byte[100];
                    char[] dcc = new char[100];
                    //取得Log.txt文件的物理路径
                    string pp = AppDomain.CurrentDomain.BaseDirectory + "Log.txt";
                //建立文件流对象
                FileStream pfs = new FileStream(pp, FileMode.OpenOrCreate, FileAccess.Read);
                    //将文件对象指针转到0处，即从文件头开始接收数据
                    pfs.Seek(0, SeekOrigin.Begin);
                    //读数据
                    pfs.Read(drr, 0, 100);
                    System.Text.Decoder dd = System.Text.Encoding.Default.GetDecoder();
                    dd.GetChars(drr, 0, drr.Length, dcc, 0);

                    string strpp = "";
                    foreach (char c in dcc)
                    {

                        if (c.ToString() != "\0")
                        {
                            strpp += c.ToString();
                        }
                    }
                    pfs.Close();
                    if (strpp != DateTime.Now.ToString("yyyy-MM-dd"))
                    {
                        if (App.isvip.ToLower() == "false")
                        {
                            Thread t = new Thread(huodong);
                            t.SetApartmentState(ApartmentState.STA);
                            t.IsBackground = true;
                            t.Start();
                        }
                    }


            }
            else
            {
                LoginWindow loginView = new LoginWindow();
                loginView.ShowInTaskbar = false;
                if ((bool)loginView.ShowDialog())
                {
                    if (App.usertype == "wx")  //判断是否通过微信登录
                    {
                        if (App.userimage != "" && App.userimage != null)
                        {
                            byte[] ImageByte = CommonHelper.GetImageFromResponse(App.userimage, null);
                            MemoryStream ms = new MemoryStream(ImageByte);
                            BitmapFrame bitmap = BitmapFrame.Create(ms, BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.None);

                            userimage.ImageSource = bitmap;
                            vimage.ImageSource = bitmap;
                            vimage2.ImageSource = bitmap;
                        }
                        this.username.Text = App.username;
                        uname.Text = App.username;
                        uname2.Text = App.username;

                        if (App.vipnum != "" && App.vipnum != null)
                        {
                            vipnum.Text = App.vipnum;
                            vipnum2.Text = App.vipnum;
                        }
                        if (App.endtime != "" && App.endtime != null)
                        {
                            
                            vipendtime.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                            vipendtime2.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                        }
                        if (App.viptype != "" && App.viptype != null)
                        {
                            viptype.Text = App.viptype;
                            viptype2.Text = App.viptype;
                        }
                        login.Visibility = Visibility.Hidden;
                        login2.Visibility = Visibility.Visible;
                        loginView.Close();
                    }
                    else
                    {


                        this.username.Text = App.username;
                        uname.Text = App.username;
                        uname2.Text = App.username;

                        if (App.vipnum != "" && App.vipnum != null)
                        {
                            vipnum.Text = App.vipnum;
                            vipnum2.Text = App.vipnum;
                        }
                        if (App.endtime != "" && App.endtime != null)
                        {
                            
                            vipendtime.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                            vipendtime2.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                        }
                        if (App.viptype != "" && App.viptype != null)
                        {
                            viptype.Text = App.viptype;
                            viptype2.Text = App.viptype;
                        }
                        login.Visibility = Visibility.Hidden;
                        login2.Visibility = Visibility.Visible;
                        loginView.Close();
                    }

                    if (App.isvip == "True")
                    {
                        vip.Visibility = Visibility.Hidden;
                        hyzx.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        vip.Visibility = Visibility.Visible;
                        hyzx.Visibility = Visibility.Hidden;
                    }
                }
            }
        }



        /// <summary>
        /// 会员中心点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyzx2_Click(object sender, RoutedEventArgs e)
        {
            // Opens userpopup2, the second set of labels (uname2, vimage2, vipnum2, viptype2,
            // vipendtime2) that the handlers fill alongside the first.
            userpopup2.IsOpen = true;

        }

        /// <summary>
        /// 获取活动，判断是否开启活动
        /// </summary>
        private void huodong()
        {
            // Runs on its own STA background thread, so the five-second wait delays the prompt
            // without freezing the main window.
            Thread.Sleep(5000);
            // ActivityWindow is created on this thread and runs its modal loop here, separate from
            // the main window's dispatcher.
            View.PromptForm.ActivityWindow ad = new View.PromptForm.ActivityWindow();
            ad.ShowInTaskbar = false;
            // A true result switches the labels to the member state. A false result leaves
            // everything unchanged.
            if ((bool)ad.ShowDialog())
            {


                try
                {

                    // The controls belong to the UI thread, so each change is sent synchronously
                    // through that control's Dispatcher. This thread waits for each one in turn,
                    // and Invoke rethrows any exception on this thread.
                    this.vip.Dispatcher.Invoke(
                        new Action(
                            delegate
                            {
                                vip.Visibility = Visibility.Hidden;
                            }
                        )
                    );
                    this.hyzx.Dispatcher.Invoke(
                        new Action(
                            delegate
                            {
                                hyzx.Visibility = Visibility.Visible;
                            }
                        )
                    );
                    this.viptype2.Dispatcher.Invoke(
                        new Action(
                            delegate
                            {
                                viptype2.Text = App.viptype;
                            }
                        )
                    );
                    this.viptype.Dispatcher.Invoke(
                        new Action(
                            delegate
                            {
                                viptype.Text = App.viptype;
                            }
                        )
                    );
                    this.vipnum.Dispatcher.Invoke(
                        new Action(
                            delegate
                            {
                                // Each delegate reads the App fields at the moment it runs on the
                                // UI thread, so values set while the prompt was open are the ones
                                // shown.
                                this.vipnum.Text = App.vipnum;
                            }
                        )
                    );
                    this.vipnum2.Dispatcher.Invoke(
                       new Action(
                           delegate
                           {
                               this.vipnum2.Text = App.vipnum;
                           }
                       )
                   );
                    this.login.Dispatcher.Invoke(
                      new Action(
                          delegate
                          {
                              login.Visibility = Visibility.Hidden;
                          }
                      )
                  );
                    this.login2.Dispatcher.Invoke(
                        new Action(
                            delegate
                            {
                                login2.Visibility = Visibility.Visible;
                            }
                        )
                    );
                    // DateTime.Parse throws on a null or unparsable App.endtime. The empty catch
                    // then skips the second end-time label, while the labels updated before it
                    // keep their new values.
                    this.vipendtime.Dispatcher.Invoke(
                        new Action(
                            delegate
                            {
                                this.vipendtime.Text =DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                            }
                        )
                    );
                    this.vipendtime2.Dispatcher.Invoke(
                        new Action(
                            delegate
                            {
                                this.vipendtime2.Text = DateTime.Parse(App.endtime).ToString("yyyy-MM-dd");
                            }
                        )
                    );
                }
                catch { }
            }
        }
    }
}
