// Stand-in for Aspose.Words, the paid Word library, which may not be used here. Laying out Word
// documents is what no served package does, so this is a plain stand-in of text only:
// Document(string) reads the text of a .docx's paragraphs (DocumentFormat.OpenXml), and
// Save(file, SaveFormat.Pdf) lays that text out as plain lines on A4 pages (PDFsharp). Styles,
// tables, pictures, headers and footers are not reproduced. ExtractPages and
// Layout.LayoutCollector use the same pagination. Only the members the program calls exist.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public enum SaveFormat
    {
        Pdf
    }

    public enum NodeType
    {
        Paragraph
    }

    public abstract class Node
    {
    }

    public class Paragraph : Node
    {
        internal Paragraph(string text)
        {
            Text = text;
        }

        /// <summary>
        /// The paragraph's text: a tab is four spaces, a line break is '\n'.
        /// </summary>
        internal string Text { get; }
    }

    public class NodeCollection : IEnumerable<Node>
    {
        private readonly List<Node> nodes;

        internal NodeCollection(IEnumerable<Node> nodes)
        {
            this.nodes = nodes.ToList();
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Document
    {
        internal List<Paragraph> Paragraphs { get; } = new List<Paragraph>();

        private Document()
        {
        }

        /// <summary>
        /// Opens a .docx and reads its paragraphs in document order, those in tables included.
        /// </summary>
        public Document(string fileName)
        {
            using (WordprocessingDocument word = WordprocessingDocument.Open(fileName, false))
            {
                W.Body body = word.MainDocumentPart?.Document?.Body;
                if (body == null)
                {
                    return;
                }
                // A text box is also stored as a fallback copy; only the first copy is read.
                foreach (W.Paragraph p in body.Descendants<W.Paragraph>().Where(p => !p.Ancestors<AlternateContentFallback>().Any()))
                {
                    Paragraphs.Add(new Paragraph(ReadText(p)));
                }
            }
        }

        private static string ReadText(W.Paragraph paragraph)
        {
            StringBuilder text = new StringBuilder();
            // Text of paragraphs nested in this one (text boxes) belongs to those paragraphs.
            foreach (OpenXmlElement e in paragraph.Descendants().Where(e => e.Ancestors<W.Paragraph>().First() == paragraph))
            {
                if (e is W.Text)
                {
                    text.Append(e.InnerText);
                }
                else if (e is W.TabChar)
                {
                    text.Append("    ");
                }
                else if (e is W.Break || e is W.CarriageReturn)
                {
                    text.Append('\n');
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// The number of pages the text takes.
        /// </summary>
        public int PageCount
        {
            get { return TextLayout.Paginate(Paragraphs).Count; }
        }

        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep)
        {
            return new NodeCollection(Paragraphs);
        }

        /// <summary>
        /// A new document holding the text of count pages from the 0-based page index on (fewer
        /// when the document ends first). A paragraph crossing the last page kept is cut there.
        /// </summary>
        public Document ExtractPages(int index, int count)
        {
            List<List<TextLine>> pages = TextLayout.Paginate(Paragraphs);
            List<TextLine> kept = pages.Skip(index).Take(count).SelectMany(page => page).ToList();
            Document part = new Document();
            foreach (IGrouping<Paragraph, TextLine> lines in kept.GroupBy(line => line.Paragraph))
            {
                TextLine first = lines.First();
                TextLine last = lines.Last();
                string text = first.Paragraph.Text.Substring(first.Start, last.Start + last.Length - first.Start);
                // A line break ending the last line kept would start a line that was not kept.
                if (!last.IsLastOfParagraph && text.EndsWith("\n"))
                {
                    text = text.Substring(0, text.Length - 1);
                }
                part.Paragraphs.Add(new Paragraph(text));
            }
            return part;
        }

        public void Save(string fileName, SaveFormat saveFormat)
        {
            TextLayout.WritePdf(TextLayout.Paginate(Paragraphs), fileName);
        }
    }
}
