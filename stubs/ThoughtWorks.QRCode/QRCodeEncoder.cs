// Stand-in for the ThoughtWorks.QRCode library's QRCodeEncoder (not served by any registry):
// only the members VIPWindow uses, with the encoding itself done by QRCoder.
using System.Drawing;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE
        {
            BYTE
        }

        public enum ERROR_CORRECTION
        {
            M,
            H
        }

        public ENCODE_MODE QRCodeEncodeMode { get; set; }

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }

        /// <summary>
        /// Pixels per module.
        /// </summary>
        public int QRCodeScale { get; set; }

        /// <summary>
        /// Symbol version 1-40; 0 lets the encoder choose the smallest that fits.
        /// </summary>
        public int QRCodeVersion { get; set; }

        public Bitmap Encode(string content, Encoding encoding)
        {
            QRCodeGenerator.ECCLevel level = QRCodeErrorCorrect == ERROR_CORRECTION.H ? QRCodeGenerator.ECCLevel.H : QRCodeGenerator.ECCLevel.M;
            bool utf8 = encoding.CodePage == Encoding.UTF8.CodePage;
            int version = QRCodeVersion == 0 ? -1 : QRCodeVersion;
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, level, utf8, false, QRCodeGenerator.EciMode.Default, version))
            using (QRCoder.QRCode code = new QRCoder.QRCode(data))
            {
                return code.GetGraphic(QRCodeScale);
            }
        }
    }
}
