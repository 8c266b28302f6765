// Stands in for Aspose.Pdf.Document, the paid library's PDF document, with only the members
// CALNOLOR calls. PDFsharp opens, copies, encrypts and writes the pages; PdfPig reads their text.
// Saving as Word, Excel, PowerPoint or HTML is a plain stand-in: it writes the pages' text only
// (see OfficeWriter.cs). Flatten is a plain stand-in that does nothing (see Flatten below).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Pdf.Optimization;
using PdfSharp.Pdf.IO;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace Aspose.Pdf
{
    /// <summary>
    /// A PDF document: a list of pages, each a page of a file opened here, a page copied from
    /// another document or a new page. Nothing is written until Save, which builds a fresh PDFsharp
    /// document from the pages each time, so a document can be saved more than once.
    /// </summary>
    public class Document : IDisposable
    {
        private string userPassword = "";
        private string ownerPassword = "";
        private OptimizationOptions optimization;
        private UglyToad.PdfPig.PdfDocument reader;

        /// <summary>
        /// An empty document.
        /// </summary>
        public Document()
        {
            Pages = new PageCollection(this);
        }

        /// <summary>
        /// Opens a PDF file that needs no password; throws if it needs one.
        /// </summary>
        public Document(string file) : this(file, null)
        {
        }

        /// <summary>
        /// Opens a PDF file with its user or owner password; the password is ignored for a file
        /// that has none, and a wrong one throws.
        /// </summary>
        public Document(string file, string password) : this()
        {
            PdfSharp.Pdf.PdfDocument source = PdfReader.Open(file, password, PdfDocumentOpenMode.Import);
            foreach (PdfSharp.Pdf.PdfPage page in source.Pages)
            {
                Pages.Append(new Page(this, page));
            }
        }

        /// <summary>
        /// The pages, numbered from 1.
        /// </summary>
        public PageCollection Pages { get; private set; }

        /// <summary>
        /// Writes the pages as a PDF file, encrypted if Encrypt was called with a password.
        /// </summary>
        public void Save(string outputFileName)
        {
            Build(true).Save(outputFileName);
        }

        /// <summary>
        /// Plain stand-in: writes the pages' text as an Excel workbook, a PowerPoint presentation
        /// or an HTML page (see OfficeWriter).
        /// </summary>
        public void Save(string outputFileName, SaveFormat format)
        {
            List<List<string>> text = PageLines(null);
            switch (format)
            {
                case SaveFormat.Excel:
                    OfficeWriter.WriteExcel(outputFileName, text);
                    break;
                case SaveFormat.Pptx:
                    OfficeWriter.WritePowerPoint(outputFileName, text);
                    break;
                case SaveFormat.Html:
                    OfficeWriter.WriteHtml(outputFileName, text);
                    break;
            }
        }

        /// <summary>
        /// Plain stand-in: writes the pages' text as a Word document, a paragraph per line, in
        /// either recognition mode and for both Doc and DocX (see OfficeWriter). Progress goes to
        /// options.CustomProgressHandler as TotalProgress: a share of 90 as each page's text is
        /// read, then 100 once the file is written.
        /// </summary>
        public void Save(string outputFileName, DocSaveOptions options)
        {
            UnifiedSaveOptions.ConversionProgressEventHandler handler = options.CustomProgressHandler;
            List<List<string>> text = PageLines(done =>
            {
                if (handler != null)
                {
                    handler(new UnifiedSaveOptions.ProgressEventHandlerInfo(UnifiedSaveOptions.ProgressEventType.TotalProgress, done * 90 / Pages.Count));
                }
            });
            OfficeWriter.WriteWord(outputFileName, text);
            if (handler != null)
            {
                handler(new UnifiedSaveOptions.ProgressEventHandlerInfo(UnifiedSaveOptions.ProgressEventType.TotalProgress, 100));
            }
        }

        /// <summary>
        /// Sets the passwords for the next PDF save, with 128-bit RC4 (PDFsharp's
        /// SetEncryptionToV2With128Bits, the only algorithm offered here). Both empty means the
        /// next save is not encrypted. The permissions are taken but not applied: PDFsharp's
        /// defaults stand.
        /// </summary>
        public void Encrypt(string userPassword, string ownerPassword, Permissions permissions, CryptoAlgorithm cryptoAlgorithm)
        {
            this.userPassword = userPassword ?? "";
            this.ownerPassword = ownerPassword ?? "";
        }

        /// <summary>
        /// Plain stand-in that does nothing. PDFsharp flattens only a document's own form
        /// (AcroForm), and the pages held here are imported copies, which carry none.
        /// </summary>
        public void Flatten()
        {
        }

        /// <summary>
        /// The next PDF save compresses its new streams with PDFsharp's best Flate compression
        /// and, with CompressImages set, re-encodes the pages' images as JPEG at ImageQuality (0
        /// stands for 100) where that makes them smaller (see ImageCompressor). Images are not
        /// resized, and PDFsharp already writes a resource shared by copied pages once.
        /// </summary>
        public void OptimizeResources(OptimizationOptions strategy)
        {
            optimization = strategy;
        }

        /// <summary>
        /// Closes what was opened to read text and images. Pages lent to other documents stay
        /// usable.
        /// </summary>
        public void Dispose()
        {
            Forget();
        }

        /// <summary>
        /// Builds a fresh PDFsharp document from the pages: copied pages are imported, new pages
        /// are blank, and images added to a page are drawn on it. Encryption is applied only when
        /// asked for, as reading the pages back needs none.
        /// </summary>
        private PdfSharp.Pdf.PdfDocument Build(bool encrypt)
        {
            PdfSharp.Pdf.PdfDocument output = new PdfSharp.Pdf.PdfDocument();
            foreach (Page page in Pages)
            {
                PdfSharp.Pdf.PdfPage added = page.Source != null ? output.AddPage(page.Source) : output.AddPage();
                page.DrawImages(added);
            }
            if (optimization != null)
            {
                output.Options.FlateEncodeMode = PdfSharp.Pdf.PdfFlateEncodeMode.BestCompression;
                if (optimization.ImageCompressionOptions.CompressImages)
                {
                    ImageCompressor.Compress(output, optimization.ImageQuality == 0 ? 100 : optimization.ImageQuality);
                }
            }
            if (encrypt && (userPassword != "" || ownerPassword != ""))
            {
                output.SecuritySettings.UserPassword = userPassword;
                output.SecuritySettings.OwnerPassword = ownerPassword;
                output.SecurityHandler.SetEncryptionToV2With128Bits();
            }
            return output;
        }

        /// <summary>
        /// The pages as PdfPig reads them, from a copy built in memory; kept until the pages
        /// change.
        /// </summary>
        internal UglyToad.PdfPig.PdfDocument Reader()
        {
            if (reader == null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    Build(false).Save(stream, false);
                    reader = UglyToad.PdfPig.PdfDocument.Open(stream.ToArray());
                }
            }
            return reader;
        }

        /// <summary>
        /// Drops the PdfPig copy, so the next read sees the pages as they are now.
        /// </summary>
        internal void Forget()
        {
            if (reader != null)
            {
                reader.Dispose();
                reader = null;
            }
        }

        /// <summary>
        /// The text of each page as lines, in content order (PdfPig), without control characters
        /// that Office files cannot hold. pageDone, if given, gets the number of pages read so far.
        /// </summary>
        internal List<List<string>> PageLines(Action<int> pageDone)
        {
            List<List<string>> pages = new List<List<string>>();
            for (int i = 1; i <= Pages.Count; i++)
            {
                string text = ContentOrderTextExtractor.GetText(Reader().GetPage(i));
                pages.Add(text.Split('\n')
                    .Select(line => new string(line.Where(c => c >= ' ' || c == '\t').ToArray()))
                    .ToList());
                if (pageDone != null)
                {
                    pageDone(i);
                }
            }
            return pages;
        }
    }
}
