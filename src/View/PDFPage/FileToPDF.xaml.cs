/*
 * Files reach the list only through AddFiles, fed by the file dialog, the folder dialog or drag
 * and drop; AddFiles enforces type, duplicates and the count limit. Startconversion_Click copies
 * the output choice, output folder and paths into fields, marks the page busy, and starts
 * filetopdf on a background thread. filetopdf updates each row's model and finally returns the
 * button and busy flag to idle through the dispatcher. A one-second timer copies the login id and
 * member flag from App for the history record and the list limit. Rows can be opened, shown in
 * their folder or removed, and clearing the list is refused while busy.
 */
using DMSkin.CloudMusic.Helper;
using DMSkin.CloudMusic.Model;
using DMSkin.CloudMusic.View.PromptForm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DMSkin.CloudMusic.View.PDFPage
{
    /// <summary>
    /// 文件转PDF: each listed Word document (.docx) or image (.jpg, .jpeg, .png, .bmp, .gif)
    /// becomes &lt;name&gt;.pdf, a document through Aspose.Words and an image as one page through
    /// Aspose.Pdf. Free users list at most three files and get the first three pages of a
    /// document; members list ten.
    /// </summary>
    public partial class FileToPDF : System.Windows.Controls.Page
    {
        /// <summary>
        /// Compared with lower-cased extensions by both AddFiles and FolderFiles, and matching the
        /// upload dialog filter, so all three inputs accept the same types.
        /// </summary>
        private static readonly string[] Extensions = { ".docx", ".jpg", ".jpeg", ".png", ".bmp", ".gif" };

        /// <summary>
        /// Rows shown in listView; the worker finds a row by its Path.
        /// </summary>
        private ObservableCollection<FileConvertModel> dt = new ObservableCollection<FileConvertModel>();
        /// <summary>
        /// Paths of the run, built by Startconversion_Click and read by the worker thread.
        /// </summary>
        private List<string> InFiles = new List<string>();
        /// <summary>
        /// True writes each PDF next to its source; false writes it into newoutputpath.
        /// </summary>
        private bool path_radio = false;
        /// <summary>
        /// Copied from outputPath only when a run starts, so editing the box during a run does not
        /// move that run's output.
        /// </summary>
        private string newoutputpath = "";
        /// <summary>
        /// True for a free user's run: a Word document keeps its first three pages.
        /// </summary>
        private bool threepages = false;
        /// <summary>
        /// False while a conversion runs, so the list cannot be cleared under the worker.
        /// </summary>
        private bool isdeleted = true;

        /// <summary>
        /// The default output folder is CALNOLOR under this desktop path, set in the constructor;
        /// filetopdf creates it when missing.
        /// </summary>
        string Localdirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);

        APIHelper aPIHelper = new APIHelper();
        /// <summary>
        /// Empty means nobody is logged in, and filetopdf then writes no history record.
        /// </summary>
        private string userid = "";
        /// <summary>
        /// Chooses the 3 or 10 file limit in AddFiles and tanchu; the page limit is decided from
        /// App.isvip directly in Startconversion_Click.
        /// </summary>
        private bool isvip = false;
        DispatcherTimer timer = new DispatcherTimer();

        public FileToPDF()
        {
            InitializeComponent();
            listView.ItemsSource = dt;
            if (App.userid != "" && App.userid != null)
            {
                userid = App.userid;
            }
            if (App.isvip != "" && App.isvip != null)
            {
                // bool.Parse accepts only "true" or "false", in any case, so any other non-empty
                // App.isvip throws here.
                isvip = bool.Parse(App.isvip.ToLower());
            }
            outputPath.Text = Localdirectory + "\\CALNOLOR";
            timer.Interval = TimeSpan.FromMilliseconds(1000);
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        /// <summary>
        /// Polling App every second picks up a login or an upgrade made while this page is open.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (App.userid != "" && App.userid != null)
            {
                userid = App.userid;
            }
            if (App.isvip != "" && App.isvip != null)
            {
                isvip = bool.Parse(App.isvip);
            }
        }

        /// <summary>
        /// Worker: converts each file of InFiles in turn. A failure marks only that row "失败".
        /// </summary>
        private void filetopdf()
        {
            foreach (string InFile in InFiles)
            {
                // Rows are matched by path, not position, so a row removed during the run is
                // simply skipped and the others still match.
                FileConvertModel file = dt.FirstOrDefault(x => x.Path == InFile);
                if (file == null)
                {
                    continue;
                }
                try
                {
                    // A file deleted after it was listed returns its row to 0% and re-enables it,
                    // without the failure mark.
                    if (!File.Exists(InFile))
                    {
                        file.Process = 0;
                        file.Percentage = "0%";
                        file.Openfile = "";
                        file.Opencatalog = "";
                        file.IsDeleted = true;
                        continue;
                    }
                    // Example: C:\a\b.docx gives C:\a\b.pdf when path_radio is true, or
                    // D:\out\b.pdf when it is false and newoutputpath is D:\out.
                    string foldstr = path_radio ? System.IO.Path.GetDirectoryName(InFile) : newoutputpath;
                    string newfilename = System.IO.Path.GetFileNameWithoutExtension(InFile) + ".pdf";
                    string filenamestr = foldstr + "\\" + newfilename;
                    if (!Directory.Exists(foldstr))//文件夹不存在，就创建文件夹
                        Directory.CreateDirectory(foldstr);
                    file.Process = 1;
                    file.Percentage = "1%";
                    if (System.IO.Path.GetExtension(InFile).ToLower() == ".docx")
                    {
                        Aspose.Words.Document doc = new Aspose.Words.Document(InFile);
                        if (threepages)
                        {
                            // ExtractPages(0, 3) keeps the pages at indexes 0, 1 and 2, the first
                            // three.
                            doc = doc.ExtractPages(0, 3);
                        }
                        doc.Save(filenamestr, Aspose.Words.SaveFormat.Pdf);
                    }
                    else
                    {
                        // An image becomes a one-page PDF whose only paragraph is that image.
                        Aspose.Pdf.Document doc = new Aspose.Pdf.Document();
                        Aspose.Pdf.Page page = doc.Pages.Add();
                        Aspose.Pdf.Image image = new Aspose.Pdf.Image();
                        image.File = InFile;
                        page.Paragraphs.Add(image);
                        doc.Save(filenamestr);
                        doc.Dispose();
                    }
                    file.Process = 100;
                    file.Percentage = "100%";
                    file.Openfile = filenamestr;
                    file.Opencatalog = foldstr;
                    file.IsDeleted = true;
                    if (userid != "" && userid != null)
                    {
                        // A failed history call does not change the row's status.
                        try
                        {
                            // "PDF2" is the type History_Click opens HistoryWindow with, so these
                            // records appear in this page's history.
                            aPIHelper.InserFileConverData(System.IO.Path.GetFileName(InFile), InFile, newfilename, filenamestr, "PDF2", int.Parse(userid));
                        }
                        catch
                        {
                        }
                    }
                }
                catch (Exception e1)
                {
                    // Any exception while loading or saving lands here. Only this row is marked,
                    // and the loop goes on with the next file.
                    file.Process = 0;
                    file.Percentage = "失败";
                    file.IsDeleted = true;
                }
            }
            // The button, spinner and busy flag belong to the UI thread, so resetting them goes
            // through Dispatcher.Invoke once every file has been handled.
            this.Dispatcher.Invoke(new Action(() =>
            {
                startconversion.Content = "开始转换";
                loading.Visibility = Visibility.Hidden;
                isdeleted = true;
            }));
        }

        private void Startconversion_Click(object sender, RoutedEventArgs e)//转换按钮
        {
            // Clicks with an empty list or during a run do nothing.
            if (dt.Count == 0 || isdeleted == false)
            {
                return;
            }
            // Free users (App.isvip null, empty or "false") confirm NoVIPWindow first.
            threepages = string.IsNullOrEmpty(App.isvip) || App.isvip.ToLower() == "false";
            // Cancelling NoVIPWindow returns before any row or field changes.
            if (threepages)
            {
                NoVIPWindow Window1 = new NoVIPWindow();
                if (Window1.ShowDialog() != true)
                {
                    return;
                }
            }
            // Everything the worker reads is copied into fields here, before the thread starts, so
            // it works from a fixed snapshot.
            path_radio = radio_old.IsChecked == true;
            newoutputpath = outputPath.Text;
            InFiles = dt.Select(x => x.Path).ToList();
            foreach (FileConvertModel dr in dt)
            {
                dr.Process = 0;
                dr.Percentage = "0%";
                dr.IsDeleted = false;
            }
            isdeleted = false;
            loading.Visibility = Visibility.Visible;
            startconversion.Content = "转换中...";
            // A background thread does not keep the process alive if the application exits during
            // a run.
            Thread thread0 = new Thread(filetopdf);
            thread0.IsBackground = true;
            thread0.Start();
        }

        /// <summary>
        /// Lists the given files until the list holds three (members ten); the limit notice
        /// shows when files were left out. A file of another type is refused.
        /// </summary>
        private void AddFiles(IEnumerable<string> paths)
        {
            if (App.isvip != "" && App.isvip != null)
            {
                isvip = bool.Parse(App.isvip.ToLower());
            }
            // Example: a free user with two rows who picks three new files gets one added. The
            // next file finds dt.Count at 3, sets full and stops the loop, and tanchu then shows
            // the upgrade offer.
            int allNum = isvip ? 10 : 3;//检测文件数
            bool full = false;
            foreach (string str in paths)
            {
                // Paths already listed are skipped silently, before the type check, so re-adding
                // them shows nothing.
                if (dt.Any(x => x.Path == str))
                {
                    continue;
                }
                string Suffix = System.IO.Path.GetExtension(str).ToLower();
                // Each refused file shows its own dialog, and the loop goes on with the rest.
                if (!Extensions.Contains(Suffix))
                {
                    NoFileWindow win = new NoFileWindow("文件格式不正确,请上传Word文档(docx)或图片(jpg、png、bmp、gif)");
                    win.ShowDialog();
                    continue;
                }
                if (dt.Count >= allNum)
                {
                    full = true;
                    break;
                }
                try
                {
                    FileConvertModel model = new FileConvertModel();
                    // Loading a .docx with Aspose.Words both counts its pages and proves it opens.
                    // A file that fails shows the damaged-file prompt and is not listed. Images
                    // always count as one page.
                    model.Pages = Suffix == ".docx" ? new Aspose.Words.Document(str).PageCount.ToString() : "1";
                    model.Path = str;
                    // Row numbers continue from the current count, so new rows are numbered after
                    // the existing ones.
                    model.Code = dt.Count + 1;
                    model.Names = System.IO.Path.GetFileName(str);
                    model.Pagetext = "全部";
                    model.Process = 0;
                    model.Percentage = "0%";
                    model.IsDeleted = true;
                    dt.Add(model);
                }
                catch (Exception e1)
                {
                    NoFileWindow win = new NoFileWindow("文件损坏或文件格式不正确");
                    win.ShowDialog();
                }
            }
            if (dt.Count > 0)
            {
                listView.Visibility = Visibility.Visible;
            }
            if (full)
            {
                tanchu();
            }
        }

        private void tanchu()
        {
            if (isvip)
            {
                NoFileWindow ss = new NoFileWindow("VIP用户一次最多识别10个文件");
                ss.ShowInTaskbar = false;
                ss.ShowDialog();
            }
            else
            {
                OpenVIPWindow ss = new OpenVIPWindow("非VIP用户一次最多只能对3个文件进行转换，如需\n一次处理更多文件需要开通VIP");
                ss.ShowInTaskbar = false;
                ss.ShowDialog();
            }
        }

        /// <summary>
        /// The Word documents and images directly inside a folder.
        /// </summary>
        private static IEnumerable<string> FolderFiles(string folder)
        {
            // Only the folder's top level is scanned. The extension test is the same one AddFiles
            // uses, so every result passes its type check.
            return new DirectoryInfo(folder).GetFiles().Where(f => Extensions.Contains(f.Extension.ToLower())).Select(f => f.FullName);
        }

        private void Uploadfile_Click(object sender, RoutedEventArgs e)//点击上传文件
        {
            System.Windows.Forms.OpenFileDialog odf = new System.Windows.Forms.OpenFileDialog();
            odf.CheckFileExists = true;
            odf.CheckPathExists = true;
            odf.Multiselect = true;
            odf.Filter = "Word文档和图片|*.docx;*.jpg;*.jpeg;*.png;*.bmp;*.gif";
            if (odf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                AddFiles(odf.FileNames);
            }
        }

        private void Uploadfile3_Click(object sender, RoutedEventArgs e)//点击上传目录
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                AddFiles(FolderFiles(dialog.SelectedPath.Trim()));
            }
        }

        private void Uploadfile_Drop(object sender, DragEventArgs e)//拖拽上传文件或目录
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] newdt = (string[])e.Data.GetData(DataFormats.FileDrop);
                // A dropped folder expands to its supported files, while dropped files pass
                // through unchanged. ToList finishes scanning every folder before AddFiles starts.
                AddFiles(newdt.SelectMany(path => Directory.Exists(path) ? FolderFiles(path) : new[] { path }).ToList());
            }
        }

        private void Deletebtn_Click(object sender, RoutedEventArgs e)//清空列表
        {
            if (dt.Count != 0)
            {
                if (isdeleted == false)
                {
                    CloseWindow win1 = new CloseWindow("文件转换中不可进行删除");
                    win1.ShowDialog();
                }
                else
                {
                    CloseWindow win1 = new CloseWindow("确定要清除列表吗？");
                    // The list is cleared only when the dialog returns true and reports YesOrNo as
                    // "OK".
                    if (win1.ShowDialog() == true && win1.YesOrNo == "OK")
                    {
                        dt.Clear();
                        uploadfile.Visibility = Visibility.Visible;
                        listView.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        private void Removelistrow_Click(object sender, RoutedEventArgs e)//删除一行
        {
            dt.Remove((FileConvertModel)((Button)sender).DataContext);
            // Numbers are reassigned from 1 so Code stays continuous after a removal.
            for (int i = 0; i < dt.Count; i++)//全部序号从新生成
            {
                dt[i].Code = i + 1;
            }
            if (dt.Count == 0)
            {
                uploadfile.Visibility = Visibility.Visible;
                listView.Visibility = Visibility.Hidden;
            }
        }

        private void Openfile_Click(object sender, RoutedEventArgs e)//打开文件
        {
            try
            {
                // Before a run finishes Openfile is empty or null, and the resulting exception
                // from Process.Start or ToString is swallowed.
                string resultstr = ((FileConvertModel)((Button)sender).DataContext).Openfile.ToString();
                System.Diagnostics.Process.Start(resultstr);
            }
            catch (Exception e1)
            {
            }
        }

        private void Catalog_Click(object sender, RoutedEventArgs e)//打开文件目录
        {
            try
            {
                string resultstr = ((FileConvertModel)((Button)sender).DataContext).Opencatalog.ToString();
                // explorer.exe is given the folder path as its single argument.
                System.Diagnostics.Process.Start("explorer.exe", resultstr);
            }
            catch (Exception e1)
            {
            }
        }

        private void Modifybtn_Click(object sender, RoutedEventArgs e)//修改输出地址
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                outputPath.Text = dialog.SelectedPath.Trim();
            }
        }

        private void History_Click(object sender, RoutedEventArgs e)//查看历史记录
        {
            HistoryWindow win = new HistoryWindow("PDF2");
            win.ShowInTaskbar = false;
            win.ShowDialog();
        }

        private void ReturnMain_Click(object sender, RoutedEventArgs e)
        {
            // Hiding the converter reveals the Frame, which then shows the main view.
            this.UserControlName.Visibility = Visibility.Hidden;
            this.Frame.Content = new DMSkin.CloudMusic.View.Hand.Main();
        }
    }
}
