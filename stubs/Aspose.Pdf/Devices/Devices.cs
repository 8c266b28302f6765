// Stands in for Aspose.Pdf.Devices.Resolution, JpegDevice, ImageDevice, PngDevice, GifDevice,
// BmpDevice and EmfDevice of the paid library, with only the members CALNOLOR calls. Page
// rendering is a plain stand-in: no served package renders PDF pages on .NET Framework, so a page
// comes out as a blank white image of its size at the given resolution, in the device's format
// (System.Drawing).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Aspose.Pdf.Devices
{
    /// <summary>
    /// Dots per inch.
    /// </summary>
    public class Resolution
    {
        public Resolution(int value)
        {
            Value = value;
        }

        internal int Value { get; private set; }
    }

    /// <summary>
    /// Writes a page as a JPEG image.
    /// </summary>
    public class JpegDevice
    {
        private readonly Resolution resolution;
        private readonly int quality;

        /// <summary>
        /// quality: JPEG quality, 0 to 100.
        /// </summary>
        public JpegDevice(Resolution resolution, int quality)
        {
            this.resolution = resolution;
            this.quality = quality;
        }

        /// <summary>
        /// Plain stand-in: writes a blank white image of the page's size.
        /// </summary>
        public void Process(Page page, Stream output)
        {
            using (Bitmap image = Blank.Of(page, resolution))
            {
                ImageCodecInfo jpeg = ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == ImageFormat.Jpeg.Guid);
                using (EncoderParameters parameters = new EncoderParameters(1))
                {
                    parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                    image.Save(output, jpeg, parameters);
                }
            }
        }
    }

    /// <summary>
    /// Writes a page as an image in one System.Drawing format.
    /// </summary>
    public abstract class ImageDevice
    {
        private readonly Resolution resolution;
        private readonly ImageFormat format;

        protected ImageDevice(Resolution resolution, ImageFormat format)
        {
            this.resolution = resolution;
            this.format = format;
        }

        /// <summary>
        /// Plain stand-in: writes a blank white image of the page's size.
        /// </summary>
        public void Process(Page page, Stream output)
        {
            using (Bitmap image = Blank.Of(page, resolution))
            {
                image.Save(output, format);
            }
        }
    }

    /// <summary>
    /// Writes a page as a PNG image.
    /// </summary>
    public class PngDevice : ImageDevice
    {
        public PngDevice(Resolution resolution) : base(resolution, ImageFormat.Png)
        {
        }
    }

    /// <summary>
    /// Writes a page as a GIF image.
    /// </summary>
    public class GifDevice : ImageDevice
    {
        public GifDevice(Resolution resolution) : base(resolution, ImageFormat.Gif)
        {
        }
    }

    /// <summary>
    /// Writes a page as a BMP image.
    /// </summary>
    public class BmpDevice : ImageDevice
    {
        public BmpDevice(Resolution resolution) : base(resolution, ImageFormat.Bmp)
        {
        }
    }

    /// <summary>
    /// Writes a page as an EMF metafile.
    /// </summary>
    public class EmfDevice
    {
        /// <summary>
        /// A metafile is drawn in inches, so the resolution is not used.
        /// </summary>
        public EmfDevice(Resolution resolution)
        {
        }

        /// <summary>
        /// Plain stand-in: records a blank white page of the page's size, in inches, into the
        /// stream (GDI+ has no EMF encoder, so a metafile is recorded). Under Mono, libgdiplus
        /// records no metafile, so nothing is written there.
        /// </summary>
        public void Process(Page page, Stream output)
        {
            using (Bitmap reference = new Bitmap(1, 1))
            using (Graphics referenceGraphics = Graphics.FromImage(reference))
            {
                RectangleF frame = new RectangleF(0, 0, (float)(page.Size.Width / 72), (float)(page.Size.Height / 72));
                IntPtr hdc = referenceGraphics.GetHdc();
                try
                {
                    using (Metafile metafile = new Metafile(output, hdc, frame, MetafileFrameUnit.Inch, EmfType.EmfOnly))
                    using (Graphics graphics = Graphics.FromImage(metafile))
                    {
                        graphics.Clear(Color.White);
                    }
                }
                finally
                {
                    referenceGraphics.ReleaseHdc(hdc);
                }
            }
        }
    }

    internal static class Blank
    {
        /// <summary>
        /// A white bitmap of the page's size in points at the resolution, e.g. an A4 page at 300
        /// dpi is 2481 by 3508 pixels.
        /// </summary>
        internal static Bitmap Of(Page page, Resolution resolution)
        {
            int width = (int)System.Math.Round(page.Size.Width * resolution.Value / 72);
            int height = (int)System.Math.Round(page.Size.Height * resolution.Value / 72);
            Bitmap image = new Bitmap(width, height);
            image.SetResolution(resolution.Value, resolution.Value);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.White);
            }
            return image;
        }
    }
}
