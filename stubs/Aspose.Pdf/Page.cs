// Stands in for Aspose.Pdf.Page, Resources, XImage, Paragraphs and Image of the paid library,
// with only the members CALNOLOR calls. PDFsharp copies pages and draws added images; PdfPig
// reads a page's images.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using UglyToad.PdfPig.Content;
using SharpImage = PdfSharp.Drawing.XImage;

namespace Aspose.Pdf
{
    /// <summary>
    /// A page of a document: a page of an opened file (Source) or a new blank page (no Source),
    /// plus the images added to it, which are drawn when the document is saved.
    /// </summary>
    public class Page
    {
        private readonly Document owner;
        private readonly List<Image> images;

        internal Page(Document owner, PdfSharp.Pdf.PdfPage source) : this(owner, source, new List<Image>())
        {
        }

        private Page(Document owner, PdfSharp.Pdf.PdfPage source, List<Image> images)
        {
            this.owner = owner;
            this.images = images;
            Source = source;
            Paragraphs = new Paragraphs(this);
            Resources = new Resources(this);
        }

        /// <summary>
        /// The images to draw on this page.
        /// </summary>
        public Paragraphs Paragraphs { get; private set; }

        /// <summary>
        /// The images already on this page.
        /// </summary>
        public Resources Resources { get; private set; }

        /// <summary>
        /// The page of an opened file (opened for import) that this page shows, or null.
        /// </summary>
        internal PdfSharp.Pdf.PdfPage Source { get; private set; }

        /// <summary>
        /// The page's size in points: the source page's, or A4 for a new page.
        /// </summary>
        internal XSize Size
        {
            get
            {
                return Source != null ? new XSize(Source.Width.Point, Source.Height.Point) : PdfSharp.PageSizeConverter.ToSize(PdfSharp.PageSize.A4);
            }
        }

        internal Document Owner
        {
            get
            {
                return owner;
            }
        }

        internal Page CopyTo(Document target)
        {
            return new Page(target, Source, new List<Image>(images));
        }

        internal void Add(Image image)
        {
            images.Add(image);
            owner.Forget();
        }

        /// <summary>
        /// Draws the added images on the page built for this one, each at the top left in its own
        /// size in points; the page takes the size of the largest.
        /// </summary>
        internal void DrawImages(PdfSharp.Pdf.PdfPage page)
        {
            if (images.Count == 0)
            {
                return;
            }
            List<SharpImage> loaded = images.Select(image => Load(image.File)).ToList();
            page.Width = XUnit.FromPoint(loaded.Max(image => image.PointWidth));
            page.Height = XUnit.FromPoint(loaded.Max(image => image.PointHeight));
            using (XGraphics graphics = XGraphics.FromPdfPage(page))
            {
                foreach (SharpImage image in loaded)
                {
                    graphics.DrawImage(image, 0, 0, image.PointWidth, image.PointHeight);
                }
            }
        }

        /// <summary>
        /// Reads an image file for PDFsharp, which reads no GIF: a GIF is handed over as PNG.
        /// </summary>
        private static SharpImage Load(string file)
        {
            if (!Path.GetExtension(file).Equals(".gif", System.StringComparison.OrdinalIgnoreCase))
            {
                return SharpImage.FromFile(file);
            }
            MemoryStream png = new MemoryStream();
            using (System.Drawing.Image gif = System.Drawing.Image.FromFile(file))
            {
                gif.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            }
            png.Position = 0;
            return SharpImage.FromStream(png);
        }
    }

    /// <summary>
    /// What is placed on a page; only images are offered.
    /// </summary>
    public class Paragraphs
    {
        private readonly Page page;

        internal Paragraphs(Page page)
        {
            this.page = page;
        }

        /// <summary>
        /// Adds an image, drawn on the page when the document is saved (JPEG, PNG, BMP or GIF).
        /// </summary>
        public void Add(Image image)
        {
            page.Add(image);
        }
    }

    /// <summary>
    /// An image file to place on a page.
    /// </summary>
    public class Image
    {
        public string File { get; set; }
    }

    /// <summary>
    /// The resources of a page; only its images are offered.
    /// </summary>
    public class Resources
    {
        private readonly Page page;

        internal Resources(Page page)
        {
            this.page = page;
        }

        /// <summary>
        /// The images drawn on the page, as PdfPig finds them.
        /// </summary>
        public IEnumerable<XImage> Images
        {
            get
            {
                UglyToad.PdfPig.PdfDocument reader = page.Owner.Reader();
                return reader.GetPage(page.Owner.Pages.Number(page)).GetImages().Select(image => new XImage(image)).ToList();
            }
        }
    }

    /// <summary>
    /// An image found on a page.
    /// </summary>
    public class XImage
    {
        private readonly byte[] data;

        /// <summary>
        /// Keeps the image as PNG where PdfPig can decode it, otherwise as its stored bytes, which
        /// for a JPEG image (DCTDecode) are the JPEG file itself.
        /// </summary>
        internal XImage(IPdfImage image)
        {
            if (!image.TryGetPng(out data))
            {
                data = image.RawMemory.ToArray();
            }
        }

        /// <summary>
        /// Writes the image in the given format, through System.Drawing.
        /// </summary>
        public void Save(Stream stream, System.Drawing.Imaging.ImageFormat format)
        {
            using (MemoryStream input = new MemoryStream(data))
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(input))
            {
                image.Save(stream, format);
            }
        }
    }
}
