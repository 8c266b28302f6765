// Part of the stand-in for the paid Aspose.Pdf library: the image compression of
// Document.OptimizeResources. Each image of the pages written is re-encoded as a JPEG with
// System.Drawing's encoder and kept only where that makes it smaller; PDFsharp decodes the
// stored pixels.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using PdfSharp.Pdf;

namespace Aspose.Pdf
{
    internal static class ImageCompressor
    {
        /// <summary>
        /// Re-encodes the images of the pages, and of the forms drawn on them, at the given JPEG
        /// quality (1 to 100). An image shared by several pages is re-encoded once.
        /// </summary>
        internal static void Compress(PdfDocument document, int quality)
        {
            HashSet<PdfDictionary> done = new HashSet<PdfDictionary>();
            foreach (PdfPage page in document.Pages)
            {
                Compress(page.Resources, quality, done);
            }
        }

        private static void Compress(PdfDictionary resources, int quality, HashSet<PdfDictionary> done)
        {
            PdfDictionary objects = resources == null ? null : resources.Elements.GetDictionary("/XObject");
            if (objects == null)
            {
                return;
            }
            foreach (string key in objects.Elements.Keys)
            {
                PdfDictionary item = objects.Elements.GetDictionary(key);
                if (item == null || item.Stream == null || !done.Add(item))
                {
                    continue;
                }
                if (item.Elements.GetName("/Subtype") == "/Form")
                {
                    Compress(item.Elements.GetDictionary("/Resources"), quality, done);
                }
                else if (item.Elements.GetName("/Subtype") == "/Image")
                {
                    CompressImage(item, quality);
                }
            }
        }

        /// <summary>
        /// Puts a JPEG in place of the image's stream where it is smaller. Left as they are: images
        /// with a mask or a Decode array, images of other colour spaces than DeviceRGB and
        /// DeviceGray or of other than 8 bits, and images whose stream holds too few pixels.
        /// </summary>
        private static void CompressImage(PdfDictionary image, int quality)
        {
            string space = image.Elements["/ColorSpace"] is PdfName name ? name.Value : "";
            if (image.Elements.ContainsKey("/SMask") || image.Elements.ContainsKey("/Mask") || image.Elements.ContainsKey("/Decode")
                || (space != "/DeviceRGB" && space != "/DeviceGray") || image.Elements.GetInteger("/BitsPerComponent") != 8)
            {
                return;
            }
            PdfItem filter = image.Elements["/Filter"];
            if (filter is PdfArray filters && filters.Elements.Count == 1)
            {
                filter = filters.Elements[0];
            }
            Bitmap bitmap = filter is PdfName jpeg && jpeg.Value == "/DCTDecode"
                ? new Bitmap(new MemoryStream(image.Stream.Value))
                : FromPixels(image.Stream.UnfilteredValue, image.Elements.GetInteger("/Width"), image.Elements.GetInteger("/Height"), space == "/DeviceRGB" ? 3 : 1);
            if (bitmap == null)
            {
                return;
            }
            byte[] encoded;
            using (bitmap)
            using (MemoryStream stream = new MemoryStream())
            {
                EncoderParameters parameters = new EncoderParameters(1);
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                bitmap.Save(stream, ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == ImageFormat.Jpeg.Guid), parameters);
                encoded = stream.ToArray();
            }
            if (encoded.Length >= image.Stream.Value.Length)
            {
                return;
            }
            // System.Drawing writes every JPEG in colour, grey pictures too.
            image.Stream.Value = encoded;
            image.Elements.SetName("/Filter", "/DCTDecode");
            image.Elements.SetName("/ColorSpace", "/DeviceRGB");
            image.Elements.Remove("/DecodeParms");
        }

        /// <summary>
        /// A bitmap of 8-bit RGB or grey pixels, row by row; null if there are too few.
        /// </summary>
        private static Bitmap FromPixels(byte[] pixels, int width, int height, int components)
        {
            if (pixels == null || width <= 0 || height <= 0 || pixels.Length < width * height * components)
            {
                return null;
            }
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            byte[] row = new byte[width * 3];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int pixel = (y * width + x) * components;
                    // Bitmap rows hold blue, green, red.
                    row[x * 3] = pixels[pixel + components - 1];
                    row[x * 3 + 1] = pixels[pixel + components / 2];
                    row[x * 3 + 2] = pixels[pixel];
                }
                Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
            }
            bitmap.UnlockBits(data);
            return bitmap;
        }
    }
}
