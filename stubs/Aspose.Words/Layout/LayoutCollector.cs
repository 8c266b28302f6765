// Part of the Aspose.Words stand-in (see Document.cs): page numbers from its own pagination.
using System.Collections.Generic;

namespace Aspose.Words.Layout
{
    public class LayoutCollector
    {
        private readonly Document document;
        private List<List<TextLine>> pages;

        public LayoutCollector(Document doc)
        {
            document = doc;
        }

        /// <summary>
        /// The 1-based page on which the paragraph starts; 0 for a node not in the document.
        /// </summary>
        public int GetStartPageIndex(Node node)
        {
            if (pages == null)
            {
                pages = TextLayout.Paginate(document.Paragraphs);
            }
            for (int i = 0; i < pages.Count; i++)
            {
                if (pages[i].Exists(line => line.Paragraph == node))
                {
                    return i + 1;
                }
            }
            return 0;
        }
    }
}
