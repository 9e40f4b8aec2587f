/*
 * Models a surface of the structure as a set of edges, registered by ID in a static table like
 * nodes. Whether the surface is closed is worked out on each read by walking from edge to edge
 * through each node's connected edges. That walk fills usedEdges in ring order, which
 * ContainsPoint then uses for an even-odd ray test, and it relabels the surface by edge IDs. Each
 * new surface starts with a clone of the static master concrete data, while a master surface uses
 * that instance itself. In XML, edges are stored by ID, so they must be loaded before the
 * surfaces.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

using NLog;

namespace DataModel
{
    public class SurfaceModel : Model, IPBElement, IOblatoSaveElement
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Registry keyed by ID: the constructor adds to it, the ID setter re-keys it, and
        /// RemoveSurface and ClearActiveIDs drop entries. SurfaceHelper scans all its values.
        /// </summary>
        public static Dictionary<int, SurfaceModel> activeSurfaces = new Dictionary<int, SurfaceModel>();

        private static int nextID = 1;

        /// <summary>
        /// Concrete data that each new surface clones in its constructor; replacing it affects only
        /// surfaces created or made master afterwards.
        /// </summary>
        public static BetonDaten MasterBetonDaten
        {
            get
            {
                return mMasterBetonDaten;
            }
            set
            {
                if (mMasterBetonDaten != value)
                {
                    mMasterBetonDaten = value;
                }
            }
        }
        static BetonDaten mMasterBetonDaten = new BetonDaten();

        private int mID;

        public static SurfaceModel GetSurfaceWithID(int ID)
        {
            if (activeSurfaces.ContainsKey(ID))
            {
                return activeSurfaces[ID];
            }
            else
            {
                return null;
            }
        }

        public static SurfaceModel GetFirstSurface()
        {
            if (activeSurfaces.Count > 0)
            {
                return activeSurfaces.First().Value;
            }
            else
            {
                return null;
            }
        }

        public static void RemoveSurface(int ID)
        {
            if (activeSurfaces.ContainsKey(ID))
            {
                activeSurfaces.Remove(ID);
            }
        }

        public int ID
        {
            get
            {
                return mID;
            }
            set
            {
                // Same scheme as NodeModel.ID: the same value does nothing, a taken ID throws, and
                // otherwise the entry is re-keyed and nextID is raised past it.
                if (mID != value)
                {
                    if (activeSurfaces.ContainsKey(value))
                    {
                        throw new Exception("Surface with ID already exists");
                    }
                    SurfaceModel.RemoveSurface(mID);
                    mID = value;
                    activeSurfaces[mID] = this;
                    if (nextID <= mID) nextID = mID + 1;
                }
            }
        }

        public static void ResetID()
        {
            nextID = 1;
            ClearActiveIDs();
        }

        /// <summary>
        /// Unlike ResetID, this keeps nextID, so new surfaces continue numbering after the cleared
        /// ones.
        /// </summary>
        public static void ClearActiveIDs()
        {
            activeSurfaces.Clear();
        }

        private bool mIsMasterSurface;
        public bool IsMasterSurface
        {
            get
            {
                return mIsMasterSurface;
            }
            set
            {
                mIsMasterSurface = value;
                // Setting true binds the surface to the shared master instance rather than a copy,
                // so changes to these settings are changes to the master data. Setting false only
                // clears the flag and keeps the settings and names.
                if (mIsMasterSurface)
                {
                    this.CustomConcreteSettings = MasterBetonDaten;
                    // The label is set before the name because the label setter may overwrite the
                    // name.
                    this.SurfaceLabel = "(Alle)";
                    this.SurfaceName = "Masterfläche";
                }
            }
        }

        ObservableCollection<EdgeModel> mSurfaceEdges;
        public ObservableCollection<EdgeModel> SurfaceEdges
        {
            get
            {
                if (mSurfaceEdges == null)
                {
                    mSurfaceEdges = new ObservableCollection<EdgeModel>();
                    mSurfaceEdges.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnSurfaceEdgesCollectionChanged);
                }
                return mSurfaceEdges;
            }
        }

        /// <summary>
        /// Any change marks the project as modified and rebuilds the label from the edges in list
        /// order.
        /// </summary>
        protected virtual void OnSurfaceEdgesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // projekt als dirty markieren
            OnPropertyChanged("SurfaceEdges");

            UpdateSurfaceLabel(mSurfaceEdges.ToList<EdgeModel>());
        }

        string mSurfaceLabel;
        public string SurfaceLabel
        {
            get
            {
                return mSurfaceLabel;
            }
            set
            {
                if (mSurfaceLabel != value)
                {
                    // The name follows the label while it still equals the old label: if name and
                    // label are both "1-2-3", a new label "1-2-4" changes both. A name that
                    // differs from the label stays.
                    if (mSurfaceName == mSurfaceLabel)
                    {
                        SurfaceName = value;
                    }
                    mSurfaceLabel = value;
                    OnPropertyChanged("SurfaceLabel", value);
                }
            }
        }


        private string mSurfaceName;
        public string SurfaceName
        {
            get
            {
                return mSurfaceName;
            }
            set
            {
                if (mSurfaceName != value)
                {
                    mSurfaceName = value;
                    OnPropertyChanged("SurfaceName", value);
                }
            }
        }

        /// <summary>
        /// Results of CheckIfClosed. OPEN means fewer than three edges or a broken chain, ERROR an
        /// edge missing a node, NETWORK an edge end touching more than one other edge, UNUSED a
        /// ring that closes before all edges are used, and CLOSED a full ring.
        /// </summary>
        public enum SurfaceCheckResult { SURFACE_OPEN, SURFACE_CLOSED, SURFACE_NETWORK, SURFACE_UNUSED, SURFACE_ERROR };


        Flächenlast mSurfaceLoad;
        public Flächenlast SurfaceLoad
        {
            get
            {
                // Created on first read, carrying this surface and the ID it has at that moment.
                if (mSurfaceLoad == null)
                {
                    mSurfaceLoad = new Flächenlast();
                    mSurfaceLoad.Surface = this;
                    mSurfaceLoad.SurfaceID = this.mID;
                }
                return mSurfaceLoad;
            }
            set
            {
                if (mSurfaceLoad != value)
                {
                    mSurfaceLoad = value;
                    OnPropertyChanged("SurfaceLoad", value);
                }
            }
        }


        bool mUsesDefaultConcreteSettings = false;
        public bool UsesDefaultConcreteSettings
        {
            get
            {
                return mUsesDefaultConcreteSettings;
            }
            set
            {
                if (mUsesDefaultConcreteSettings != value)
                {
                    mUsesDefaultConcreteSettings = value;
                    OnPropertyChanged("UsesDefaultConcreteSettings", value);
                }
            }
        }

        BetonDaten mCustomConcreteSettings;
        public BetonDaten CustomConcreteSettings
        {
            get
            {
                return mCustomConcreteSettings;
            }
            private set
            {
                if (mCustomConcreteSettings != value)
                {
                    // The handler moves from the old instance to the new one. The value must not
                    // be null, because the handler is attached to it directly.
                    if (mCustomConcreteSettings != null)
                    {
                        CustomConcreteSettings.PropertyChanged -= new PropertyChangedEventHandler(mCustomConcreteSettings_PropertyChanged);
                    }
                    mCustomConcreteSettings = value;
                    mCustomConcreteSettings.PropertyChanged += new PropertyChangedEventHandler(mCustomConcreteSettings_PropertyChanged);
                    OnPropertyChanged("CustomConcreteSettings", value);
                }
            }
        }

        void mCustomConcreteSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Edges in ring order from the last CheckIfClosed call. The list is cleared at each call
        /// and holds the complete ring only when that call returned SURFACE_CLOSED.
        /// </summary>
        private List<EdgeModel> usedEdges = new List<EdgeModel>();

        public SurfaceModel()
        {
            // Each surface gets a clone of the master data rather than the master instance itself.
            this.CustomConcreteSettings = (BetonDaten)SurfaceModel.MasterBetonDaten.Clone();

            mID = nextID++;
            activeSurfaces.Add(mID, this);
        }


        /// <summary>
        /// Recomputed on every read, which also refreshes usedEdges and, when the surface is
        /// closed, the label.
        /// </summary>
        public SurfaceCheckResult IsClosed
        {
            get
            {
                return CheckIfClosed();
            }
        }

        private SurfaceCheckResult CheckIfClosed()
        {
            usedEdges.Clear();

            if (this.SurfaceEdges.Count < 3) return SurfaceCheckResult.SURFACE_OPEN;

            foreach (EdgeModel edge in this.SurfaceEdges)
            {
                if (edge.StartNode == null || edge.EndNode == null)
                {
                    return SurfaceCheckResult.SURFACE_ERROR;
                }

                // teste pro Endknoten, wie viele Kanten (außer der aktuellen Kante) an diesem Endknoten hängen
                // wenn es mehr als eine sind, ist das Netz verzweigt

                int edgesAtStartNode = 0;
                // Counts the other edges of this surface meeting the edge at each end. In a simple
                // ring that is exactly one per end; more means a branch.
                foreach (EdgeModel localedge in edge.StartNode.ConnectedEdges)
                {
                    if (localedge != edge && this.SurfaceEdges.Contains(localedge))
                    {
                        edgesAtStartNode++;
                    }
                }
                int edgesAtEndNode = 0;
                foreach (EdgeModel localedge in edge.EndNode.ConnectedEdges)
                {
                    if (localedge != edge && this.SurfaceEdges.Contains(localedge))
                    {
                        edgesAtEndNode++;
                    }
                }

                if (edgesAtStartNode > 1 || edgesAtEndNode > 1)
                {
                    return SurfaceCheckResult.SURFACE_NETWORK;
                }

            }

            // The walk keeps startNode at the first edge's start and moves endNode to the far end
            // of each next edge until it comes back. Example with edges 1 (A-B), 2 (B-C) and 3
            // (C-A): endNode becomes B, then C, then A with nothing left, so the result is CLOSED
            // and the label is "1-2-3".
            List<EdgeModel> remainingEdges = new List<EdgeModel>(this.SurfaceEdges);

            EdgeModel currentEdgeToConnectTo = SurfaceEdges[0];
            usedEdges.Add(currentEdgeToConnectTo);
            remainingEdges.Remove(currentEdgeToConnectTo);

            NodeModel startNode = currentEdgeToConnectTo.StartNode;
            NodeModel endNode = currentEdgeToConnectTo.EndNode;

            while (true)
            {
                if (remainingEdges.Count == 0 && endNode == startNode)
                {
                    // geschlossen
                    UpdateSurfaceLabel(usedEdges);
                    return SurfaceCheckResult.SURFACE_CLOSED;
                }

                if ((remainingEdges.Count > 0) && (endNode == startNode))
                {
                    // nicht alle kanten benutzt
                    return SurfaceCheckResult.SURFACE_UNUSED;
                }

                if (remainingEdges.Count == 0)
                {
                    // Noch Punkte frei, es ist aber keine Kante mehr verfügbar
                    return SurfaceCheckResult.SURFACE_OPEN;
                }

                // Knoten am anschlusspunkt suchen
                EdgeModel localEdgeToConnectTo = null;
                try
                {
                    // Single throws for zero or several matches. The branch check above rules out
                    // several, so an exception here means the chain ends at this node and the
                    // surface counts as open.
                    localEdgeToConnectTo = endNode.ConnectedEdges.Single(edge => edge != currentEdgeToConnectTo && this.SurfaceEdges.Contains(edge));
                }
                catch (Exception)
                {
                    logger.Info("CheckIfClosed: no next edge found");
                }

                if (localEdgeToConnectTo == null)
                {
                    return SurfaceCheckResult.SURFACE_OPEN;
                }

                // The edge found was already walked, so the chain loops back without reaching
                // startNode.
                if (!remainingEdges.Contains(localEdgeToConnectTo))
                {
                    return SurfaceCheckResult.SURFACE_OPEN;
                }

                // Takes the edge and moves endNode to its far end. Edges may point either way, so
                // the far end is whichever node is not the one just reached.
                usedEdges.Add(localEdgeToConnectTo);
                remainingEdges.Remove(localEdgeToConnectTo);
                currentEdgeToConnectTo = localEdgeToConnectTo;

                // bestimme den andern Punkt und iteriere
                if (localEdgeToConnectTo.StartNode == endNode)
                {
                    endNode = localEdgeToConnectTo.EndNode;
                }
                else
                {
                    endNode = localEdgeToConnectTo.StartNode;
                }
            }
        }

        /// <summary>
        /// Joins edge IDs with "-" and drops the trailing dash: IDs 4, 7 and 9 give "4-7-9", and an
        /// empty list gives an empty label.
        /// </summary>
        private void UpdateSurfaceLabel(List<EdgeModel> surfaceEdges)
        {
            string edgeString = "";
            foreach (EdgeModel edge in surfaceEdges)
            {
                edgeString += edge.ID.ToString() + "-";
            }
            if (edgeString.Length > 0)
            {
                edgeString = edgeString.Remove(edgeString.Length - 1);
            }

            this.SurfaceLabel = edgeString;
        }

        public bool ContainsPoint(Point test)
        {
            // IsClosed reruns the walk and fills usedEdges, which the loop below needs in ring
            // order.
            if (this.IsClosed != SurfaceCheckResult.SURFACE_CLOSED)
            {
                return false;
            }

            bool containsPoint = false;


            foreach (EdgeModel edge in usedEdges)
            {
                NodeModel startNode = edge.StartNode;
                double sx = startNode.X;
                double sy = startNode.Y;

                NodeModel endNode = edge.EndNode;
                double ex = endNode.X;
                double ey = endNode.Y;

                double distEdge = Math.Sqrt((ex - sx) * (ex - sx) + (ey - sy) * (ey - sy));

                double distStartToTest = Math.Sqrt((test.X - sx) * (test.X - sx) + (test.Y - sy) * (test.Y - sy));
                double distTestToEnd = Math.Sqrt((ex - test.X) * (ex - test.X) + (ey - test.Y) * (ey - test.Y));

                // A point on the edge is found when the two distances add up to the edge length,
                // compared with exact floating-point equality; such a point counts as inside.
                if (distEdge == (distStartToTest + distTestToEnd))
                {
                    return true;
                }

                // Even-odd test: the result toggles for each edge that straddles the point's y and
                // crosses that line to the right of the point. Horizontal edges fail the first
                // comparison, so the division is never by zero. For the square
                // (0,0)-(2,0)-(2,2)-(0,2) and the point (1,1), only the edge at x=2 toggles,
                // giving inside.
                if ((sy > test.Y) != (ey > test.Y) && (test.X < (ex - sx) * (test.Y - sy) / (ey - sy) + sx))
                {
                    containsPoint = !containsPoint;
                }
            }

            return containsPoint;
        }

        /// <summary>
        /// True when every endpoint of this surface's edges lies inside or on outerPolygon. An
        /// outer surface that is not closed gives false, and an inner surface without edges gives
        /// true. Shared boundary points count as contained.
        /// </summary>
        public bool IsPolygonContainedIn(SurfaceModel outerPolygon)
        {
            foreach (EdgeModel e in this.SurfaceEdges)
            {
                if (!outerPolygon.ContainsPoint(new Point(e.StartNode.X, e.StartNode.Y)))
                {
                    return false;
                }
                if (!outerPolygon.ContainsPoint(new Point(e.EndNode.X, e.EndNode.Y)))
                {
                    return false;
                }
            }
            return true;
        }


        public XElement SerializeToXML()
        {
            // Edges are stored by ID in list order.
            XElement edgesToSerialize = new XElement("Kanten");
            foreach (EdgeModel edge in this.SurfaceEdges)
            {
                edgesToSerialize.Add(new XElement("KantenID", edge.ID));
            }

            return new XElement("Surface",
                new XElement("ID", ID),
                new XElement("Name", SurfaceName),
                new XElement("IsMasterSurface", mIsMasterSurface),
                edgesToSerialize,
                this.CustomConcreteSettings.SerializeToXML()
                );
        }

        public void DeserializeFromXML(XElement root)
        {
            // Uses the ID setter, so the registry entry moves from the constructor's ID to the
            // stored one.
            this.ID = int.Parse(root.Element("ID").Value);
            this.SurfaceName = root.Element("Name").Value;

            bool isMasterSurface = false;

            if (root.Element("IsMasterSurface") != null)
            {
                isMasterSurface = bool.Parse(root.Element("IsMasterSurface").Value);
            }

            // Without a Betondaten element the constructor's clone stays; for a master surface,
            // these fresh default data then become the master.
            BetonDaten concreteData = new BetonDaten();
            XElement concreteElement = root.Element("Betondaten");
            if (concreteElement != null)
            {
                concreteData.DeserializeFromXML(concreteElement);
                this.CustomConcreteSettings = concreteData;
            }

            if (isMasterSurface)
            {
                // set concrete as default value for all new surfaces

                MasterBetonDaten = concreteData;
                // The master data is replaced before IsMasterSurface is set, so the setter binds
                // this surface to the loaded data; a master surface's edges are not read.
                IsMasterSurface = true;
            }
            else
            {
                // Edges are looked up through EdgeModel.GetEdgeWithID, so they must be registered
                // first. Each Add fires the collection handler, which rebuilds the label.
                foreach (XElement element in root.Element("Kanten").Elements())
                {
                    this.SurfaceEdges.Add(EdgeModel.GetEdgeWithID(int.Parse(element.Value)));
                }
            }
        }


    }
}
