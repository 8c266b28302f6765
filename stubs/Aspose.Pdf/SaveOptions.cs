// Stands in for Aspose.Pdf.SaveFormat, UnifiedSaveOptions and DocSaveOptions of the paid library,
// with only the members CALNOLOR calls. Recognition mode and Word format are plain stand-ins:
// they are kept but every Word save writes the same text-only file (see Document.Save).
namespace Aspose.Pdf
{
    /// <summary>
    /// The formats Document.Save(string, SaveFormat) writes.
    /// </summary>
    public enum SaveFormat
    {
        Html,
        Excel,
        Pptx
    }

    /// <summary>
    /// Options shared by the conversions; only the progress callback is offered.
    /// </summary>
    public class UnifiedSaveOptions
    {
        public delegate void ConversionProgressEventHandler(ProgressEventHandlerInfo eventInfo);

        public enum ProgressEventType
        {
            TotalProgress
        }

        /// <summary>
        /// One progress report: its kind and its value, 0 to 100.
        /// </summary>
        public class ProgressEventHandlerInfo
        {
            internal ProgressEventHandlerInfo(ProgressEventType eventType, int value)
            {
                EventType = eventType;
                Value = value;
            }

            public ProgressEventType EventType { get; private set; }
            public int Value { get; private set; }
        }

        /// <summary>
        /// Called during the save with its progress; may be null.
        /// </summary>
        public ConversionProgressEventHandler CustomProgressHandler { get; set; }
    }

    /// <summary>
    /// Options of the Word save.
    /// </summary>
    public class DocSaveOptions : UnifiedSaveOptions
    {
        public enum RecognitionMode
        {
            Textbox,
            Flow
        }

        public enum DocFormat
        {
            Doc,
            DocX
        }

        public RecognitionMode Mode { get; set; }
        public DocFormat Format { get; set; }
    }
}
