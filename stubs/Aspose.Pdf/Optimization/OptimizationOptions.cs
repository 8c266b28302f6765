// Stands in for Aspose.Pdf.Optimization.OptimizationOptions, ImageCompressionOptions and
// ImageEncoding of the paid library, with only the members CALNOLOR sets.
// Document.OptimizeResources reads CompressImages and ImageQuality; Encoding is always JPEG, and
// ResizeImages, MaxResolution and the Remove, Reuse and Link flags are kept but not read.
namespace Aspose.Pdf.Optimization
{
    public enum ImageEncoding
    {
        Jpeg
    }

    public class ImageCompressionOptions
    {
        public ImageEncoding Encoding { get; set; }
        public bool CompressImages { get; set; }
        public bool ResizeImages { get; set; }
        public int MaxResolution { get; set; }
    }

    public class OptimizationOptions
    {
        public OptimizationOptions()
        {
            ImageCompressionOptions = new ImageCompressionOptions();
        }

        public ImageCompressionOptions ImageCompressionOptions { get; private set; }
        public int ImageQuality { get; set; }
        public bool RemoveUnusedStreams { get; set; }
        public bool RemoveUnusedObjects { get; set; }
        public bool AllowReusePageContent { get; set; }
        public bool LinkDuplcateStreams { get; set; }
    }
}
