/*
 * Shows a message with one OK button. OK and × both just close it without setting DialogResult, so
 * ShowDialog returns false either way.
 */
using System.Windows;
using System.Windows.Input;

namespace DMSkin.CloudMusic.View.PromptForm
{
    /// <summary>
    /// ConfirmWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConfirmWindow : Window
    {
        public ConfirmWindow(string message)
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.desc.Text = message;
        }
        private void OK_Btn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// × behaves exactly like OK.
        /// </summary>
        private void Tb_close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
