using System;
using System.Windows;
using System.Windows.Input;

namespace DMSkin.CloudMusic.View.PromptForm
{
    /// <summary>
    /// DecryptWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DecryptWindow : Window
    {
        private string path = "";
        /// <summary>
        /// null unless 确定 accepted a password that opens the file; callers read it after
        /// ShowDialog returns true.
        /// </summary>
        public string pwd { get; set; }
        public DecryptWindow(string path)
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.path = path;
            this.filename.Text = "“" + System.IO.Path.GetFileName(path) + "”已加密，请输入密码";
        }
        private void OK_Btn_Click(object sender, RoutedEventArgs e)
        {
            string str = password.Password;
            if (str == "")
            {
                NoFileWindow win = new NoFileWindow("请输入密码");
                win.ShowDialog();
                return;
            }
            try
            {
                // The password is right when the file opens with it.
                Aspose.Pdf.Document doc = new Aspose.Pdf.Document(path, str);
                doc.Dispose();
            }
            catch (Exception e1)
            {
                NoFileWindow win = new NoFileWindow("密码错误，请重新输入");
                win.ShowDialog();
                return;
            }
            pwd = str;
            // Only a right password sets DialogResult, so ShowDialog returns true only here.
            this.DialogResult = true;
            this.Close();
        }
        private void Cancel_Btn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Tb_close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
