/*
 * Holds the current support and saves its two flags as a "Lager" element.
 */
using System.Xml.Linq;
using Util;

namespace DataModel
{
    public class GeometryBase : Model, IOblatoSaveElement
    {
        private Lager mCurrentLager = new Lager();
        public Lager CurrentLager
        {
            get { return mCurrentLager; }
            set
            {
                if (mCurrentLager != value)
                {
                    mCurrentLager = value;
                    OnPropertyChanged("CurrentLager", value);
                }
            }
        }

        public XElement SerializeToXML()
        {
            // bool.ToString writes "True" or "False", which bool.Parse reads back regardless of
            // case.
            return new XElement("Lager",
                new XElement("Dx", mCurrentLager.Dx.ToString()),
                new XElement("Dz", mCurrentLager.Dz.ToString())
                );
        }

        /// <summary>
        /// Writes into the existing Lager instead of replacing it, so no CurrentLager notification
        /// is raised; the Lager raises Dx and Dz itself.
        /// </summary>
        public void DeserializeFromXML(XElement root)
        {
            CurrentLager.Dx = bool.Parse(root.Element("Dx").Value);
            CurrentLager.Dz = bool.Parse(root.Element("Dz").Value);
        }
    }
}
