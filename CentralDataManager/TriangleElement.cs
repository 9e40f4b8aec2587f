/*
 * Wraps one Triangle.NET mesh triangle with what the result code needs: its ID, its three corner
 * coordinates copied into WPF Points, and their centroid. The points and centroid are fixed at
 * construction. Because Point is a value type, moving mesh vertices later does not update P0, P1,
 * P2 or Centroid. Betondaten and LastDx are settable slots with no computation here.
 * MultiplyWithThickness reads Betondaten.ThicknessInM through
 * TriangulationResult.CurrentTriangles.
 */
using System.Windows;
using TriangleNet.Topology;
using DataModel;

namespace CentralDataManager
{
    public class TriangleElement
    {
        private TriangleNet.Topology.Triangle mBaseTriangle;

        /// <summary>
        /// Read from the base triangle on every access, unlike the points, which are cached.
        /// </summary>
        public int ID
        {
            get
            {
                return mBaseTriangle.ID;
            }
        }

        public TriangleNet.Topology.Triangle BaseTriangle
        {
            get
            {
                return mBaseTriangle;
            }
        }

        private Point mP0;
        public Point P0
        {
            get
            {
                return mP0;
            }
        }
        private Point mP1;
        public Point P1
        {
            get
            {
                return mP1;
            }
        }
        private Point mP2;
        public Point P2
        {
            get
            {
                return mP2;
            }
        }

        private Point mCentroid;
        public Point Centroid
        {
            get
            {
                return mCentroid;
            }
        }

        /// <summary>
        /// Null until assigned; MultiplyWithThickness dereferences it without a check.
        /// </summary>
        public BetonDaten Betondaten { get; set; }



        private double mLastDx;
        public double LastDx
        {
            get
            {
                return mLastDx;
            }
            set
            {
                mLastDx = value;
            }
        }

        #region Constructor
        public TriangleElement(Triangle baseTriangle)
        {
            mBaseTriangle = baseTriangle;

            mP0 = new Point(mBaseTriangle.GetVertex(0).X, mBaseTriangle.GetVertex(0).Y);
            mP1 = new Point(mBaseTriangle.GetVertex(1).X, mBaseTriangle.GetVertex(1).Y);
            mP2 = new Point(mBaseTriangle.GetVertex(2).X, mBaseTriangle.GetVertex(2).Y);
            // Average of the three corners: (0,0), (3,0) and (0,3) give (1,1).
            mCentroid = new Point((mP0.X + mP1.X + mP2.X) / 3, (mP0.Y + mP1.Y + mP2.Y) / 3);
        }
        #endregion
    }
}
