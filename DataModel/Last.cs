using System.Xml.Linq;
using Util;
using System.Windows;
using System.Globalization;

namespace DataModel
{
    /// <summary>
    /// Base for point and line loads: two load components and their XML form.
    /// </summary>
    public class Last : Model, IOblatoSaveElement {
        // < summary >
        // Load in x - direction
        // </ summary >
        private double mDx;


        public double Dx
        {
            get { return mDx; }
            set
            {
                // Exact comparison so only real changes raise PropertyChanged; both components
                // default to 0.
                if (mDx != value)
                {
                    mDx = value;
                    OnPropertyChanged("Dx", value);
                }
            }
        }

        // < summary >
        // Load in z - direction
        // </ summary >
        private double mDz;

        public double Dz
        {
            get { return mDz; }
            set
            {
                if (mDz != value)
                {
                    mDz = value;
                    OnPropertyChanged("Dz", value);
                }
            }
        }


        // < summary >
        // Indicates whether any load was specified
        // </ summary >
        public bool HasLoad
        {
            get
            {
                // A load counts as present when either component is nonzero; -0.0 compares equal
                // to 0 and so counts as no load.
                return (mDx != 0 || mDz != 0);
            }
        }

        // < summary >
        // Resets all load settings
        // </ summary >
        public void Reset()
        {
            // Writes the fields directly, so no PropertyChanged is raised for the reset.
            mDx = 0;
            mDz = 0;
        }

        /// <summary>
        /// Element names stay "Dw" for Dx and "Ru" for Dz; they must match DeserializeFromXML and
        /// existing files.
        /// </summary>
        public XElement SerializeToXML() {
            return new XElement("Last",
                new XElement("Dw", (mDx).ToString(CultureInfo.InvariantCulture)),
                new XElement("Ru", (mDz).ToString(CultureInfo.InvariantCulture)));
        }   // end of SerializeToXML

        public void DeserializeFromXML(XElement root) {
            // Written and parsed with the invariant culture, so a file reads back under any
            // program culture.
            Dx = double.Parse(root.Element("Dw").Value, CultureInfo.InvariantCulture);
            Dz = double.Parse(root.Element("Ru").Value, CultureInfo.InvariantCulture);
        }    // end of DeserializeFromXML
    }   // end of Last

}   // end of namespace
