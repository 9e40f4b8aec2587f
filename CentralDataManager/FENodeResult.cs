/*
 * Holds the result of one mesh node: its NodeID, an FHG1 value and a six-entry Reactions array. X
 * and Y are not stored; each read searches the current mesh through DataManager for the vertex
 * whose ID is NodeID - 1, so the triangulation must be in place before coordinates are read.
 */
using System.Linq;

using Util.PropertyChanged;
using TriangleNet.Geometry;
using Util;

namespace CentralDataManager
{
    public class FENodeResult : ModelBase
    {
        #region Member

        private int mNodeID;
        private double mFHG1;

        private double[] mReactions;

        #endregion Member

        #region Prop

        public int NodeID
        {
            get { return mNodeID; }
            private set
            {
                if (mNodeID != value)
                {
                    mNodeID = value;
                    OnPropertyChanged("NodeID");
                }
            }
        }

        public double X
        {
            get
            {
                // A linear search on every read; NodeID 5, for example, maps to vertex ID 4. First
                // throws InvalidOperationException when no vertex matches.
                return DataManager.Instance.Output.TriangleResult.CurrentMesh.Vertices.Where(x => x.ID == mNodeID - 1).First().X;
            }
        }
        public double Y
        {
            get
            {
                return DataManager.Instance.Output.TriangleResult.CurrentMesh.Vertices.Where(x => x.ID == mNodeID - 1).First().Y;
            }
        }

        // alle im rechten Winkel (0°) zur schiefliegenden Auflagerlinie stehenden Freiheitsgrade
        public double FHG1
        {
            get { return mFHG1; }
            set
            {
                if (mFHG1 != value)
                {
                    mFHG1 = value;
                    OnPropertyChanged("FHG1");
                }
            }
        }

        public double[] Reactions
        {
            get { return mReactions; }
        }

        #endregion Prop

        public FENodeResult(int id)
        {
            mNodeID = id;
            // Allocated once and exposed only by reference; callers fill the six entries in place,
            // which raises no change event.
            mReactions = new double[6];
        }
    }
}
