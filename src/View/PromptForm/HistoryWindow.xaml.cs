using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DMSkin.CloudMusic.Helper;
using Newtonsoft.Json.Linq;

namespace DMSkin.CloudMusic.View.PromptForm
{
    /// <summary>
    /// HistoryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryWindow : Window
    {
        /// <summary>
        /// One conversion as the service records it.
        /// </summary>
        public class HistoryRow
        {
            public string OldName { get; set; }
            public string NewName { get; set; }
            public string NewPath { get; set; }
            public string CreateTime { get; set; }
        }

        /// <summary>
        /// Lists the logged-in user's conversions of one type ("PDF1", "PDF2", "PDF3"). A failed
        /// request leaves the list empty.
        /// </summary>
        public HistoryWindow(string type)
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            if (App.userid == "" || App.userid == null)
            {
                return;
            }
            List<HistoryRow> rows = new List<HistoryRow>();
            try
            {
                JObject obj = JObject.Parse(new APIHelper().GetFileConverData(int.Parse(App.userid), type));
                if (obj["code"].ToString() == "1")
                {
                    foreach (JToken item in obj["data"])
                    {
                        HistoryRow row = new HistoryRow();
                        row.OldName = item["oldname"].ToString();
                        row.NewName = item["newname"].ToString();
                        row.NewPath = item["newpath"].ToString();
                        row.CreateTime = item["createtime"].ToString();
                        rows.Add(row);
                    }
                }
            }
            catch (Exception e1)
            {
            }
            listView.ItemsSource = rows;
        }

        /// <summary>
        /// Logged out, only a prompt to log in shows and the history window stays closed. The
        /// pages hold the window as HistoryWindow, so their ShowDialog calls come here.
        /// </summary>
        public new bool? ShowDialog()
        {
            if (App.userid == "" || App.userid == null)
            {
                NoFileWindow win = new NoFileWindow("请先登录");
                win.ShowDialog();
                this.Close();
                return false;
            }
            return base.ShowDialog();
        }

        private void Openfile_Click(object sender, RoutedEventArgs e)//打开文件
        {
            try
            {
                HistoryRow row = (HistoryRow)((Button)sender).DataContext;
                System.Diagnostics.Process.Start(row.NewPath);
            }
            catch (Exception e1)
            {
            }
        }
        private void Catalog_Click(object sender, RoutedEventArgs e)//打开文件目录
        {
            try
            {
                HistoryRow row = (HistoryRow)((Button)sender).DataContext;
                // Image and split jobs record their output folder, which is opened itself.
                string folder = row.NewPath;
                if (!System.IO.Directory.Exists(folder))
                {
                    folder = System.IO.Path.GetDirectoryName(folder);
                }
                System.Diagnostics.Process.Start("explorer.exe", folder);
            }
            catch (Exception e1)
            {
            }
        }
        private void Tb_close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
