namespace DMSkin.CloudMusic.Model
{
    /// <summary>
    /// One file of a run, built when a conversion starts and read by the worker: the source
    /// path, the first and last page to convert (1-based, inclusive), the password given for it
    /// (null when none was asked or the dialog was cancelled) and the path returned for its
    /// decrypted copy.
    /// </summary>
    public class PDFToFile
    {
        public string Path { get; set; }
        public int BeginPage { get; set; }
        public int EndPage { get; set; }
        public string pwd { get; set; }
        public string JMPath { get; set; }
    }
}
