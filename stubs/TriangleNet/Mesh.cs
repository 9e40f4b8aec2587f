// Stands in for TriangleNet.Mesh of the TriangleNet library (fork of Triangle.NET): a constrained
// Delaunay triangulation (incremental insertion with Lawson flips, segments recovered by Sloan's
// flips), hole carving, Ruppert/Chew-style refinement and Laplacian smoothing.
using System;
using System.Collections.Generic;
using System.Linq;
using TriangleNet.Geometry;
using TriangleNet.Meshing;
using TriangleNet.Topology;

namespace TriangleNet
{
    public class Mesh : IMesh
    {
        readonly List<Vertex> verts = new List<Vertex>();
        List<Triangle> tris = new List<Triangle>();
        readonly Random rnd = new Random(1);
        double scale, tol, areaCap;   // areaCap: MaximumArea of the last Refine, kept by Smooth

        public ICollection<Vertex> Vertices => verts;
        public ICollection<Triangle> Triangles => tris;

        internal Mesh(Polygon poly)
        {
            var seen = new HashSet<Vertex>();
            var pts = poly.Points.Concat(poly.Segments.SelectMany(s => new[] { s.GetVertex(0), s.GetVertex(1) })).Where(seen.Add).ToList();
            if (pts.Count < 3) throw new ArgumentException("Triangulation needs at least three vertices.");
            double x0 = pts.Min(p => p.X), x1 = pts.Max(p => p.X), y0 = pts.Min(p => p.Y), y1 = pts.Max(p => p.Y);
            scale = Math.Max(Math.Max(x1 - x0, y1 - y0), 1e-12);
            tol = 1e-9 * scale;
            double cx = (x0 + x1) / 2, cy = (y0 + y1) / 2, m = 20 * scale;
            var super = new[] { new Vertex(cx - 2 * m, cy - m), new Vertex(cx + 2 * m, cy - m), new Vertex(cx, cy + 2 * m) };
            foreach (var s in super) s.ID = -1;
            var last = New();
            Set(last, super[0], super[1], super[2], null, null, null, false, false, false);
            foreach (var p in pts)
            {
                p.Same = null; p.tri = null; p.Fixed = true;
                Add(p);
                var (t, code) = Locate(p, last);
                if (t == null) throw new InvalidOperationException("Vertex could not be located.");
                if (code >= 3) { p.Same = t.v[code - 3]; continue; }
                last = Insert(p, t, code);
            }
            foreach (var s in poly.Segments)
            {
                Vertex a = s.GetVertex(0), b = s.GetVertex(1);
                a = a.Same ?? a; b = b.Same ?? b;
                if (a != b) InsertSegment(a, b, 0);
            }
            // Carve: flood from the super triangle and from every hole point, stopping at segments.
            var stack = new Stack<Triangle>(tris.Where(t => t.v.Any(v => v.ID < 0)));
            foreach (var h in poly.Holes)
            {
                var (t, code) = Locate(new Vertex(h.X, h.Y), last);
                if (t != null) stack.Push(t);
            }
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (t.dead) continue;
                t.dead = true;
                for (int i = 0; i < 3; i++) if (!t.c[i] && t.n[i] != null && !t.n[i].dead) stack.Push(t.n[i]);
            }
            foreach (var t in tris)
                if (!t.dead)
                    for (int i = 0; i < 3; i++) if (t.n[i] != null && t.n[i].dead) { t.n[i] = null; t.c[i] = true; }
            Compact();
            if (tris.Count == 0) throw new InvalidOperationException("No triangle is left inside the segments.");
        }

        // ---------- primitives ----------
        static double Orient(Vertex a, Vertex b, Vertex c) => (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);

        static bool InCircle(Triangle t, Vertex d)
        {
            Vertex a = t.v[0], b = t.v[1], c = t.v[2];
            double adx = a.X - d.X, ady = a.Y - d.Y, bdx = b.X - d.X, bdy = b.Y - d.Y, cdx = c.X - d.X, cdy = c.Y - d.Y;
            double t1 = (adx * adx + ady * ady) * (bdx * cdy - cdx * bdy), t2 = (bdx * bdx + bdy * bdy) * (cdx * ady - adx * cdy),
                t3 = (cdx * cdx + cdy * cdy) * (adx * bdy - bdx * ady);
            return t1 + t2 + t3 > 1e-12 * (Math.Abs(t1) + Math.Abs(t2) + Math.Abs(t3));
        }

        static double Dist(Vertex a, Vertex b) => Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        static int Idx(Triangle t, Vertex v) => t.v[0] == v ? 0 : t.v[1] == v ? 1 : t.v[2] == v ? 2 : -1;
        static int Opp(Triangle t, Triangle nb) => t.n[0] == nb ? 0 : t.n[1] == nb ? 1 : 2;
        static void Relink(Triangle x, Triangle from, Triangle to) { if (x != null) x.n[Opp(x, from)] = to; }
        static double Area(Triangle t) => Orient(t.v[0], t.v[1], t.v[2]) / 2;

        Triangle New() { var t = new Triangle(); tris.Add(t); return t; }
        Vertex Add(Vertex v) { v.ID = verts.Count; verts.Add(v); return v; }

        static void Set(Triangle t, Vertex a, Vertex b, Vertex c, Triangle na, Triangle nb, Triangle nc, bool ca, bool cb, bool cc)
        {
            t.v[0] = a; t.v[1] = b; t.v[2] = c; t.n[0] = na; t.n[1] = nb; t.n[2] = nc;
            t.c[0] = ca; t.c[1] = cb; t.c[2] = cc; a.tri = b.tri = c.tri = t;
        }

        void Compact()
        {
            tris = tris.Where(t => !t.dead).ToList();
            for (int i = 0; i < tris.Count; i++)
            {
                tris[i].ID = i;
                foreach (var v in tris[i].v) v.tri = tris[i];
            }
        }

        /// <summary>Flips the edge opposite corner i of t; afterwards t.v[0] and u.v[0] are t's old corner i.</summary>
        static void Flip(Triangle t, int i)
        {
            int i1 = (i + 1) % 3, i2 = (i + 2) % 3;
            Vertex a = t.v[i], b = t.v[i1], c = t.v[i2];
            Triangle u = t.n[i];
            int j = Opp(u, t), j1 = (j + 1) % 3, j2 = (j + 2) % 3;
            Vertex d = u.v[j];
            Triangle nab = t.n[i2], nca = t.n[i1], nbd = u.n[j1], ndc = u.n[j2];
            bool cab = t.c[i2], cca = t.c[i1], cbd = u.c[j1], cdc = u.c[j2];
            Set(t, a, b, d, nbd, u, nab, cbd, false, cab);
            Set(u, a, d, c, ndc, nca, t, cdc, cca, false);
            Relink(nbd, u, t); Relink(nca, t, u);
        }

        static bool Convex(Triangle t, int i)
        {
            Triangle u = t.n[i];
            Vertex a = t.v[i], b = t.v[(i + 1) % 3], c = t.v[(i + 2) % 3], d = u.v[Opp(u, t)];
            return Orient(a, b, d) > 0 && Orient(a, d, c) > 0;
        }

        static void Legalize(Stack<(Triangle, int)> stack)
        {
            while (stack.Count > 0)
            {
                var (t, i) = stack.Pop();
                Triangle u = t.n[i];
                if (u == null || t.c[i] || !InCircle(t, u.v[Opp(u, t)]) || !Convex(t, i)) continue;
                Flip(t, i);
                stack.Push((t, 0)); stack.Push((u, 0));
            }
        }

        /// <summary>Walks to the triangle holding p: code -1 inside, 0..2 on that edge, 3..5 on that corner.</summary>
        (Triangle, int) Locate(Vertex p, Triangle t)
        {
            for (int steps = 0; t != null && steps < 100000; steps++)
            {
                int k = rnd.Next(3), go = -1;
                for (int j = 0; j < 3 && go < 0; j++)
                {
                    int i = (k + j) % 3;
                    if (Side(t, i, p) < -tol) go = i;
                }
                if (go < 0) return (t, Classify(t, p));
                t = t.n[go];
            }
            foreach (var s in tris)
                if (!s.dead && Side(s, 0, p) >= -tol && Side(s, 1, p) >= -tol && Side(s, 2, p) >= -tol) return (s, Classify(s, p));
            return (null, 0);
        }

        static double Side(Triangle t, int i, Vertex p)
        {
            Vertex a = t.v[(i + 1) % 3], b = t.v[(i + 2) % 3];
            return Orient(a, b, p) / Math.Max(Dist(a, b), 1e-300);
        }

        int Classify(Triangle t, Vertex p)
        {
            for (int j = 0; j < 3; j++) if (Dist(t.v[j], p) <= tol) return 3 + j;
            int e = -1; double best = tol;
            for (int i = 0; i < 3; i++) { double s = Side(t, i, p); if (s <= best) { best = s; e = i; } }
            return e;
        }

        /// <summary>Inserts p into t (code from Locate, no corner) and restores the (constrained) Delaunay property.</summary>
        Triangle Insert(Vertex p, Triangle t, int code)
        {
            var st = new Stack<(Triangle, int)>();
            if (code < 0)
            {
                Vertex a = t.v[0], b = t.v[1], c = t.v[2];
                Triangle na = t.n[0], nb = t.n[1], nc = t.n[2], t1 = New(), t2 = New();
                bool ca = t.c[0], cb = t.c[1], cc = t.c[2];
                Set(t, p, b, c, na, t1, t2, ca, false, false);
                Set(t1, p, c, a, nb, t2, t, cb, false, false);
                Set(t2, p, a, b, nc, t, t1, cc, false, false);
                Relink(nb, t, t1); Relink(nc, t, t2);
                st.Push((t, 0)); st.Push((t1, 0)); st.Push((t2, 0));
            }
            else
            {
                int i = code, i1 = (i + 1) % 3, i2 = (i + 2) % 3;
                Vertex a = t.v[i], b = t.v[i1], c = t.v[i2];
                Triangle u = t.n[i], nab = t.n[i2], nca = t.n[i1], t2 = New(), u2 = u == null ? null : New();
                bool con = t.c[i], cab = t.c[i2], cca = t.c[i1];
                if (con) p.Fixed = true;
                if (u != null)
                {
                    int j = Opp(u, t), j1 = (j + 1) % 3, j2 = (j + 2) % 3;
                    Vertex d = u.v[j];
                    Triangle nbd = u.n[j1], ndc = u.n[j2];
                    bool cbd = u.c[j1], cdc = u.c[j2];
                    Set(u, p, b, d, nbd, u2, t2, cbd, false, con);
                    Set(u2, p, d, c, ndc, t, u, cdc, con, false);
                    Relink(ndc, u, u2);
                    st.Push((u, 0)); st.Push((u2, 0));
                }
                Set(t, p, c, a, nca, t2, u2, cca, false, con);
                Set(t2, p, a, b, nab, u, t, cab, con, false);
                Relink(nab, t, t2);
                st.Push((t, 0)); st.Push((t2, 0));
            }
            Legalize(st);
            return p.tri;
        }

        /// <summary>The triangle having edge p-q and the index of its third corner, or null.</summary>
        static (Triangle, int) FindEdge(Vertex p, Vertex q)
        {
            for (int dir = 1; dir <= 2; dir++)
            {
                var s = p.tri;
                for (int guard = 0; s != null && guard < 100000; guard++)
                {
                    int k = Idx(s, p);
                    if (s.v[(k + 1) % 3] == q) return (s, (k + 2) % 3);
                    if (s.v[(k + 2) % 3] == q) return (s, (k + 1) % 3);
                    s = s.n[(k + dir) % 3];
                    if (s == p.tri) return (null, -1);
                }
            }
            return (null, -1);
        }

        IEnumerable<Triangle> Around(Vertex p)
        {
            var seen = new HashSet<Triangle> { p.tri };
            for (int dir = 1; dir <= 2; dir++)
                for (var s = p.tri.n[(Idx(p.tri, p) + dir) % 3]; s != null && seen.Add(s);) s = s.n[(Idx(s, p) + dir) % 3];
            return seen;
        }

        bool OnSeg(Vertex a, Vertex b, Vertex x) =>
            Math.Abs(Orient(a, b, x)) <= tol * Dist(a, b) &&
            (x.X - a.X) * (b.X - a.X) + (x.Y - a.Y) * (b.Y - a.Y) > 0 && (x.X - b.X) * (a.X - b.X) + (x.Y - b.Y) * (a.Y - b.Y) > 0;

        static bool Crosses(Vertex a, Vertex b, Vertex x, Vertex y) =>
            x != a && x != b && y != a && y != b && Orient(a, b, x) * Orient(a, b, y) < 0 && Orient(x, y, a) * Orient(x, y, b) < 0;

        /// <summary>Makes a-b a mesh edge marked as segment (splitting it at vertices on it and at crossing segments).</summary>
        void InsertSegment(Vertex a, Vertex b, int depth)
        {
            if (depth > 10000) throw new InvalidOperationException("Segment recovery did not converge.");
            Triangle t = a.tri;
            int k;
            for (int guard = 0; ; t = t.n[(k + 1) % 3])
            {
                if (++guard > 100000) throw new InvalidOperationException("Segment start not found.");
                k = Idx(t, a);
                Vertex b1 = t.v[(k + 1) % 3], c1 = t.v[(k + 2) % 3];
                if (b1 == b || c1 == b) { MarkSegment(a, b); return; }
                foreach (var x in new[] { b1, c1 })
                    if (x.ID >= 0 && OnSeg(a, b, x)) { InsertSegment(a, x, depth + 1); InsertSegment(x, b, depth + 1); return; }
                if (Orient(a, b1, b) > 0 && Orient(a, c1, b) < 0) break;
            }
            var crossing = new List<(Vertex, Vertex)>();
            for (int idx = k; ;)
            {
                Vertex e0 = t.v[(idx + 1) % 3], e1 = t.v[(idx + 2) % 3];
                if (t.c[idx])
                {
                    double d0 = Orient(a, b, e0), d1 = Orient(a, b, e1), f = d0 / (d0 - d1);
                    var x = new Vertex(e0.X + f * (e1.X - e0.X), e0.Y + f * (e1.Y - e0.Y));
                    Vertex nv = Dist(x, e0) <= tol ? e0 : Dist(x, e1) <= tol ? e1 : null;
                    if (nv == null) { nv = Add(x); Insert(nv, t, idx); }
                    InsertSegment(a, nv, depth + 1); InsertSegment(nv, b, depth + 1);
                    return;
                }
                crossing.Add((e0, e1));
                Triangle u = t.n[idx];
                Vertex w = u.v[Opp(u, t)];
                if (w == b) break;
                if (OnSeg(a, b, w)) { InsertSegment(a, w, depth + 1); InsertSegment(w, b, depth + 1); return; }
                Vertex same = (Orient(a, b, e0) > 0) == (Orient(a, b, w) > 0) ? e0 : e1;
                idx = Idx(u, same); t = u;
            }
            // Sloan: flip the crossing edges away, then restore the Delaunay property on the new ones.
            var queue = new Queue<(Vertex, Vertex)>(crossing);
            var made = new List<(Vertex, Vertex)>();
            for (int guard = 0; queue.Count > 0; guard++)
            {
                if (guard > 1000000) throw new InvalidOperationException("Segment recovery did not converge.");
                var (p, q) = queue.Dequeue();
                var (s, i) = FindEdge(p, q);
                if (s == null) continue;
                Vertex a1 = s.v[i], d = s.n[i].v[Opp(s.n[i], s)];
                if (Orient(a1, d, p) * Orient(a1, d, q) < 0)
                {
                    Flip(s, i);
                    if (Crosses(a, b, a1, d)) queue.Enqueue((a1, d)); else made.Add((a1, d));
                }
                else queue.Enqueue((p, q));
            }
            MarkSegment(a, b);
            for (int pass = 0, flips = 1; flips > 0 && pass < 1000; pass++)
            {
                flips = 0;
                for (int m = 0; m < made.Count; m++)
                {
                    var (s, i) = FindEdge(made[m].Item1, made[m].Item2);
                    if (s == null || s.c[i] || s.n[i] == null || !InCircle(s, s.n[i].v[Opp(s.n[i], s)]) || !Convex(s, i)) continue;
                    Flip(s, i);
                    made[m] = (s.v[0], s.v[2]);
                    flips++;
                }
            }
        }

        static void MarkSegment(Vertex a, Vertex b)
        {
            var (t, i) = FindEdge(a, b);
            if (t == null) throw new InvalidOperationException("Segment was not recovered.");
            t.c[i] = true;
            if (t.n[i] != null) t.n[i].c[Opp(t.n[i], t)] = true;
        }

        // ---------- refinement ----------
        public void Refine(QualityOptions quality, bool delaunay)
        {
            // The delaunay argument and QualityOptions.MaximumAngle are never read here, so this
            // stub neither forces a conforming Delaunay mesh nor limits large angles.
            // Triangle.NET's Refine honours both.
            double maxArea = areaCap = quality?.MaximumArea ?? 0, minAngle = Math.Min(quality?.MinimumAngle ?? 0, 30);
            double cosMin = Math.Cos(minAngle * Math.PI / 180), minLen = 1e-6 * scale;
            int cap = Math.Max(4000000, 4 * verts.Count);
            var queue = new Queue<Triangle>(tris);
            while (queue.Count > 0)
            {
                var t = queue.Dequeue();
                if (!Bad(t, maxArea, minAngle > 0, cosMin, minLen)) continue;
                if (verts.Count > cap) throw new InvalidOperationException("Refinement did not converge.");
                var p = Split(t, minLen);
                if (p != null) foreach (var s in Around(p)) queue.Enqueue(s);
            }
            Compact();
        }

        static bool Bad(Triangle t, double maxArea, bool angles, double cosMin, double minLen)
        {
            if (maxArea > 0 && Area(t) > maxArea) return true;
            if (!angles) return false;
            int m = 0; double best = double.MaxValue;
            for (int i = 0; i < 3; i++) { double l = Dist(t.v[(i + 1) % 3], t.v[(i + 2) % 3]); if (l < best) { best = l; m = i; } }
            if (best < minLen || (t.c[(m + 1) % 3] && t.c[(m + 2) % 3])) return false;  // tiny or between segments
            Vertex a = t.v[m], b = t.v[(m + 1) % 3], c = t.v[(m + 2) % 3];
            double cos = ((b.X - a.X) * (c.X - a.X) + (b.Y - a.Y) * (c.Y - a.Y)) / (Dist(a, b) * Dist(a, c));
            return cos > cosMin;
        }

        /// <summary>Inserts t's circumcenter, or splits the segment it lies beyond or encroaches; returns the new vertex.</summary>
        Vertex Split(Triangle t, double minLen)
        {
            Vertex a = t.v[0], b = t.v[1], c = t.v[2];
            double bx = b.X - a.X, by = b.Y - a.Y, cx = c.X - a.X, cy = c.Y - a.Y, det = 2 * (bx * cy - by * cx);
            double b2 = bx * bx + by * by, c2 = cx * cx + cy * cy;
            var g = new Vertex((a.X + b.X + c.X) / 3, (a.Y + b.Y + c.Y) / 3);
            var cc = det > 0 ? new Vertex(a.X + (cy * b2 - by * c2) / det, a.Y + (bx * c2 - cx * b2) / det) : g;
            Triangle cur = t;
            for (int entry = -1, guard = 0; guard < 1000000; guard++)
            {
                int exit = -1;
                for (int i = 0; i < 3 && exit < 0; i++)
                {
                    if (i == entry) continue;
                    Vertex e0 = cur.v[(i + 1) % 3], e1 = cur.v[(i + 2) % 3];
                    if (Orient(e0, e1, cc) < 0 && Orient(g, cc, e0) * Orient(g, cc, e1) <= 0) exit = i;
                }
                if (exit < 0) break;
                if (cur.c[exit]) return SplitSegment(cur, exit, minLen);
                var u = cur.n[exit];
                entry = Opp(u, cur); cur = u;
            }
            for (int i = 0; i < 3; i++)
            {
                Vertex e0 = cur.v[(i + 1) % 3], e1 = cur.v[(i + 2) % 3];
                if (cur.c[i] && (cc.X - e0.X) * (cc.X - e1.X) + (cc.Y - e0.Y) * (cc.Y - e1.Y) < 0) return SplitSegment(cur, i, minLen);
            }
            if (Side(cur, 0, cc) < -tol || Side(cur, 1, cc) < -tol || Side(cur, 2, cc) < -tol) return null;
            int code = Classify(cur, cc);
            if (code >= 3) return null;
            Insert(Add(cc), cur, code);
            return cc;
        }

        Vertex SplitSegment(Triangle t, int i, double minLen)
        {
            Vertex e0 = t.v[(i + 1) % 3], e1 = t.v[(i + 2) % 3];
            if (Dist(e0, e1) < 2 * minLen) return null;
            var m = Add(new Vertex((e0.X + e1.X) / 2, (e0.Y + e1.Y) / 2));
            m.Fixed = true;
            Insert(m, t, i);
            return m;
        }

        // ---------- smoothing ----------
        internal void Smooth()
        {
            var ring = new List<Triangle>[verts.Count];
            foreach (var t in tris)
                foreach (var v in t.v)
                    if (!v.Fixed) (ring[v.ID] ?? (ring[v.ID] = new List<Triangle>())).Add(t);
            for (int pass = 0; pass < 4; pass++)
                for (int id = 0; id < ring.Length; id++)
                {
                    if (ring[id] == null) continue;
                    Vertex v = verts[id];
                    double sx = 0, sy = 0, ox = v.X, oy = v.Y, q0 = MinQuality(ring[id]), a0 = Math.Max(areaCap, ring[id].Max(Area));
                    foreach (var t in ring[id]) { int k = Idx(t, v); sx += t.v[(k + 1) % 3].X + t.v[(k + 2) % 3].X; sy += t.v[(k + 1) % 3].Y + t.v[(k + 2) % 3].Y; }
                    sx /= 2 * ring[id].Count; sy /= 2 * ring[id].Count;
                    bool ok = false;
                    for (double f = 1; f > 0.1 && !ok; f /= 2)
                    {
                        v.X = ox + f * (sx - ox); v.Y = oy + f * (sy - oy);
                        ok = MinQuality(ring[id]) >= q0 && (areaCap <= 0 || ring[id].Max(Area) <= a0);
                    }
                    if (!ok) { v.X = ox; v.Y = oy; }
                }
            for (int pass = 0, flips = 1; flips > 0 && pass < 100; pass++)
            {
                flips = 0;
                foreach (var t in tris)
                    for (int i = 0; i < 3; i++)
                        if (t.n[i] != null && !t.c[i] && InCircle(t, t.n[i].v[Opp(t.n[i], t)]) && Convex(t, i)) { Flip(t, i); flips++; }
            }
        }

        /// <summary>Smallest of 4*sqrt(3)*area/(sum of squared edges) over the triangles (&lt;= 0 if one is inverted).</summary>
        static double MinQuality(List<Triangle> ring)
        {
            double q = double.MaxValue;
            foreach (var t in ring)
            {
                double s = 0;
                for (int i = 0; i < 3; i++) { double l = Dist(t.v[i], t.v[(i + 1) % 3]); s += l * l; }
                q = Math.Min(q, 4 * Math.Sqrt(3) * Area(t) / s);
            }
            return q;
        }
    }
}
