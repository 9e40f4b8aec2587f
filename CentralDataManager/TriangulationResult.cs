/*
 * Keeps the current Triangle.NET mesh and a dictionary of TriangleElement wrappers keyed by
 * triangle ID. Only this class can assign CurrentMesh, and every assignment rebuilds the
 * dictionary, so the two stay in step; a null mesh leaves it empty. The dictionary object is
 * created once and reused, so any held reference to CurrentTriangles sees each rebuild.
 */
using System.Collections.Generic;
using TriangleNet.Meshing;
using TriangleNet.Topology;
using TriangleNet.Geometry;

namespace CentralDataManager
{
    public class TriangulationResult
    {
        private IMesh mCurrentMesh;
        public IMesh CurrentMesh
        {
            get
            {
                return mCurrentMesh;
            }
            private set
            {
                mCurrentMesh = value;
                UpdateTriangleResult();
            }
        }

        private Dictionary<int, TriangleElement> mCurrentTriangles;
        public Dictionary<int, TriangleElement> CurrentTriangles
        {
            get
            {
                return mCurrentTriangles;
            }
        }

        /// <summary>
        /// Only stored here; nothing in this class computes it from the mesh.
        /// </summary>
        private double mCurrentLongestEdge;
        public double CurrentLongestEdge
        {
            get
            {
                return mCurrentLongestEdge;
            }
            set
            {
                mCurrentLongestEdge = value;
            }
        }

        public TriangulationResult(IMesh currentMesh)
        {
            // Must come before assigning CurrentMesh, because the setter's rebuild calls Clear on
            // this dictionary.
            mCurrentTriangles = new Dictionary<int, TriangleElement>();
            CurrentMesh = currentMesh;
        }

        private void UpdateTriangleResult()
        {
            // Clearing first means a null mesh leaves no wrappers from the previous mesh behind.
            CurrentTriangles.Clear();
            if (mCurrentMesh == null)
            {
                return;
            }
            foreach (var item in mCurrentMesh.Triangles)
            {
                // Dictionary.Add throws ArgumentException if two triangles share an ID.
                CurrentTriangles.Add(item.ID, new TriangleElement(item));
            }    
        }

        private void ClearResult()
        {
            // Goes through the setter, so the triangle dictionary is emptied as well.
            CurrentMesh = null;
        }
    }
}
