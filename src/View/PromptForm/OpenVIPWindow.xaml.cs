/*
 * Shows a caller-supplied message in a dialog owned by the main window and lets the user either
 * dismiss it or go on to buy VIP. The VIP path uses the static login fields on App: with a user id
 * set it opens VIPWindow, otherwise LoginWindow. After VIPWindow closes, the first bytes of
 * Log.txt are compared with today's date. If they differ and App.isvip is "false", a background
 * STA thread shows ActivityWindow five seconds later. The OK button only closes the window and
 * sets no DialogResult.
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
    /// OpenVIPWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OpenVIPWindow : Window
    {
        public OpenVIPWindow(string err)
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Owning the main window keeps this dialog above it and minimizes it together with it.
            this.Owner = Application.Current.MainWindow;
            this.desc.Text = err;
        }
        private void OK_Btn_Click(object sender, RoutedEventArgs e)
        {
            // No DialogResult is set here, so an opener using ShowDialog gets false back.
            this.Close();
        }
        private void No_Btn_Click(object sender, RoutedEventArgs e)
        {
            // A null or empty App.userid sends the user to LoginWindow instead of VIPWindow.
            if (App.userid != "" && App.userid != null)
            {
                VIPWindow vw = new VIPWindow(App.userimage, App.userid, App.username, App.usertype);
                vw.ShowInTaskbar = false;
                vw.ShowDialog();

                byte[] info = new byte[100];
                char[] chars = new char[100];

                string date = AppDomain.CurrentDomain.BaseDirectory + "Log.txt";
                // If Log.txt is missing, OpenOrCreate makes an empty one. msg then stays "", which
                // never matches a date.
                FileStream fs = new FileStream(date, FileMode.OpenOrCreate, FileAccess.Read);
                fs.Seek(0, SeekOrigin.Begin);
                fs.Read(info, 0, 100);
                Decoder d = Encoding.Default.GetDecoder();
                d.GetChars(info, 0, info.Length, chars, 0);
                String msg = "";
                foreach (char c in chars)
                {
                    // Zero bytes left over from the 100-byte buffer decode to '\0' and are
                    // skipped, so a file holding just "yyyy-MM-dd" gives a 10-character msg.
                    if (c.ToString() != "\0")
                        msg += c.ToString();
                }
                fs.Close();

                if (msg != DateTime.Now.ToString("yyyy-MM-dd")) //判断当前用户是否当天登陆过（间接判断是否是当天启动的程序）
                {
                    if (App.isvip.ToLower() == "false")//判断是否是VIP用户（VIP用户不弹活动弹窗）
                    {
                        Thread thread = new Thread(new ThreadStart(huodong));
                        // STA is required because this thread creates a WPF window. The background
                        // flag lets the process exit while the thread is still waiting.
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
        /// Runs the same date and App.isvip check as the VIP branch of No_Btn_Click and then closes
        /// this window, without looking at App.userid.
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
            // ActivityWindow appears five seconds after the thread starts. Its ShowDialog loop
            // runs on this thread, apart from the main UI thread.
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
