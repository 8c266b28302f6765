using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace DMSkin.CloudMusic.View.PromptForm
{
    /// <summary>
    /// ActivityWindow.xaml 的交互逻辑
    /// 会员活动弹窗：由调用方在单独的 STA 线程上显示给已登录的非会员，每天最多一次。
    /// </summary>
    public partial class ActivityWindow : Window
    {
        public ActivityWindow()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Today's date in Log.txt beside the exe (ANSI, as the callers read it) keeps the
            // promotion from showing again until tomorrow.
            string log = AppDomain.CurrentDomain.BaseDirectory + "Log.txt";
            File.WriteAllText(log, DateTime.Now.ToString("yyyy-MM-dd"), Encoding.Default);
        }
        private void OpenVIP_Click(object sender, RoutedEventArgs e)
        {
            // VIPWindow takes the main window as Owner, so it must be made on the UI thread; this
            // window's own thread waits until it closes.
            Application.Current.Dispatcher.Invoke(delegate ()
            {
                VIPWindow vw = new VIPWindow(App.userimage, App.userid, App.username, App.usertype);
                vw.ShowInTaskbar = false;
                vw.ShowDialog();
            });
            if (App.isvip == "True")
            {
                // Tells MainWindow.huodong to show the member panel.
                this.DialogResult = true;
            }
            else
            {
                this.Close();
            }
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Tb_close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
