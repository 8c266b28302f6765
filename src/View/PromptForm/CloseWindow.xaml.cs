using System.Windows;
using System.Windows.Input;

namespace DMSkin.CloudMusic.View.PromptForm
{
    /// <summary>
    /// CloseWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CloseWindow : Window
    {
        /// <summary>
        /// "OK" after 确定, "NO" after 取消 or ×; every path sets DialogResult to true, so callers
        /// decide by this value alone.
        /// </summary>
        public string YesOrNo { get; set; }
        public CloseWindow(string message)
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.desc.Text = message;
        }
        private void OK_Btn_Click(object sender, RoutedEventArgs e)
        {
            YesOrNo = "OK";
            // Setting DialogResult closes the dialog.
            this.DialogResult = true;
        }
        private void No_Btn_Click(object sender, RoutedEventArgs e)
        {
            YesOrNo = "NO";
            this.DialogResult = true;
        }
        private void Tb_close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // × answers like 取消.
            YesOrNo = "NO";
            this.DialogResult = true;
        }
    }
}
