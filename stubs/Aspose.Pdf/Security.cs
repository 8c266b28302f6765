// Stands in for Aspose.Pdf.PasswordType, Permissions and CryptoAlgorithm of the paid library,
// with only the members CALNOLOR uses.
namespace Aspose.Pdf
{
    /// <summary>
    /// What a file asks for before it opens (PdfFileInfo.PasswordType).
    /// </summary>
    public enum PasswordType
    {
        /// <summary>
        /// The file opens without a password.
        /// </summary>
        None,
        /// <summary>
        /// The file needs a password to open.
        /// </summary>
        User
    }

    /// <summary>
    /// What a user of an encrypted file may do. The callers pass 0 and name no member.
    /// </summary>
    [System.Flags]
    public enum Permissions
    {
    }

    /// <summary>
    /// How Document.Encrypt encrypts.
    /// </summary>
    public enum CryptoAlgorithm
    {
        RC4x128
    }
}
