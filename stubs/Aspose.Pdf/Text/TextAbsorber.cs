// Stands in for Aspose.Pdf.Text.TextAbsorber of the paid library, with only the members CALNOLOR
// calls. The text comes from PdfPig (see Document.PageLines).
namespace Aspose.Pdf.Text
{
    /// <summary>
    /// Collects the text of the pages it is accepted on (PageCollection.Accept).
    /// </summary>
    public class TextAbsorber
    {
        public TextAbsorber()
        {
            Text = "";
        }

        /// <summary>
        /// The text of the pages, a line of the page to a line, lines joined with
        /// Environment.NewLine.
        /// </summary>
        public string Text { get; internal set; }
    }
}
