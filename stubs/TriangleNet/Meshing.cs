// Stands in for TriangleNet.Meshing of the TriangleNet library (fork of Triangle.NET):
// the mesher entry point and its options.
using System.Collections.Generic;
using TriangleNet.Geometry;
using TriangleNet.Topology;

namespace TriangleNet.Meshing
{
    public interface IMesh
    {
        ICollection<Vertex> Vertices { get; }
        ICollection<Triangle> Triangles { get; }
        void Refine(QualityOptions quality, bool delaunay);
    }

    public class ConstraintOptions
    {
        public bool ConformingDelaunay { get; set; }
        public int SegmentSplitting { get; set; }
    }

    public class QualityOptions
    {
        public double MinimumAngle { get; set; }
        public double MaximumAngle { get; set; }
        public double MaximumArea { get; set; }
    }

    public class GenericMesher
    {
        /// <summary>
        /// Options is never read here. Triangle.NET applies conforming Delaunay and segment
        /// splitting from it.
        /// </summary>
        public IMesh Triangulate(Polygon polygon, ConstraintOptions options, QualityOptions quality)
        {
            var mesh = new Mesh(polygon);
            if (quality != null) mesh.Refine(quality, false);
            return mesh;
        }
    }
}
