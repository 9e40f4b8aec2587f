using System.Windows;
using System.Xml.Linq;
using NLog;
using Util;
using Util.PropertyChanged;
using static Util.ExtensionMethods;

namespace DataModel
{
    // < summary >
    // A load on a node
    // </ summary >
    public class Punktlast : Last, IOblatoSaveElement
    {

        /// <summary>
        /// Id of the loaded node, kept in step with the reference.
        /// </summary>
        private int mNodeID;
        private NodeModel mNode;

        public int NodeID
        {
            get { return mNodeID; }
            set
            {
                // The ID of a registered node moves the load onto that node; any other number
                // leaves the load as it was.
                NodeModel node = NodeModel.GetNodeWithID(value);
                if (mNodeID != value && node != null)
                {
                    mNodeID = value;
                    OnPropertyChanged("NodeID");
                    Node = node;
                }
            }
        }

        // < summary >
        // The node that has the load associated with it
        // </ summary >
        public NodeModel Node
        {
            get { return mNode; }
            set
            {
                // Setting a node also copies its ID; setting null leaves NodeID unchanged, so
                // Delete sets the ID explicitly first.
                if (mNode != value)
                {
                    mNode = value;
                    OnPropertyChanged("Node", value);

                    if (mNode != null)
                    {
                        NodeID = mNode.ID;
                    }
                }
            }
        }

        /// <summary>
        /// A new point load starts on the first registered node, or null when none exists.
        /// </summary>
        public Punktlast()
        {
            Node = NodeModel.GetFirstNode();
        }

        /// <summary>
        /// Writes the ID of the referenced node, or the stored NodeID for a load without a node.
        /// </summary>
        public XElement SerializeToXML() {
            return new XElement("Punktlast",
                base.SerializeToXML(),
                new XElement("PunktID", mNode?.ID ?? mNodeID));
        }   // end of SerializeToXML

        /// <summary>
        /// Setting NodeID resolves the Node reference, so the nodes must be loaded first.
        /// </summary>
        public void DeserializeFromXML(XElement root) {
            // Read node id first before deserializing the base class. Otherwise the undo redo functionality doesn't work properly.
            NodeID = int.Parse(root.Element("PunktID").Value);

            base.DeserializeFromXML(root.Element("Last"));
        }   // end of DeserializeFromXML

        /// <summary>
        /// -1 marks the load as having no node; Node = null alone would keep the old ID.
        /// </summary>
        internal void Delete() {
            mNodeID = -1;
            Node = null;
        }
    }   // end of Punktlast
}
