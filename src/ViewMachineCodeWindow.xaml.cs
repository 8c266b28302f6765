using DMSkin.CloudMusic.Helper;
using System.Windows;
using System.Windows.Input;

namespace DMSkin.CloudMusic
{
    /// <summary>
    /// ViewMachineCodeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ViewMachineCodeWindow : Window
    {
        public ViewMachineCodeWindow()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The same id the login sends to the service as the machine code.
            this.machinecode.Text = CommonHelper.GetCpuID();
        }
        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            // Clipboard.SetText refuses null, so an empty id copies nothing.
            if (!string.IsNullOrEmpty(machinecode.Text))
            {
                Clipboard.SetText(machinecode.Text);
            }
        }
        private void Tb_close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
