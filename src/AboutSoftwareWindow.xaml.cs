/*
 * Shows a centered about box whose version text comes from the version key of the application
 * settings. If that key is missing, only the label prefix remains. The OK button and the close
 * text both just close the window.
 */
using System.Windows;
using System.Windows.Input;

namespace DMSkin.CloudMusic
{
    /// <summary>
    /// AboutSoftwareWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutSoftwareWindow : Window
    {
        public AboutSoftwareWindow()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            //读取配置文件获得版本号
            this.txtversion.Text = "版本号：" + System.Configuration.ConfigurationSettings.AppSettings["version"];
        }
        private void OK_Btn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Tb_close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
