/*
 * Provides one shared access point to the model: a lazily created instance holding the entered
 * data (DataInput) and the solver results (DataOutput), with a change notification when either is
 * replaced. IsResultAvailable tells whether load case results exist, and ResetAll empties output
 * first, then input. CloneNode and CloneEdge add copies of nodes and edges to the input,
 * optionally with bearings and loads, and CloneEdge builds on CloneNode.
 */
using DataModel;
using System.Windows;
using Util.PropertyChanged;

namespace CentralDataManager
{
    public class DataManager : ModelBase
    {
        #region Singleton

        private static DataManager mInstance;
        private DataInput mInput;
        private DataOutput mOutput;

        public bool IsResultAvailable
        {
            get
            {
                // Combination results are not consulted; there must be a TriangleResult and at
                // least one load case result.
                if(Output != null && Output.TriangleResult != null && Output.LastfallErgebnisse != null && Output.LastfallErgebnisse.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        public static DataManager Instance
        {
            get
            {
                // Created on first access; the constructor is private, so code outside this class
                // can get an instance only through this property.
                if (mInstance == null)
                {
                    mInstance = new DataManager();
                }

                return mInstance;
            }
        }

        #endregion Sigleton

        public DataInput Input
        {
            get
            {
                return mInput;
            }
            set
            {
                // The static helpers read Instance.Input on every call, so replacing it redirects
                // all of them at once.
                if (mInput != value)
                {
                    mInput = value;
                    OnPropertyChanged("Input", value);
                }
            }
        }

        public DataOutput Output
        {
            get
            {
                return mOutput;
            }
            set
            {
                if (mOutput != value)
                {
                    mOutput = value;
                    OnPropertyChanged("Output", value);
                }
            }
        }

        private DataManager()
        {
            Input = new DataInput();
            Output = new DataOutput();
        }

        /// <summary>
        /// Löscht alle Ein- und Ausgabedaten.
        /// </summary>
        public void ResetAll()
        {
            // Output is cleared before Input.
            Output.ClearAll();
            Input.ClearAll();
        }

        #region Working with Nodes, edges and whole systems

        public NodeModel CloneNode(NodeModel original, Point newPosition, bool copyBearings, bool copyLoads)
        {
            NodeModel newNode = new NodeModel();

            // The node joins UserNodes before its coordinates are set, so collection observers
            // first see it at its default position.
            Input.UserNodes.Add(newNode);
            newNode.X = newPosition.X;
            newNode.Y = newPosition.Y;

            if (copyBearings)
            {
                newNode.Spring = original.Spring;
                newNode.CurrentLager.Dx = original.CurrentLager.Dx;
                newNode.CurrentLager.Dz = original.CurrentLager.Dz;
            }

            if (copyLoads)
            {
                foreach (Lastfall loadcase in Input.Lastfälle)
                {
                    // Iterating down from the original last index means the copies appended in
                    // this loop are never visited, so each matching load is copied exactly once.
                    for (int i = loadcase.PointLoads.Count - 1; i >= 0; i--)
                    {
                        Punktlast pointLoad = loadcase.PointLoads[i];
                        if (pointLoad.Node == original)
                        {
                            Punktlast newPointLoad = new Punktlast();
                            newPointLoad.Node = newNode;
                            newPointLoad.Dx = pointLoad.Dx;
                            newPointLoad.Dz = pointLoad.Dz;

                            loadcase.PointLoads.Add(newPointLoad);
                        }
                    }
                }
            }

            return newNode;
        }

        /// <summary>
        /// Kopiert eine Edge. ManAchte drauf, dass die Edge innerhalb von einer Fläche liegt, sonst wird das vermutlich nichts...
        /// </summary>
        /// <param name="originalEdge"></param>
        /// <param name="newStart"></param>
        /// <param name="newEnd"></param>
        public void CloneEdge(EdgeModel originalEdge, Point newStart, Point newEnd, bool copyBearings, bool copyLoads)
        {
            // The new edge always gets two new nodes, copied without bearings or loads, even where
            // the original edge shares its nodes with other edges.
            NodeModel newStartNode = CloneNode(originalEdge.StartNode, newStart, false, false);
            NodeModel newEndNode = CloneNode(originalEdge.EndNode, newEnd, false, false);

            EdgeModel newEdge = new EdgeModel();
            newEdge.StartNode = newStartNode;
            newEdge.EndNode = newEndNode;
            Input.UserEdges.Add(newEdge);

            if (copyBearings)
            {
                // BeamOrSpring is assigned as it is, together with the Dx and Dz bearing flags.
                newEdge.BeamOrSpring = originalEdge.BeamOrSpring;
                newEdge.CurrentLager.Dx = originalEdge.CurrentLager.Dx;
                newEdge.CurrentLager.Dz = originalEdge.CurrentLager.Dz;
            }

            if (copyLoads)
            {
                foreach (Lastfall loadcase in Input.Lastfälle)
                {
                    for (int i = loadcase.EdgeLoads.Count - 1; i >= 0; i--)
                    {
                        Linienlast edgeLoad = loadcase.EdgeLoads[i];
                        if (edgeLoad.Edge == originalEdge)
                        {
                            Linienlast newEdgeLoad = new Linienlast();
                            newEdgeLoad.Edge = newEdge;
                            newEdgeLoad.Dx = edgeLoad.Dx;
                            newEdgeLoad.Dz = edgeLoad.Dz;
                            newEdgeLoad.RichtungsbezugsTyp = edgeLoad.RichtungsbezugsTyp;

                            loadcase.EdgeLoads.Add(newEdgeLoad);
                        }
                    }
                }
            }
        }

        #endregion Working with Nodes, edges and whole systems
    }
}
