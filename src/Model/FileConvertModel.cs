/*
 * Bindable row record for the conversion lists. There are ten backing fields, each exposed through
 * a property whose setter stores the value and then raises PropertyChanged with that property's
 * name. Nothing validates or converts values, so text markers such as "失败" or "有密码" go into the
 * same string fields that normally hold numbers.
 */
using System.ComponentModel;

namespace DMSkin.CloudMusic.Model
{
    /// <summary>
    /// One row of a page's file list (PdfToFile, PDFMerge): the row number, the source file, its
    /// page count ("有密码" while the file is locked), the chosen pages ("全部" or "start-end"), the
    /// progress (0 to 100) with its label, the output file and folder, and whether the row's
    /// buttons are enabled. Workers set these from their own threads; each setter raises
    /// PropertyChanged so the bound list follows.
    /// </summary>
    public class FileConvertModel : INotifyPropertyChanged
    {
        private int _code;
        private string _path;
        private string _names;
        private string _pages;
        private string _pagetext;
        private int _process;
        private string _percentage;
        private string _openfile;
        private string _opencatalog;
        private bool _isDeleted;

        /// <summary>
        /// Code is the 1-based position in the list; the pages renumber every row after a removal,
        /// so it stays 1..n.
        /// </summary>
        public int Code
        {
            get
            {
                return _code;
            }
            set
            {
                _code = value;
                OnPropertyChanged("Code");
            }
        }

        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
                OnPropertyChanged("Path");
            }
        }

        public string Names
        {
            get
            {
                return _names;
            }
            set
            {
                _names = value;
                OnPropertyChanged("Names");
            }
        }

        /// <summary>
        /// Pages is text. The pages later parse it with int.Parse, which throws on the locked-file
        /// marker.
        /// </summary>
        public string Pages
        {
            get
            {
                return _pages;
            }
            set
            {
                _pages = value;
                OnPropertyChanged("Pages");
            }
        }

        public string Pagetext
        {
            get
            {
                return _pagetext;
            }
            set
            {
                _pagetext = value;
                OnPropertyChanged("Pagetext");
            }
        }

        /// <summary>
        /// Process is the progress bar value. The PDF tools move it through 0, 1, 50, 80 and 100;
        /// FileToPDF uses 0, 1 and 100.
        /// </summary>
        public int Process
        {
            get
            {
                return _process;
            }
            set
            {
                _process = value;
                OnPropertyChanged("Process");
            }
        }

        /// <summary>
        /// Percentage is set separately from Process, so the two can disagree: on failure Process
        /// is 0 while this reads "失败".
        /// </summary>
        public string Percentage
        {
            get
            {
                return _percentage;
            }
            set
            {
                _percentage = value;
                OnPropertyChanged("Percentage");
            }
        }

        /// <summary>
        /// Openfile can name a folder: split and image-extract runs store their output folder here
        /// as well as in Opencatalog.
        /// </summary>
        public string Openfile
        {
            get
            {
                return _openfile;
            }
            set
            {
                _openfile = value;
                OnPropertyChanged("Openfile");
            }
        }

        public string Opencatalog
        {
            get
            {
                return _opencatalog;
            }
            set
            {
                _opencatalog = value;
                OnPropertyChanged("Opencatalog");
            }
        }

        /// <summary>
        /// The pages set this to false on every row when a run starts, and back to true as each row
        /// finishes, fails or is skipped.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                return _isDeleted;
            }
            set
            {
                _isDeleted = value;
                OnPropertyChanged("IsDeleted");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Setters raise the event even when the value is unchanged. The name passed in must match
        /// the property name exactly, or bound controls miss the update.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // Copying the event to a local means a handler removed on another thread between the
            // null check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
