/*
 * Queues PDFs in a list and converts them with Aspose.Pdf to Word, Excel, PowerPoint, images, HTML
 * or plain text. Files come from a file picker, a folder picker or a drop, and the list holds at
 * most 3, or 10 for a VIP. Rows live in dt, the collection bound to listView, and are looked up
 * everywhere by Path, so each path is added once. Startconversion_Click turns every row into a
 * PDFToFile in InFiles with a page range and any password, copies the selected tab's options into
 * the fields, and starts the matching worker on its own thread. Each worker writes progress and
 * output links back into the rows and records successes through aPIHelper when a user id is known.
 * It then resets the UI through the Dispatcher and sets isdeleted back to true, which is what lets
 * a new start or a list clear go ahead.
 */
using DMSkin.CloudMusic.Helper;
using DMSkin.CloudMusic.Model;
using DMSkin.CloudMusic.View.PromptForm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Aspose.Words.Layout;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Aspose.Pdf;
using Aspose.Pdf.Devices;
using System.IO;
using Aspose.Pdf.Text;
using Aspose.Pdf.Facades;
using System.Threading;

namespace DMSkin.CloudMusic.View.PDFPage
{
    public partial class PdfToFile : System.Windows.Controls.Page
    {
        /// <summary>
        /// sc carries range text between dialogs and rows. Pageselection_Click stores the
        /// SelectPageNumber result in sc.Pagetext and update copies it into rows, while shangchuan
        /// fills sc.PageCount and sc.Pagetext for each unlocked file it adds.
        /// </summary>
        private SaveClass sc = new SaveClass();
        /// <summary>
        /// Uploadfile_Drop clears this collection at the start of every drop; Files exposes the
        /// same instance for binding.
        /// </summary>
        private ObservableCollection<String> _files = new ObservableCollection<String>();
        public ObservableCollection<String> Files
        {
            get { return _files; }
        }

        /// <summary>
        /// dt holds one FileConvertModel per queued PDF and is the ItemsSource of listView, so a
        /// row's index in dt equals its index in the list. Rows are found by Path with First(),
        /// which throws when no row matches. The upload handlers skip a path already present, so
        /// exactly one row matches each queued path. Code numbers the rows from 1 in list order.
        /// </summary>
        private ObservableCollection<FileConvertModel> dt = new ObservableCollection<FileConvertModel>();
        SurfaceDetail surfaceDetail = new SurfaceDetail();
        /// <summary>
        /// Rebuilt by Startconversion_Click on every start and then read on the worker thread. It
        /// holds one PDFToFile per row of dt, in the same order, carrying the page range, the
        /// password and the source path.
        /// </summary>
        List<PDFToFile> InFiles = new List<PDFToFile>();

        /// <summary>
        /// Word target extension. Startconversion_Click resets it to .docx and then sets .doc or
        /// .docx from the radios, so pdftoword only ever sees one of those two values.
        /// </summary>
        private string w_format = ".docx";
        /// <summary>
        /// Each *_path_radio flag picks the output folder for its tab: true writes next to the
        /// source PDF, false writes into newoutputpath. Every start resets each flag to false
        /// before that tab's radio is read.
        /// </summary>
        private bool w_path_radio = false;
        /// <summary>
        /// True makes pdftoword use the Flow recognition mode, false the Textbox mode. It is set
        /// from the x_see and w_edit radios and reset to false at each start.
        /// </summary>
        private bool w_paiban = false;

        /// <summary>
        /// Excel target extension. pdftoexcel saves with the Excel format for both values, so this
        /// only decides how the output name ends.
        /// </summary>
        private string x_format = ".xlsx";
        private bool x_path_radio = false;

        /// <summary>
        /// PowerPoint target extension. pdftoppt saves in the Pptx format for both values and uses
        /// this only for the ending of the output name.
        /// </summary>
        private string p_format = ".pptx";
        private bool p_path_radio = false;

        /// <summary>
        /// Image format read by pdftoimage, which has branches for .jpg, .png, .gif, .bmp and .emf.
        /// The image radios overwrite it when a conversion starts on the image tab.
        /// </summary>
        private string i_format = ".xlsx";

        private bool i_path_radio = false;

        private bool h_path_radio = false;

        private bool t_path_radio = false;

        /// <summary>
        /// Output folder used by any worker whose path flag is false. Each start sets it to
        /// Desktop\CALNOLOR and then, when the tab's new-folder radio is checked, to the text of
        /// that tab's path box.
        /// </summary>
        private string newoutputpath = "";
        /// <summary>
        /// Notifying model: setting color or istrue raises PropertyChanged with that property's
        /// name, so bound views update; name changes without any notification.
        /// </summary>
        public class SurfaceDetail : INotifyPropertyChanged
        {
            private string _color;
            public string name { get; set; }
            /// <summary>
            /// _istrue is public and backs istrue; writing _istrue directly bypasses the setter
            /// below and raises no PropertyChanged.
            /// </summary>
            public string _istrue { get; set; }

            public string color
            {
                get
                {
                    return _color;
                }
                set
                {
                    _color = value;
                    OnPropertyChanged("color");
                }
            }

            public string istrue
            {
                get
                {
                    return _istrue;
                }
                set
                {
                    _istrue = value;
                    OnPropertyChanged("istrue");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            private void OnPropertyChanged(string propertyName)
            {
                // The handler is copied to a local first, so a subscriber removed between the null
                // check and the call cannot leave a null delegate to be invoked.
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// Current user's desktop folder. Its CALNOLOR subfolder is the default output folder for
        /// every tab and the value newoutputpath is reset to at each start.
        /// </summary>
        string Localdirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);

        /// <summary>
        /// Records each successful conversion under the tag PDF1 whenever userid is set;
        /// History_Click opens the history window with the same tag.
        /// </summary>
        APIHelper aPIHelper = new APIHelper();
        /// <summary>
        /// Filled from App.userid by the constructor and on each timer tick. It is never cleared
        /// here, so once a user id has been seen it stays. Workers pass it through int.Parse, so it
        /// must hold a number.
        /// </summary>
        private string userid = "";
        /// <summary>
        /// Refreshed from App.isvip by the constructor, the timer and the upload paths. It raises
        /// the queue limit from 3 to 10 and picks the message in tanchu. Startconversion_Click
        /// chooses between its two start paths from App.isvip itself, not from this field.
        /// </summary>
        private bool isvip = false;
        /// <summary>
        /// A DispatcherTimer raises Tick on the UI thread, so Timer_Tick writes the fields from
        /// that thread.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Reads the login state, which Timer_Tick reads again every second; App.isvip must parse
        /// as a boolean. Every output box starts at the CALNOLOR folder on the desktop.
        /// </summary>
        public PdfToFile()
        {
            InitializeComponent();
            // Binding dt here is what lets the row buttons map a clicked item back to dt through
            // listView.SelectedIndex.
            listView.ItemsSource = dt;
            timer.Interval = TimeSpan.FromMilliseconds(1000);
            timer.Tick += Timer_Tick;
            timer.Start();
            if (App.userid != "" && App.userid != null)
            {
                userid = App.userid;
            }
            if (App.isvip != "" && App.isvip != null)
            {
                isvip = bool.Parse(App.isvip.ToLower());
            }
            outputpath_excel.Text = Localdirectory + "\\CALNOLOR";
            outputpath_html.Text = Localdirectory + "\\CALNOLOR";
            outputpath_img.Text = Localdirectory + "\\CALNOLOR";
            outputpath_ppt.Text = Localdirectory + "\\CALNOLOR";
            outputpath_txt.Text = Localdirectory + "\\CALNOLOR";
            outputPath_word.Text = Localdirectory + "\\CALNOLOR";

        }
        /// <summary>
        /// Keeps userid and isvip in step with App once a second, so a login made after the page
        /// opened reaches the workers and the queue limits. Empty or null values leave the fields
        /// unchanged.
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
        /// Path of the row that pdftoword is saving. It is set before each Save so that
        /// ShowProgressInList, which only receives the event data, can find the row.
        /// </summary>
        public string convertingPath { get; set; }
        /// <summary>
        /// Progress callback for the Word save only. It runs on the conversion thread and finds the
        /// row whose Path equals convertingPath. It copies the TotalProgress value into the bound bar
        /// (Maximum 100) and its label, and ignores other event types. First() throws if that row
        /// is no longer in dt.
        /// </summary>
        public void ShowProgressInList(Aspose.Pdf.UnifiedSaveOptions.ProgressEventHandlerInfo eventInfo)
        {
            switch (eventInfo.EventType)
            {
                case Aspose.Pdf.UnifiedSaveOptions.ProgressEventType.TotalProgress:
                    FileConvertModel file = dt.Where(x => x.Path == convertingPath).First();
                    file.Process = eventInfo.Value;
                    file.Percentage = eventInfo.Value.ToString() + "%";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Word worker, run on the STA background thread that Startconversion_Click starts. For
        /// each InFile it opens the source, using the password when one was given, and copies the
        /// chosen pages into a second document. It then works out the output folder and saves as
        /// .doc or .docx, with Aspose progress reported into the row. A failing file is marked 失败
        /// and the loop goes on with the next one.
        /// </summary>
        private void pdftoword()//转换
        {
            foreach (PDFToFile InFile in InFiles)
            {
                try
                {
                    // A source deleted since it was queued is skipped without an exception: its
                    // row drops back to 0% and loses its output links.
                    if (!System.IO.File.Exists(InFile.Path))
                    {
                        FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                        file.Process = 0;
                        file.Percentage = "0%";
                        file.Openfile = "";
                        file.Opencatalog = "";
                    }
                    else
                    {
                        // The empty Document is replaced on the next lines. A non-null pwd, which
                        // Startconversion_Click sets when the decrypt dialog closes with true,
                        // opens the file with that password.
                        Document oldfile = new Document();
                        if (InFile.pwd != null)
                        {
                            oldfile = new Document(InFile.Path, InFile.pwd);
                        }
                        else
                        {
                            oldfile = new Document(InFile.Path);
                        }
                        Document newfile = new Document();
                        int begin = InFile.BeginPage;///开始编号
                        // Aspose page indexes start at 1 and the loop includes EndPage, so a range
                        // of 2 to 4 copies pages 2, 3 and 4 into newfile. An index outside the
                        // source throws and sends the row to the catch below.
                        for (int i = begin; i <= InFile.EndPage; i++)
                        {//把原正式文档的某一页插入到新文档
                            newfile.Pages.Add(oldfile.Pages[i]);
                        }
                        // For D:\docs\report.pdf, foldpath is D:\docs and oldname is report.
                        string foldpath = System.IO.Path.GetDirectoryName(InFile.Path);//原来的路径
                        string oldname = System.IO.Path.GetFileNameWithoutExtension(InFile.Path);//原有文件的名字
                        string filenamestr = "";
                        string foldstr = "";
                        string Retypath = "";
                        // Retypath is the output path without an extension, for example
                        // D:\docs\report when writing beside the source; the format branch below
                        // appends .doc or .docx. foldstr is the folder later stored as the row's
                        // Opencatalog.
                        if (w_path_radio)
                        {
                            Retypath = foldpath + "\\" + oldname;
                            foldstr = foldpath;
                        }
                        else
                        {
                            Retypath = newoutputpath + "\\" + oldname;
                            foldstr = newoutputpath;
                        }
                        // An empty newoutputpath, left by clearing the path box, makes
                        // CreateDirectory throw. Every file of the batch then ends as "失败".
                        if (!(System.IO.Directory.Exists(foldstr)))//文件夹不存在，就创建文件夹
                            System.IO.Directory.CreateDirectory(foldstr);

                        // w_paiban chooses between the two recognition modes; every other save
                        // option keeps its default.
                        DocSaveOptions savetype = new DocSaveOptions();
                        if (w_paiban == true)
                        {
                            savetype.Mode = Aspose.Pdf.DocSaveOptions.RecognitionMode.Flow;
                        }
                        else
                        {
                            savetype.Mode = Aspose.Pdf.DocSaveOptions.RecognitionMode.Textbox;
                        }
                        // ShowProgressInList finds the row through convertingPath, so this must hold
                        // the current file's path before Save starts reporting. This works because
                        // the loop converts one file at a time.
                        convertingPath = InFile.Path;
                        // Save calls this handler on the worker thread while it runs, passing each
                        // progress event of the conversion.
                        savetype.CustomProgressHandler = new Aspose.Pdf.UnifiedSaveOptions.ConversionProgressEventHandler(ShowProgressInList);
                        string newfilename = "";
                        // Exactly one of the two format branches runs, because w_format is only
                        // ever set to .doc or .docx.
                        if (w_format == ".doc")
                        {
                            newfilename = oldname + ".doc";
                            filenamestr = Retypath + ".doc";
                            savetype.Format = Aspose.Pdf.DocSaveOptions.DocFormat.Doc;
                            // A range of every page (1 to the page count) saves the source
                            // document itself; any other range saves the extracted copy, so only
                            // the chosen pages are written.
                            if (begin == 1 && InFile.EndPage == oldfile.Pages.Count)
                            {
                                oldfile.Save(filenamestr, savetype);
                            }
                            else
                            {
                                newfile.Save(filenamestr, savetype);
                            }
                            // Filling Openfile and Opencatalog lets the row's open buttons reach
                            // the result. IsDeleted true re-enables that row's delete button now
                            // that the row is finished.
                            FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                            file.Openfile = filenamestr;
                            file.Opencatalog = foldstr;
                            file.IsDeleted = true;
                        }
                        if (w_format == ".docx")
                        {
                            newfilename = oldname + ".docx";
                            filenamestr = Retypath + ".docx";
                            savetype.Format = Aspose.Pdf.DocSaveOptions.DocFormat.DocX;
                            if (begin == 1 && InFile.EndPage == oldfile.Pages.Count)
                            {
                                oldfile.Save(filenamestr, savetype);
                            }
                            else
                            {
                                newfile.Save(filenamestr, savetype);
                            }
                            FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                            file.Openfile = filenamestr;
                            file.Opencatalog = foldstr;
                            file.IsDeleted = true;
                        }
                        // Both documents are disposed once the save is done, before the history
                        // entry is written.
                        oldfile.Dispose();
                        newfile.Dispose();
                        //新增
                        if (userid != "" && userid != null)
                        {
                            try
                            {
                                // The entry names the source as oldname plus .pdf, whatever the
                                // case of the real extension. It also carries the new name, the
                                // full output path and the tag PDF1.
                                aPIHelper.InserFileConverData(oldname + ".pdf", InFile.Path, newfilename, filenamestr, "PDF1", int.Parse(userid));
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch (Exception e1)
                {
                    // Any failure while opening, copying pages, creating the folder or saving
                    // lands here. The row shows 失败 with no progress, its delete button is enabled
                    // again, and the loop continues with the next file.
                    FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                    file.Process = 0;
                    file.Percentage = "失败";
                    file.IsDeleted = true;
                }
            }
            // After the last file, whatever its outcome, the UI reset runs through
            // Dispatcher.Invoke because the button and the loading indicator belong to the UI
            // thread. Setting isdeleted to true then allows a new start or a list clear.
            this.Dispatcher.Invoke(new Action(() =>
            {
                startconversion.Content = "开始转换";
                loading.Visibility = Visibility.Hidden;
                isdeleted = true;
            }));
        }

        /// <summary>
        /// Returns the paragraphs of an Aspose.Words document whose layout starts on the given
        /// page. LayoutCollector reports the 1-based page on which each paragraph begins, so a
        /// paragraph running over pages 2 and 3 is returned for page 2 only. One empty console line
        /// is written per paragraph.
        /// </summary>
        private static ArrayList GetNodesByPage(int page, Aspose.Words.Document document)
        {
            ArrayList nodes = new ArrayList();

            LayoutCollector layoutCollector = new LayoutCollector(document);
            // GetChildNodes with true searches the whole node tree, so paragraphs nested inside
            // tables and other containers are included.
            foreach (Aspose.Words.Paragraph paragraph in document.GetChildNodes(Aspose.Words.NodeType.Paragraph, true))
            {
                Console.WriteLine();
                if (layoutCollector.GetStartPageIndex(paragraph) == page)
                    nodes.Add(paragraph);
            }
            return nodes;
        }

        /// <summary>
        /// Excel worker with the same open, page-copy and folder steps as pdftoword. It always
        /// saves the extracted copy newfile and reports fixed 1% and 100% steps instead of library
        /// progress. Its thread is started with default settings, so it is a foreground thread.
        /// </summary>
        private void pdftoexcel()
        {
            foreach (PDFToFile InFile in InFiles)
            {
                try
                {
                    if (!System.IO.File.Exists(InFile.Path))
                    {
                        FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                        file.Process = 0;
                        file.Percentage = "0%";
                        file.Openfile = "";
                        file.Opencatalog = "";
                    }
                    else
                    {
                        Document oldfile = new Document();
                        if (InFile.pwd != null)
                        {
                            oldfile = new Document(InFile.Path, InFile.pwd);
                        }
                        else
                        {
                            oldfile = new Document(InFile.Path);
                        }
                        Document newfile = new Document();
                        int begin = InFile.BeginPage;///开始编号
                        for (int i = begin; i <= InFile.EndPage; i++)
                        {//把原正式文档的某一页插入到新文档
                            newfile.Pages.Add(oldfile.Pages[i]);
                        }
                        string foldpath = System.IO.Path.GetDirectoryName(InFile.Path);//原来的路径
                        string oldname = System.IO.Path.GetFileNameWithoutExtension(InFile.Path);//原有文件的名字
                        string filenamestr = "";
                        string foldstr = "";
                        string Retypath = "";
                        if (x_path_radio)
                        {
                            Retypath = foldpath + "\\" + oldname;
                            foldstr = foldpath;
                        }
                        else
                        {
                            Retypath = newoutputpath + "\\" + oldname;
                            foldstr = newoutputpath;
                        }
                        // Directory.CreateDirectory also creates any missing parent folders, so a
                        // nested output path such as D:\out\pdf is made in one call.
                        if (!(System.IO.Directory.Exists(foldstr)))//文件夹不存在，就创建文件夹
                            System.IO.Directory.CreateDirectory(foldstr);

                        string newfilename = "";
                        // Both Excel branches save with SaveFormat.Excel; the only difference
                        // between .xls and .xlsx is the extension on the name.
                        if (x_format == ".xls")
                        {
                            newfilename = oldname + ".xls";
                            filenamestr = Retypath + ".xls";

                            // The row is marked 1% before the blocking Save so the list shows the
                            // file has started, and it jumps to 100% once Save returns.
                            FileConvertModel file1 = dt.Where(x => x.Path == InFile.Path).First();
                            file1.Process = 1;
                            file1.Percentage = "1%";
                            newfile.Save(filenamestr, SaveFormat.Excel);
                            FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                            file.Process = 100;
                            file.Percentage = "100%";
                            file.Openfile = filenamestr;
                            file.Opencatalog = foldstr;
                            file.IsDeleted = true;

                        }
                        if (x_format == ".xlsx")
                        {
                            newfilename = oldname + ".xlsx";
                            filenamestr = Retypath + ".xlsx";

                            FileConvertModel file1 = dt.Where(x => x.Path == InFile.Path).First();
                            file1.Process = 1;
                            file1.Percentage = "1%";
                            newfile.Save(filenamestr, SaveFormat.Excel);
                            FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                            file.Process = 100;
                            file.Percentage = "100%";
                            file.Openfile = filenamestr;
                            file.Opencatalog = foldstr;
                            file.IsDeleted = true;

                        }
                        oldfile.Dispose();
                        newfile.Dispose();
                        //新增
                        if (userid != "" && userid != null)
                        {
                            // Here the history call has no inner try. An exception from it, such
                            // as a non-numeric userid, reaches the outer catch and marks the row
                            // 失败 after the output was already written and linked.
                            aPIHelper.InserFileConverData(oldname + ".pdf", InFile.Path, newfilename, filenamestr, "PDF1", int.Parse(userid));
                        }
                    }

                }
                catch (Exception e1)
                {
                    // Same failure marking as in pdftoword; the loop then moves on to the next
                    // file.
                    FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                    file.Process = 0;
                    file.Percentage = "失败";
                    file.IsDeleted = true;
                }
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                startconversion_1.Content = "开始转换";
                loading.Visibility = Visibility.Hidden;
                isdeleted = true;
            }));
        }

        /// <summary>
        /// PowerPoint worker, following the same flow as pdftoexcel but saving with
        /// SaveFormat.Pptx. It also runs on a foreground thread with default settings.
        /// </summary>
        private void pdftoppt()
        {
            foreach (PDFToFile InFile in InFiles)
            {
                try
                {
                    if (!System.IO.File.Exists(InFile.Path))
                    {
                        FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                        file.Process = 0;
                        file.Percentage = "0%";
                        file.Openfile = "";
                        file.Opencatalog = "";
                        // Items.Refresh touches the ListView, so it is queued onto the UI thread
                        // with Dispatcher.Invoke, and the worker waits there until it has run.
                        this.Dispatcher.Invoke(new Action(() => listView.Items.Refresh()));
                    }
                    else
                    {
                        Document oldfile = new Document();
                        if (InFile.pwd != null)
                        {
                            oldfile = new Document(InFile.Path, InFile.pwd);
                        }
                        else
                        {
                            oldfile = new Document(InFile.Path);
                        }
                        Document newfile = new Document();
                        int begin = InFile.BeginPage;///开始编号
                        for (int i = begin; i <= InFile.EndPage; i++)
                        {//把原正式文档的某一页插入到新文档
                            newfile.Pages.Add(oldfile.Pages[i]);
                        }
                        string foldpath = System.IO.Path.GetDirectoryName(InFile.Path);//原来的路径
                        string oldname = System.IO.Path.GetFileNameWithoutExtension(InFile.Path);//原有文件的名字
                        string filenamestr = "";
                        string foldstr = "";
                        string Retypath = "";

                        if (p_path_radio)
                        {
                            Retypath = foldpath + "\\" + oldname;
                            foldstr = foldpath;
                        }
                        else
                        {
                            Retypath = newoutputpath + "\\" + oldname;
                            foldstr = newoutputpath;
                        }
                        if (!(System.IO.Directory.Exists(foldstr)))//文件夹不存在，就创建文件夹
                            System.IO.Directory.CreateDirectory(foldstr);
                        string newfilename = "";
                        // Both branches save with SaveFormat.Pptx and differ only in the extension
                        // placed on the name.
                        if (p_format == ".ppt")
                        {
                            newfilename = oldname + ".ppt";
                            filenamestr = Retypath + ".ppt";

                            FileConvertModel file1 = dt.Where(x => x.Path == InFile.Path).First();
                            file1.Process = 1;
                            file1.Percentage = "1%";
                            newfile.Save(filenamestr, SaveFormat.Pptx);
                            FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                            file.Process = 100;
                            file.Percentage = "100%";
                            file.Openfile = filenamestr;
                            file.Opencatalog = foldstr;
                            file.IsDeleted = true;

                        }
                        if (p_format == ".pptx")
                        {
                            newfilename = oldname + ".pptx";
                            filenamestr = Retypath + ".pptx";

                            FileConvertModel file1 = dt.Where(x => x.Path == InFile.Path).First();
                            file1.Process = 1;
                            file1.Percentage = "1%";
                            newfile.Save(filenamestr, SaveFormat.Pptx);
                            FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                            file.Process = 100;
                            file.Percentage = "100%";
                            file.Openfile = filenamestr;
                            file.Opencatalog = foldstr;
                            file.IsDeleted = true;

                        }
                        oldfile.Dispose();
                        newfile.Dispose();
                        //新增
                        if (userid != "" && userid != null)
                        {
                            aPIHelper.InserFileConverData(oldname + ".pdf", InFile.Path, newfilename, filenamestr, "PDF1", int.Parse(userid));
                        }
                    }
                }
                catch (Exception e1)
                {
                    FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                    file.Process = 0;
                    file.Percentage = "失败";
                    file.IsDeleted = true;
                }
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                startconversion_2.Content = "开始转换";
                loading.Visibility = Visibility.Hidden;
                isdeleted = true;
            }));
        }

        /// <summary>
        /// HTML worker that builds the full .html path directly rather than an extension-less
        /// Retypath. It saves the extracted pages with SaveFormat.Html, reporting 1% before and
        /// 100% after the save.
        /// </summary>
        private void pdftohtml()
        {
            foreach (PDFToFile InFile in InFiles)
            {
                try
                {
                    if (!System.IO.File.Exists(InFile.Path))
                    {
                        FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                        file.Process = 0;
                        file.Percentage = "0%";
                        file.Openfile = "";
                        file.Opencatalog = "";
                    }
                    else
                    {
                        Document oldfile = new Document();
                        if (InFile.pwd != null)
                        {
                            oldfile = new Document(InFile.Path, InFile.pwd);
                        }
                        else
                        {
                            oldfile = new Document(InFile.Path);
                        }
                        Document newfile = new Document();
                        int begin = InFile.BeginPage;///开始编号
                        for (int i = begin; i <= InFile.EndPage; i++)
                        {//把原正式文档的某一页插入到新文档
                            newfile.Pages.Add(oldfile.Pages[i]);
                        }
                        string foldpath = System.IO.Path.GetDirectoryName(InFile.Path);//原来的路径
                        string oldname = System.IO.Path.GetFileNameWithoutExtension(InFile.Path);//原有文件的名字
                        string filenamestr = "";
                        string foldstr = "";
                        // With h_path_radio true, report.html goes next to report.pdf; otherwise
                        // it goes into newoutputpath.
                        if (h_path_radio)
                        {
                            filenamestr = foldpath + "\\" + oldname + ".html";
                            foldstr = foldpath;
                        }
                        else
                        {
                            filenamestr = newoutputpath + "\\" + oldname + ".html";
                            foldstr = newoutputpath;
                        }
                        if (!(System.IO.Directory.Exists(foldstr)))//文件夹不存在，就创建文件夹
                            System.IO.Directory.CreateDirectory(foldstr);

                        FileConvertModel file1 = dt.Where(x => x.Path == InFile.Path).First();
                        file1.Process = 1;
                        file1.Percentage = "1%";
                        newfile.Save(filenamestr, SaveFormat.Html);
                        FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                        file.Process = 100;
                        file.Percentage = "100%";
                        file.Openfile = filenamestr;
                        file.Opencatalog = foldstr;
                        file.IsDeleted = true;
                        oldfile.Dispose();
                        newfile.Dispose();
                        //新增
                        if (userid != "" && userid != null)
                        {
                            // The output name in the history entry is rebuilt from oldname here,
                            // since this worker keeps no separate name variable.
                            aPIHelper.InserFileConverData(oldname + ".pdf", InFile.Path, oldname + ".html", filenamestr, "PDF1", int.Parse(userid));
                        }
                    }
                }
                catch (Exception e1)
                {
                    // Same failure marking as the other workers; a row whose save failed shows 失败
                    // and keeps no output links from this run.
                    FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                    file.Process = 0;
                    file.Percentage = "失败";
                    file.IsDeleted = true;
                }
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                startconversion_4.Content = "开始转换";
                loading.Visibility = Visibility.Hidden;
                isdeleted = true;
            }));
        }

        /// <summary>
        /// Text worker. It gathers the text of the chosen pages with a TextAbsorber and writes it
        /// to one .txt file, replacing any existing file of that name.
        /// </summary>
        private void pdftotxt()
        {
            foreach (PDFToFile InFile in InFiles)
            {
                try
                {
                    if (!System.IO.File.Exists(InFile.Path))
                    {
                        FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                        file.Process = 0;
                        file.Percentage = "0%";
                        file.Openfile = "";
                        file.Opencatalog = "";
                    }
                    else
                    {
                        Document oldfile = new Document();
                        if (InFile.pwd != null)
                        {
                            oldfile = new Document(InFile.Path, InFile.pwd);
                        }
                        else
                        {
                            oldfile = new Document(InFile.Path);
                        }
                        Document newfile = new Document();
                        int begin = InFile.BeginPage;///开始编号
                        for (int i = begin; i <= InFile.EndPage; i++)
                        {//把原正式文档的某一页插入到新文档
                            newfile.Pages.Add(oldfile.Pages[i]);
                        }
                        TextAbsorber Txt = new TextAbsorber();
                        //在转换之前执行Flatten方法
                        newfile.Flatten();
                        // Pages.Accept runs the absorber over every page of newfile, so Txt.Text
                        // holds the text of the chosen range only, not of the whole source.
                        newfile.Pages.Accept(Txt);
                        string foldpath = System.IO.Path.GetDirectoryName(InFile.Path);//原来的路径
                        string oldname = System.IO.Path.GetFileNameWithoutExtension(InFile.Path);//原有文件的名字
                        string txtfilenamestr = "";
                        string foldstr = "";
                        if (t_path_radio)
                        {
                            txtfilenamestr = foldpath + "\\" + oldname + ".txt";
                            foldstr = foldpath;
                        }
                        else
                        {
                            txtfilenamestr = newoutputpath + "\\" + oldname + ".txt";
                            foldstr = newoutputpath;
                        }
                        FileConvertModel file1 = dt.Where(x => x.Path == InFile.Path).First();
                        file1.Process = 1;
                        file1.Percentage = "1%";
                        if (!(System.IO.Directory.Exists(foldstr)))//文件夹不存在，就创建文件夹
                            System.IO.Directory.CreateDirectory(foldstr);
                        // File.WriteAllText without an encoding argument writes UTF-8 with no byte
                        // order mark.
                        File.WriteAllText(txtfilenamestr, Txt.Text);
                        FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                        file.Process = 100;
                        file.Percentage = "100%";
                        file.Openfile = txtfilenamestr;
                        file.Opencatalog = foldstr;
                        file.IsDeleted = true;
                        oldfile.Dispose();
                        newfile.Dispose();
                        //新增
                        if (userid != "" && userid != null)
                        {
                            aPIHelper.InserFileConverData(oldname + ".pdf", InFile.Path, oldname + ".txt", txtfilenamestr, "PDF1", int.Parse(userid));
                        }
                    }
                }
                catch (Exception e1)
                {
                    FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                    file.Process = 0;
                    file.Percentage = "失败";
                    file.IsDeleted = true;
                }
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                startconversion_5.Content = "开始转换";
                loading.Visibility = Visibility.Hidden;
                isdeleted = true;
            }));
        }

        /// <summary>
        /// Image worker: for each source it makes one folder, named after the source plus a format
        /// suffix, and renders each page of the chosen range at 300 dpi into its own file. Files
        /// are numbered from 1 by their place in the range, not by source page: a range of 5 to 7
        /// gives 1_img.jpg, 2_img.jpg and 3_img.jpg. The row's folder link and the history entry
        /// point at that folder.
        /// </summary>
        private void pdftoimage()//转换
        {
            foreach (PDFToFile InFile in InFiles)
            {
                try
                {
                    if (!System.IO.File.Exists(InFile.Path))
                    {
                        FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                        file.Process = 0;
                        file.Percentage = "0%";
                        file.Openfile = "";
                        file.Opencatalog = "";
                    }
                    else
                    {
                        Document oldfile = new Document();
                        if (InFile.pwd != null)
                        {
                            oldfile = new Document(InFile.Path, InFile.pwd);
                        }
                        else
                        {
                            oldfile = new Document(InFile.Path);
                        }
                        Document newfile = new Document();
                        int begin = InFile.BeginPage;///开始编号
                        for (int i = begin; i <= InFile.EndPage; i++)
                        {//把原正式文档的某一页插入到新文档
                            newfile.Pages.Add(oldfile.Pages[i]);
                        }
                        string foldpath = System.IO.Path.GetDirectoryName(InFile.Path);//原来的路径
                        string oldname = System.IO.Path.GetFileNameWithoutExtension(InFile.Path);//原有文件的名字
                        string foldpathstr = "";
                        string foldname = "";
                        // The five format branches differ only in folder suffix, file extension,
                        // rendering device and the middle progress value. At most one of them
                        // runs, since i_format holds a single value.
                        if (i_format == ".jpg")
                        {
                            if (i_path_radio)
                            {
                                // The image folder sits beside the source, for example
                                // D:\docs\report_jpg, or inside newoutputpath when i_path_radio is
                                // false.
                                foldpathstr = foldpath + "\\" + oldname + "_jpg";
                            }
                            else
                            {
                                foldpathstr = newoutputpath + "\\" + oldname + "_jpg";
                            }
                            if (!(System.IO.Directory.Exists(foldpathstr)))//文件夹不存在，就创建文件夹
                                System.IO.Directory.CreateDirectory(foldpathstr);
                            foldname = oldname + "_jpg";
                            // i counts the pages of newfile from 1; the same number is the Aspose
                            // page index and the number in the file name.
                            for (int i = 1; i <= newfile.Pages.Count; i++)
                            {

                                // Each page drives the row from 1% to a middle value and back up
                                // to 100%, so the bar restarts for every page and shows 100% after
                                // the last one.
                                FileConvertModel file1 = dt.Where(x => x.Path == InFile.Path).First();
                                file1.Process = 1;
                                file1.Percentage = "1%";
                                // FileMode.Create overwrites an image of the same name left in
                                // this folder by an earlier run.
                                using (FileStream imageStream = new FileStream(foldpathstr + "\\" + i.ToString() + "_img.jpg", FileMode.Create))//设置文件生成的路径
                                {
                                    FileConvertModel file2 = dt.Where(x => x.Path == InFile.Path).First();
                                    file2.Process = 50;
                                    file2.Percentage = "50%";
                                    Resolution resolution = new Resolution(300);
                                    // JpegDevice takes the resolution and a quality of 100; the
                                    // other formats are rendered with a resolution only.
                                    JpegDevice device = new JpegDevice(resolution, 100);
                                    device.Process(newfile.Pages[i], imageStream);
                                    imageStream.Close();
                                }
                                FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                                file.Process = 100;
                                file.Percentage = "100%";
                                // Openfile is overwritten on every page, so after the loop the row
                                // opens the last page's image while Opencatalog opens the whole
                                // folder.
                                file.Openfile = foldpathstr + "\\" + i.ToString() + "_img.jpg";
                                file.Opencatalog = foldpathstr;
                                file.IsDeleted = true;
                            }
                        }
                        // The PNG folder suffix is _Png, with a capital P, unlike the lower-case
                        // suffixes of the other four formats.
                        if (i_format == ".png")
                        {
                            if (i_path_radio)
                            {
                                foldpathstr = foldpath + "\\" + oldname + "_Png";
                            }
                            else
                            {
                                foldpathstr = newoutputpath + "\\" + oldname + "_Png";
                            }
                            if (!(System.IO.Directory.Exists(foldpathstr)))//文件夹不存在，就创建文件夹
                                System.IO.Directory.CreateDirectory(foldpathstr);
                            foldname = oldname + "_Png";
                            for (int i = 1; i <= newfile.Pages.Count; i++)

                            {
                                FileConvertModel file1 = dt.Where(x => x.Path == InFile.Path).First();
                                file1.Process = 1;
                                file1.Percentage = "1%";
                                using (FileStream fs = new FileStream(foldpathstr + "\\" + i.ToString() + "_img.png", FileMode.Create))
                                {
                                    FileConvertModel file2 = dt.Where(x => x.Path == InFile.Path).First();
                                    file2.Process = 70;
                                    file2.Percentage = "70%";
                                    Resolution resolution = new Resolution(300);
                                    PngDevice device = new PngDevice(resolution);
                                    device.Process(newfile.Pages[i], fs);
                                    fs.Close();
                                }
                                FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                                file.Process = 100;
                                file.Percentage = "100%";
                                file.Openfile = foldpathstr + "\\" + i.ToString() + "_img.png";
                                file.Opencatalog = foldpathstr;
                                file.IsDeleted = true;
                            }
                        }
                        // GIF pages are written the same way with GifDevice at 300 dpi, named
                        // 1_img.gif upward.
                        if (i_format == ".gif")
                        {
                            if (i_path_radio)
                            {
                                foldpathstr = foldpath + "\\" + oldname + "_gif";
                            }
                            else
                            {
                                foldpathstr = newoutputpath + "\\" + oldname + "_gif";
                            }
                            if (!(System.IO.Directory.Exists(foldpathstr)))//文件夹不存在，就创建文件夹
                                System.IO.Directory.CreateDirectory(foldpathstr);
                            foldname = oldname + "_gif";
                            for (int i = 1; i <= newfile.Pages.Count; i++)
                            {
                                FileConvertModel file1 = dt.Where(x => x.Path == InFile.Path).First();
                                file1.Process = 1;
                                file1.Percentage = "1%";
                                using (FileStream imageStream = new FileStream(foldpathstr + "\\" + i.ToString() + "_img.gif", FileMode.Create))//设置文件生成的路径
                                {
                                    FileConvertModel file2 = dt.Where(x => x.Path == InFile.Path).First();
                                    file2.Process = 30;
                                    file2.Percentage = "30%";
                                    Resolution resolution = new Resolution(300);
                                    GifDevice device = new GifDevice(resolution);
                                    device.Process(newfile.Pages[i], imageStream);
                                    imageStream.Close();
                                }
                                FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                                file.Process = 100;
                                file.Percentage = "100%";
                                file.Openfile = foldpathstr + "\\" + i.ToString() + "_img.gif";
                                file.Opencatalog = foldpathstr;
                                file.IsDeleted = true;
                            }
                        }
                        // BMP pages are written with BmpDevice at 300 dpi, named 1_img.bmp upward.
                        if (i_format == ".bmp")
                        {
                            if (i_path_radio)
                            {
                                foldpathstr = foldpath + "\\" + oldname + "_bmp";
                            }
                            else
                            {
                                foldpathstr = newoutputpath + "\\" + oldname + "_bmp";
                            }
                            if (!(System.IO.Directory.Exists(foldpathstr)))//文件夹不存在，就创建文件夹
                                System.IO.Directory.CreateDirectory(foldpathstr);
                            foldname = oldname + "_bmp";
                            for (int i = 1; i <= newfile.Pages.Count; i++)
                            {
                                FileConvertModel file1 = dt.Where(x => x.Path == InFile.Path).First();
                                file1.Process = 1;
                                file1.Percentage = "1%";
                                using (FileStream fs = new FileStream(foldpathstr + "\\" + i.ToString() + "_img.bmp", FileMode.Create))
                                {
                                    FileConvertModel file2 = dt.Where(x => x.Path == InFile.Path).First();
                                    file2.Process = 70;
                                    file2.Percentage = "70%";
                                    Resolution resolution = new Resolution(300);
                                    BmpDevice device = new BmpDevice(resolution);
                                    device.Process(newfile.Pages[i], fs);
                                    fs.Close();
                                }
                                FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                                file.Process = 100;
                                file.Percentage = "100%";
                                file.Openfile = foldpathstr + "\\" + i.ToString() + "_img.bmp";
                                file.Opencatalog = foldpathstr;
                                file.IsDeleted = true;
                            }
                        }
                        // EMF pages are written with EmfDevice at 300 dpi, named 1_img.emf upward.
                        if (i_format == ".emf")
                        {
                            if (i_path_radio)
                            {
                                foldpathstr = foldpath + "\\" + oldname + "_emf";
                            }
                            else
                            {
                                foldpathstr = newoutputpath + "\\" + oldname + "_emf";
                            }
                            if (!(System.IO.Directory.Exists(foldpathstr)))//文件夹不存在，就创建文件夹
                                System.IO.Directory.CreateDirectory(foldpathstr);
                            foldname = oldname + "_emf";
                            for (int i = 1; i <= newfile.Pages.Count; i++)
                            {
                                FileConvertModel file1 = dt.Where(x => x.Path == InFile.Path).First();
                                file1.Process = 1;
                                file1.Percentage = "1%";
                                using (FileStream fs = new FileStream(foldpathstr + "\\" + i.ToString() + "_img.emf", FileMode.Create))
                                {
                                    FileConvertModel file2 = dt.Where(x => x.Path == InFile.Path).First();
                                    file2.Process = 70;
                                    file2.Percentage = "50%";
                                    Resolution resolution = new Resolution(300);
                                    EmfDevice device = new EmfDevice(resolution);
                                    device.Process(newfile.Pages[i], fs);
                                    fs.Close();
                                }
                                FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                                file.Process = 100;
                                file.Percentage = "100%";
                                file.Openfile = foldpathstr + "\\" + i.ToString() + "_img.emf";
                                file.Opencatalog = foldpathstr;
                                file.IsDeleted = true;
                            }
                        }
                        oldfile.Dispose();
                        newfile.Dispose();
                        //新增
                        if (userid != "" && userid != null)
                        {
                            // The history entry records the image folder, with foldname (the folder
                            // name) as the output name, not the single images.
                            aPIHelper.InserFileConverData(oldname + ".pdf", InFile.Path, foldname, foldpathstr, "PDF1", int.Parse(userid));
                        }
                    }
                }
                catch (Exception e1)
                {
                    // A failure can come after some page images were already written to the
                    // folder; the row still shows 失败 and no output links.
                    FileConvertModel file = dt.Where(x => x.Path == InFile.Path).First();
                    file.Process = 0;
                    file.Percentage = "失败";
                    file.IsDeleted = true;
                }
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                // startconversion_3 is the image tab's button, so its label returns to 开始转换 here.
                startconversion_3.Content = "开始转换";
                loading.Visibility = Visibility.Hidden;
                isdeleted = true;
            }));
        }

        /// <summary>
        /// False from the start of a conversion until its worker finishes or the start fails;
        /// Deletebtn_Click refuses to clear the list and Startconversion_Click starts nothing
        /// meanwhile.
        /// </summary>
        private bool isdeleted = true;

        /// <summary>
        /// Handler shared by the six start buttons. The clicked button's Name picks which label
        /// shows 转换中..., and parentTab.SelectedIndex picks the worker. Both start paths build
        /// InFiles from dt, read the tab's radios and start a thread. They differ in the page range
        /// each file gets and in the NoVIPWindow prompt on the non-VIP path.
        /// </summary>
        private async void Startconversion_Click(object sender, RoutedEventArgs e)//转换按钮
        {
            // A worker still converting reads InFiles and the option fields, so nothing starts
            // until it has finished.
            if (isdeleted == false)
            {
                return;
            }
            // This refreshes the field only; the choice of start path below reads App.isvip
            // directly.
            if (App.isvip != "" && App.isvip != null)
            {
                isvip = bool.Parse(App.isvip.ToLower());
            }
            Button btn = sender as Button;
            // Every row's bar restarts at 0% before anything is queued, even when the start is
            // then declined at the NoVIPWindow prompt.
            for (int i = 0; i < dt.Count; i++)
            {
                dt[i].Process = 0;
                dt[i].Percentage = "0%";
            }
            // InFiles can be cleared here because isdeleted is true, which the workers set only
            // after their last read of it.
            InFiles.Clear();
            // Every click starts again from the defaults (Desktop\CALNOLOR, docx, no source-folder
            // output, w_paiban off), so a previous run's choices do not carry over. x_format,
            // p_format and i_format are not reset here; they take their value from the radio
            // checks further down.
            newoutputpath = Localdirectory + "\\CALNOLOR";
            w_format = ".docx";
            w_path_radio = false;
            w_paiban = false;

            x_path_radio = false;

            p_path_radio = false;

            i_path_radio = false;

            h_path_radio = false;

            t_path_radio = false;
            // With an empty list nothing starts; only the resets above take effect.
            if (dt.Count > 0)
            {
                // Non-VIP path: App.isvip is null, empty, or false in any letter case. Any other
                // value, such as true, takes the full path further down without a prompt.
                if (string.IsNullOrEmpty(App.isvip) || (!string.IsNullOrEmpty(App.isvip) && App.isvip.ToLower() == "false"))
                {
                    NoVIPWindow Window1 = new NoVIPWindow();
                    // The trial conversion starts only when NoVIPWindow closes with true; any
                    // other result leaves isdeleted true and starts nothing.
                    bool? dr1 = Window1.ShowDialog();
                    if (dr1 == true)
                    {
                        // isdeleted false stops the list from being cleared. IsDeleted false
                        // disables each row's delete button through its XAML binding until the
                        // worker finishes or fails that row, or the start fails.
                        isdeleted = false;
                        // All is used only as a loop: the lambda sets IsDeleted on a row and
                        // returns true, so every row is visited.
                        dt.All(m => { m.IsDeleted = false; return true; });
                        loading.Visibility = Visibility.Visible;
                        if (btn != null)
                        {
                            // A label changes only when the sender is a Button carrying one of the
                            // six known names.
                            var types = btn.Name;
                            if (types == "startconversion")
                            {
                                startconversion.Content = "转换中...";
                            }
                            if (types == "startconversion_1")
                            {
                                startconversion_1.Content = "转换中...";
                            }
                            if (types == "startconversion_2")
                            {
                                startconversion_2.Content = "转换中...";
                            }
                            if (types == "startconversion_3")
                            {
                                startconversion_3.Content = "转换中...";
                            }
                            if (types == "startconversion_4")
                            {
                                startconversion_4.Content = "转换中...";
                            }
                            if (types == "startconversion_5")
                            {
                                startconversion_5.Content = "转换中...";
                            }
                        }
                        try
                        {
                            // The loop runs on the UI thread, so password dialogs appear one after
                            // another in list order before any worker starts.
                            foreach (FileConvertModel dr in dt)
                            {
                                // Pagetext is 全部 as set at upload until a range is chosen through
                                // Pageselection_Click.
                                string pagetext = dr.Pagetext.ToString();
                                PDFToFile pf = new PDFToFile();
                                // A DecryptWindow is built for every row but shown only for an
                                // encrypted file; it is closed once the row's range is worked out.
                                DecryptWindow win = new DecryptWindow(dr.Path.ToString());
                                PdfFileInfo info = new PdfFileInfo();
                                // BindPdf reads the encryption state. An exception here, or
                                // anywhere in the loop, skips the remaining rows and goes to the
                                // catch, which restores the buttons; no worker is started for any
                                // file.
                                info.BindPdf(dr.Path.ToString());
                                Aspose.Pdf.PasswordType pw = info.PasswordType;
                                if (pw != Aspose.Pdf.PasswordType.None)
                                {
                                    // If the dialog does not return true, pf.pwd is not set here
                                    // and the worker opens the file without a password.
                                    bool? result = win.ShowDialog();
                                    if (result == true)
                                    {
                                        if (win.pwd != null && win.pwd != "")
                                        {
                                            // PDFMM opens the file with the password and writes
                                            // the real page count into dr.Pages, replacing 有密码.
                                            // This must happen before the range code below, which
                                            // parses dr.Pages. A wrong password throws and ends
                                            // the start in the catch.
                                            pf.JMPath = PDFMM(dr.Path.ToString(), win.pwd);
                                        }
                                        pf.pwd = win.pwd;
                                    }
                                }
                                // Trial range from text in the form begin-end, capped at three
                                // pages. 2-9 gives pages 2 to 4, while 2-3 gives 2 and 3, limited
                                // to the page count. A begin below 1 is raised to 1. Text that is
                                // not two numbers around a dash throws and ends the start in the
                                // catch.
                                if (pagetext != "全部")
                                {
                                    pf.BeginPage = int.Parse(pagetext.Split('-')[0].ToString());
                                    if (pf.BeginPage < 1)
                                    {
                                        pf.BeginPage = 1;
                                    }
                                    // pagecha is end minus begin as typed. A span above 2 would
                                    // give more than three pages, so the end becomes begin plus 2
                                    // instead. For 0-2 the span uses the typed 0 and is 2, so
                                    // pages 1 and 2 are taken.
                                    int pagecha = int.Parse(pagetext.Split('-')[1].ToString()) - int.Parse(pagetext.Split('-')[0].ToString());
                                    if (pagecha > 2)
                                    {
                                        pf.BeginPage = int.Parse(pagetext.Split('-')[0].ToString());
                                        pf.EndPage = int.Parse(pagetext.Split('-')[0].ToString()) + 2;
                                    }
                                    else
                                    {
                                        pf.EndPage = int.Parse(pagetext.Split('-')[1].ToString());
                                        if (pf.EndPage > int.Parse(dr.Pages.ToString()))
                                        {
                                            pf.EndPage = int.Parse(dr.Pages.ToString());
                                        }
                                    }
                                }
                                else
                                {
                                    // 全部 on the trial path means the first three pages, or fewer:
                                    // a 2-page file gives pages 1 and 2. For an encrypted file
                                    // whose dialog was cancelled or given an empty password,
                                    // dr.Pages still reads 有密码, so int.Parse throws and the start
                                    // ends in the catch.
                                    pf.BeginPage = 1;
                                    pf.EndPage = 3;
                                    if (pf.EndPage > int.Parse(dr.Pages.ToString()))
                                    {
                                        pf.EndPage = int.Parse(dr.Pages.ToString());
                                    }
                                }
                                win.Close();
                                info.Dispose();
                                // Workers open pf.Path, the original file, together with pf.pwd.
                                pf.Path = dr.Path.ToString();
                                InFiles.Add(pf);
                            }
                            // Tab index to worker: 1 Word, 2 Excel, 3 PowerPoint, 4 images, 5
                            // HTML, 6 text. The option fields are written here on the UI thread
                            // before the thread starts, and the worker only reads them afterwards.
                            switch (parentTab.SelectedIndex)
                            {
                                case 1:
                                    // The radios are read with separate ifs. If neither radio of a
                                    // pair is checked, the field keeps the value from the resets
                                    // above, for example .docx and the Desktop\CALNOLOR folder.
                                    if (radio_doc.IsChecked == true)
                                    {
                                        w_format = ".doc";
                                    }
                                    if (radio_docx.IsChecked == true)
                                    {
                                        w_format = ".docx";
                                    }
                                    if (radio_wordold.IsChecked == true)
                                    {
                                        w_path_radio = true;
                                    }
                                    if (radio_wordnew.IsChecked == true)
                                    {
                                        w_path_radio = false;
                                        // The path box is read once here, so editing the box while
                                        // the worker runs does not change its output folder.
                                        newoutputpath = outputPath_word.Text;
                                    }
                                    if (x_see.IsChecked == true)
                                    {
                                        w_paiban = true;
                                    }
                                    if (w_edit.IsChecked == true)
                                    {
                                        w_paiban = false;
                                    }
                                    // The Word worker gets an STA apartment and is a background
                                    // thread, so it does not keep the process running on its own;
                                    // the other five workers use default thread settings.
                                    Thread thread0 = new Thread(pdftoword);
                                    thread0.SetApartmentState(ApartmentState.STA);
                                    thread0.IsBackground = true;
                                    thread0.Start();
                                    break;
                                case 2:
                                    if (radio_xls.IsChecked == true)
                                    {
                                        x_format = ".xls";
                                    }
                                    if (radio_xlsx.IsChecked == true)
                                    {
                                        x_format = ".xlsx";
                                    }

                                    if (oldradio_excel.IsChecked == true)
                                    {
                                        x_path_radio = true;
                                    }
                                    if (newradio_excel.IsChecked == true)
                                    {
                                        x_path_radio = false;
                                        newoutputpath = outputpath_excel.Text;
                                    }
                                    Thread thread1 = new Thread(pdftoexcel);
                                    thread1.Start();
                                    break;
                                case 3:
                                    if (radio_pptx.IsChecked == true)
                                    {
                                        p_format = ".ppt";
                                    }
                                    if (radio_ppt.IsChecked == true)
                                    {
                                        p_format = ".pptx";
                                    }
                                    if (oldradio_ppt.IsChecked == true)
                                    {
                                        p_path_radio = true;
                                    }
                                    if (newradio_ppt.IsChecked == true)
                                    {
                                        p_path_radio = false;
                                        newoutputpath = outputpath_ppt.Text;
                                    }
                                    Thread thread2 = new Thread(pdftoppt);
                                    thread2.Start();
                                    break;
                                case 4:
                                    // If several image radios report checked, the last check wins,
                                    // in the order bmp, emf, gif, png, jpg.
                                    if (radio_bmp.IsChecked == true)
                                    {
                                        i_format = ".bmp";
                                    }
                                    if (radio_emf.IsChecked == true)
                                    {
                                        i_format = ".emf";
                                    }
                                    if (radio_gif.IsChecked == true)
                                    {
                                        i_format = ".gif";
                                    }
                                    if (radio_png.IsChecked == true)
                                    {
                                        i_format = ".png";
                                    }
                                    if (radio_jpg.IsChecked == true)
                                    {
                                        i_format = ".jpg";
                                    }
                                    if (oldradio_img.IsChecked == true)
                                    {
                                        i_path_radio = true;
                                    }
                                    if (newradio_img.IsChecked == true)
                                    {
                                        i_path_radio = false;
                                        newoutputpath = outputpath_img.Text;
                                    }
                                    Thread thread3 = new Thread(pdftoimage);
                                    thread3.Start();
                                    break;
                                case 5:
                                    if (oldradio_html.IsChecked == true)
                                    {
                                        h_path_radio = true;
                                    }
                                    if (newradio_html.IsChecked == true)
                                    {
                                        h_path_radio = false;
                                        newoutputpath = outputpath_html.Text;
                                    }
                                    Thread thread4 = new Thread(pdftohtml);
                                    thread4.Start();
                                    break;
                                case 6:
                                    if (oldradio_txt.IsChecked == true)
                                    {
                                        t_path_radio = true;
                                    }
                                    if (newradio_txt.IsChecked == true)
                                    {
                                        t_path_radio = false;
                                        newoutputpath = outputpath_txt.Text;
                                    }
                                    Thread thread5 = new Thread(pdftotxt);
                                    thread5.Start();
                                    break;
                                default: break;
                            }
                        }
                        catch (Exception e1)
                        {
                            // Any exception while building InFiles lands here. isdeleted and every
                            // row's IsDeleted go back to true, the loading indicator hides, and
                            // the clicked button's label returns, so the list can be edited and
                            // the start tried again.
                            isdeleted = true;
                            dt.All(m => { m.IsDeleted = true; return true; });
                            loading.Visibility = Visibility.Hidden;
                            if (btn != null)
                            {
                                var types = btn.Name;
                                if (types == "startconversion")
                                {
                                    startconversion.Content = "开始转换";
                                }
                                if (types == "startconversion_1")
                                {
                                    startconversion_1.Content = "开始转换";
                                }
                                if (types == "startconversion_2")
                                {
                                    startconversion_2.Content = "开始转换";
                                }
                                if (types == "startconversion_3")
                                {
                                    startconversion_3.Content = "开始转换";
                                }
                                if (types == "startconversion_4")
                                {
                                    startconversion_4.Content = "开始转换";
                                }
                                if (types == "startconversion_5")
                                {
                                    startconversion_5.Content = "开始转换";
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Full path, taken without a prompt: each row keeps its whole chosen range.
                    // The other steps mirror the trial path.
                    isdeleted = false;
                    dt.All(m => { m.IsDeleted = false; return true; });
                    loading.Visibility = Visibility.Visible;
                    if (btn != null)
                    {
                        var types = btn.Name;
                        if (types == "startconversion")
                        {
                            startconversion.Content = "转换中...";
                        }
                        if (types == "startconversion_1")
                        {
                            startconversion_1.Content = "转换中...";
                        }
                        if (types == "startconversion_2")
                        {
                            startconversion_2.Content = "转换中...";
                        }
                        if (types == "startconversion_3")
                        {
                            startconversion_3.Content = "转换中...";
                        }
                        if (types == "startconversion_4")
                        {
                            startconversion_4.Content = "转换中...";
                        }
                        if (types == "startconversion_5")
                        {
                            startconversion_5.Content = "转换中...";
                        }
                    }
                    try
                    {
                        // Same per-row build as the trial path. The only differences are that the
                        // dialog is closed before the range is parsed and that the range is not
                        // capped.
                        foreach (FileConvertModel dr in dt)
                        {
                            string pagetext = dr.Pagetext.ToString();
                            PDFToFile pf = new PDFToFile();
                            DecryptWindow win = new DecryptWindow(dr.Path.ToString());
                            PdfFileInfo info = new PdfFileInfo();
                            info.BindPdf(dr.Path.ToString());
                            Aspose.Pdf.PasswordType pw = info.PasswordType;
                            if (pw != Aspose.Pdf.PasswordType.None)
                            {
                                bool? result = win.ShowDialog();
                                if (result == true)
                                {
                                    if (win.pwd != null && win.pwd != "")
                                    {
                                        pf.JMPath = PDFMM(dr.Path.ToString(), win.pwd);
                                    }
                                    pf.pwd = win.pwd;
                                }
                            }
                            win.Close();
                            info.Dispose();
                            // Full range: 3-8 on a 5-page file gives pages 3 to 5, since only the
                            // end is limited to the page count.
                            if (pagetext != "全部")
                            {
                                pf.BeginPage = int.Parse(pagetext.Split('-')[0].ToString());
                                if (int.Parse(pagetext.Split('-')[1].ToString()) > int.Parse(dr.Pages.ToString()))
                                {
                                    pf.EndPage = int.Parse(dr.Pages.ToString());
                                }
                                else
                                {
                                    pf.EndPage = int.Parse(pagetext.Split('-')[1].ToString());
                                }
                            }
                            else
                            {
                                // 全部 means every page, from 1 to dr.Pages. An encrypted file whose
                                // password was not given still reads 有密码 there, so int.Parse
                                // throws and the start ends in the catch.
                                pf.BeginPage = 1;
                                pf.EndPage = int.Parse(dr.Pages.ToString());
                            }
                            pf.Path = dr.Path.ToString();
                            InFiles.Add(pf);
                        }
                        // Same tab-to-worker mapping and radio reading as on the trial path.
                        switch (parentTab.SelectedIndex)
                        {
                            case 1:
                                if (radio_doc.IsChecked == true)
                                {
                                    w_format = ".doc";
                                }
                                if (radio_docx.IsChecked == true)
                                {
                                    w_format = ".docx";
                                }
                                if (radio_wordold.IsChecked == true)
                                {
                                    w_path_radio = true;
                                }
                                if (radio_wordnew.IsChecked == true)
                                {
                                    w_path_radio = false;
                                    newoutputpath = outputPath_word.Text;
                                }
                                if (x_see.IsChecked == true)
                                {
                                    w_paiban = true;
                                }
                                if (w_edit.IsChecked == true)
                                {
                                    w_paiban = false;
                                }
                                Thread thread0 = new Thread(pdftoword);
                                thread0.SetApartmentState(ApartmentState.STA);
                                thread0.IsBackground = true;
                                thread0.Start();
                                break;
                            case 2:
                                if (radio_xls.IsChecked == true)
                                {
                                    x_format = ".xls";
                                }
                                if (radio_xlsx.IsChecked == true)
                                {
                                    x_format = ".xlsx";
                                }

                                if (oldradio_excel.IsChecked == true)
                                {
                                    x_path_radio = true;
                                }
                                if (newradio_excel.IsChecked == true)
                                {
                                    x_path_radio = false;
                                    newoutputpath = outputpath_excel.Text;
                                }
                                Thread thread1 = new Thread(pdftoexcel);
                                thread1.Start();
                                break;
                            case 3:
                                if (radio_pptx.IsChecked == true)
                                {
                                    p_format = ".ppt";
                                }
                                if (radio_ppt.IsChecked == true)
                                {
                                    p_format = ".pptx";
                                }
                                if (oldradio_ppt.IsChecked == true)
                                {
                                    p_path_radio = true;
                                }
                                if (newradio_ppt.IsChecked == true)
                                {
                                    p_path_radio = false;
                                    newoutputpath = outputpath_ppt.Text;
                                }
                                Thread thread2 = new Thread(pdftoppt);
                                thread2.Start();
                                break;
                            case 4:
                                if (radio_bmp.IsChecked == true)
                                {
                                    i_format = ".bmp";
                                }
                                if (radio_emf.IsChecked == true)
                                {
                                    i_format = ".emf";
                                }
                                if (radio_gif.IsChecked == true)
                                {
                                    i_format = ".gif";
                                }
                                if (radio_png.IsChecked == true)
                                {
                                    i_format = ".png";
                                }
                                if (radio_jpg.IsChecked == true)
                                {
                                    i_format = ".jpg";
                                }
                                if (oldradio_img.IsChecked == true)
                                {
                                    i_path_radio = true;
                                }
                                if (newradio_img.IsChecked == true)
                                {
                                    i_path_radio = false;
                                    newoutputpath = outputpath_img.Text;
                                }
                                Thread thread3 = new Thread(pdftoimage);
                                thread3.Start();
                                break;
                            case 5:
                                if (oldradio_html.IsChecked == true)
                                {
                                    h_path_radio = true;
                                }
                                if (newradio_html.IsChecked == true)
                                {
                                    h_path_radio = false;
                                    newoutputpath = outputpath_html.Text;
                                }
                                Thread thread4 = new Thread(pdftohtml);
                                thread4.Start();
                                break;
                            case 6:
                                if (oldradio_txt.IsChecked == true)
                                {
                                    t_path_radio = true;
                                }
                                if (newradio_txt.IsChecked == true)
                                {
                                    t_path_radio = false;
                                    newoutputpath = outputpath_txt.Text;
                                }
                                Thread thread5 = new Thread(pdftotxt);
                                thread5.Start();
                                break;
                            default: break;
                        }
                    }
                    catch (Exception e1)
                    {
                        // Same restore as the trial path's catch, so a failed full start also
                        // leaves the list editable.
                        isdeleted = true;
                        dt.All(m => { m.IsDeleted = true; return true; });
                        loading.Visibility = Visibility.Hidden;
                        if (btn != null)
                        {
                            var types = btn.Name;
                            if (types == "startconversion")
                            {
                                startconversion.Content = "开始转换";
                            }
                            if (types == "startconversion_1")
                            {
                                startconversion_1.Content = "开始转换";
                            }
                            if (types == "startconversion_2")
                            {
                                startconversion_2.Content = "开始转换";
                            }
                            if (types == "startconversion_3")
                            {
                                startconversion_3.Content = "开始转换";
                            }
                            if (types == "startconversion_4")
                            {
                                startconversion_4.Content = "开始转换";
                            }
                            if (types == "startconversion_5")
                            {
                                startconversion_5.Content = "开始转换";
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 用密码打开pdf，更新页数并返回解密文件路径
        /// </summary>
        /// <param name="oldfilepath">需要解密的文件</param>
        /// <param name="pwd">解密密码</param>
        private string PDFMM(string oldfilepath, string pwd)
        {
            string result = "";
            // Returns D:\docs\PDF解密_report.pdf for an encrypted D:\docs\report.pdf, and an empty
            // string when PdfFileInfo reports no password.
            string opath = Path.GetDirectoryName(oldfilepath);//原来的路径
            string oldname = Path.GetFileNameWithoutExtension(oldfilepath);//原有文件的名字
            string newfilepath = opath + "\\PDF解密_" + oldname + ".pdf";
            // Opening with the password throws on a wrong one. The exception is not caught here,
            // so it ends the whole start in Startconversion_Click's catch.
            Aspose.Pdf.Document pdfDocument = new Aspose.Pdf.Document(oldfilepath, pwd);
            PdfFileInfo pdfFileInfo = new PdfFileInfo();
            // PdfFileInfo binds the file on disk separately to read its password type, apart from
            // the document opened above.
            pdfFileInfo.BindPdf(oldfilepath);
            var passwordType = pdfFileInfo.PasswordType;
            if (passwordType != Aspose.Pdf.PasswordType.None)
            {
                pdfDocument.Encrypt(pwd, string.Empty, default(Aspose.Pdf.Permissions), CryptoAlgorithm.RC4x128);
                result = newfilepath;
            }
            //改变文件页数
            //根据路径获取对象 
            FileConvertModel file = dt.Where(x => x.Path == oldfilepath).First();
            file.Pages = pdfDocument.Pages.Count().ToString();
            pdfDocument.Dispose();
            pdfFileInfo.Dispose();
            return result;
        }

        private void Catalog_Click(object sender, RoutedEventArgs e)//打开文件目录
        {
            try
            {
                // Selecting the clicked button's DataContext makes that row the ListView
                // selection. Because listView is bound to dt, the selected index is the row's
                // index in dt.
                listView.SelectedItem = ((Button)sender).DataContext;
                int index = listView.SelectedIndex;
                string resultstr = dt[index].Opencatalog.ToString();
                // Any exception, for example from an Opencatalog not yet set, is swallowed and
                // nothing opens.
                System.Diagnostics.Process.Start("explorer.exe", resultstr);
            }
            catch (Exception e1)
            {

            }
        }
        private void Openfile_Click(object sender, RoutedEventArgs e)//打开文件
        {
            try
            {
                listView.SelectedItem = ((Button)sender).DataContext;
                int index = listView.SelectedIndex;
                string resultstr = dt[index].Openfile.ToString();
                // Process.Start receives the output path; for image conversions that is the last
                // page's image. Exceptions are swallowed, as in Catalog_Click.
                System.Diagnostics.Process.Start(resultstr);
            }
            catch (Exception e1)
            {
            }
        }

        private void TabItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Moves forward in the journal of the navigation service that hosts this page.
            System.Windows.Navigation.NavigationService.GetNavigationService(this).GoForward();
        }

        private void TabItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
        private void ReturnMain_Click(object sender, RoutedEventArgs e)
        {
            // Hides UserControlName and replaces the content of the element named Frame with a new
            // Main page.
            this.UserControlName.Visibility = Visibility.Hidden;
            this.Frame.Content = new DMSkin.CloudMusic.View.Hand.Main();
        }
        private void Modifybtn_Click(object sender, RoutedEventArgs e)//修改输出地址
        {
            // Same tab indexes as Startconversion_Click. Each case passes the box's current text,
            // so a cancelled dialog leaves the box unchanged.
            switch (parentTab.SelectedIndex)
            {
                case 1:
                    outputPath_word.Text = outputpath(outputPath_word.Text);
                    break;
                case 2:
                    outputpath_excel.Text = outputpath(outputpath_excel.Text);
                    break;
                case 3:
                    outputpath_ppt.Text = outputpath(outputpath_ppt.Text);
                    break;
                case 4:
                    outputpath_img.Text = outputpath(outputpath_img.Text);
                    break;
                case 5:
                    outputpath_html.Text = outputpath(outputpath_html.Text);
                    break;
                case 6:
                    outputpath_txt.Text = outputpath(outputpath_txt.Text);
                    break;
                default: break;
            }
        }
        private string outputpath(string oldpath)
        {
            string selectedPath = oldpath;
            // The dialog opens without a preset folder; oldpath only matters as the value returned
            // on Cancel.
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            // Cancel returns the folder the path box already holds, so it stays as it was.
            if (result == System.Windows.Forms.DialogResult.Cancel)
            {
                return selectedPath;
            }
            // The chosen folder is trimmed of surrounding spaces before it goes into the path box.
            selectedPath = dialog.SelectedPath.Trim();
            return selectedPath;
        }
        private void Deletebtn_Click(object sender, RoutedEventArgs e)
        {
            // With an empty list the button does nothing. During a conversion (isdeleted false)
            // only a notice appears. Otherwise the list is cleared after the confirmation window
            // closes with true and reports OK.
            if (dt.Count != 0)
            {
                //删除按钮
                if (isdeleted == false)
                {
                    CloseWindow win1 = new CloseWindow("文件转换中不可进行删除");
                    win1.ShowDialog();
                }
                else
                {
                    CloseWindow win1 = new CloseWindow("确定要清除列表吗？");
                    var dr = win1.ShowDialog();
                    if (dr == true)
                    {
                        if (win1.YesOrNo == "OK")
                        {
                            // Rows are removed one at a time from the end, and each removal raises
                            // its own change notification to listView.
                            for (int i = dt.Count - 1; i >= 0; i--)
                            {
                                dt.RemoveAt(i);
                            }
                            // With no rows left, the upload area comes back and the list is
                            // hidden.
                            uploadfile.Visibility = Visibility.Visible;
                            listView.Visibility = Visibility.Hidden;
                        }
                    }

                }

            }
        }
        private void Removelistrow_Click(object sender, RoutedEventArgs e)//删除一行
        {
            // The clicked button's row becomes the selection, and its index in the list is its
            // index in dt.
            listView.SelectedItem = ((Button)sender).DataContext;
            dt.RemoveAt(listView.SelectedIndex);
            // Codes are renumbered 1 to n in list order: after removing the second of three rows,
            // codes 1 and 3 become 1 and 2. Uploads give a new row dt.Count plus 1, so this keeps
            // codes unique and without gaps.
            for (int i = 0; i < dt.Count; i++)//全部序号从新生成
            {
                int new_index = i + 1;
                string oldCode = dt[i].Code.ToString();
                // Replacing the whole old text with the new number simply yields new_index as a
                // string, which int.Parse turns back into the code.
                dt[i].Code = int.Parse(oldCode.Replace(oldCode, new_index.ToString()));
            }
            listView.Items.Refresh();  //刷新界面
            if (dt.Count == 0)
            {
                uploadfile.Visibility = Visibility.Visible;
                listView.Visibility = Visibility.Hidden;
            }
        }
        private void Pageselection_Click(object sender, RoutedEventArgs e)//页码选择
        {
            listView.SelectedItem = ((Button)sender).DataContext;
            int selectindex = listView.SelectedIndex;
            // The dialog gets a page count of 3 when the row's Pages is not a number, as for an
            // encrypted file still showing 有密码.
            int selectpagenum = 3;
            try
            {
                selectpagenum = int.Parse(dt[selectindex].Pages.ToString());
            }
            catch (Exception e1)
            {
                selectpagenum = 3;
            }

            SelectPageNumber win = new SelectPageNumber(selectindex, selectpagenum);
            win.ShowInTaskbar = false;
            bool? dr = win.ShowDialog();
            if (dr == true)
            {
                // pagetest is the range text that Startconversion_Click later splits on a dash;
                // pagetypes true applies it to every row.
                sc.Pagetext = win.pagetest;//获取输入框数字
                bool applyToAll = win.pagetypes;
                update(selectindex, applyToAll);
            }
        }
        /// <summary>
        /// Applies the chosen range to one row, or to all rows when applyToAll is true. Progress and
        /// output links are cleared so results of an earlier range cannot be opened from the row.
        /// </summary>
        public void update(int pageindex, bool applyToAll)
        {
            if (applyToAll == true)
            {
                for (int i = 0; i < dt.Count; i++)
                {
                    // Replacing the whole old text leaves exactly sc.Pagetext, so each row ends
                    // with the chosen range; the list is refreshed after every row.
                    string oldText = dt[i].Pagetext.ToString();
                    dt[i].Pagetext = oldText.Replace(oldText, sc.Pagetext);
                    dt[i].Process = 0;
                    dt[i].Percentage = "0%";
                    dt[i].Openfile = "";
                    dt[i].Opencatalog = "";
                    listView.Items.Refresh();  //刷新界面
                }
            }
            else
            {
                // Only the row at pageindex changes; the other rows keep their range and their
                // results.
                string oldText = dt[pageindex].Pagetext.ToString();
                dt[pageindex].Pagetext = oldText.Replace(oldText, sc.Pagetext);
                dt[pageindex].Process = 0;
                dt[pageindex].Percentage = "0%";
                dt[pageindex].Openfile = "";
                dt[pageindex].Opencatalog = "";
                listView.Items.Refresh();  //刷新界面
            }
        }
        private void tanchu()
        {
            // Queues the limit message onto the UI thread with BeginInvoke, so it appears after
            // the dispatcher finishes the work it is running. App.isvip is reread first, so the
            // VIP notice names 10 files and the other notice 3.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (App.isvip != "" && App.isvip != null)
                {
                    isvip = bool.Parse(App.isvip.ToLower());
                }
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
            }));
        }
        private void Uploadfile_Click(object sender, RoutedEventArgs e)                 //点击上传文件 
        {
            // The thread only posts the picker back to the UI thread, so the dialog opens after
            // this click handler has returned.
            Thread thread0 = new Thread(shangchuan);
            thread0.Start();
        }
        private void shangchuan()                 //点击上传文件 
        {
            // isvip is refreshed on the helper thread before the posted work reads it to choose
            // the limit.
            if (App.isvip != "" && App.isvip != null)
            {
                isvip = bool.Parse(App.isvip.ToLower());
            }
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                System.Windows.Forms.OpenFileDialog odf = new System.Windows.Forms.OpenFileDialog();
                //需配置
                odf.CheckFileExists = true;
                odf.CheckPathExists = true;
                odf.Multiselect = true;
                //支持格式化文件类型自定义
                odf.Filter = "*|*.pdf";
                string Suffix = "";
                int fileCount = 0;//记录总数
                // A limit on rows in the list, not on files per pick: 3 normally, 10 for a VIP.
                int allNum = 3;//检测文件数
                if (isvip)
                {
                    allNum = 10;
                }
                //修改页数  通过后缀名检测是否为pdf文件  如果为pdf文件则显示出路径  否则提示格式错误
                if (odf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // With the list already at the limit nothing is added and the limit message
                    // appears.
                    if (dt.Count < allNum)
                    {
                        string[] newdt = odf.FileNames;
                        fileCount = newdt.Length;
                        for (int i = 0; i < newdt.Length; i++)
                        {
                            string str = newdt[i];
                            int count = dt.Where(x => x.Path ==
                                     str).Count();
                            // A path already in dt is skipped, and adding stops once dt reaches
                            // the limit, even if more files were picked.
                            if (count == 0 && dt.Count < allNum)//文件不存在
                            {
                                string name = System.IO.Path.GetFileName(str);
                                Suffix = System.IO.Path.GetExtension(str);
                                //获取后缀名 赋值给实体类变量
                                if (Suffix == ".pdf")
                                {
                                    try
                                    {
                                        PdfFileInfo pdfFileInfo = new PdfFileInfo();
                                        pdfFileInfo.BindPdf(str);
                                        Aspose.Pdf.PasswordType pw = pdfFileInfo.PasswordType;
                                        pdfFileInfo.Dispose();
                                        FileConvertModel model = new FileConvertModel();
                                        // An unlocked file is opened to count its pages. An
                                        // encrypted one is listed with 有密码 as its page count until
                                        // PDFMM fills it in when a conversion starts.
                                        if (pw == Aspose.Pdf.PasswordType.None)
                                        {
                                            Document docs = new Document(str);
                                            sc.PageCount = docs.Pages.Count();
                                            sc.Pagetext = "全部";
                                            int FileNameMaxCode = dt.Count();
                                            model.Path = str;
                                            // Code continues the numbering: with two rows present,
                                            // the new row gets 3.
                                            model.Code = FileNameMaxCode + 1;
                                            model.Names = name;
                                            model.Pages = sc.PageCount.ToString();
                                            model.Pagetext = sc.Pagetext;
                                            model.Process = 0;
                                            model.Percentage = "0%";
                                            // IsDeleted true leaves the new row's delete button
                                            // enabled.
                                            model.IsDeleted = true;
                                            dt.Add(model);
                                            docs.Dispose();
                                        }
                                        else
                                        {
                                            int FileNameMaxCode = dt.Count();
                                            model.Path = str;
                                            model.Code = FileNameMaxCode + 1;
                                            model.Names = name;
                                            model.Pages = "有密码";
                                            model.Pagetext = "全部";
                                            model.Process = 0;
                                            model.Percentage = "0%";
                                            model.IsDeleted = true;
                                            dt.Add(model);
                                        }
                                    }
                                    catch (Exception e1)
                                    {
                                        // A file that cannot be read shows a message, and the loop
                                        // moves on to the next picked file.
                                        NoFileWindow win = new NoFileWindow("文件损坏或文件格式不正确,请上传pdf文件");
                                        win.ShowDialog();
                                    }
                                }
                            }
                        };
                    }
                    else
                    {
                        Thread thread0 = new Thread(tanchu);
                        thread0.Start();
                        System.Threading.Thread.Sleep(100);
                    }
                    if (dt.Count > 0)
                    {
                        listView.Visibility = Visibility.Visible;
                    }
                    // fileCount is the number picked, so picking more than the limit shows the
                    // message even when some files were added. With one row present and a non-VIP
                    // limit of 3, picking 4 adds 2 and shows the message. Picking 3 adds 2, skips
                    // the third and shows nothing.
                    if (fileCount > allNum)
                    {
                        Thread thread0 = new Thread(tanchu);
                        thread0.Start();
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }));
        }
        private void Uploadfile3_Click(object sender, RoutedEventArgs e)                 //点击上传目录 
        {
            Thread thread0 = new Thread(shangchuanmulu);
            thread0.Start();
        }
        private void shangchuanmulu()                 //点击上传目录 
        {
            // Folder version of shangchuan, posted to the dispatcher the same way. It uses the
            // isvip field as it stands rather than rereading App.isvip.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                System.Windows.Forms.DialogResult result = dialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.Cancel)
                {

                }
                else
                {
                    string pathstr = dialog.SelectedPath.Trim();
                    int fileCount = 0;//记录总数
                    int allNum = 3;//检测文件数
                    if (isvip)
                    {
                        allNum = 10;
                    }
                    //修改页数  通过后缀名检测是否为pdf文件  如果为pdf文件则显示出路径  否则提示格式错误
                    if (Directory.Exists(pathstr))
                    {
                        if (dt.Count < allNum)
                        {
                            var di = new DirectoryInfo(pathstr);
                            // GetFiles with a pattern searches only the chosen folder itself, not
                            // its subfolders.
                            var fileSystemInfos = di.GetFiles("*.pdf");
                            // fileCount is the number of PDFs found, compared with the limit at
                            // the end as in shangchuan.
                            fileCount = fileSystemInfos.Length;
                            for (int i = 0; i < fileSystemInfos.Length; i++)
                            {
                                string str = fileSystemInfos[i].FullName;
                                int count = dt.Where(x => x.Path ==
                                             str).Count();
                                if (count == 0 && dt.Count < allNum)//文件不存在
                                {
                                    //转换文件名
                                    string name = fileSystemInfos[i].Name;
                                    try
                                    {
                                        PdfFileInfo pdfFileInfo = new PdfFileInfo();
                                        pdfFileInfo.BindPdf(str);
                                        Aspose.Pdf.PasswordType pw = pdfFileInfo.PasswordType;
                                        pdfFileInfo.Dispose();
                                        FileConvertModel model = new FileConvertModel();
                                        if (pw == Aspose.Pdf.PasswordType.None)
                                        {
                                            Document docs = new Document(str);
                                            int FileNameMaxCode = dt.Count();
                                            model.Path = str;
                                            model.Code = FileNameMaxCode + 1;
                                            model.Names = name;
                                            model.Pages = docs.Pages.Count().ToString();
                                            model.Pagetext = "全部";
                                            model.Process = 0;
                                            model.Percentage = "0%";
                                            model.IsDeleted = true;
                                            dt.Add(model);
                                            docs.Dispose();
                                        }
                                        else
                                        {
                                            int FileNameMaxCode = dt.Count();
                                            model.Path = str;
                                            model.Code = FileNameMaxCode + 1;
                                            model.Names = name;
                                            model.Pages = "有密码";
                                            model.Pagetext = "全部";
                                            model.Process = 0;
                                            model.Percentage = "0%";
                                            model.IsDeleted = true;
                                            dt.Add(model);
                                        }
                                    }
                                    catch (Exception e1)
                                    {
                                        // An unreadable PDF shows a short failure message, and the
                                        // loop goes on with the next file.
                                        NoFileWindow win = new NoFileWindow("上传失败");
                                        win.ShowDialog();
                                    }
                                }
                            }
                        }
                        else
                        {
                            Thread thread0 = new Thread(tanchu);
                            thread0.Start();
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                    else
                    {
                        // This message appears when the chosen path does not exist as a folder.
                        NoFileWindow win = new NoFileWindow("文件损坏或文件格式不正确,请上传pdf文件");
                        win.ShowDialog();
                    }
                    if (dt.Count > 0)
                    {
                        listView.Visibility = Visibility.Visible;
                    }
                    if (fileCount > allNum)
                    {
                        Thread thread0 = new Thread(tanchu);
                        thread0.Start();
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }));
        }
        #region 获得拖拽目录上传
        private void Uploadfile_Drop(object sender, DragEventArgs e)//上传文件
        {
            // Handles files and folders dropped on the upload area, on the UI thread, with the
            // same limit and duplicate rules as the pickers.
            if (App.isvip != "" && App.isvip != null)
            {
                isvip = bool.Parse(App.isvip.ToLower());
            }
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                _files.Clear();
                string[] newdt = (string[])e.Data.GetData(DataFormats.FileDrop);
                string name;
                // fileCount starts as the number of dropped items and is replaced by the PDF count
                // of each dropped folder. Dropping two files and a folder of 5 PDFs leaves it at
                // 5.
                int fileCount = newdt.Length;//记录总数
                int allNum = 3;//检测文件数
                if (isvip)
                {
                    allNum = 10;
                }
                for (int index = 0; index < newdt.Length; index++)//循环读取拖拽过来的文件目录
                {
                    string path = newdt[index];
                    if (dt.Count < allNum)
                    {
                        // A dropped path that is a folder on disk is read as a folder, and any
                        // other path as a file.
                        if (Directory.Exists(path))//如果有文件夹
                        {
                            DirectoryInfo dictoryInfo = new DirectoryInfo(path);
                            FileInfo[] fileInfos = dictoryInfo.GetFiles("*.pdf");
                            fileCount = fileInfos.Length;
                            // A folder adds its top-level PDFs until the limit is reached;
                            // unreadable ones are skipped without any message.
                            for (var i = 0; i < fileInfos.Length; i++)
                            {
                                string str = fileInfos[i].FullName;
                                int count = dt.Where(x => x.Path ==
                                             str).Count();
                                if (count == 0 && dt.Count < allNum)//文件不存在
                                {
                                    //转换文件名
                                    name = fileInfos[i].Name;
                                    try
                                    {
                                        PdfFileInfo pdfFileInfo = new PdfFileInfo();
                                        pdfFileInfo.BindPdf(str);
                                        Aspose.Pdf.PasswordType pw = pdfFileInfo.PasswordType;
                                        pdfFileInfo.Dispose();
                                        FileConvertModel model = new FileConvertModel();
                                        if (pw == Aspose.Pdf.PasswordType.None)
                                        {
                                            Document docs = new Document(str);
                                            int FileNameMaxCode = dt.Count();
                                            {
                                                model.Path = str;
                                                model.Code = FileNameMaxCode + 1;
                                                model.Names = name;
                                                model.Pages = docs.Pages.Count().ToString();
                                                model.Pagetext = "全部";
                                                model.Process = 0;
                                                model.Percentage = "0%";
                                                model.IsDeleted = true;
                                                dt.Add(model);
                                            }
                                            docs.Dispose();
                                        }
                                        else
                                        {
                                            int FileNameMaxCode = dt.Count();
                                            model.Path = str;
                                            model.Code = FileNameMaxCode + 1;
                                            model.Names = name;
                                            model.Pages = "有密码";
                                            model.Pagetext = "全部";
                                            model.Process = 0;
                                            model.Percentage = "0%";
                                            model.IsDeleted = true;
                                            dt.Add(model);
                                        }
                                    }
                                    catch (Exception e1)
                                    {
                                    }
                                }
                            }
                        }
                        else//只添加文件
                        {
                            // A dropped file is checked by its name: any name containing .pdf
                            // passes, for example report.pdf or report.pdf.bak. A file that then
                            // cannot be read brings up the error message.
                            int count = dt.Where(x => x.Path ==
                                     path).Count();
                            if (count == 0 && dt.Count < allNum)//文件不存在
                            {
                                name = System.IO.Path.GetFileName(path);
                                //后缀名
                                if (name.LastIndexOf(".pdf") != -1)
                                {
                                    try
                                    {
                                        PdfFileInfo pdfFileInfo = new PdfFileInfo();
                                        pdfFileInfo.BindPdf(path);
                                        Aspose.Pdf.PasswordType pw = pdfFileInfo.PasswordType;
                                        pdfFileInfo.Dispose();
                                        if (pw == Aspose.Pdf.PasswordType.None)
                                        {
                                            Document docs = new Document(path);
                                            int FileNameMaxCode = dt.Count();
                                            FileConvertModel model = new FileConvertModel();
                                            model.Path = path;
                                            model.Code = FileNameMaxCode + 1;
                                            model.Names = name;
                                            model.Pages = docs.Pages.Count().ToString();
                                            model.Pagetext = "全部";
                                            model.Process = 0;
                                            model.Percentage = "0%";
                                            model.IsDeleted = true;
                                            dt.Add(model);
                                            docs.Dispose();
                                        }
                                        else
                                        {
                                            int FileNameMaxCode = dt.Count();
                                            FileConvertModel model = new FileConvertModel();
                                            model.Path = path;
                                            model.Code = FileNameMaxCode + 1;
                                            model.Names = name;
                                            model.Pages = "有密码";
                                            model.Pagetext = "全部";
                                            model.Process = 0;
                                            model.Percentage = "0%";
                                            model.IsDeleted = true;
                                            dt.Add(model);
                                        }
                                    }
                                    catch (Exception e1)
                                    {
                                        NoFileWindow win = new NoFileWindow("文件损坏或文件格式不正确,请上传pdf文件");
                                        win.ShowDialog();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Once the list is full, the remaining dropped items are ignored: the
                        // limit message is queued and the loop stops.
                        Thread thread0 = new Thread(tanchu);
                        thread0.Start();
                        System.Threading.Thread.Sleep(100);
                        break;
                    }
                }
                if (dt.Count > 0)
                {
                    listView.Visibility = Visibility.Visible;
                }
                // A total above the limit also shows the message here, as in shangchuan.
                if (fileCount > allNum)
                {
                    Thread thread0 = new Thread(tanchu);
                    thread0.Start();
                    System.Threading.Thread.Sleep(100);
                }
            }
        }
        #endregion

        private void History_Click(object sender, RoutedEventArgs e)//查看历史记录
        {
            // PDF1 is the same tag the workers pass to InserFileConverData when recording a
            // conversion.
            HistoryWindow win = new HistoryWindow("PDF1");
            win.ShowInTaskbar = false;
            win.ShowDialog();
        }
    }
}
