/*
 * Models one edge between two nodes and keeps edges in a static registry keyed by integer ID, so
 * loads and the XML reader can resolve edges by number. Setting StartNode or EndNode adds the edge
 * to that node's ConnectedEdges and subscribes to the node's changes, so moving a node re-raises
 * the node property and recomputes Length and Angle. An attached beam or spring and a bearing in
 * CurrentLager exclude each other: the BeamOrSpring setter and the bearing-change handler both
 * clear Dx and Dz when they meet. XML reading resolves nodes, springs and beams by ID, so those
 * must be registered first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Serialization;
using TriangleNet.Geometry;
using Util;
using Util.PropertyChanged;
using NLog;
using static Util.ExtensionMethods;
using Point = System.Windows.Point;

namespace DataModel
{
    public class EdgeModel : GeometryBase, IPBElement, IOblatoSaveElement {
        /// <summary>
        /// Next ID handed out by the constructor; the ID setter pushes it past any larger ID
        /// assigned, so new edges do not collide with loaded ones.
        /// </summary>
        private static int nextID = 1;
        /// <summary>
        /// Registry of edges by ID; the constructor and the ID setter add entries, while
        /// RemoveEdge, ClearActiveIDs and ResetID drop them.
        /// </summary>
        private static Dictionary<int, EdgeModel> activeEdges = new Dictionary<int, EdgeModel>();

        [XmlIgnore]
        private int mID;
        [XmlIgnore]
        private NodeModel mStartNode;
        [XmlIgnore]
        private NodeModel mEndNode;
        private bool mHasLoad;
        private bool mWasClicked;
        private List<Vertex> mSegmentInnerVertices;
        private double mLength;
        private double mAngle;

        /// <summary>
        /// Starts as the EmptyModel entry rather than null; HasBeamOrSpring and SerializeToXML
        /// treat both alike, as no beam or spring.
        /// </summary>
        [XmlIgnore]
        private BeamOrSpring mBeamOrSpring = DataModel.BeamOrSpring.EmptyModel;
       
        private Linienlast mLinienLast;

        public override string ToString()
        {
            return ID.ToString();
        }

        /// <summary>
        /// Empties the registry but keeps nextID, so numbering continues; ResetID also restarts
        /// numbering at 1.
        /// </summary>
        public static void ClearActiveIDs()
        {
            EdgeModel.activeEdges.Clear();
        }

        /// <summary>
        /// Returns null when no edge holds the ID; Linienlast.EdgeID relies on this to ignore
        /// unknown numbers.
        /// </summary>
        public static EdgeModel GetEdgeWithID(int ID)
        {
            if (EdgeModel.activeEdges.ContainsKey(ID))
            {
                return EdgeModel.activeEdges[ID];
            }
            return null;
        }

        /// <summary>
        /// Returns the first registered edge
        /// </summary>
        /// <returns></returns>
        public static EdgeModel GetFirstEdge()
        {

            if (EdgeModel.activeEdges.Count > 0)
            {
                // Takes the first entry in the dictionary's enumeration order, which is not tied
                // to ID order.
                return EdgeModel.activeEdges.First().Value;
            }

            return null;
        }

        public static void RemoveEdge(int ID)
        {
            if (EdgeModel.activeEdges.ContainsKey(ID))
            {
                EdgeModel.activeEdges.Remove(ID);
            }
        }

        [XmlIgnore]
        public int ID
        {
            get
            {
                return mID;
            }
            set
            {
                // Assigning the current ID does nothing; an ID held by another edge throws before
                // anything changes, so the registry stays intact.
                if (mID != value)
                {
                    if (activeEdges.ContainsKey(value))
                    {
                        throw (new Exception("Edge with ID already exists"));
                    }

                    // Drops the old key before registering the new one; an edge created as 5 and
                    // loaded as 2 ends up only under 2, while nextID stays above 5.
                    RemoveEdge(mID);
                    mID = value;
                    EdgeModel.activeEdges[mID] = this;

                    // Keeps nextID above every ID assigned: with nextID 3, assigning 10 makes it
                    // 11.
                    if (EdgeModel.nextID <= mID)
                    {
                        EdgeModel.nextID = mID + 1;
                    }
                }
            }
        }

        [XmlIgnore]
        public NodeModel StartNode
        {
            get
            {
                return mStartNode;
            }
            set
            {
                if (mStartNode != value)
                {
                    // Detaches from the old node first, so that node no longer lists this edge or
                    // triggers recalculation here after the swap.
                    if (mStartNode != null)
                    {
                        mStartNode.PropertyChanged -= StartNode_PropertyChanged;
                        mStartNode.ConnectedEdges.Remove(this);
                    }
                    mStartNode = value;
                    if (mStartNode != null)
                    {
                        mStartNode.ConnectedEdges.Add(this);
                        mStartNode.PropertyChanged += StartNode_PropertyChanged;
                    }
                    this.OnPropertyChanged("StartNode");
                    // Runs after the field is assigned, so the new node is used; a null node gives
                    // 0 for both length and angle.
                    this.UpdateLengthAndAngle();
                }
            }
        }
        /// <summary>
        /// Fires on any property change of the start node, such as a coordinate edit, so views
        /// bound to StartNode refresh and the geometry follows the node.
        /// </summary>
        void StartNode_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged("StartNode");
            this.UpdateLengthAndAngle();
        }

        [XmlIgnore]
        public NodeModel EndNode
        {
            get
            {
                return mEndNode;
            }
            set
            {
                if (mEndNode != value)
                {
                    if (mEndNode != null)
                    {
                        mEndNode.PropertyChanged -= EndNode_PropertyChanged;
                        mEndNode.ConnectedEdges.Remove(this);
                    }
                    mEndNode = value;
                    if (mEndNode != null)
                    {
                        mEndNode.ConnectedEdges.Add(this);
                        mEndNode.PropertyChanged += EndNode_PropertyChanged;
                    }
                    this.OnPropertyChanged("EndNode");
                    this.UpdateLengthAndAngle();
                }
            }
        }
        void EndNode_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged("EndNode");
            this.UpdateLengthAndAngle();
        }

        /// <summary>
        /// Stored flag set from outside; it is not derived from LinienLast or its Dx and Dz.
        /// </summary>
        public bool HasLoad
        {
            get
            {
                return mHasLoad;
            }
            set
            {
                if (mHasLoad != value)
                {
                    mHasLoad = value;
                    OnPropertyChanged("HasLoad", value);
                }
            }
        }

        public bool WasClicked
        {
            get
            {
                return mWasClicked;
            }
            set
            {
                if (mWasClicked != value)
                {
                    mWasClicked = value;
                    OnPropertyChanged("WasClicked", value);
                }
            }
        }

        /// <summary>
        /// Created empty on first read and never replaced, so callers may keep and fill the
        /// returned list.
        /// </summary>
        public List<Vertex> SegmentInnerVertices
        {
            get
            {
                if (mSegmentInnerVertices == null)
                {
                    mSegmentInnerVertices = new List<Vertex>();
                }

                return mSegmentInnerVertices;
            }
        }


        // < summary >
        // The spring or beam that is associated with this edge
        // </ summary >
        public BeamOrSpring BeamOrSpring
        {
            get { return mBeamOrSpring; }
            set
            {
                if (mBeamOrSpring != value)
                {
                    mBeamOrSpring = value;
                    // A real beam or spring and an active bearing cannot coexist: the new value is
                    // stored, the user is told, and CurrentLager loses Dx and Dz.
                    if (mBeamOrSpring != null && !mBeamOrSpring.IsEmptyEntry && CurrentLager.HasBearing)
                    {
                        MessageBox.Show("Die gleichzeitige Verwendung einer Feder mit anderen Lagerbedingungen ist nicht möglich. " +
                            "Die aktivierten Lager werden daher nun deaktiviert.", "Feder hinzufügen");
                        CurrentLager.Dx = false;
                        CurrentLager.Dz = false;
                    }
                    OnPropertyChanged("BeamOrSpring", value);
                }
            }
        }

        // < summary >
        // Indicates whether this edge has a spring or beam
        // </ summary >
        public bool HasBeamOrSpring
        {
            // Null and the EmptyModel entry both count as no beam or spring.
            get
            {
                if (mBeamOrSpring == null || mBeamOrSpring.IsEmptyEntry)
                {
                    return false;
                }
                return true;
            }
        }


        // < summary >
        // The length of the edge
        // </ summary >
        public double Length
        {
            get { return mLength; }
            set
            {
                if (value != mLength)
                {
                    mLength = value;
                    OnPropertyChanged("Length");
                }
            }
        }

        // < summary >
        // The angle of the edge
        // </ summary >
        public double Angle
        {
            get { return mAngle; }
            set
            {
                if (value != mAngle)
                {
                    mAngle = value;
                    OnPropertyChanged("Angle");
                }
            }
        }

        /// <summary>
        /// Mirrors CurrentLager.HasBearing; bearing edits reach listeners of the edge through
        /// CurrentLager_PropertyChanged.
        /// </summary>
        public bool HasBearing
        {
            get
            {
                return CurrentLager.HasBearing;
            }
        }

        // < summary >
        // The line load that is associated with this edge
        // </ summary >
        public Linienlast LinienLast
        {
            get {
                if (mLinienLast == null) {
                    // A new Linienlast's constructor first binds it to GetFirstEdge(); setting
                    // Edge afterwards rebinds it to this edge, which also updates its EdgeID.
                    mLinienLast = new Linienlast();
                    mLinienLast.Edge = this;
                }

                return mLinienLast;
            }
            set
            {
                if (mLinienLast != value)
                {
                    mLinienLast = value;
                    OnPropertyChanged("LinienLast", value);
                }
            }
        }

        public EdgeModel()
        {
            // Both ends start on the same first node, so a fresh edge has length 0 until its nodes
            // are set.
            StartNode = NodeModel.GetFirstNode();
            EndNode = NodeModel.GetFirstNode();
            // Takes the ID without the setter and registers it with Dictionary.Add, which throws
            // if another edge already holds that number.
            mID = nextID++;
            EdgeModel.activeEdges.Add(mID, this);
            CurrentLager.PropertyChanged += CurrentLager_PropertyChanged;
        }

        public bool SharesStartOrEndpointWithEdge(EdgeModel edgeToCheck)
        {

            // Counts as shared if either of this edge's nodes lists edgeToCheck in ConnectedEdges;
            // both nodes must be set.
            if (StartNode.ConnectedEdges.Contains(edgeToCheck) || EndNode.ConnectedEdges.Contains(edgeToCheck))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs on every CurrentLager change; with a beam or spring attached, switching on a
        /// bearing is undone by clearing Dx and Dz.
        /// </summary>
        void CurrentLager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (this.BeamOrSpring != null && !this.BeamOrSpring.IsEmptyEntry && CurrentLager.HasBearing) {
                MessageBox.Show("Die gleichzeitige Verwendung einer Feder mit anderen Lagerbedingungen ist nicht möglich. " +
                    "Wenn Sie Lagerbedingungen festlegen wollen müssen Sie zunächst die Feder entfernen.", "Federlager hinzufügen");
                CurrentLager.Dx = false;
                CurrentLager.Dz = false;
            }
            // Re-raises the bearing's own property name on the edge, so listeners on the edge see
            // bearing edits under the same names.
            OnPropertyChanged(e.PropertyName);
        }   // end of CurrentLager_PropertyChanged

        // < summary >
        // Calculates the length and angle (gradient) of the edge
        // </ summary >
        private void UpdateLengthAndAngle()
        {
            if (StartNode == null || EndNode == null)
            {
                Length = 0;
                Angle = 0;
                return;
            }
            else
            {
                // Euclidean distance: (0,0) to (3,4) gives 5.
                Length = Math.Sqrt(Math.Pow(EndNode.X - StartNode.X, 2) + Math.Pow(EndNode.Y - StartNode.Y, 2));
                // Arctangent of the slope in radians, between -π/2 and π/2, so an edge and its
                // reverse get the same angle; (0,0) to (1,1) gives π/4. Equal X with different Y
                // divides by zero, giving an infinite slope and ±π/2.
                Angle = Math.Atan((EndNode.Y - StartNode.Y) / (EndNode.X - StartNode.X));
            }
        }

        /// <summary>
        /// Restarts numbering at 1 and empties the registry, so the next constructed edge gets ID
        /// 1.
        /// </summary>
        public static void ResetID(){
            EdgeModel.nextID = 1;
            EdgeModel.ClearActiveIDs();
        }

        /// <summary>
        /// Returns a point one unit from the start node, chosen by the slope and the direction of
        /// the edge; both nodes must be set.
        /// </summary>
        public Point GetRefNode()
        {
            Point referenceNode;

            NodeModel startNode = StartNode;
            NodeModel endNode = EndNode;

            double sign = 1;

            // sign flips the offset for edges running toward smaller X: (0,0) to (2,2) gives
            // (0,-1), while (2,2) to (0,0) gives slope 1 and the point (2,3).
            if (StartNode.X > EndNode.X)
            {
                sign = -1;
            }

            double gradient = (endNode.Y - startNode.Y) / (endNode.X - startNode.X);
            // A level edge from (0,0) to (2,0) gives (0,-1).
            if (gradient.IsZero())
            {
                //Kante ist waagrecht
                referenceNode = new Point(startNode.X, startNode.Y - 1 * sign);
            }
            else if (double.IsInfinity(gradient))
            {
                //Kante ist senkrecht
                if (startNode.Y > endNode.Y)
                {
                    // Equal X left sign at 1, so only the Y direction decides: (0,0) to (0,3)
                    // gives (1,0), (0,3) to (0,0) gives (-1,3).
                    sign = -1;
                }
                referenceNode = new Point(startNode.X + 1 * sign, startNode.Y);
            }
            else if (gradient > 0)
            {
                referenceNode = new Point(startNode.X, startNode.Y - 1 * sign);
            }
            else
            {
                // A falling slope offsets in X instead: (0,0) to (2,-2) gives (-1,0).
                referenceNode = new Point(startNode.X - 1 * sign, startNode.Y);
            }

            return referenceNode;
        } // end of GetRefNode

        public XElement SerializeToXML() {
            //default
            int springValue = -1;
            int beamValue = -1;

            // -1 marks no spring or beam; an attached model that is neither SpringModel nor
            // BeamModel also writes -1 for both.
            if (this.BeamOrSpring != null && !this.BeamOrSpring.IsEmptyEntry) {
                if (this.BeamOrSpring is SpringModel) {
                    springValue = (this.BeamOrSpring as SpringModel).ID;
                } else if(this.BeamOrSpring is BeamModel) {
                    beamValue = (this.BeamOrSpring as BeamModel).ID;
                }
            }

            // Missing nodes are written as -1; the base part is appended last, and
            // DeserializeFromXML reads it back from the Lager child.
            return new XElement("Edge",
                new XElement("ID", ID),
                new XElement("StartNodeID", StartNode?.ID ?? -1),
                new XElement("EndNodeID", EndNode?.ID ?? -1),
                new XElement("Spring", springValue.ToString()),
                new XElement("Beam", beamValue.ToString()),
                base.SerializeToXML());
        }   // end of SerializeToXML

        public void DeserializeFromXML(XElement root) {
            // ID, StartNodeID and EndNodeID are required; assigning ID re-registers the edge under
            // the saved number and throws if another edge holds it.
            ID = int.Parse(root.Element("ID").Value);
            int startNodeID = int.Parse(root.Element("StartNodeID").Value);
            int endNodeID = int.Parse(root.Element("EndNodeID").Value);

            // Nodes are resolved by ID, so they must be loaded first; the setters also re-link
            // ConnectedEdges and recompute length and angle.
            StartNode = NodeModel.GetNodeWithID(startNodeID);
            EndNode = NodeModel.GetNodeWithID(endNodeID);

            int springID = -1;
            int beamID = -1;

            // Spring and Beam are optional; -1 or an unknown ID leaves BeamOrSpring as it was. If
            // both resolve, the beam is assigned last and wins, and each assignment runs the
            // setter's bearing check.
            if (root.Element("Spring") != null) {
                springID = int.Parse(root.Element("Spring").Value);

                if (springID != -1) {
                    SpringModel spring = SpringModel.GetSpringWithID(springID);

                    if (spring != null) {
                        this.BeamOrSpring = spring;
                    }
                }
            }

            if (root.Element("Beam") != null) {
                beamID = int.Parse(root.Element("Beam").Value);

                if (beamID != -1) {
                    BeamModel beam = BeamModel.GetBeamWithID(beamID);

                    if (beam != null) {
                        this.BeamOrSpring = beam;
                    }
                }

            }

            base.DeserializeFromXML(root.Element("Lager"));
        }   // end of DeserializeFromXML


    }   // end of EdgeModel
}   // end of namespace
