/*
 * Shows a prompt telling a user without VIP that only the first three pages of a document are
 * available, and lets them either accept that or go on to buy VIP. Accepting sets threepages to 3
 * and returns true from ShowDialog to whoever opened the window. The other button uses the static
 * login fields on App: with a user id set it opens VIPWindow, otherwise LoginWindow. After
 * VIPWindow closes, the first bytes of Log.txt are compared with today's date. If they differ and
 * App.isvip is "false", a background thread shows ActivityWindow five seconds later.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DMSkin.CloudMusic.View;

namespace DMSkin.CloudMusic.View.PromptForm
{
    /// <summary>
    /// NoVIPWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NoVIPWindow : Window
    {
        /// <summary>
        /// Assigned only by the OK button, so an opener can read it after ShowDialog returns true.
        /// </summary>
        public int threepages { get; set; }
        public NoVIPWindow()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.desc.Text = "非VIP用户只支持文档前三页，完整的功\n能需开通VIP";
        }
        private void OK_Btn_Click(object sender, RoutedEventArgs e)
        {
            threepages = 3;
            // This makes ShowDialog return true to the window that opened this prompt.
            this.DialogResult = true;
            this.Close();
        }
        private void No_Btn_Click(object sender, RoutedEventArgs e)
        {
            // A null or empty App.userid means nobody is logged in, so the else branch shows the
            // login window instead.
            if (App.userid != "" && App.userid != null)
            {
                VIPWindow vw = new VIPWindow(App.userimage, App.userid, App.username, App.usertype);
                vw.ShowInTaskbar = false;
                // ShowDialog blocks here, so the date and App.isvip checks below run only after
                // VIPWindow has closed.
                vw.ShowDialog();

                byte[] info = new byte[100];
                char[] chars = new char[100];

                string date = AppDomain.CurrentDomain.BaseDirectory + "Log.txt";
                // OpenOrCreate creates an empty Log.txt if it is missing. Read then returns no
                // bytes, msg stays "" and never equals a date, so the activity check goes ahead.
                FileStream fs = new FileStream(date, FileMode.OpenOrCreate, FileAccess.Read);
                fs.Seek(0, SeekOrigin.Begin);
                // Only the first 100 bytes are read. A stored "yyyy-MM-dd" date needs 10 of them.
                fs.Read(info, 0, 100);
                Decoder d = Encoding.Default.GetDecoder();
                d.GetChars(info, 0, info.Length, chars, 0);
                String msg = "";
                foreach (char c in chars)
                {
                    // Unread bytes stay zero and decode to '\0', so dropping them leaves only the
                    // stored text. Any other extra character, such as a line break, stays in msg
                    // and makes it differ from today's date.
                    if (c.ToString() != "\0")
                        msg += c.ToString();
                }
                fs.Close();

                if (msg != DateTime.Now.ToString("yyyy-MM-dd")) //判断当前用户是否当天登陆过（间接判断是否是当天启动的程序）
                {
                    if (App.isvip.ToLower() == "false")//判断是否是VIP用户（VIP用户不弹活动弹窗）
                    {
                        Thread thread = new Thread(new ThreadStart(huodong));
                        // The new thread creates a WPF window, which needs an STA thread.
                        // IsBackground keeps it from holding the process open at exit.
                        thread.SetApartmentState(ApartmentState.STA);
                        thread.IsBackground = true;
                        thread.Start();
                    }
                }
                this.Close();
            }
            else
            {
                LoginWindow lgw = new LoginWindow();
                lgw.ShowInTaskbar = false;
                lgw.ShowDialog();
                this.Close();
            }
        }
        /// <summary>
        /// Repeats the date and App.isvip check done after VIPWindow in No_Btn_Click, without
        /// checking App.userid first, and then closes this window.
        /// </summary>
        private void VIPWindow_Closed(object sender, EventArgs e)
        {
            byte[] info = new byte[100];
            char[] chars = new char[100];

            string date = AppDomain.CurrentDomain.BaseDirectory + "Log.txt";
            FileStream fs = new FileStream(date, FileMode.OpenOrCreate, FileAccess.Read);
            fs.Seek(0, SeekOrigin.Begin);
            fs.Read(info, 0, 100);
            Decoder d = Encoding.Default.GetDecoder();
            d.GetChars(info, 0, info.Length, chars, 0);
            String msg = "";
            foreach (char c in chars)
            {
                if (c.ToString() != "\0")
                    msg += c.ToString();
            }
            fs.Close();

            if (msg != DateTime.Now.ToString("yyyy-MM-dd")) //判断当前用户是否当天登陆过（间接判断是否是当天启动的程序）
            {
                if (App.isvip.ToLower() == "false")//判断是否是VIP用户（VIP用户不弹活动弹窗）
                {
                    Thread thread = new Thread(new ThreadStart(huodong));
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
            this.Close();
        }
        void huodong()
        {
            // Waits five seconds before the activity window appears. ShowDialog then runs that
            // window's message loop on this background thread rather than the main UI thread.
            Thread.Sleep(5000);
            var ac = new ActivityWindow();
            ac.ShowInTaskbar = false;
            ac.ShowDialog();
        }
        private void Tb_close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
