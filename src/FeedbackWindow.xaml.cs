/*
 * Collects feedback text and an optional contact. Blank text brings up a prompt and nothing is
 * sent. Otherwise both values go to the feedback service, and a thank-you prompt appears before
 * the window closes.
 */
using DMSkin.CloudMusic.Helper;
using DMSkin.CloudMusic.View.PromptForm;
using System.Windows;
using System.Windows.Input;

namespace DMSkin.CloudMusic
{
    /// <summary>
    /// FeedbackWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FeedbackWindow : Window
    {
        public FeedbackWindow()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            string feedback = content.Text.Trim();
            // Trim makes input of only spaces or line breaks count as empty as well.
            if (feedback == "")
            {
                new NoFileWindow("请输入反馈内容").ShowDialog();
                return;
            }
            // App.userid is null when nobody is logged in; APIHelper sends it as empty.
            new APIHelper().InsertFeedback(feedback, contact.Text.Trim(), App.userid);
            // InsertFeedback blocks this UI thread until the server answers, and its reply text is
            // not examined, so the thank-you appears for any reply that arrives.
            new NoFileWindow("您的反馈已收到，感谢您的支持！").ShowDialog();
            this.Close();
        }
        private void Tb_close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
