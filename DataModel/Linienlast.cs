using System;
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
        /// Id of the loaded edge, kept in step with the reference.
        /// </summary>
        private int mEdgeID;
        private EdgeModel mEdge;
        private Richtungsbezug _richtungsbezugsTyp;

        public int EdgeID
        {
            get { return mEdgeID; }
            set
            {
                // The ID of a registered edge moves the load onto that edge; any other number
                // leaves the load as it was.
                EdgeModel edge = EdgeModel.GetEdgeWithID(value);
                if (mEdgeID != value && edge != null)
                {
                    mEdgeID = value;
                    OnPropertyChanged("EdgeID");
                    Edge = edge;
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
        /// Writes the ID of the referenced edge, or the stored EdgeID for a load without an edge.
        /// </summary>
        public XElement SerializeToXML() {
            return new XElement("Linienlast", base.SerializeToXML(),
                new XElement("LinienID", mEdge?.ID ?? mEdgeID),
                new XElement("RichtungsbezugsTyp", _richtungsbezugsTyp.ToString()));
        }   // end of SerializeToXML

        /// <summary>
        /// Setting EdgeID resolves the Edge reference, so the edges must be loaded first. A file
        /// without RichtungsbezugsTyp keeps INDIVIDUELL.
        /// </summary>
        public void DeserializeFromXML(XElement root) {
            // Read edge id first before deserializing the base class. Otherwise the undo redo functionality doesn't work properly.

            EdgeID = int.Parse(root.Element("LinienID").Value);
            if (root.Element("RichtungsbezugsTyp") != null)
            {
                RichtungsbezugsTyp = (Richtungsbezug)Enum.Parse(typeof(Richtungsbezug), root.Element("RichtungsbezugsTyp").Value);
            }
            base.DeserializeFromXML(root.Element("Last"));
        }   // end of DeserializeFromXML

        /// <summary>
        /// Clears the edge reference after the ID is overwritten; Edge = null does not touch
        /// EdgeID.
        /// </summary>
        internal void Delete() {
            mEdgeID = -1;
            Edge = null;
           
        }
    }   // end of Linienlast
}
