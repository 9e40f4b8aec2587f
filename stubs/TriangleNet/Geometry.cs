// Stands in for TriangleNet.Geometry of the TriangleNet library (fork of Triangle.NET):
// input points, vertices with the project's own FE fields, segments and the input polygon.
using System.Collections.Generic;
using TriangleNet.Topology;

namespace TriangleNet.Geometry
{
    public class Point
    {
        public int ID { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public Point(double x, double y) { X = x; Y = y; }
    }

    public class Vertex : Point
    {
        internal int Label;
        internal bool Fixed;       // input vertex or vertex on a segment: the smoother leaves it
        internal Vertex Same;      // set when the vertex duplicates an earlier one
        internal Triangle tri;     // some triangle having this corner
        public Vertex(double x, double y) : base(x, y) { }
        public Vertex(double x, double y, int mark) : base(x, y) { Label = mark; }

        // Fields the project added to the fork.
        public bool LagerDx, LagerDz, HasSpring, HasBeam, IsFirstInnerNodeOfBeam;
        public double LastDx, LastDz, StiffnessFx, StiffnessFz;
        public bool HasBearing => LagerDx || LagerDz;
        public bool HasLoad => LastDx != 0 || LastDz != 0;
    }

    public interface ISegment
    {
        Vertex GetVertex(int index);
    }

    public class Segment : ISegment
    {
        readonly Vertex a, b;
        internal int Label;
        public Segment(Vertex v0, Vertex v1, int label) { a = v0; b = v1; Label = label; }
        public Vertex GetVertex(int index) => index == 0 ? a : b;
    }

    public class Polygon
    {
        internal readonly List<Vertex> Points = new List<Vertex>();
        internal readonly List<ISegment> Segments = new List<ISegment>();
        public List<Point> Holes { get; } = new List<Point>();
        public void Add(Vertex vertex) => Points.Add(vertex);
        public void Add(ISegment segment, bool insert)
        {
            Segments.Add(segment);
            if (insert) { Add(segment.GetVertex(0)); Add(segment.GetVertex(1)); }
        }
    }

    public interface ITriangle
    {
        int ID { get; }
    }
}
