/*
 * Home page hosted in a Frame. Six icons grow when the mouse enters and shrink when it leaves,
 * through ImageHelper. A click maps the icon's XAML name to a new converter page and navigates the
 * hosting Frame to it.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace DMSkin.CloudMusic.View.Hand
{
    /// <summary>
    /// Main.xaml 的交互逻辑：页面内 Frame 中的首页，六个功能入口同主窗口
    /// </summary>
    public partial class Main : Page
    {
        public Main()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 功能图标点击事件：在承载本页的 Frame 中打开主窗口为该图标打开的页面
        /// </summary>
        private void ImageMain_MouseDown(object sender, MouseButtonEventArgs e)
        {
            object page = null;
            // The cases must match the XAML names exactly, including the lower-case "two" to
            // "six". The last four all open PDFMerge, whose string argument chooses the tab it
            // starts on.
            switch (((Image)sender).Name)
            {
                case "ImageMainOne":
                    page = new View.PDFPage.PdfToFile();
                    break;
                case "ImageMaintwo":
                    page = new View.PDFPage.FileToPDF();
                    break;
                case "ImageMainthree":
                    page = new View.PDFPage.PDFMerge("PDFMerge");
                    break;
                case "ImageMainfour":
                    page = new View.PDFPage.PDFMerge("PDFCompress");
                    break;
                case "ImageMainfive":
                    page = new View.PDFPage.PDFMerge("PDFSplit");
                    break;
                case "ImageMainsix":
                    page = new View.PDFPage.PDFMerge("PDFPageExtract");
                    break;
            }
            // A name that matches no case leaves page null, and that null is passed to Navigate.
            this.NavigationService.Navigate(page);
        }
        /// <summary>
        /// 鼠标悬浮进入事件 放大
        /// </summary>
        private void ImageMain_MouseEnter(object sender, MouseEventArgs e)
        {
            Image img = (Image)sender;
            // Each event assigns a new transform, so the animation on the previous one stops
            // affecting the icon.
            img.RenderTransform = ImageCommon.ImageHelper.ImageAmplifier(img);
        }
        /// <summary>
        /// 鼠标悬浮离开事件 缩小
        /// </summary>
        private void ImageMain_MouseLeave(object sender, MouseEventArgs e)
        {
            Image img = (Image)sender;
            img.RenderTransform = ImageCommon.ImageHelper.ImageShrink(img);
        }
    }
}
