using System.Windows;
using System.Xml.Linq;
using NLog;
using Util;
using static Util.ExtensionMethods;

namespace DataModel
{
    // < summary >

    // A load on an edge

    // </ summary >

    public class Linienlast : Last, IOblatoSaveElement
    {

        /// <summary>
        /// Id of the loaded edge, kept beside the reference so it can be restored from XML before
        /// the edge object is resolved.
        /// </summary>
        private int mEdgeID;
        private EdgeModel mEdge;
        private Richtungsbezug _richtungsbezugsTyp;

        public int EdgeID
        {
            get { return mEdgeID; }
            set
            {
                if (mEdgeID != value)
                {
                    mEdgeID = value;
                    OnPropertyChanged("EdgeID");
                }
            }
        }

        // < summary >

        // The edge that has the load associated with it

        // </ summary >

        public EdgeModel Edge
        {
            get { return mEdge; }
            set
            {
                if (mEdge != value)
                {
                    mEdge = value;
                    OnPropertyChanged("Edge", value);

                    if (mEdge != null)
                    {
                        EdgeID = mEdge.ID;
                    }
                }
            }
        }

        public Richtungsbezug RichtungsbezugsTyp
        {
            get
            {
                return _richtungsbezugsTyp;
            }
            set
            {
                _richtungsbezugsTyp = value;
            }
        }

        /// <summary>
        /// A new line load starts on the first registered edge, or on no edge (null) when none
        /// exists yet.
        /// </summary>
        public Linienlast()
        {
            Edge = EdgeModel.GetFirstEdge();
        }

        /// <summary>
        /// Writes the ID of the referenced edge rather than EdgeID, so Edge must be set here; a
        /// load with a null Edge cannot be serialized.
        /// </summary>
        public XElement SerializeToXML() {
            XElement root = new XElement("Linienlast", base.SerializeToXML(),
                new XElement("LinienID", mEdge.ID));

            return root;
        }   // end of SerializeToXML

        /// <summary>
        /// Only EdgeID is restored here; the Edge reference stays at whatever the constructor
        /// picked until something resolves the ID.
        /// </summary>
        public void DeserializeFromXML(XElement root) {
            // Read edge id first before deserializing the base class. Otherwise the undo redo functionality doesn't work properly.

            EdgeID = int.Parse(root.Element("LinienID").Value);
            base.DeserializeFromXML(root.Element("Last"));
        }   // end of DeserializeFromXML

        /// <summary>
        /// Clears the edge reference after the ID is overwritten; Edge = null does not touch
        /// EdgeID.
        /// </summary>
        internal void Delete() {
            EdgeID = -1;
            Edge = null;
           
        }
    }   // end of Linienlast
}
