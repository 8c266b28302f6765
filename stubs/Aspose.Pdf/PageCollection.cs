// Stands in for Aspose.Pdf.PageCollection (Document.Pages) of the paid library, with only the
// members CALNOLOR calls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aspose.Pdf.Text;

namespace Aspose.Pdf
{
    /// <summary>
    /// The pages of a document, numbered from 1.
    /// </summary>
    public class PageCollection : IEnumerable<Page>
    {
        private readonly Document owner;
        private readonly List<Page> pages = new List<Page>();

        internal PageCollection(Document owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The page numbered index, from 1 to Count.
        /// </summary>
        public Page this[int index]
        {
            get
            {
                return pages[index - 1];
            }
        }

        public int Count
        {
            get
            {
                return pages.Count;
            }
        }

        /// <summary>
        /// Adds a new blank page at the end and returns it.
        /// </summary>
        public Page Add()
        {
            return Append(new Page(owner, null));
        }

        /// <summary>
        /// Adds a copy of a page, usually of another document, at the end and returns the copy.
        /// </summary>
        public Page Add(Page page)
        {
            return Append(page.CopyTo(owner));
        }

        /// <summary>
        /// Puts the text of all pages into the absorber (see TextAbsorber.Text).
        /// </summary>
        public void Accept(TextAbsorber visitor)
        {
            visitor.Text = string.Join(System.Environment.NewLine, owner.PageLines(null).SelectMany(lines => lines));
        }

        /// <summary>
        /// The number of a page of this collection, from 1.
        /// </summary>
        internal int Number(Page page)
        {
            return pages.IndexOf(page) + 1;
        }

        internal Page Append(Page page)
        {
            pages.Add(page);
            owner.Forget();
            return page;
        }

        public IEnumerator<Page> GetEnumerator()
        {
            return pages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
