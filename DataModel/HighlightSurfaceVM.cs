/*
 * Builds the outline of a surface as a closed polygon for highlighting, by walking its edge list
 * from node to node and scaling each node by the ViewManager scale factor. The points are rebuilt
 * only when a new parent surface is assigned or that surface's edge collection raises
 * CollectionChanged. A surface that isn't closed, or whose first two edges lack a node, gives an
 * empty point collection instead of a polygon.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media;
using Util.PropertyChanged;
using Util;

namespace DataModel
{
    /// <summary>
    /// Contains all properties of the highlight surface.
    /// </summary>
    public class HighlightSurfaceVM : Model
    {
        private bool mIsVisible = true;
        /// <summary>
        /// Determines if the highlight surface is currently visible.
        /// </summary>
        public bool IsVisible
        {
            get { return mIsVisible; }
            set
            {
                if (mIsVisible != value)
                {
                    mIsVisible = value;
                    OnPropertyChanged("IsVisible", value);
                }
            }
        }

        private SurfaceModel mParentSurfaceModel;
        /// <summary>
        /// The 'real' model behind the current visual element.
        /// </summary>
        public SurfaceModel ParentSurfaceModel
        {
            get { return mParentSurfaceModel; }
            set
            {
                if (mParentSurfaceModel != value)
                {
                    // Detach from the old surface first, so its edge changes no longer rebuild
                    // this outline.
                    if (mParentSurfaceModel != null)
                    { mParentSurfaceModel.SurfaceEdges.CollectionChanged -= SurfaceEdges_CollectionChanged; }

                    mParentSurfaceModel = value;

                    if (mParentSurfaceModel != null)
                    { mParentSurfaceModel.SurfaceEdges.CollectionChanged += SurfaceEdges_CollectionChanged; }

                    // Rebuild before raising the notification, so listeners already see the points
                    // of the new surface.
                    UpdatePolygonPoints();
                    OnPropertyChanged("ParentSurfaceModel", value);
                }
            }
        }

        /// <summary>
        /// Handles CollectionChanged event of the SurfaceEdges property. 
        /// </summary>
        private void SurfaceEdges_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdatePolygonPoints();
        }

        private PointCollection mPolygonPoints;
        /// <summary>
        /// Holds the polygon points.
        /// </summary>
        public PointCollection PolygonPoints
        {
            get { return mPolygonPoints; }
            set
            {
                if (mPolygonPoints != value)
                {
                    mPolygonPoints = value;
                    OnPropertyChanged("PolygonPoints", value);
                }
            }
        }

        /// <summary>
        /// Updates the PolygonPoints property.
        /// </summary>
        private void UpdatePolygonPoints()
        {
            // Can't create Polygon if no closed surface...
            if (mParentSurfaceModel == null || mParentSurfaceModel.IsClosed != SurfaceModel.SurfaceCheckResult.SURFACE_CLOSED)
            {
                // An empty collection rather than null gives any bound polygon nothing to draw.
                PolygonPoints = new PointCollection();
                return;
            }

            PointCollection newPoints = new PointCollection();
            // Use first two edges to determine right direction
            EdgeModel firstEdge = mParentSurfaceModel.SurfaceEdges[0];
            // Indexes 0 and 1 are read directly, so at least two edges are required here.
            EdgeModel secondEdge = mParentSurfaceModel.SurfaceEdges[1];
            NodeModel currentNode = null;

            if (firstEdge.StartNode == null || firstEdge.EndNode == null || secondEdge.StartNode == null || secondEdge.EndNode == null)
            {
                PolygonPoints = new PointCollection();
                return;
            }

            // The node the first two edges share decides the order: the first edge's other node
            // comes first, then the shared node, and the walk continues from the second edge's far
            // node. For edges A-B and B-C, the EndNode equals the StartNode case adds A then B and
            // moves on to C. If no case matches, currentNode stays null, and the loop clears the
            // polygon once there is a third edge.
            if (firstEdge.StartNode == secondEdge.StartNode)
            {
                newPoints.Add(new Point(firstEdge.EndNode.X * ViewManager.Instance.ScaleFactor, firstEdge.EndNode.Y * ViewManager.Instance.ScaleFactor));
                newPoints.Add(new Point(firstEdge.StartNode.X * ViewManager.Instance.ScaleFactor, firstEdge.StartNode.Y * ViewManager.Instance.ScaleFactor));
                currentNode = secondEdge.EndNode;
            }
            else if (firstEdge.StartNode == secondEdge.EndNode)
            {
                newPoints.Add(new Point(firstEdge.EndNode.X * ViewManager.Instance.ScaleFactor, firstEdge.EndNode.Y * ViewManager.Instance.ScaleFactor));
                newPoints.Add(new Point(firstEdge.StartNode.X * ViewManager.Instance.ScaleFactor, firstEdge.StartNode.Y * ViewManager.Instance.ScaleFactor));
                currentNode = secondEdge.StartNode;
            }
            else if (firstEdge.EndNode == secondEdge.StartNode)
            {
                newPoints.Add(new Point(firstEdge.StartNode.X * ViewManager.Instance.ScaleFactor, firstEdge.StartNode.Y * ViewManager.Instance.ScaleFactor));
                newPoints.Add(new Point(firstEdge.EndNode.X * ViewManager.Instance.ScaleFactor, firstEdge.EndNode.Y * ViewManager.Instance.ScaleFactor));
                currentNode = secondEdge.EndNode;
            }
            else if (firstEdge.EndNode == secondEdge.EndNode)
            {
                newPoints.Add(new Point(firstEdge.StartNode.X * ViewManager.Instance.ScaleFactor, firstEdge.StartNode.Y * ViewManager.Instance.ScaleFactor));
                newPoints.Add(new Point(firstEdge.EndNode.X * ViewManager.Instance.ScaleFactor, firstEdge.EndNode.Y * ViewManager.Instance.ScaleFactor));
                currentNode = secondEdge.StartNode;
            }
            // Iterate through remaining edges and nodes
            for (int i = 2; i < mParentSurfaceModel.SurfaceEdges.Count; i++)
            {
                if (currentNode == null)
                {
                    PolygonPoints = new PointCollection();
                    return;
                }

                newPoints.Add(new Point(currentNode.X * ViewManager.Instance.ScaleFactor, currentNode.Y * ViewManager.Instance.ScaleFactor));

                EdgeModel nextEdge = mParentSurfaceModel.SurfaceEdges[i];
                // An edge whose start isn't the current node is followed to its start node,
                // without checking that its end matches.
                if (nextEdge.StartNode == currentNode)
                {
                    currentNode = nextEdge.EndNode;
                }
                else
                {
                    currentNode = nextEdge.StartNode;
                }
            }

            // A newly built collection is a different reference, so the setter always raises
            // PolygonPoints here.
            PolygonPoints = newPoints;
        }
    }
}
