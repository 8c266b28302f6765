// Stands in for Aspose.Pdf.Facades.PdfFileInfo of the paid library, with only the members
// CALNOLOR calls. PDFsharp tells whether the file asks for a password.
using System;
using PdfSharp.Pdf.IO;

namespace Aspose.Pdf.Facades
{
    /// <summary>
    /// Facts about a PDF file; only whether it needs a password is offered.
    /// </summary>
    public class PdfFileInfo : IDisposable
    {
        /// <summary>
        /// None for a file that opens without a password (including one with only an owner
        /// password), User for one that asks for a password. Read after BindPdf.
        /// </summary>
        public PasswordType PasswordType { get; private set; }

        /// <summary>
        /// Reads the file; a file that is not a PDF throws.
        /// </summary>
        public void BindPdf(string srcFile)
        {
            bool asked = false;
            try
            {
                PdfReader.Open(srcFile, PdfDocumentOpenMode.Import, args =>
                {
                    asked = true;
                    args.Abort = true;
                });
            }
            catch (PdfReaderException) when (asked)
            {
            }
            PasswordType = asked ? PasswordType.User : PasswordType.None;
        }

        /// <summary>
        /// Nothing is held open.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
