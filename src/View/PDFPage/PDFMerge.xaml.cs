/*
 * One page serves five PDF tools, chosen by tab: split (PDFCf), merge (PDFMergeHb), compress
 * (PDFYS), PDFJiemi and image extraction (PDFTP). Three upload routes (file dialog, folder dialog,
 * drop) check duplicates, the 3 or 10 file limit and whether each file is locked, then add
 * FileConvertModel rows to dt. transformation_Click turns every row into a PDFToFile with its page
 * range and password, fills InFiles, and starts the selected tab's worker on a new thread. Each
 * worker updates rows by path and finally restores the button text, which doubles as the busy
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DMSkin.CloudMusic.Helper;
using DMSkin.CloudMusic.Model;
using DMSkin.CloudMusic.View.PromptForm;

namespace DMSkin.CloudMusic.View.PDFPage {
    public partial class PDFMerge : System.Windows.Controls.Page {
        
        /// <summary>
        /// Read-only view of _files; in this file only Uploadfile_Drop touches it, clearing it at
        /// each drop.
        /// </summary>
        public ObservableCollection<string> Files {
            get {
                return _files;
            }
        }
        
        private ObservableCollection<string> _files = new ObservableCollection<string>();
        /// <summary>
        /// Carries the range text from Pageselection_Click to update; the file dialog upload also
        /// writes its PageCount and Pagetext before a row copies them.
        /// </summary>
        private SaveClass sc = new SaveClass();
        /// <summary>
        /// Rows shown through listView's DataContext. Workers find rows by Path, so each path must
        /// appear once, which every upload route checks before adding.
        /// </summary>
        private ObservableCollection<FileConvertModel> dt = new ObservableCollection<FileConvertModel>();
        /// <summary>
        /// Job list, cleared and rebuilt by transformation_Click before each run with one PDFToFile
        /// per row in list order, then read by the worker thread.
        /// </summary>
        private List<PDFToFile> InFiles = new List<PDFToFile>();
        private APIHelper aPIHelper = new APIHelper();
        /// <summary>
        /// True writes output beside each source; false writes into newoutputpath. Both are copied
        /// from the controls at the start of a run.
        /// </summary>
        private bool path_radio = false;
        private string newoutputpath = "";
        /// <summary>
        /// Refreshed from App by Timer_Tick. An empty userid skips the history records, and isvip
        /// picks the 3 or 10 file limit.
        /// </summary>
        private string userid = "";
        private bool isvip = false;
        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        
        /// <summary>
        /// pagetype picks the starting tab: "PDFMerge" selects tabtwo, "PDFCompress" tabthree,
        /// "PDFSplit" tabone, "PDFPageExtract" tabfive. Any other value keeps the XAML selection.
        /// Runs later branch on parentTab.SelectedIndex, not on pagetype.
        /// </summary>
        public PDFMerge(string pagetype) {
            InitializeComponent();
            listView.DataContext = dt;
            timer.Interval = TimeSpan.FromMilliseconds(1000);
            timer.Tick += Timer_Tick;
            timer.Start();
            sc.Pagetext = pageinput.Text;
            if (pagetype == "PDFMerge") {
                tabtwo.IsSelected = true;
            }
            if (pagetype == "PDFCompress") {
                tabthree.IsSelected = true;
            }
            if (pagetype == "PDFSplit") {
                tabone.IsSelected = true;
            }
            if (pagetype == "PDFPageExtract") {
                tabfive.IsSelected = true;
            }
            // "开始转换" is the idle marker that transformation_Click and Deletebtn_Click compare the
            // button content against, so it must be spelled exactly the same everywhere.
            transformation.Content = "开始转换";
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            outputPath.Text = desktop + "\\CALNOLOR";
            if (App.userid != "" && App.userid != null) {
                userid = App.userid;
            }
            if (App.isvip != "" && App.isvip != null) {
                // bool.Parse throws unless App.isvip is "true" or "false", case ignored.
                isvip = bool.Parse(App.isvip);
            }
        }
        
        /// <summary>
        /// Polling App once a second lets a login or upgrade made while this page is open apply to
        /// the next limit check and history record.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e) {
            if (App.userid != "" && App.userid != null) {
                userid = App.userid;
            }
            if (App.isvip != "" && App.isvip != null) {
                isvip = bool.Parse(App.isvip);
            }
        }
        
        /// <summary>
        /// Collapsing this page's content uncovers its Frame, which is given a fresh home page.
        /// </summary>
        private void ReturnMain_Click(object sender, RoutedEventArgs e) {
            UserControlName.Visibility = Visibility.Collapsed;
            Frame.Content = new DMSkin.CloudMusic.View.Hand.Main();
        }
        
        /// <summary>
        /// Selecting the clicked row's item turns its button into a list index.
        /// </summary>
        private void Pageselection_Click(object sender, RoutedEventArgs e) {
            listView.SelectedItem = ((Button)sender).DataContext;
            int index = listView.SelectedIndex;
            // A locked row holds "有密码" in Pages, which fails to parse, so 3 is offered to
            // SelectPageNumber as the page count instead.
            int pageCount = 3;
            try {
                pageCount = int.Parse(dt[index].Pages.ToString());
            } catch (Exception) {
                pageCount = 3;
            }
            SelectPageNumber selectWindow = new SelectPageNumber(index, pageCount);
            selectWindow.ShowInTaskbar = false;
            if (selectWindow.ShowDialog() == true) {
                // On OK the window's pagetest becomes the new range text, and pagetypes true
                // applies it to every row. transformation_Click later expects either "全部" or
                // "start-end".
                sc.Pagetext = selectWindow.pagetest;
                bool applyToAll = selectWindow.pagetypes;
                update(index, applyToAll);
            }
        }
        
        /// <summary>
        /// Replacing the whole old text with sc.Pagetext yields sc.Pagetext, so each affected row
        /// simply takes the new range. Progress and output links are cleared because earlier
        /// results no longer match the range. types true updates every row; false updates only
        /// pageindex.
        /// </summary>
        public void update(int pageindex, bool types) {
            if (types) {
                for (int n = 0; n < dt.Count; n++) {
                    string oldText = dt[n].Pagetext.ToString();
                    dt[n].Pagetext = oldText.Replace(oldText, sc.Pagetext);
                    dt[n].Process = 0;
                    dt[n].Percentage = "0%";
                    dt[n].Openfile = "";
                    dt[n].Opencatalog = "";
                    // Refresh redraws the list even though the setters already raise
                    // PropertyChanged.
                    listView.Items.Refresh();
                }
            } else {
                string oldText = dt[pageindex].Pagetext.ToString();
                dt[pageindex].Pagetext = oldText.Replace(oldText, sc.Pagetext);
                dt[pageindex].Process = 0;
                dt[pageindex].Percentage = "0%";
                dt[pageindex].Openfile = "";
                dt[pageindex].Opencatalog = "";
                listView.Items.Refresh();
            }
        }
        
        private void Modifybtn_Click(object sender, RoutedEventArgs e) {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            // Any result except Cancel takes the chosen folder.
            if (result != System.Windows.Forms.DialogResult.Cancel) {
                string selectedPath = dialog.SelectedPath.Trim();
                outputPath.Text = selectedPath;
            }
        }
        
        private void Deletebtn_Click(object sender, RoutedEventArgs e) {
            if (dt.Count != 0) {
                // The button still showing "转换中..." means a worker is running, so clearing is
                // refused.
                if (transformation.Content.ToString() != "开始转换") {
                    CloseWindow busyWindow = new CloseWindow("文件转换中不可进行删除");
                    busyWindow.ShowDialog();
                } else {
                    CloseWindow confirmWindow = new CloseWindow("确定要清除列表吗？");
                    if (confirmWindow.ShowDialog() == true) {
                        if (confirmWindow.YesOrNo == "OK") {
                            // Removing from the end keeps the indexes not yet visited valid.
                            for (int n = dt.Count - 1; n >= 0; n--) {
                                dt.RemoveAt(n);
                            }
                            uploadfile.Visibility = Visibility.Visible;
                            listView.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }
        
        private void Removelistrow_Click(object sender, RoutedEventArgs e) {
            // Selecting the button's item gives the row's index for RemoveAt.
            listView.SelectedItem = ((Button)sender).DataContext;
            dt.RemoveAt(listView.SelectedIndex);
            for (int n = 0; n < dt.Count; n++) {
                int code = n + 1;
                string oldCode = dt[n].Code.ToString();
                // Replacing the whole old number text with the new one just yields n + 1, so rows
                // are renumbered 1..n.
                dt[n].Code = int.Parse(oldCode.Replace(oldCode, code.ToString()));
            }
            listView.Items.Refresh();
            if (dt.Count == 0) {
                uploadfile.Visibility = Visibility.Visible;
                listView.Visibility = Visibility.Collapsed;
            }
        }
        
        private void Catalog_Click(object sender, RoutedEventArgs e) {
            try {
                listView.SelectedItem = ((Button)sender).DataContext;
                int index = listView.SelectedIndex;
                string folder = dt[index].Opencatalog.ToString();
                // Quotes are stripped and the path wrapped in one pair, so a folder with spaces
                // reaches explorer as a single argument. Failures, such as an empty row before a
                // run, are swallowed.
                System.Diagnostics.Process.Start("explorer.exe", "\"" + folder.Replace("\"", "") + "\"");
            } catch (Exception) {
            }
        }
        
        private void Openfile_Click(object sender, RoutedEventArgs e) {
            try {
                listView.SelectedItem = ((Button)sender).DataContext;
                int index = listView.SelectedIndex;
                string file = dt[index].Openfile.ToString();
                // Process.Start opens a file with its associated program, or opens a folder for
                // split and image results, which store a folder here.
                System.Diagnostics.Process.Start(file);
            } catch (Exception) {
            }
        }
        
        private void transformation_Click(object sender, RoutedEventArgs e) {
            // During a run a second click only shows a wait prompt.
            if (transformation.Content.ToString() != "开始转换") {
                NoFileWindow busyWindow = new NoFileWindow("文件转换中，请等待转换完成");
                busyWindow.ShowDialog();
                return;
            }
            InFiles.Clear();
            // Progress is reset before the member check, so cancelling NoVIPWindow still leaves
            // every row at 0%.
            for (int n = 0; n < dt.Count; n++) {
                dt[n].Process = 0;
                dt[n].Percentage = "0%";
            }
            // The radio choice and the output box are copied into fields now, so the worker reads
            // values fixed for this run.
            path_radio = false;
            if (oldradiopath.IsChecked == true) {
                path_radio = true;
            } else {
                path_radio = false;
            }
            newoutputpath = outputPath.Text;
            if (dt.Count > 0) {
                try {
                    // Free users must confirm NoVIPWindow, and cancelling ends the click. Members
                    // go to the else branch, whose loop is the same except for how page ranges are
                    // limited.
                    if (string.IsNullOrEmpty(App.isvip) || App.isvip.ToLower() == "false") {
                        NoVIPWindow noVipWindow = new NoVIPWindow();
                        if (noVipWindow.ShowDialog() == true) {
                            // All is used only to visit every row and set IsDeleted false; the
                            // lambda returns true so no row stops the walk.
                            dt.All(m => {
                                m.IsDeleted = false;
                                return true;
                            });
                            transformation.Content = "转换中...";
                            loading.Visibility = Visibility.Visible;
                            foreach (FileConvertModel item in dt) {
                                string pagetext = item.Pagetext.ToString();
                                PDFToFile toFile = new PDFToFile();
                                // The password dialog is created for every row but shown only when
                                // PdfFileInfo reports a password; it is closed at the end of each
                                // pass either way.
                                DecryptWindow decryptWindow = new DecryptWindow(item.Path.ToString());
                                Aspose.Pdf.Facades.PdfFileInfo fileInfo = new Aspose.Pdf.Facades.PdfFileInfo();
                                fileInfo.BindPdf(item.Path.ToString());
                                // If the dialog is cancelled, pwd stays null and the worker opens
                                // the file without a password.
                                if (fileInfo.PasswordType != Aspose.Pdf.PasswordType.None) {
                                    if (decryptWindow.ShowDialog() == true) {
                                        string password = decryptWindow.pwd;
                                        if (password != null && password != "") {
                                            // With a non-empty password, PDFMM writes the real
                                            // page count into the row's Pages in place of "有密码",
                                            // and the range code below parses that value. A
                                            // password PDFMM cannot open leaves "有密码" in Pages;
                                            // where the range code parses it, int.Parse throws and
                                            // the catch reports failure.
                                            toFile.JMPath = PDFMM(item.Path.ToString(), password);
                                        }
                                        // The workers choose between opening with or without a
                                        // password by testing pwd for null, not by its content.
                                        toFile.pwd = decryptWindow.pwd;
                                    }
                                }
                                // Free users get at most three pages. Example: "2-9" sets
                                // BeginPage 2, and the span of 7 exceeds 2, so EndPage becomes 4.
                                // "5-6" keeps 5..6, with the end capped at Pages.
                                if (pagetext != "全部") {
                                    // Range text without "-" leaves a single element, so range[1]
                                    // throws IndexOutOfRangeException, which the catch below
                                    // reports.
                                    string[] range = pagetext.Split('-');
                                    toFile.BeginPage = int.Parse(range[0]);
                                    if (toFile.BeginPage < 1) {
                                        toFile.BeginPage = 1;
                                    }
                                    // The span is end minus start; more than 2 means more than
                                    // three pages requested.
                                    int span = int.Parse(range[1]) - int.Parse(range[0]);
                                    if (span > 2) {
                                        toFile.BeginPage = int.Parse(range[0]);
                                        toFile.EndPage = int.Parse(range[0]) + 2;
                                    } else {
                                        toFile.EndPage = int.Parse(range[1]);
                                        if (toFile.EndPage > int.Parse(item.Pages.ToString())) {
                                            toFile.EndPage = int.Parse(item.Pages.ToString());
                                        }
                                    }
                                } else {
                                    // "全部" for a free user means pages 1 to 3, or fewer when the
                                    // file is shorter. A two-page file gives 1..2.
                                    toFile.BeginPage = 1;
                                    toFile.EndPage = 3;
                                    if (toFile.EndPage > int.Parse(item.Pages.ToString())) {
                                        toFile.EndPage = int.Parse(item.Pages.ToString());
                                    }
                                }
                                // The dialog and the file info are released for every row,
                                // whichever branch ran.
                                decryptWindow.Close();
                                fileInfo.Dispose();
                                toFile.Path = item.Path.ToString();
                                InFiles.Add(toFile);
                            }
                            // The tab index picks the worker: 1 PDFCf, 2 PDFMergeHb, 3 PDFYS, 4
                            // PDFJiemi, 5 PDFTP. Any other index starts no worker.
                            switch (parentTab.SelectedIndex) {
                            case 1:
                                Thread splitThread = new Thread(new ThreadStart(PDFCf));
                                splitThread.Start();
                                break;
                            case 2:
                                Thread mergeThread = new Thread(new ThreadStart(PDFMergeHb));
                                mergeThread.Start();
                                break;
                            case 3:
                                Thread compressThread = new Thread(new ThreadStart(PDFYS));
                                compressThread.Start();
                                break;
                            case 4:
                                Thread decryptThread = new Thread(new ThreadStart(PDFJiemi));
                                decryptThread.Start();
                                break;
                            case 5:
                                Thread imageThread = new Thread(new ThreadStart(PDFTP));
                                imageThread.Start();
                                break;
                            }
                        }
                    } else {
                        // Members confirm nothing. Each row is prepared the same way, but the
                        // range is limited only by the page count.
                        dt.All(m => {
                            m.IsDeleted = false;
                            return true;
                        });
                        transformation.Content = "转换中...";
                        loading.Visibility = Visibility.Visible;
                        foreach (FileConvertModel item in dt) {
                            string pagetext = item.Pagetext.ToString();
                            PDFToFile toFile = new PDFToFile();
                            DecryptWindow decryptWindow = new DecryptWindow(item.Path.ToString());
                            Aspose.Pdf.Facades.PdfFileInfo fileInfo = new Aspose.Pdf.Facades.PdfFileInfo();
                            fileInfo.BindPdf(item.Path.ToString());
                            if (fileInfo.PasswordType != Aspose.Pdf.PasswordType.None) {
                                if (decryptWindow.ShowDialog() == true) {
                                    string password = decryptWindow.pwd;
                                    if (password != null && password != "") {
                                        toFile.JMPath = PDFMM(item.Path.ToString(), password);
                                    }
                                    toFile.pwd = decryptWindow.pwd;
                                }
                            }
                            // Example: "3-20" on a twelve-page file gives pages 3..12. As in the
                            // free path, an unparseable range or page count throws into the catch.
                            if (pagetext != "全部") {
                                string[] range = pagetext.Split('-');
                                toFile.BeginPage = int.Parse(range[0]);
                                if (toFile.BeginPage < 1) {
                                    toFile.BeginPage = 1;
                                }
                                if (int.Parse(range[1]) > int.Parse(item.Pages.ToString())) {
                                    toFile.EndPage = int.Parse(item.Pages.ToString());
                                } else {
                                    toFile.EndPage = int.Parse(range[1]);
                                }
                            } else {
                                // "全部" for a member means every page, 1..Pages.
                                toFile.BeginPage = 1;
                                toFile.EndPage = int.Parse(item.Pages.ToString());
                                if (toFile.EndPage > int.Parse(item.Pages.ToString())) {
                                    toFile.EndPage = int.Parse(item.Pages.ToString());
                                }
                            }
                            decryptWindow.Close();
                            fileInfo.Dispose();
                            toFile.Path = item.Path.ToString();
                            InFiles.Add(toFile);
                        }
                        switch (parentTab.SelectedIndex) {
                        case 1:
                            Thread splitThread = new Thread(new ThreadStart(PDFCf));
                            splitThread.Start();
                            break;
                        case 2:
                            Thread mergeThread = new Thread(new ThreadStart(PDFMergeHb));
                            mergeThread.Start();
                            break;
                        case 3:
                            Thread compressThread = new Thread(new ThreadStart(PDFYS));
                            compressThread.Start();
                            break;
                        case 4:
                            Thread decryptThread = new Thread(new ThreadStart(PDFJiemi));
                            decryptThread.Start();
                            break;
                        case 5:
                            Thread imageThread = new Thread(new ThreadStart(PDFTP));
                            imageThread.Start();
                            break;
                        }
                    }
                } catch (Exception) {
                    // Any exception while preparing rows (bad range text, an unparseable page
                    // count, an unreadable file) restores the idle button, re-enables every row
                    // and shows one failure prompt. InFiles may hold the rows prepared so far, but
                    // no worker is started.
                    transformation.Content = "开始转换";
                    loading.Visibility = Visibility.Collapsed;
                    dt.All(m => {
                        m.IsDeleted = true;
                        return true;
                    });
                    NoFileWindow failWindow = new NoFileWindow("转换失败，请检查文件密码和页码");
                    failWindow.ShowDialog();
                }
            }
        }
        
        /// <summary>
        /// For each job, copies pages BeginPage..EndPage into a new document saved as
        /// "PDF解密_&lt;name&gt;.pdf", beside the source or in newoutputpath. It then marks the row
        /// 100% and records a "PDF3" history entry. Example: D:\in\a.pdf with pages 2..4 gives
        /// PDF解密_a.pdf holding those three pages.
        /// </summary>
        private void PDFJiemi() {
            for (int n = 0; n < InFiles.Count; n++) {
                PDFToFile file = InFiles[n];
                try {
                    string oldpath = file.Path.ToString();
                    string directory = Path.GetDirectoryName(oldpath);
                    string name = Path.GetFileNameWithoutExtension(oldpath);
                    string outputFile = "";
                    string outputFolder = "";
                    if (path_radio) {
                        outputFile = directory + "\\PDF解密_" + name + ".pdf";
                        outputFolder = directory;
                    } else {
                        outputFile = newoutputpath + "\\PDF解密_" + name + ".pdf";
                        outputFolder = newoutputpath;
                    }
                    // The output folder is created on first use, so the default desktop folder
                    // need not exist beforehand.
                    if (!Directory.Exists(outputFolder)) Directory.CreateDirectory(outputFolder);
                    // Rows are matched by path, which is unique in dt.
                    FileConvertModel row = dt.First(x => x.Path == oldpath);
                    if (file.pwd == null) {
                        using Aspose.Pdf.Document source = new Aspose.Pdf.Document(oldpath);
                        using Aspose.Pdf.Document target = new Aspose.Pdf.Document();
                        for (int page = file.BeginPage; page <= file.EndPage; page++) {
                            // The library's page collection is 1-based, so BeginPage 1 means the
                            // first page and EndPage Pages means the last.
                            target.Pages.Add(source.Pages[page]);
                        }
                        target.Save(outputFile);
                        row.Openfile = outputFile;
                        row.Opencatalog = outputFolder;
                        row.Process = 100;
                        row.Percentage = "100%";
                        row.IsDeleted = true;
                        source.Dispose();
                    } else {
                        using Aspose.Pdf.Document source = new Aspose.Pdf.Document(oldpath, file.pwd);
                        // In the password branch the source is opened with the stored password,
                        // and Encrypt is called on it with empty user and owner passwords before
                        // its pages are copied.
                        source.Encrypt("", "", 0, Aspose.Pdf.CryptoAlgorithm.RC4x128);
                        using Aspose.Pdf.Document target = new Aspose.Pdf.Document();
                        for (int page = file.BeginPage; page <= file.EndPage; page++) {
                            target.Pages.Add(source.Pages[page]);
                        }
                        target.Save(outputFile);
                        row.Openfile = outputFile;
                        row.Opencatalog = outputFolder;
                        row.Process = 100;
                        row.Percentage = "100%";
                        row.IsDeleted = true;
                        source.Dispose();
                    }
                    if (userid != "" && userid != null) {
                        aPIHelper.InserFileConverData(name + ".pdf", oldpath, "PDF解密_" + name + ".pdf", outputFile, "PDF3", int.Parse(userid));
                    }
                } catch (Exception) {
                    // A failure marks only this job's row, and the loop goes on with the next.
                    FileConvertModel failed = dt.First(x => x.Path == file.Path);
                    failed.Process = 0;
                    failed.Percentage = "失败";
                    failed.IsDeleted = true;
                }
            }
            // Setting the idle text on the UI thread re-enables transformation_Click and
            // Deletebtn_Click.
            this.Dispatcher.Invoke(new Action(() => {
                transformation.Content = "开始转换";
                loading.Visibility = Visibility.Collapsed;
            }));
        }
        
        /// <summary>
        /// Runs on the UI thread during transformation_Click for a locked row with a non-empty
        /// password. It opens the file with that password and stores the real page count in the
        /// row's Pages. When PdfFileInfo reports a password, it also calls Encrypt on the loaded
        /// document and returns the path "PDF解密_&lt;name&gt;.pdf" beside the source; otherwise it
        /// returns "". Any exception, such as one from a password that does not open the file, is
        /// swallowed: the result is "" and Pages is unchanged.
        /// </summary>
        private string PDFMM(string oldfilepath, string pwd) {
            string result = "";
            try {
                string directory = Path.GetDirectoryName(oldfilepath);
                string name = Path.GetFileNameWithoutExtension(oldfilepath);
                string outputFile = directory + "\\PDF解密_" + name + ".pdf";
                Aspose.Pdf.Document document = new Aspose.Pdf.Document(oldfilepath, pwd);
                Aspose.Pdf.Facades.PdfFileInfo fileInfo = new Aspose.Pdf.Facades.PdfFileInfo();
                fileInfo.BindPdf(oldfilepath);
                if (fileInfo.PasswordType != Aspose.Pdf.PasswordType.None) {
                    document.Encrypt(pwd, string.Empty, 0, Aspose.Pdf.CryptoAlgorithm.RC4x128);
                    result = outputFile;
                }
                FileConvertModel row = dt.First(x => x.Path == oldfilepath);
                row.Pages = document.Pages.Count.ToString();
                document.Dispose();
                fileInfo.Dispose();
            } catch (Exception) {
            }
            return result;
        }
        
        /// <summary>
        /// For each job, saves every embedded image on pages BeginPage..EndPage as a JPEG in the
        /// folder "&lt;name&gt;图片提取". The row goes to 50% once the document opens and to 100% when
        /// all pages are done. Openfile and Opencatalog both point to that folder.
        /// </summary>
        private void PDFTP() {
            foreach (PDFToFile file in InFiles) {
                try {
                    string directory = Path.GetDirectoryName(file.Path);
                    string name = Path.GetFileNameWithoutExtension(file.Path);
                    string imageFolder = "";
                    // Example: D:\in\report.pdf with path_radio true gives D:\in\report图片提取.
                    if (path_radio) {
                        imageFolder = directory + "\\" + name + "图片提取";
                    } else {
                        imageFolder = newoutputpath + "\\" + name + "图片提取";
                    }
                    if (!Directory.Exists(imageFolder)) Directory.CreateDirectory(imageFolder);
                    if (file.pwd != null) {
                        Aspose.Pdf.Document document = new Aspose.Pdf.Document(file.Path, file.pwd);
                        FileConvertModel row = dt.First(x => x.Path == file.Path);
                        row.Process = 50;
                        row.Percentage = "50%";
                        // A BeginPage of 0 is treated as page 1; transformation_Click always sets
                        // at least 1, so on that path firstPage equals BeginPage.
                        int firstPage = file.BeginPage == 0 ? 1 : file.BeginPage;
                        for (int page = firstPage; page <= file.EndPage; page++) {
                            Aspose.Pdf.Page pdfPage = document.Pages[page];
                            int number = 0;
                            // Resources.Images lists the page's image resources, so a page without
                            // images writes nothing. number restarts at 1 on every page.
                            foreach (Aspose.Pdf.XImage image in pdfPage.Resources.Images) {
                                number++;
                                // Example: the second image on page 3 of report.pdf is saved as
                                // report_image3_2_out.jpg. FileMode.Create overwrites a file of
                                // the same name from an earlier extraction.
                                using (FileStream stream = new FileStream(imageFolder + "\\" + name + "_image" + page + "_" + number + "_out.jpg", FileMode.Create)) {
                                    image.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                                    stream.Close();
                                }
                            }
                        }
                        document.Dispose();
                    } else {
                        Aspose.Pdf.Document document = new Aspose.Pdf.Document(file.Path);
                        FileConvertModel row = dt.First(x => x.Path == file.Path);
                        row.Process = 50;
                        row.Percentage = "50%";
                        int firstPage = file.BeginPage == 0 ? 1 : file.BeginPage;
                        for (int page = firstPage; page <= file.EndPage; page++) {
                            Aspose.Pdf.Page pdfPage = document.Pages[page];
                            int number = 0;
                            foreach (Aspose.Pdf.XImage image in pdfPage.Resources.Images) {
                                number++;
                                using (FileStream stream = new FileStream(imageFolder + "\\" + name + "_image" + page + "_" + number + "_out.jpg", FileMode.Create)) {
                                    image.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                                    stream.Close();
                                }
                            }
                        }
                        document.Dispose();
                    }
                    FileConvertModel done = dt.First(x => x.Path == file.Path);
                    done.Process = 100;
                    done.Percentage = "100%";
                    done.Openfile = imageFolder;
                    done.Opencatalog = imageFolder;
                    done.IsDeleted = true;
                    // A failed history call is ignored, so it cannot turn a finished row into
                    // "失败".
                    if (userid != "" && userid != null) {
                        try {
                            aPIHelper.InserFileConverData(name + ".pdf", file.Path, name + "图片提取", imageFolder, "PDF3", int.Parse(userid));
                        } catch {
                        }
                    }
                } catch (Exception) {
                    FileConvertModel failed = dt.First(x => x.Path == file.Path);
                    failed.Process = 0;
                    failed.Percentage = "失败";
                    failed.IsDeleted = true;
                }
            }
            this.Dispatcher.Invoke(new Action(() => {
                transformation.Content = "开始转换";
                loading.Visibility = Visibility.Collapsed;
            }));
        }
        
        /// <summary>
        /// For each job, copies the page range into a new document, optimizes its resources and
        /// saves it as "PDF压缩_&lt;name&gt;.pdf". The row shows 50% after the copy, 80% after
        /// optimizing and 100% after saving. A source missing from disk is skipped, and its row
        /// stays at the reset 0%.
        /// </summary>
        private void PDFYS() {
            foreach (PDFToFile file in InFiles) {
                try {
                    string directory = Path.GetDirectoryName(file.Path);
                    string name = Path.GetFileNameWithoutExtension(file.Path);
                    string outputFolder = "";
                    string outputFile = "";
                    if (path_radio) {
                        outputFile = directory + "\\PDF压缩_" + name + ".pdf";
                        outputFolder = directory;
                    } else {
                        outputFile = newoutputpath + "\\PDF压缩_" + name + ".pdf";
                        outputFolder = newoutputpath;
                    }
                    if (!Directory.Exists(outputFolder)) Directory.CreateDirectory(outputFolder);
                    if (File.Exists(file.Path)) {
                        if (file.pwd != null) {
                            using Aspose.Pdf.Document source = new Aspose.Pdf.Document(file.Path, file.pwd);
                            Aspose.Pdf.Document target = new Aspose.Pdf.Document();
                            for (int page = file.BeginPage; page <= file.EndPage; page++) {
                                target.Pages.Add(source.Pages[page]);
                            }
                            FileConvertModel halfRow = dt.First(x => x.Path == file.Path);
                            halfRow.Process = 50;
                            halfRow.Percentage = "50%";
                            // The password branch compresses harder: JPEG image encoding, image
                            // quality 10, images resized to at most 300, and unused streams and
                            // objects removed with duplicates linked.
                            Aspose.Pdf.Optimization.OptimizationOptions options = new Aspose.Pdf.Optimization.OptimizationOptions();
                            options.ImageCompressionOptions.Encoding = Aspose.Pdf.Optimization.ImageEncoding.Jpeg;
                            options.ImageCompressionOptions.CompressImages = true;
                            options.ImageQuality = 10;
                            options.ImageCompressionOptions.ResizeImages = true;
                            options.ImageCompressionOptions.MaxResolution = 300;
                            options.RemoveUnusedStreams = true;
                            options.RemoveUnusedObjects = true;
                            options.AllowReusePageContent = true;
                            options.LinkDuplcateStreams = true;
                            target.OptimizeResources(options);
                            FileConvertModel savingRow = dt.First(x => x.Path == file.Path);
                            savingRow.Process = 80;
                            savingRow.Percentage = "80%";
                            target.Save(outputFile);
                            target.Dispose();
                            FileConvertModel doneRow = dt.First(x => x.Path == file.Path);
                            doneRow.Process = 100;
                            doneRow.Percentage = "100%";
                            doneRow.Openfile = outputFile;
                            doneRow.Opencatalog = outputFolder;
                            doneRow.IsDeleted = true;
                        } else {
                            using Aspose.Pdf.Document source = new Aspose.Pdf.Document(file.Path);
                            Aspose.Pdf.Document target = new Aspose.Pdf.Document();
                            for (int page = file.BeginPage; page <= file.EndPage; page++) {
                                target.Pages.Add(source.Pages[page]);
                            }
                            FileConvertModel halfRow = dt.First(x => x.Path == file.Path);
                            halfRow.Process = 50;
                            halfRow.Percentage = "50%";
                            // Without a password only JPEG image compression is switched on; the
                            // other options keep their defaults.
                            Aspose.Pdf.Optimization.OptimizationOptions options = new Aspose.Pdf.Optimization.OptimizationOptions();
                            options.ImageCompressionOptions.Encoding = Aspose.Pdf.Optimization.ImageEncoding.Jpeg;
                            options.ImageCompressionOptions.CompressImages = true;
                            target.OptimizeResources(options);
                            FileConvertModel savingRow = dt.First(x => x.Path == file.Path);
                            savingRow.Process = 80;
                            savingRow.Percentage = "80%";
                            target.Save(outputFile);
                            target.Dispose();
                            target.Dispose();
                            FileConvertModel doneRow = dt.First(x => x.Path == file.Path);
                            doneRow.Process = 100;
                            doneRow.Percentage = "100%";
                            doneRow.Openfile = outputFile;
                            doneRow.Opencatalog = outputFolder;
                            doneRow.IsDeleted = true;
                        }
                        // A history record is written only when the source existed and its output
                        // was saved.
                        if (userid != "" && userid != null) {
                            aPIHelper.InserFileConverData(name + ".pdf", file.Path, "PDF压缩_" + name + ".pdf", outputFile, "PDF3", int.Parse(userid));
                        }
                    }
                } catch (Exception) {
                    FileConvertModel failed = dt.First(x => x.Path == file.Path);
                    failed.Process = 0;
                    failed.Percentage = "失败";
                    failed.IsDeleted = true;
                }
            }
            this.Dispatcher.Invoke(new Action(() => {
                transformation.Content = "开始转换";
                loading.Visibility = Visibility.Collapsed;
            }));
        }
        
        /// <summary>
        /// Splits each job into one PDF per page, named "&lt;name&gt;_&lt;page&gt;.pdf" inside the
        /// folder "&lt;name&gt;拆分". Example: a.pdf with pages 2..3 gives a拆分\a_2.pdf and
        /// a拆分\a_3.pdf. A source missing from disk produces no files.
        /// </summary>
        private void PDFCf() {
            foreach (PDFToFile file in InFiles) {
                try {
                    string directory = Path.GetDirectoryName(file.Path);
                    string name = Path.GetFileNameWithoutExtension(file.Path);
                    string splitFolder = "";
                    if (path_radio) {
                        splitFolder = directory + "\\" + name + "拆分";
                    } else {
                        splitFolder = newoutputpath + "\\" + name + "拆分";
                    }
                    if (!Directory.Exists(splitFolder)) Directory.CreateDirectory(splitFolder);
                    // The row shows 1% before the source is opened.
                    if (File.Exists(file.Path)) {
                        FileConvertModel startRow = dt.First(x => x.Path == file.Path);
                        startRow.Process = 1;
                        startRow.Percentage = "1%";
                        if (file.pwd != null) {
                            Aspose.Pdf.Document source = new Aspose.Pdf.Document(file.Path, file.pwd);
                            FileConvertModel halfRow = dt.First(x => x.Path == file.Path);
                            halfRow.Process = 50;
                            halfRow.Percentage = "50%";
                            // A BeginPage of 0 is treated as page 1, as in the other workers.
                            int firstPage = file.BeginPage == 0 ? 1 : file.BeginPage;
                            for (int page = firstPage; page <= file.EndPage; page++) {
                                // Each page goes into its own new document, which is saved and
                                // disposed before the next page.
                                Aspose.Pdf.Document single = new Aspose.Pdf.Document();
                                single.Pages.Add(source.Pages[page]);
                                single.Save(splitFolder + "\\" + name + "_" + page + ".pdf");
                                // The row reads 100% as soon as the first page is saved, and the
                                // same values are written again for every later page.
                                FileConvertModel doneRow = dt.First(x => x.Path == file.Path);
                                doneRow.Process = 100;
                                doneRow.Percentage = "100%";
                                doneRow.Openfile = splitFolder;
                                doneRow.Opencatalog = splitFolder;
                                doneRow.IsDeleted = true;
                                single.Dispose();
                            }
                            source.Dispose();
                        } else {
                            Aspose.Pdf.Document source = new Aspose.Pdf.Document(file.Path);
                            int firstPage = file.BeginPage == 0 ? 1 : file.BeginPage;
                            for (int page = firstPage; page <= file.EndPage; page++) {
                                Aspose.Pdf.Document single = new Aspose.Pdf.Document();
                                FileConvertModel halfRow = dt.First(x => x.Path == file.Path);
                                halfRow.Process = 50;
                                halfRow.Percentage = "50%";
                                single.Pages.Add(source.Pages[page]);
                                single.Save(splitFolder + "\\" + name + "_" + page + ".pdf");
                                FileConvertModel doneRow = dt.First(x => x.Path == file.Path);
                                doneRow.Process = 100;
                                doneRow.Percentage = "100%";
                                doneRow.Openfile = splitFolder;
                                doneRow.Opencatalog = splitFolder;
                                doneRow.IsDeleted = true;
                                single.Dispose();
                            }
                            source.Dispose();
                        }
                    }
                    // This history record sits outside the File.Exists check, and a failed call is
                    // ignored.
                    if (userid != "" && userid != null) {
                        try {
                            aPIHelper.InserFileConverData(name + ".pdf", file.Path, name + "拆分", splitFolder, "PDF3", int.Parse(userid));
                        } catch {
                        }
                    }
                } catch (Exception) {
                    // A failure marks only this job's row, and the loop moves on.
                    FileConvertModel failed = dt.First(x => x.Path == file.Path);
                    failed.Process = 0;
                    failed.Percentage = "失败";
                    failed.IsDeleted = true;
                }
            }
            this.Dispatcher.Invoke(new Action(() => {
                transformation.Content = "开始转换";
                loading.Visibility = Visibility.Collapsed;
            }));
        }
        
        /// <summary>
        /// Builds one merged PDF from every job in InFiles order, named after the first job as
        /// "PDF合并_&lt;name&gt;.pdf" and placed beside that first source or in newoutputpath.
        /// Example: a.pdf pages 1..2 followed by b.pdf pages 1..3 gives five pages. Any exception
        /// marks every row "失败", since there is a single output.
        /// </summary>
        private void PDFMergeHb() {
            try {
                // InFiles always holds at least one job here, because transformation_Click starts
                // a worker only when dt has rows.
                string directory = Path.GetDirectoryName(InFiles[0].Path);
                string name = Path.GetFileNameWithoutExtension(InFiles[0].Path);
                string outputFile = "";
                string outputFolder = "";
                if (path_radio) {
                    outputFile = directory + "\\PDF合并_" + name + ".pdf";
                    outputFolder = directory;
                } else {
                    outputFile = newoutputpath + "\\PDF合并_" + name + ".pdf";
                    outputFolder = newoutputpath;
                }
                if (!Directory.Exists(outputFolder)) Directory.CreateDirectory(outputFolder);
                Aspose.Pdf.Document merged = new Aspose.Pdf.Document();
                // Sources stay open in this list until merged, which holds pages added from them,
                // has been saved; only then are they disposed.
                List<Aspose.Pdf.Document> sources = new List<Aspose.Pdf.Document>();
                foreach (PDFToFile file in InFiles) {
                    // A source missing from disk adds no pages, yet its row later still gets 100%
                    // and the merged file's path.
                    if (File.Exists(file.Path)) {
                        if (file.pwd != null) {
                            Aspose.Pdf.Document source = new Aspose.Pdf.Document(file.Path, file.pwd);
                            sources.Add(source);
                            FileConvertModel halfRow = dt.First(x => x.Path == file.Path);
                            halfRow.Process = 50;
                            halfRow.Percentage = "50%";
                            int firstPage = file.BeginPage == 0 ? 1 : file.BeginPage;
                            for (int page = firstPage; page <= file.EndPage; page++) {
                                merged.Pages.Add(source.Pages[page]);
                            }
                        } else {
                            Aspose.Pdf.Document source = new Aspose.Pdf.Document(file.Path);
                            sources.Add(source);
                            FileConvertModel halfRow = dt.First(x => x.Path == file.Path);
                            halfRow.Process = 50;
                            halfRow.Percentage = "50%";
                            int firstPage = file.BeginPage == 0 ? 1 : file.BeginPage;
                            for (int page = firstPage; page <= file.EndPage; page++) {
                                merged.Pages.Add(source.Pages[page]);
                            }
                        }
                        // 80% means this file's pages are appended; rows reach 100% only after the
                        // whole merge is saved.
                        FileConvertModel addedRow = dt.First(x => x.Path == file.Path);
                        addedRow.Process = 80;
                        addedRow.Percentage = "80%";
                    }
                }
                merged.Save(outputFile);
                merged.Dispose();
                sources.ForEach(source => source.Dispose());
                // Every row links to the same merged file, and one history record is written per
                // source, each naming that output.
                foreach (PDFToFile file in InFiles) {
                    FileConvertModel doneRow = dt.First(x => x.Path == file.Path);
                    doneRow.Process = 100;
                    doneRow.Percentage = "100%";
                    doneRow.Openfile = outputFile;
                    doneRow.Opencatalog = outputFolder;
                    doneRow.IsDeleted = true;
                    if (userid != "" && userid != null) {
                        aPIHelper.InserFileConverData(Path.GetFileName(file.Path), file.Path, "PDF合并_" + name + ".pdf", outputFile, "PDF3", int.Parse(userid));
                    }
                }
            } catch (Exception) {
                // The whole merge fails together, so every row is marked, including those whose
                // pages were already appended.
                foreach (PDFToFile file in InFiles) {
                    FileConvertModel failed = dt.First(x => x.Path == file.Path);
                    failed.Process = 0;
                    failed.Percentage = "失败";
                    failed.IsDeleted = true;
                }
            }
            this.Dispatcher.Invoke(new Action(() => {
                transformation.Content = "开始转换";
                loading.Visibility = Visibility.Collapsed;
            }));
        }
        
        /// <summary>
        /// "PDF3" is the type every worker on this page records, so one history window lists all
        /// five tools.
        /// </summary>
        private void History_Click(object sender, RoutedEventArgs e) {
            HistoryWindow historyWindow = new HistoryWindow("PDF3");
            historyWindow.ShowInTaskbar = false;
            historyWindow.ShowDialog();
        }
        
        /// <summary>
        /// Shows a folder dialog and returns the trimmed choice, or "" on Cancel.
        /// </summary>
        private string outputpath() {
            string selectedPath = "";
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.Cancel) {
                return selectedPath;
            } else {
                selectedPath = dialog.SelectedPath.Trim();
                return selectedPath;
            }
        }
        
        /// <summary>
        /// Posts the limit prompt to the UI thread with BeginInvoke, so it can be started from a
        /// helper thread. Members get the ten-file notice, and free users the upgrade offer.
        /// </summary>
        private void tanchu() {
            this.Dispatcher.BeginInvoke(new Action(() => {
                if (isvip) {
                    NoFileWindow limitWindow = new NoFileWindow("VIP用户一次最多识别10个文件");
                    limitWindow.ShowInTaskbar = false;
                    limitWindow.ShowDialog();
                } else {
                    OpenVIPWindow vipWindow = new OpenVIPWindow("非VIP用户一次最多只能对3个文件进行转换，如需\n一次处理更多文件需要开通VIP");
                    vipWindow.ShowInTaskbar = false;
                    vipWindow.ShowDialog();
                }
            }));
        }
        
        /// <summary>
        /// The helper thread only posts shangchuan's work back to the UI thread, so the dialog
        /// opens after this handler returns.
        /// </summary>
        private void uploadfile_Click(object sender, RoutedEventArgs e) {
            Thread uploadThread = new Thread(new ThreadStart(shangchuan));
            uploadThread.Start();
        }
        
        /// <summary>
        /// Calling shangchuan directly is the same apart from the helper thread, since shangchuan
        /// queues its own work through BeginInvoke.
        /// </summary>
        private void uploadfile2_Click(object sender, RoutedEventArgs e) {
            shangchuan();
        }
        
        /// <summary>
        /// Adds chosen PDFs to the list. If the list is already at the limit, nothing is added and
        /// the prompt appears. Otherwise each path not yet listed with a .pdf extension is added
        /// while room remains. Example: a free user with two rows who picks two files gets one
        /// added and no prompt, since 2 is not above 3; picking four adds one and shows the prompt.
        /// </summary>
        private void shangchuan() {
            this.Dispatcher.BeginInvoke(new Action(() => {
                System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
                dialog.CheckFileExists = true;
                dialog.CheckPathExists = true;
                dialog.Multiselect = true;
                // The filter's description is "*" and its pattern is *.pdf, so the dialog lists
                // only PDFs.
                dialog.Filter = "*|*.pdf";
                string extension = "";
                int selectedCount = 0;
                int maxFiles = 3;
                if (isvip) {
                    maxFiles = 10;
                }
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    if (dt.Count < maxFiles) {
                        string[] fileNames = dialog.FileNames;
                        selectedCount = fileNames.Length;
                        foreach (string path in fileNames) {
                            // A path already in dt is skipped silently; the count check stops
                            // additions once the limit is reached mid-selection.
                            int existing = dt.Count(x => x.Path == path);
                            if (existing == 0 && dt.Count < maxFiles) {
                                string fileName = Path.GetFileName(path);
                                extension = Path.GetExtension(path);
                                if (extension.ToLower() == ".pdf") {
                                    try {
                                        using Aspose.Pdf.Facades.PdfFileInfo fileInfo = new Aspose.Pdf.Facades.PdfFileInfo();
                                        // The file info object is disposed at the end of the try
                                        // block by the using declaration above.
                                        fileInfo.BindPdf(path);
                                        Aspose.Pdf.PasswordType passwordType = fileInfo.PasswordType;
                                        FileConvertModel row = new FileConvertModel();
                                        if (passwordType == Aspose.Pdf.PasswordType.None) {
                                            Aspose.Pdf.Document document = new Aspose.Pdf.Document(path);
                                            // The page count and "全部" pass through sc before the
                                            // row copies them, leaving sc holding the last
                                            // unlocked file's values.
                                            sc.PageCount = document.Pages.Count;
                                            sc.Pagetext = "全部";
                                            int count = dt.Count;
                                            row.Path = path;
                                            row.Code = count + 1;
                                            row.Names = fileName;
                                            row.Pages = sc.PageCount.ToString();
                                            row.Pagetext = sc.Pagetext;
                                            row.Process = 0;
                                            row.Percentage = "0%";
                                            row.IsDeleted = true;
                                            dt.Add(row);
                                            document.Dispose();
                                        } else {
                                            int count = dt.Count;
                                            row.Path = path;
                                            row.Code = count + 1;
                                            row.Names = fileName;
                                            // A locked file's page count is unknown until
                                            // transformation_Click gets its password and PDFMM
                                            // fills Pages in.
                                            row.Pages = "有密码";
                                            row.Pagetext = "全部";
                                            row.Process = 0;
                                            row.Percentage = "0%";
                                            row.IsDeleted = true;
                                            dt.Add(row);
                                        }
                                    } catch (Exception) {
                                        // Any error while reading a file shows "上传失败" for that
                                        // file, and the loop continues.
                                        NoFileWindow failWindow = new NoFileWindow("上传失败");
                                        failWindow.ShowDialog();
                                    }
                                }
                            }
                        }
                    } else {
                        // tanchu runs on its own thread only to post the prompt back through
                        // BeginInvoke; the 100 ms sleep blocks this UI thread briefly before it
                        // continues.
                        Thread promptThread = new Thread(new ThreadStart(tanchu));
                        promptThread.Start();
                        Thread.Sleep(100);
                    }
                    if (dt.Count > 0) {
                        listView.Visibility = Visibility.Visible;
                    }
                    // selectedCount includes duplicates and files already listed, so choosing four
                    // files always prompts a free user.
                    if (selectedCount > maxFiles) {
                        Thread promptThread = new Thread(new ThreadStart(tanchu));
                        promptThread.Start();
                        Thread.Sleep(100);
                    }
                }
            }));
        }
        
        private void Uploadfile3_Click(object sender, RoutedEventArgs e) {
            Thread uploadThread = new Thread(new ThreadStart(shangchuanmulu));
            uploadThread.Start();
        }
        
        /// <summary>
        /// Does what shangchuan does for the *.pdf files directly inside a chosen folder.
        /// foundCount counts every such file for the final limit prompt, and a folder that no
        /// longer exists shows its own prompt.
        /// </summary>
        private void shangchuanmulu() {
            this.Dispatcher.BeginInvoke(new Action(() => {
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                System.Windows.Forms.DialogResult result = dialog.ShowDialog();
                if (result != System.Windows.Forms.DialogResult.Cancel) {
                    string folder = dialog.SelectedPath.Trim();
                    int foundCount = 0;
                    int maxFiles = 3;
                    if (isvip) {
                        maxFiles = 10;
                    }
                    if (Directory.Exists(folder)) {
                        if (dt.Count < maxFiles) {
                            DirectoryInfo folderInfo = new DirectoryInfo(folder);
                            // Only the folder's top level is searched; subfolders are ignored.
                            FileInfo[] pdfFiles = folderInfo.GetFiles("*.pdf");
                            foundCount = pdfFiles.Length;
                            for (int n = 0; n < pdfFiles.Length; n++) {
                                string fullname = pdfFiles[n].FullName;
                                // Files already in dt are skipped, and the count check stops
                                // additions once the limit is reached partway through the folder.
                                int existing = dt.Count(x => x.Path == fullname);
                                if (existing == 0 && dt.Count < maxFiles) {
                                    string fileName = pdfFiles[n].Name;
                                    try {
                                        using Aspose.Pdf.Facades.PdfFileInfo fileInfo = new Aspose.Pdf.Facades.PdfFileInfo();
                                        fileInfo.BindPdf(fullname);
                                        Aspose.Pdf.PasswordType passwordType = fileInfo.PasswordType;
                                        FileConvertModel row = new FileConvertModel();
                                        if (passwordType == Aspose.Pdf.PasswordType.None) {
                                            Aspose.Pdf.Document document = new Aspose.Pdf.Document(fullname);
                                            int count = dt.Count;
                                            row.Path = fullname;
                                            row.Code = count + 1;
                                            row.Names = fileName;
                                            row.Pages = document.Pages.Count.ToString();
                                            row.Pagetext = "全部";
                                            row.Process = 0;
                                            row.Percentage = "0%";
                                            row.IsDeleted = true;
                                            dt.Add(row);
                                            document.Dispose();
                                        } else {
                                            int count = dt.Count;
                                            row.Path = fullname;
                                            row.Code = count + 1;
                                            row.Names = fileName;
                                            row.Pages = "有密码";
                                            row.Pagetext = "全部";
                                            row.Process = 0;
                                            row.Percentage = "0%";
                                            row.IsDeleted = true;
                                            dt.Add(row);
                                        }
                                    } catch (Exception) {
                                        NoFileWindow failWindow = new NoFileWindow("上传失败");
                                        failWindow.ShowDialog();
                                    }
                                }
                            }
                        } else {
                            Thread promptThread = new Thread(new ThreadStart(tanchu));
                            promptThread.Start();
                            Thread.Sleep(100);
                        }
                    } else {
                        NoFileWindow missingWindow = new NoFileWindow("文件夹不存在");
                        missingWindow.ShowDialog();
                    }
                    if (dt.Count > 0) {
                        listView.Visibility = Visibility.Visible;
                    }
                    // Example: a free user choosing a folder with five PDFs and an empty list gets
                    // three rows and then the prompt, because 5 exceeds 3.
                    if (foundCount > maxFiles) {
                        Thread promptThread = new Thread(new ThreadStart(tanchu));
                        promptThread.Start();
                        Thread.Sleep(1000);
                    }
                }
            }));
        }
        
        /// <summary>
        /// Runs directly on the UI thread. Each dropped folder adds its top-level PDFs, each
        /// dropped file is added when its name contains ".pdf", and both stop at the 3 or 10 file
        /// limit. Once the list is full, the next dropped item brings up the prompt and ends the
        /// loop.
        /// </summary>
        private void Uploadfile_Drop(object sender, DragEventArgs e) {
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                _files.Clear();
                string[] droppedPaths = (string[])e.Data.GetData(DataFormats.FileDrop);
                // droppedCount starts as the number of dropped items, but each dropped folder
                // replaces it with that folder's PDF count, so the final check reflects the last
                // folder handled.
                int droppedCount = droppedPaths.Length;
                int maxFiles = 3;
                if (isvip) {
                    maxFiles = 10;
                }
                foreach (string path in droppedPaths) {
                    if (dt.Count < maxFiles) {
                        // A folder is expanded in place and its files follow the same duplicate,
                        // limit and lock rules as the dialogs.
                        if (Directory.Exists(path)) {
                            DirectoryInfo folderInfo = new DirectoryInfo(path);
                            FileInfo[] pdfFiles = folderInfo.GetFiles("*.pdf");
                            droppedCount = pdfFiles.Length;
                            for (int n = 0; n < pdfFiles.Length; n++) {
                                string fullname = pdfFiles[n].FullName;
                                int existing = dt.Count(x => x.Path == fullname);
                                if (existing == 0 && dt.Count < maxFiles) {
                                    string fileName = pdfFiles[n].Name;
                                    try {
                                        using Aspose.Pdf.Facades.PdfFileInfo fileInfo = new Aspose.Pdf.Facades.PdfFileInfo();
                                        fileInfo.BindPdf(fullname);
                                        Aspose.Pdf.PasswordType passwordType = fileInfo.PasswordType;
                                        FileConvertModel row = new FileConvertModel();
                                        if (passwordType == Aspose.Pdf.PasswordType.None) {
                                            Aspose.Pdf.Document document = new Aspose.Pdf.Document(fullname);
                                            int count = dt.Count;
                                            row.Path = fullname;
                                            row.Code = count + 1;
                                            row.Names = fileName;
                                            row.Pages = document.Pages.Count.ToString();
                                            row.Pagetext = "全部";
                                            row.Process = 0;
                                            row.Percentage = "0%";
                                            row.IsDeleted = true;
                                            dt.Add(row);
                                            document.Dispose();
                                        } else {
                                            int count = dt.Count;
                                            row.Path = fullname;
                                            row.Code = count + 1;
                                            row.Names = fileName;
                                            row.Pages = "有密码";
                                            row.Pagetext = "全部";
                                            row.Process = 0;
                                            row.Percentage = "0%";
                                            row.IsDeleted = true;
                                            dt.Add(row);
                                        }
                                    } catch (Exception) {
                                        NoFileWindow failWindow = new NoFileWindow("上传失败");
                                        failWindow.ShowDialog();
                                    }
                                }
                            }
                        } else {
                            int existing = dt.Count(x => x.Path == path);
                            if (existing == 0 && dt.Count < maxFiles) {
                                string fileName = Path.GetFileName(path);
                                // The test accepts any name containing ".pdf", lower-cased; a file
                                // that BindPdf cannot read then shows "上传失败".
                                if (fileName.ToLower().LastIndexOf(".pdf") != -1) {
                                    try {
                                        using Aspose.Pdf.Facades.PdfFileInfo fileInfo = new Aspose.Pdf.Facades.PdfFileInfo();
                                        fileInfo.BindPdf(path);
                                        Aspose.Pdf.PasswordType passwordType = fileInfo.PasswordType;
                                        if (passwordType == Aspose.Pdf.PasswordType.None) {
                                            Aspose.Pdf.Document document = new Aspose.Pdf.Document(path);
                                            int count = dt.Count;
                                            FileConvertModel row = new FileConvertModel();
                                            row.Path = path;
                                            row.Code = count + 1;
                                            row.Names = fileName;
                                            row.Pages = document.Pages.Count.ToString();
                                            row.Pagetext = "全部";
                                            row.Process = 0;
                                            row.Percentage = "0%";
                                            row.IsDeleted = true;
                                            dt.Add(row);
                                            document.Dispose();
                                        } else {
                                            int count = dt.Count;
                                            FileConvertModel row = new FileConvertModel();
                                            row.Path = path;
                                            row.Code = count + 1;
                                            row.Names = fileName;
                                            row.Pages = "有密码";
                                            row.Pagetext = "全部";
                                            row.Process = 0;
                                            row.Percentage = "0%";
                                            row.IsDeleted = true;
                                            dt.Add(row);
                                        }
                                    } catch (Exception) {
                                        NoFileWindow failWindow = new NoFileWindow("上传失败");
                                        failWindow.ShowDialog();
                                    }
                                }
                            }
                        }
                    } else {
                        // With the list full, the prompt is posted, this UI thread sleeps one
                        // second, and the remaining dropped items are ignored.
                        Thread promptThread = new Thread(new ThreadStart(tanchu));
                        promptThread.Start();
                        Thread.Sleep(1000);
                        break;
                    }
                }
                if (dt.Count > 0) {
                    listView.Visibility = Visibility.Visible;
                }
                // Example: a free user dropping one folder of five PDFs onto an empty list gets
                // three rows, and droppedCount 5 exceeds 3, so the prompt appears.
                if (droppedCount > maxFiles) {
                    Thread promptThread = new Thread(new ThreadStart(tanchu));
                    promptThread.Start();
                    Thread.Sleep(1000);
                }
            }
        }
    }
}
