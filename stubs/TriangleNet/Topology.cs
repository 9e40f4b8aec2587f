// Stands in for TriangleNet.Topology.Triangle of the TriangleNet library (fork of Triangle.NET).
using TriangleNet.Geometry;

namespace TriangleNet.Topology
{
    /// <summary>A mesh triangle, corners counter-clockwise; neighbor i lies opposite corner i.</summary>
    public class Triangle : ITriangle
    {
        internal readonly Vertex[] v = new Vertex[3];
        internal readonly Triangle[] n = new Triangle[3];
        internal readonly bool[] c = new bool[3];   // edge opposite corner i is a segment
        internal bool dead;
        public int ID { get; internal set; }
        public int P0 => v[0].ID;
        public int P1 => v[1].ID;
        public int P2 => v[2].ID;
        public Vertex GetVertex(int index) => v[index];
        public ITriangle GetNeighbor(int index) => n[index];
    }
}
