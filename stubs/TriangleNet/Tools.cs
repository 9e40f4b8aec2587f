// Stands in for TriangleNet.Tools.Statistic and TriangleNet.Smoothing.SimpleSmoother of the
// TriangleNet library (fork of Triangle.NET).
using System;
using TriangleNet.Meshing;

namespace TriangleNet.Tools
{
    /// <summary>Edge lengths, triangle areas and the smallest angle (degrees) of a mesh.</summary>
    public class Statistic
    {
        public double LongestEdge { get; private set; }
        public double ShortestEdge { get; private set; }
        public double LargestArea { get; private set; }
        public double SmallestArea { get; private set; }
        public double SmallestAngle { get; private set; }

        /// <summary>
        /// sampleDegrees is ignored in this stub; in Triangle.NET it sets the bin width of the
        /// angle histogram that Statistic keeps, and this stub keeps no histogram.
        /// </summary>
        public void Update(Mesh mesh, int sampleDegrees)
        {
            double le = 0, se = double.MaxValue, la = 0, sa = double.MaxValue, ang = 180;
            foreach (var t in mesh.Triangles)
            {
                var l = new double[3];
                for (int i = 0; i < 3; i++)
                {
                    var a = t.GetVertex((i + 1) % 3); var b = t.GetVertex((i + 2) % 3);
                    l[i] = Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
                    le = Math.Max(le, l[i]); se = Math.Min(se, l[i]);
                }
                var p = t.GetVertex(0); var q = t.GetVertex(1); var r = t.GetVertex(2);
                double area = ((q.X - p.X) * (r.Y - p.Y) - (q.Y - p.Y) * (r.X - p.X)) / 2;
                la = Math.Max(la, area); sa = Math.Min(sa, area);
                for (int i = 0; i < 3; i++)
                {
                    double c = (l[(i + 1) % 3] * l[(i + 1) % 3] + l[(i + 2) % 3] * l[(i + 2) % 3] - l[i] * l[i]) / (2 * l[(i + 1) % 3] * l[(i + 2) % 3]);
                    ang = Math.Min(ang, Math.Acos(Math.Max(-1, Math.Min(1, c))) * 180 / Math.PI);
                }
            }
            if (mesh.Triangles.Count == 0) se = sa = ang = 0;
            LongestEdge = le; ShortestEdge = se; LargestArea = la; SmallestArea = sa; SmallestAngle = ang;
        }
    }
}

namespace TriangleNet.Smoothing
{
    /// <summary>Laplacian smoothing of the vertices the mesher added inside the domain.</summary>
    public class SimpleSmoother
    {
        public void Smooth(IMesh mesh) => ((Mesh)mesh).Smooth();
    }
}
