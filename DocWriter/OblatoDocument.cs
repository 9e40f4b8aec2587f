/*
 * Holds the report's print settings in one lazily created instance: which chapters and extras to
 * include, and the start number and prefix for page numbering. Every setter stores its value and
 * raises a change notification through ModelBase, so bound views follow each change. Reset sets
 * the defaults; the private constructor runs it, and DeserializeFromXML runs it before reading, so
 * absent elements keep their defaults. SerializeToXML writes the same fields back under the
 * element names the reader expects.
 */
using DataModel;
using System.Xml.Linq;
using Util.PropertyChanged;

namespace DocWriter
{
    /// <summary>
    /// Enthält Angaben zur Erstellung des Dokuments.
    /// </summary>
    public class OblatoDocument : ModelBase, IOblatoSaveElement
    {
        #region Instanz

        /// <summary>
        /// Backing field of Current; it stays null until Current is first read.
        /// </summary>
        private static OblatoDocument currentDocument;

        #endregion Instanz
        
        #region ctor

        /// <summary>
        /// Private, so Current is the only way to get an instance; because Reset runs here, a new
        /// instance starts with defaults and raises one notification per property.
        /// </summary>
        private OblatoDocument()
        {
            Reset();
        }

        #endregion ctor

        public static OblatoDocument Current
        {
            get
            {
                // Created on first access; every later access returns the same object.
                if (currentDocument == null)
                {
                    currentDocument = new OblatoDocument();
                }
                return currentDocument;
            }
        }

        #region Angaben zum Druck

        /// <summary>
        /// Backing fields are written only through their properties in this class, so every change,
        /// including those made by Reset and by deserialization, is announced.
        /// </summary>
        private bool mPrintToc;
        /// <summary>
        /// Gibt an, ob Oblato ein Inhaltsverzeichnis drucken soll.
        /// </summary>
        public bool PrintToc
        {
            get { return mPrintToc; }
            set
            {
                // The notification is raised on every assignment, even when the value does not
                // change.
                mPrintToc = value;
                OnPropertyChanged("PrintToc");
            }
        }

        private bool mPrintGeometry;
        /// <summary>
        /// Gibt an, ob Oblato die Geometrie der Scheibe drucken soll.
        /// </summary>
        public bool PrintGeometry
        {
            get { return mPrintGeometry; }
            set
            {
                mPrintGeometry = value;
                OnPropertyChanged("PrintGeometry");
            }
        }

        private bool mPrintInputImage;
        /// <summary>
        /// Gibt dabei an, ob zudem das Inputbild gedruckt werden soll.
        /// </summary>
        public bool PrintInputImage
        {
            get { return mPrintInputImage; }
            set
            {
                mPrintInputImage = value;
                OnPropertyChanged("PrintInputImage");
            }
        }

        private bool mPrintAllTriangleElements;
        /// <summary>
        /// Gibt dabei an, ob die Geometrie der Scheibe alle Dreieckselemente beinhalten soll.
        /// </summary>
        public bool PrintAllTriangleElements
        {
            get { return mPrintAllTriangleElements; }
            set
            {
                mPrintAllTriangleElements = value;
                OnPropertyChanged("PrintAllTriangleElements");
            }
        }

        private bool mPrintLoads;
        /// <summary>
        /// Gibt an, ob Oblato die Lasten der Scheibe drucken soll.
        /// </summary>
        public bool PrintLoads
        {
            get { return mPrintLoads; }
            set
            {
                mPrintLoads = value;
                OnPropertyChanged("PrintLoads");
            }
        }

        private bool mPrintLoadImages;
        /// <summary>
        /// Gibt dabei an, ob zudem die Lastfallbilder gedruckt werden sollen.
        /// </summary>
        public bool PrintLoadImages
        {
            get { return mPrintLoadImages; }
            set
            {
                mPrintLoadImages = value;
                OnPropertyChanged("PrintLoadImages");
            }
        }

        private bool mPrintResults;
        /// <summary>
        /// Gibt an, ob Oblato die Ergebnisse der Scheibe drucken soll.
        /// </summary>
        public bool PrintResults
        {
            get { return mPrintResults; }
            set
            {
                mPrintResults = value;
                OnPropertyChanged("PrintResults");
            }
        }

        private bool mPrintReactions;
        /// <summary>
        /// Gibt dabei an, ob zudem die Auflagerreaktionen gedruckt werden soll.
        /// </summary>
        public bool PrintReactions
        {
            get { return mPrintReactions; }
            set
            {
                mPrintReactions = value;
                OnPropertyChanged("PrintReactions");
            }
        }

        private bool mPrintEdgegraphs;
        /// <summary>
        /// Gibt dabei an, ob die Linienauswertung gedruckt werden soll
        /// </summary>
        public bool PrintEdgegraphs
        {
            get { return mPrintEdgegraphs; }
            set
            {
                mPrintEdgegraphs = value;
                OnPropertyChanged("PrintEdgegraphs");
            }
        }

        private bool mPrintBeamgraphs;
        /// <summary>
        /// Gibt dabei an, ob die Balkenauswertung gedruckt werden soll
        /// </summary>
        public bool PrintBeamgraphs
        {
            get { return mPrintBeamgraphs; }
            set
            {
                mPrintBeamgraphs = value;
                OnPropertyChanged("PrintBeamgraphs");
            }
        }

        private bool mPrintDetailedResults;
        /// <summary>
        /// Gibt dabei an, ob die detailierte Ergebnisausgabe gedruckt werden soll
        /// </summary>
        public bool PrintDetailedResults
        {
            get { return mPrintDetailedResults; }
            set
            {
                mPrintDetailedResults = value;
                OnPropertyChanged("PrintDetailedResults");
            }
        }

        /// <summary>
        /// No range check is made, so any int, zero or negative included, is accepted.
        /// </summary>
        private int mStartpageNumber;
        /// <summary>
        /// Gibt die Startseitennummer für die Paginierung an.
        /// </summary>
        public int StartpageNumber
        {
            get { return mStartpageNumber; }
            set
            {
                mStartpageNumber = value;
                OnPropertyChanged("StartpageNumber");
            }
        }

        private string mPagenumberPrefix;
        /// <summary>
        /// Gibt den prefix für die Paginierung an.
        /// </summary>
        public string PagenumberPrefix
        {
            get { return mPagenumberPrefix; }
            set
            {
                mPagenumberPrefix = value;
                OnPropertyChanged("PagenumberPrefix");
            }
        }

        #endregion Paginierung

        #region Interface Methen

        /// <summary>
        /// Defaults print everything except the full triangle list and the detailed results, with
        /// page numbering starting at 1 and no prefix.
        /// </summary>
        public void Reset()
        {
            this.PagenumberPrefix = "";
            this.StartpageNumber = 1;
            this.PrintToc = true;
            this.PrintGeometry = true;
            this.PrintInputImage = true;
            this.PrintAllTriangleElements = false;
            this.PrintLoads = true;
            this.PrintLoadImages = true;
            this.PrintResults = true;
            this.PrintReactions = true;
            this.PrintEdgegraphs = true;
            this.PrintBeamgraphs = true;
            this.PrintDetailedResults = false;
        }

        /// <summary>
        /// Running Reset first makes this an overwrite, not a merge: settings missing from root
        /// fall back to defaults instead of keeping their earlier values. Values are read from
        /// direct children of root, and the root's own name is not checked.
        /// </summary>
        public void DeserializeFromXML(XElement root)
        {
            Reset();
            // Each element is optional and checked for null before reading, so an empty root
            // yields exactly the Reset defaults.
            if (root.Element("PagenumberPrefix") != null)
            {
                // The prefix is taken as the element's text without trimming.
                this.PagenumberPrefix = root.Element("PagenumberPrefix").Value;
            }
            if (root.Element("StartpageNumber") != null)
            {
                // int.Parse and bool.Parse throw FormatException on malformed text; properties
                // read before that point keep their new values and the rest stay at defaults.
                // bool.Parse ignores case, so "True" and "true" both read as true.
                this.StartpageNumber = int.Parse(root.Element("StartpageNumber").Value);
            }
            if (root.Element("PrintToc") != null)
            {
                this.PrintToc = bool.Parse(root.Element("PrintToc").Value);
            }
            if (root.Element("PrintGeometry") != null)
            {
                this.PrintGeometry = bool.Parse(root.Element("PrintGeometry").Value);
            }
            if (root.Element("PrintInputImage") != null)
            {
                this.PrintInputImage = bool.Parse(root.Element("PrintInputImage").Value);
            }
            // The XML element is named PrintAllElements while the property is
            // PrintAllTriangleElements; SerializeToXML uses the same element name, so both places
            // must change together.
            if (root.Element("PrintAllElements") != null)
            {
                this.PrintAllTriangleElements = bool.Parse(root.Element("PrintAllElements").Value);
            }
            if (root.Element("PrintLoads") != null)
            {
                this.PrintLoads = bool.Parse(root.Element("PrintLoads").Value);
            }
            if (root.Element("PrintLoadImages") != null)
            {
                this.PrintLoadImages = bool.Parse(root.Element("PrintLoadImages").Value);
            }
            if (root.Element("PrintResults") != null)
            {
                this.PrintResults = bool.Parse(root.Element("PrintResults").Value);
            }
            if (root.Element("PrintReactions") != null)
            {
                this.PrintReactions = bool.Parse(root.Element("PrintReactions").Value);
            }
            if (root.Element("PrintEdgegraphs") != null)
            {
                this.PrintEdgegraphs = bool.Parse(root.Element("PrintEdgegraphs").Value);
            }
            if (root.Element("PrintBeamgraphs") != null)
            {
                this.PrintBeamgraphs = bool.Parse(root.Element("PrintBeamgraphs").Value);
            }
            if (root.Element("PrintDetailedResults") != null)
            {
                this.PrintDetailedResults = bool.Parse(root.Element("PrintDetailedResults").Value);
            }
        }

        /// <summary>
        /// Element names match the property names except PrintAllElements, which must match
        /// DeserializeFromXML. Booleans are written as "true" or "false" and the page number as
        /// plain digits, which the Parse calls read back, e.g. StartpageNumber 3 becomes an element
        /// with the text 3.
        /// </summary>
        public XElement SerializeToXML()
        {
            // The root is named PrintDocument; DeserializeFromXML does not check that name.
            return new XElement("PrintDocument",
                new XElement("PagenumberPrefix", this.PagenumberPrefix),
                new XElement("StartpageNumber", this.StartpageNumber),
                new XElement("PrintToc", this.PrintToc),
                new XElement("PrintGeometry", this.PrintGeometry),
                new XElement("PrintInputImage", this.PrintInputImage),
                new XElement("PrintAllElements", this.PrintAllTriangleElements),
                new XElement("PrintLoads", this.PrintLoads),
                new XElement("PrintLoadImages", this.PrintLoadImages),
                new XElement("PrintResults", this.PrintResults),
                new XElement("PrintReactions", this.PrintReactions),
                new XElement("PrintEdgegraphs", this.PrintEdgegraphs),
                new XElement("PrintBeamgraphs", this.PrintBeamgraphs),
                new XElement("PrintDetailedResults", this.PrintDetailedResults)
                );
        }

        #endregion Interface Methen
    }
}
