// Part of the Aspose.Words stand-in (see Document.cs): the one pagination its members share,
// plain lines of one font on A4 pages, and the PDF written from it with PDFsharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Aspose.Words
{
    /// <summary>
    /// One line laid out: Length characters of its paragraph's text from Start on.
    /// </summary>
    internal class TextLine
    {
        public Paragraph Paragraph;
        public int Start;
        public int Length;
        public bool IsLastOfParagraph;

        public string Text
        {
            get { return Paragraph.Text.Substring(Start, Length).TrimEnd('\n', ' '); }
        }
    }

    internal static class TextLayout
    {
        private const double Margin = 72;
        private static readonly XSize PageSize = PageSizeConverter.ToSize(PdfSharp.PageSize.A4);
        private static readonly object FontLock = new object();
        private static XFont font;

        private static XFont Font
        {
            get
            {
                lock (FontLock)
                {
                    if (font == null)
                    {
                        // PDFsharp takes its font resolver once, before its first font.
                        if (GlobalFontSettings.FontResolver == null)
                        {
                            GlobalFontSettings.FontResolver = new TextFontResolver();
                        }
                        else if (GlobalFontSettings.FallbackFontResolver == null)
                        {
                            GlobalFontSettings.FallbackFontResolver = new TextFontResolver();
                        }
                        font = new XFont(TextFontResolver.FamilyName, 12, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
                    }
                    return font;
                }
            }
        }

        /// <summary>
        /// Lays the paragraphs out one after another: each starts a new line, breaks at '\n' and
        /// wraps at the right margin (after a space where the line has one, so words stay whole;
        /// anywhere in Chinese text). An empty paragraph is an empty line. There is always a page.
        /// </summary>
        public static List<List<TextLine>> Paginate(IEnumerable<Paragraph> paragraphs)
        {
            XFont textFont = Font;
            double width = PageSize.Width - 2 * Margin;
            int linesPerPage = (int)((PageSize.Height - 2 * Margin) / textFont.GetHeight());
            List<TextLine> lines = new List<TextLine>();
            XGraphics measure = XGraphics.CreateMeasureContext(PageSize, XGraphicsUnit.Point, XPageDirection.Downwards);
            foreach (Paragraph paragraph in paragraphs)
            {
                string text = paragraph.Text;
                int start = 0;
                while (true)
                {
                    int end = start;
                    int lastSpace = -1;
                    double lineWidth = 0;
                    bool newLine = false;
                    while (end < text.Length)
                    {
                        if (text[end] == '\n')
                        {
                            end++;
                            newLine = true;
                            break;
                        }
                        int size = char.IsHighSurrogate(text[end]) && end + 1 < text.Length ? 2 : 1;
                        lineWidth += measure.MeasureString(text.Substring(end, size), textFont).Width;
                        if (lineWidth > width && end > start)
                        {
                            if (lastSpace > start)
                            {
                                end = lastSpace;
                            }
                            break;
                        }
                        if (text[end] == ' ')
                        {
                            lastSpace = end + 1;
                        }
                        end += size;
                    }
                    lines.Add(new TextLine { Paragraph = paragraph, Start = start, Length = end - start });
                    start = end;
                    if (start >= text.Length && !newLine)
                    {
                        break;
                    }
                }
                lines[lines.Count - 1].IsLastOfParagraph = true;
            }
            measure.Dispose();
            List<List<TextLine>> pages = new List<List<TextLine>>();
            for (int i = 0; i < lines.Count; i += linesPerPage)
            {
                pages.Add(lines.Skip(i).Take(linesPerPage).ToList());
            }
            if (pages.Count == 0)
            {
                pages.Add(new List<TextLine>());
            }
            return pages;
        }

        public static void WritePdf(List<List<TextLine>> pages, string fileName)
        {
            XFont textFont = Font;
            double lineHeight = textFont.GetHeight();
            using (PdfDocument pdf = new PdfDocument())
            {
                foreach (List<TextLine> lines in pages)
                {
                    PdfPage page = pdf.AddPage();
                    page.Width = XUnit.FromPoint(PageSize.Width);
                    page.Height = XUnit.FromPoint(PageSize.Height);
                    using (XGraphics gfx = XGraphics.FromPdfPage(page))
                    {
                        double y = Margin;
                        foreach (TextLine line in lines)
                        {
                            gfx.DrawString(line.Text, textFont, XBrushes.Black, Margin, y, XStringFormats.TopLeft);
                            y += lineHeight;
                        }
                    }
                }
                pdf.Save(fileName);
            }
        }
    }

    /// <summary>
    /// Gives PDFsharp one font that shows Chinese, whatever family is asked for: on Windows
    /// SimSun, Microsoft YaHei or SimHei from the Fonts folder; elsewhere WenQuanYi, then DejaVu.
    /// </summary>
    internal class TextFontResolver : IFontResolver
    {
        public const string FamilyName = "SimSun";
        private const string FaceName = "CALNOLOR-Text";

        private static readonly string[] Candidates =
        {
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "simsun.ttc"),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "msyh.ttc"),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "simhei.ttf"),
            "/usr/share/fonts/truetype/wqy/wqy-microhei.ttc",
            "/usr/share/fonts/truetype/wqy/wqy-zenhei.ttc",
            "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf",
        };

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            return new FontResolverInfo(FaceName);
        }

        public byte[] GetFont(string faceName)
        {
            string file = Candidates.FirstOrDefault(File.Exists);
            if (file == null)
            {
                throw new FileNotFoundException("No font that shows Chinese was found: " + string.Join(", ", Candidates));
            }
            return FirstFontOf(File.ReadAllBytes(file));
        }

        /// <summary>
        /// PDFsharp reads no TrueType collection (.ttc, as SimSun and Microsoft YaHei come), so
        /// the collection's first font is copied out as a font file of its own: its table
        /// directory, then its tables, each moved to its new place.
        /// </summary>
        private static byte[] FirstFontOf(byte[] data)
        {
            if (data.Length < 16 || data[0] != 't' || data[1] != 't' || data[2] != 'c' || data[3] != 'f')
            {
                return data;
            }
            int font = ReadInt(data, 12);
            int tableCount = (data[font + 4] << 8) | data[font + 5];
            byte[] directory = new byte[12 + 16 * tableCount];
            Array.Copy(data, font, directory, 0, directory.Length);
            MemoryStream tables = new MemoryStream();
            for (int i = 0; i < tableCount; i++)
            {
                int record = 12 + 16 * i;
                int offset = ReadInt(directory, record + 8);
                int length = ReadInt(directory, record + 12);
                int newOffset = directory.Length + (int)tables.Length;
                directory[record + 8] = (byte)(newOffset >> 24);
                directory[record + 9] = (byte)(newOffset >> 16);
                directory[record + 10] = (byte)(newOffset >> 8);
                directory[record + 11] = (byte)newOffset;
                tables.Write(data, offset, length);
                tables.Write(new byte[3], 0, (4 - length % 4) % 4);
            }
            return directory.Concat(tables.ToArray()).ToArray();
        }

        private static int ReadInt(byte[] data, int index)
        {
            return (data[index] << 24) | (data[index + 1] << 16) | (data[index + 2] << 8) | data[index + 3];
        }
    }
}
