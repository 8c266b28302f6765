/*
 * A dialog that asks for a start and end page within a given page count and hands the choice back
 * to its caller. The constructor stores the count and locks the page boxes when needed. On OK, the
 * range goes as text into a public field and a checkbox state into a flag, and the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DMSkin.CloudMusic
{
    /// <summary>
    /// SelectPageNumber.xaml 的交互逻辑
    /// </summary>
    public partial class SelectPageNumber : Window
    {
        private int pages;
        private int pageIndex;
        public string pagetest;
        public bool pagetypes = false;

        public SelectPageNumber(int pageindex, int pageCount)
        {
            InitializeComponent();
            this.Owner = System.Windows.Application.Current.MainWindow;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.pages = pageCount;
            this.pageIndex = pageindex;
            // Unless App.isvip is non-empty and parses as true, both page boxes become read-only,
            // so their text changes only through code such as Allpage_Click.
            if (App.isvip != "" && App.isvip!=null)
            {
                if (!bool.Parse(App.isvip.ToLower()))
                {
                    this.pageStart.IsReadOnly = true;
                    this.pageEnd.IsReadOnly = true;
                }
            }
            else
            {
                this.pageStart.IsReadOnly = true;
                this.pageEnd.IsReadOnly = true;
            }
        }

        private void Pagetype_Click(object sender, RoutedEventArgs e)
        {

        }


        private void Allpage_Click(object sender, RoutedEventArgs e)
        {
            this.pageStart.Text = "1";
            this.pageEnd.Text = this.pages.ToString();
        }

        private void Btnok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                View.PDFPage.FileToPDF printer = new View.PDFPage.FileToPDF();
                // Both boxes are parsed before joining, giving e.g. "2-5"; non-numeric text
                // throws, DialogResult stays unset, and the window still closes.
                pagetest = int.Parse(this.pageStart.Text) + "-" + int.Parse(this.pageEnd.Text);
                if (this.pagetype.IsChecked == true)
                {
                    pagetypes = true;
                }
                this.DialogResult = true;
            }
            catch (Exception)
            {
            }
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Closewin_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void PageEnd_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Keeps end no lower than start: with start 3, typing 2 resets end to "3", which
                // raises this handler once more without change. Empty or non-numeric text is
                // ignored.
                if (int.Parse(this.pageEnd.Text) < int.Parse(this.pageStart.Text))
                {
                    this.pageEnd.Text = this.pageStart.Text;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
