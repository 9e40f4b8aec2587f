/*
 * Models a point of the structural model, registered by a unique integer ID in a static table so
 * that other objects and loaded files can find it. New nodes take IDs from a static counter, and
 * the ID setter keeps that counter above every registered key. A node carries a bearing
 * (CurrentLager), an optional spring and a point load. A real spring and an active bearing exclude
 * each other, and both the Spring setter and the bearing change handler clear the bearing flags to
 * keep that rule. Springs are stored in XML by ID, so they must already be registered when a node
 * is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Serialization;

using TriangleNet.Geometry;
using Util;
using System.Globalization;

namespace DataModel
{
    public class NodeModel : GeometryBase, IPBElement, IOblatoSaveElement
    {
        /// <summary>
        /// Registry of every constructed node, keyed by ID: the constructor adds to it, the ID
        /// setter re-keys it, and RemoveNode and ResetID drop entries.
        /// </summary>
        private static Dictionary<int, NodeModel> activeNodes = new Dictionary<int, NodeModel>();
        /// <summary>
        /// Next ID handed out by the constructor. It stays above every registered ID, so new nodes
        /// do not collide with IDs set explicitly; loading a node with ID 10 makes the next new
        /// node 11.
        /// </summary>
        private static int nextID = 1;


        public static NodeModel GetNodeWithID(int ID)
        {
            if (activeNodes.ContainsKey(ID))
            {
                return activeNodes[ID];
            }
            else
            {
                return null;
            }
        }

        public static NodeModel GetFirstNode()
        {

            if (activeNodes.Count > 0)
            {
                // Dictionary enumeration order is not defined, so this returns some registered
                // node, not necessarily the one with the lowest ID.
                return activeNodes.First().Value;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Only the registry entry is dropped; nextID is not lowered, so the ID is not handed out
        /// again before ResetID.
        /// </summary>
        public static void RemoveNode(int ID)
        {
            if (activeNodes.ContainsKey(ID))
            {
                activeNodes.Remove(ID);
            }
        }

        private int mID;
        public int ID
        {
            get
            {
                return mID;
            }
            set
            {
                // Assigning the current ID does nothing. An ID already held by another node throws
                // before anything changes, so the registry keeps one node per key.
                if (mID != value)
                {
                    if (activeNodes.ContainsKey(value))
                    {
                        throw new Exception("Node with ID already exists");
                    }
                    // The old key is removed first, then the node is registered under the new key
                    // and nextID is raised past it: with nextID 4, setting ID 10 leaves nextID at
                    // 11.
                    NodeModel.RemoveNode(mID);
                    mID = value;
                    activeNodes[mID] = this;
                    if (nextID <= mID) nextID = mID + 1;

                    OnPropertyChanged("ID");
                }
            }
        }

        private double mX;
        public double X
        {
            get
            {
                return mX;
            }
            set
            {
                if (mX != value)
                {
                    // The value is stored before the check, so a coordinate below the minimum is
                    // still accepted; the warning box appears on every such change.
                    mX = value;
                    if (mX < Globals.MinimumSupportedCoordinate)
                    {
                        MessageBox.Show(string.Format("Oblato unterstützt momentan nur eingeschränkt Koordinaten kleiner {0}.\nSie können mit der Bearbeitung und Berechnung fortfahren, es kann jedoch eventuell zu einer inkorrekten Darstellung kommen", Globals.MinimumSupportedCoordinate), "Hinweis zu negativen Koordinaten", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    OnPropertyChanged("X");
                }
            }
        }

        private double mY;
        public double Y
        {
            get
            {
                return mY;
            }
            set
            {
                if (mY != value)
                {
                    // Same rule as X: the value is kept and only a warning is shown.
                    mY = value;
                    if (mY < Globals.MinimumSupportedCoordinate)
                    {
                        MessageBox.Show(string.Format("Oblato unterstützt momentan nur eingeschränkt Koordinaten kleiner {0}.\nSie können mit der Bearbeitung und Berechnung fortfahren, es kann jedoch eventuell zu einer inkorrekten Darstellung kommen", Globals.MinimumSupportedCoordinate), "Hinweis zu negativen Koordinaten", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    OnPropertyChanged("Y");
                }
            }
        }

        [XmlIgnore]
        private bool mIsSelected = false;
        [XmlIgnore]
        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        private bool mHasLoad = false;
        public bool HasLoad
        {
            get { return mHasLoad; }
            set
            {
                if (mHasLoad != value)
                {
                    mHasLoad = value;
                    OnPropertyChanged("HasLoad", value);
                }
            }
        }

        Punktlast mPunktLast;
        public Punktlast PunktLast
        {
            get
            {
                // Created on first read, with its Node back-reference set; a load assigned through
                // the setter keeps whatever Node it already has.
                if (mPunktLast == null)
                {
                    mPunktLast = new Punktlast();
                    mPunktLast.Node = this;
                }
                return mPunktLast;
            }
            set
            {
                if (mPunktLast != value)
                {
                    mPunktLast = value;
                    OnPropertyChanged("PunktLast", value);
                }
            }
        }

        /// <summary>
        /// Edges meeting at this node; SurfaceModel.CheckIfClosed walks surfaces through this list.
        /// </summary>
        private List<EdgeModel> mConnectedEdges;
        public List<EdgeModel> ConnectedEdges
        {
            get
            {
                if (mConnectedEdges == null)
                {
                    mConnectedEdges = new List<EdgeModel>();
                }
                return mConnectedEdges;
            }
        }

        /// <summary>
        /// Starts as the shared empty-spring entry rather than null. Null and an empty entry both
        /// count as no spring.
        /// </summary>
        SpringModel mSpring = SpringModel.EmptySpring;
        public SpringModel Spring
        {
            get
            {
                return mSpring;
            }
            set
            {
                if (mSpring != value)
                {
                    mSpring = value;

                    // A real spring cannot coexist with a bearing, so the user is told and the
                    // bearing flags are cleared while the spring is kept.
                    if (mSpring != null)
                    {
                        if ((!mSpring.IsEmptyEntry) && CurrentLager.HasBearing)
                        {
                            MessageBox.Show("Die gleichzeitige Verwendung einer Feder mit anderen Lagerbedingungen ist nicht möglich. Die aktivierten Lager werden daher nun deaktiviert.", "Federlager hinzufügen");
                            CurrentLager.Dx = false;
                            CurrentLager.Dz = false;
                        }
                    }

                    OnPropertyChanged("Spring", value);

                    // HasSpring follows the new value after the change is raised: null or an empty
                    // entry gives false, anything else gives true.
                    if (mSpring == null || mSpring.IsEmptyEntry)
                    {
                        this.HasSpring = false;
                        return;
                    }
                    this.HasSpring = true;

                }
            }
        }

        private bool mHasSpring = false;
        public bool HasSpring
        {
            get
            {
                return mHasSpring;
            }
            set
            {
                if (mHasSpring != value)
                {
                    mHasSpring = value;
                    OnPropertyChanged("HasSpring", value);
                }
            }
        }

        public bool HasBearing
        {
            get
            {
                return CurrentLager.HasBearing;
            }
        }

        public Vertex TriVertex { get; set; }

        public NodeModel()
            : base()
        {
            // Takes the next free ID; because nextID stays above every registered key, Add does
            // not meet a duplicate.
            mID = NodeModel.nextID;
            NodeModel.nextID++;
            activeNodes.Add(mID, this);
            // Bearing edits go through CurrentLager_PropertyChanged, so the spring conflict is
            // checked and the change is raised on the node.
            CurrentLager.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(CurrentLager_PropertyChanged);
        }

        public NodeModel GetCopy()
        {
            // The copy gets a fresh ID, shares the same spring object and copies both bearing
            // flags into its own CurrentLager. Spring is assigned after the flags, so the Spring
            // setter checks it against the copied bearing.
            return new NodeModel()
            {
                X = X,
                Y = Y,
                CurrentLager = { Dx = CurrentLager.Dx, Dz = CurrentLager.Dz },
                Spring = Spring
            };
        }

        void CurrentLager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // set warning when the user wants to set the lager options but already has set a spring.
            // we then set the lager to false and tell the user to remove the spring first

            if (Spring != null)
            {
                if ((!Spring.IsEmptyEntry) && CurrentLager.HasBearing)
                {
                    MessageBox.Show("Die gleichzeitige Verwendung einer Feder mit anderen Lagerbedingungen ist nicht möglich. Wenn Sie Lagerbedingungen festlegen wollen müssen Sie zunächst die Feder entfernen.", "Federlager hinzufügen");
                            CurrentLager.Dx = false;
                            CurrentLager.Dz = false;
                }
            }
            // Re-raises the bearing's property name on the node itself so that listeners of the
            // node see bearing edits; this runs after any reset above.
            OnPropertyChanged(e.PropertyName);
        }

        public static void ResetID()
        {
            // Existing node objects keep their IDs but can no longer be found by ID, and new nodes
            // start again at 1.
            nextID = 1;
            activeNodes.Clear();
        }

        //XML Serialization & Deserialization
        public XElement SerializeToXML()
        {
            // -1 marks no spring; a null spring and the empty entry both write -1.
            int springID = -1;
            if (Spring != null)
            {
                if (!Spring.IsEmptyEntry)
                {
                    springID = Spring.ID;
                }
            }

            // Coordinates use the invariant culture so the decimal separator does not depend on
            // system settings; DeserializeFromXML parses them the same way.
            return new XElement("Node",
                new XElement("ID", ID),
                new XElement("X", X.ToString(CultureInfo.InvariantCulture)),
                new XElement("Y", Y.ToString(CultureInfo.InvariantCulture)),
                new XElement("Spring", springID.ToString()),
                base.SerializeToXML());
        }

        public void DeserializeFromXML(XElement root)
        {
            // Goes through the ID setter, so the registry entry moves from the constructor's ID to
            // the stored one; it throws if another node already holds that ID.
            this.ID = int.Parse(root.Element("ID").Value);
            this.X = double.Parse(root.Element("X").Value,CultureInfo.InvariantCulture);
            this.Y = double.Parse(root.Element("Y").Value,CultureInfo.InvariantCulture);

            int springID = -1;
            // A missing Spring element, or an ID with no registered spring, leaves the default
            // empty spring in place.
            if (root.Element("Spring") != null)
            {
                springID = int.Parse(root.Element("Spring").Value);
            }

            if (springID != -1)
            {
                SpringModel spring = SpringModel.GetSpringWithID(springID);
                if (spring != null)
                {
                    this.Spring = spring;
                }
            }
            // The base part is read from the Lager child.
            base.DeserializeFromXML(root.Element("Lager"));
        }


    }
}
