// Stand-in for the OOFEM 2.4 solver program (OOFEM is not served by any package registry).
// It reads the input FEInputCreator writes, solves the linear
// static problem (plane-stress triangles, springs, 3-D frame beams) and writes the output
// FEParser reads. Usage: oofem -f <input file>; the first input line is the output path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

static class Oofem {
    static readonly CultureInfo CI = CultureInfo.InvariantCulture;
    static readonly StringComparer IC = StringComparer.OrdinalIgnoreCase;
    static readonly HashSet<string> Lists = new HashSet<string>(IC) { "coords", "bc", "load", "dofidmask", "mastermask", "doftype", "nodes", "bodyloads", "components", "orientation" };

    class Rec {
        public string Type; public int Id, Line;
        public Dictionary<string, double[]> P = new Dictionary<string, double[]>(IC);
        public bool Has(string k) => P.ContainsKey(k);
        public double[] L(string k) => P.TryGetValue(k, out var v) ? v : throw Err(Line, $"{Type} {Id} lacks '{k}'");
        public double D(string k) { var v = L(k); return v.Length > 0 ? v[0] : throw Err(Line, $"'{k}' is empty"); }
        public int I(string k) => Int(D(k), Line);
        public int[] Is(string k) => L(k).Select(v => Int(v, Line)).ToArray();
    }
    class Nd { public Rec R; public double[] X; public int[] Ids, G, Bc, Ms, Dt; }
    class El { public Rec R; public string Head; public int[] G; public double[,] K; public Func<double[], IEnumerable<string>> Out; }

    static Exception Err(int line, string m) => new InvalidDataException($"input line {line}: {m}");
    static int Int(double v, int line) => v == Math.Floor(v) && Math.Abs(v) < int.MaxValue ? (int)v : throw Err(line, $"{v} is not an integer");
    static double Num(string s, int line) =>
        double.TryParse(s, NumberStyles.Float, CI, out var d) && !double.IsNaN(d) && !double.IsInfinity(d) ? d : throw Err(line, $"'{s}' is not a number");
    static string[] Tok(string s) => s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
    // C printf "% .8e" / "% .4e": sign or blank, two-digit exponent at least.
    static string E(double v, int p = 4) { v += 0.0; var s = v.ToString("0." + new string('0', p) + "e+00", CI); return v < 0 ? s : " " + s; }
    static string Es(IEnumerable<double> v) => string.Join(" ", v.Select(x => E(x)));

    static int Main(string[] args) {
        try {
            int f = Array.IndexOf(args, "-f");
            if (f < 0 || f + 1 >= args.Length) throw new ArgumentException("usage: oofem -f <input file>");
            Run(args[f + 1]);
            return 0;
        } catch (Exception e) {
            Console.Error.WriteLine("oofem (stand-in): error: " + e.Message);
            return 1;
        }
    }

    static Rec Parse(string line, int ln) {
        var t = Tok(line);
        if (t.Length < 2) throw Err(ln, "record needs a type and a number");
        var r = new Rec { Type = t[0], Line = ln, Id = Int(Num(t[1], ln), ln) };
        for (int i = 2; i < t.Length;) {
            string k = t[i++];
            if (i >= t.Length) throw Err(ln, $"value missing after '{k}'");
            if (!Lists.Contains(k)) { r.P[k] = new[] { Num(t[i++], ln) }; continue; }
            int n = Int(Num(t[i++], ln), ln);
            if (n < 0 || i + n > t.Length) throw Err(ln, $"list '{k}' needs {n} values");
            r.P[k] = t.Skip(i).Take(n).Select(s => Num(s, ln)).ToArray();
            i += n;
        }
        return r;
    }

    static void Run(string inPath) {
        var lines = File.ReadAllLines(inPath);
        if (lines.Length < 7) throw Err(lines.Length, "input too short");
        string outPath = lines[0].Trim();
        if (outPath == "") throw Err(1, "first line must be the output path");
        var an = Tok(lines[2]); var dm = Tok(lines[3]); var om = Tok(lines[4]);
        // Only LinearStatic on a 2dPlaneStress domain is accepted here, whereas OOFEM itself also
        // runs other analysis and domain types.
        if (an.Length == 0 || !IC.Equals(an[0], "LinearStatic")) throw Err(3, "analysis must be LinearStatic");
        if (dm.Length < 2 || !IC.Equals(dm[0], "domain") || !IC.Equals(dm[1], "2dPlaneStress")) throw Err(4, "domain must be 2dPlaneStress");
        if (om.Length == 0 || !IC.Equals(om[0], "OutputManager")) throw Err(5, "OutputManager record expected");
        var ct = Tok(lines[5]); var cnt = new Dictionary<string, int>(IC);
        if (ct.Length % 2 != 0) throw Err(6, "count line must be name/value pairs");
        for (int i = 0; i < ct.Length; i += 2) cnt[ct[i]] = Int(Num(ct[i + 1], 6), 6);

        // Records, grouped by kind.
        var kind = new Dictionary<string, string>(IC) { ["node"] = "ndofman", ["trPlaneStress2d"] = "nelem", ["Spring"] = "nelem", ["Beam3d"] = "nelem",
            ["SimpleCS"] = "ncrosssect", ["IsoLE"] = "nmat", ["BoundaryCondition"] = "nbc", ["NodalLoad"] = "nbc", ["DeadWeight"] = "nbc", ["ConstantFunction"] = "nltf" };
        var recs = kind.Values.Distinct().Append("nic").ToDictionary(k => k, k => new List<Rec>(), IC);
        for (int i = 6; i < lines.Length; i++) {
            if (lines[i].Trim() == "") continue;
            var r = Parse(lines[i], i + 1);
            if (!kind.TryGetValue(r.Type, out var k)) throw Err(i + 1, $"unsupported record '{r.Type}'");
            recs[k].Add(r);
        }
        foreach (var k in recs.Keys) {
            if (!cnt.TryGetValue(k, out var n)) throw Err(6, $"count '{k}' missing");
            if (n != recs[k].Count) throw Err(6, $"{k} {n} but {recs[k].Count} records");
        }
        Dictionary<int, Rec> ById(string k) {
            var d = new Dictionary<int, Rec>();
            foreach (var r in recs[k]) { if (d.ContainsKey(r.Id)) throw Err(r.Line, $"{r.Type} {r.Id} defined twice"); d[r.Id] = r; }
            return d;
        }
        var csD = ById("ncrosssect"); var matD = ById("nmat"); var bcD = ById("nbc"); var ltfD = ById("nltf");
        Rec Get(Dictionary<int, Rec> d, int id, int line, string what, string type = null) =>
            d.TryGetValue(id, out var r) && (type == null || IC.Equals(r.Type, type)) ? r : throw Err(line, $"{what} {id} {(type == null ? "not defined" : "is no " + type)}");
        double Ltf(Rec r) => Get(ltfD, r.I("loadTimeFunction"), r.Line, "load time function").D("f(t)");

        // Nodes and their DOFs: primary DOFs get global numbers g; simple slaves share the master's g.
        var nodes = recs["ndofman"].Select(r => {
            var ids = r.Has("dofidmask") ? r.Is("dofidmask") : new[] { 1, 2 };
            int n = ids.Length, line = r.Line;
            if (r.Has("ndofs") && r.I("ndofs") != n) throw Err(line, "ndofs does not match dofidmask");
            int[] Opt(string k) { var v = r.Has(k) ? r.Is(k) : new int[n]; return v.Length == n ? v : throw Err(line, $"'{k}' needs {n} entries"); }
            var x = r.L("coords");
            if (x.Length < 2) throw Err(line, "coords need x and y");
            return new Nd { R = r, X = x.Concat(new double[3]).Take(3).ToArray(), Ids = ids, G = Enumerable.Repeat(-1, n).ToArray(), Bc = Opt("bc"), Ms = Opt("mastermask"), Dt = Opt("doftype") };
        }).ToList();
        var ndD = new Dictionary<int, Nd>();
        foreach (var nd in nodes) { if (ndD.ContainsKey(nd.R.Id)) throw Err(nd.R.Line, $"node {nd.R.Id} defined twice"); ndD[nd.R.Id] = nd; }
        Nd Node(int id, int line) => ndD.TryGetValue(id, out var n) ? n : throw Err(line, $"node {id} not defined");
        var fixBc = new List<int>(); var presc = new List<double>();
        foreach (var nd in nodes)
            for (int j = 0; j < nd.Ids.Length; j++) {
                if (nd.Dt[j] == 1) continue;
                if (nd.Dt[j] != 0) throw Err(nd.R.Line, $"doftype {nd.Dt[j]} not supported");
                nd.G[j] = fixBc.Count; fixBc.Add(nd.Bc[j]);
                var b = nd.Bc[j] == 0 ? null : Get(bcD, nd.Bc[j], nd.R.Line, "bc", "BoundaryCondition");
                presc.Add(b == null ? 0 : b.D("prescribedvalue") * Ltf(b));
            }
        int Res(Nd nd, int j, int depth) {
            if (nd.G[j] >= 0) return nd.G[j];
            if (depth > 50) throw Err(nd.R.Line, "slave DOF chain does not end");
            var m = Node(nd.Ms[j], nd.R.Line); int k = Array.IndexOf(m.Ids, nd.Ids[j]);
            if (k < 0) throw Err(nd.R.Line, $"master node {m.R.Id} has no DOF {nd.Ids[j]}");
            return nd.G[j] = Res(m, k, depth + 1);
        }
        foreach (var nd in nodes) for (int j = 0; j < nd.Ids.Length; j++) Res(nd, j, 0);
        int nG = fixBc.Count;
        int Dof(Nd nd, int id, int line) { int k = Array.IndexOf(nd.Ids, id); return k >= 0 ? nd.G[k] : throw Err(line, $"node {nd.R.Id} has no DOF {id}"); }

        // Load vector: nodal loads onto the node's DOFs in order; dead weight added per element.
        var f = new double[nG];
        foreach (var nd in nodes)
            foreach (var id in nd.R.Has("load") ? nd.R.Is("load") : new int[0]) {
                var l = Get(bcD, id, nd.R.Line, "load", "NodalLoad"); var c = l.L("Components"); double s = Ltf(l);
                if (c.Length > nd.Ids.Length) throw Err(l.Line, $"{c.Length} components for node {nd.R.Id} with {nd.Ids.Length} DOFs");
                for (int j = 0; j < c.Length; j++) f[nd.G[j]] += c[j] * s;
            }

        // Elements.
        var els = new List<El>();
        foreach (var r in recs["nelem"]) {
            int ln = r.Line; var ns = r.Is("nodes").Select(i => Node(i, ln)).ToArray();
            var el = new El { R = r };
            if (IC.Equals(r.Type, "trPlaneStress2d")) {
                if (ns.Length != 3) throw Err(ln, "trPlaneStress2d needs 3 nodes");
                double t = Get(csD, r.I("crossSect"), ln, "cross section").D("thick");
                var m = Get(matD, r.I("mat"), ln, "material"); double Em = m.D("E"), nu = m.D("n");
                double[] x = ns.Select(n => n.X[0]).ToArray(), y = ns.Select(n => n.X[1]).ToArray();
                double a2 = (x[1] - x[0]) * (y[2] - y[0]) - (x[2] - x[0]) * (y[1] - y[0]), area = Math.Abs(a2) / 2;
                if (area == 0) throw Err(ln, $"element {r.Id} has zero area");
                var B = new double[3, 6];
                for (int i = 0; i < 3; i++) {
                    int j = (i + 1) % 3, k = (i + 2) % 3; double b = (y[j] - y[k]) / a2, c = (x[k] - x[j]) / a2;
                    B[0, 2 * i] = b; B[1, 2 * i + 1] = c; B[2, 2 * i] = c; B[2, 2 * i + 1] = b;
                }
                double q = Em / (1 - nu * nu);
                var D = new[,] { { q, q * nu, 0 }, { q * nu, q, 0 }, { 0, 0, q * (1 - nu) / 2 } };
                el.K = new double[6, 6];
                for (int i = 0; i < 6; i++) for (int j = 0; j < 6; j++) for (int k = 0; k < 3; k++) for (int l = 0; l < 3; l++) el.K[i, j] += t * area * B[k, i] * D[k, l] * B[l, j];
                el.G = ns.SelectMany(n => new[] { Dof(n, 1, ln), Dof(n, 2, ln) }).ToArray();
                foreach (var id in r.Has("bodyLoads") ? r.Is("bodyLoads") : new int[0]) {
                    var dw = Get(bcD, id, ln, "body load", "DeadWeight"); var c = dw.L("Components");
                    double w = m.D("d") * t * area / 3 * Ltf(dw);
                    for (int i = 0; i < 3; i++) for (int k = 0; k < Math.Min(2, c.Length); k++) f[el.G[2 * i + k]] += w * c[k];
                }
                el.Head = "element";
                el.Out = u => {
                    var e = new double[3]; var s = new double[3];
                    for (int k = 0; k < 3; k++) for (int j = 0; j < 6; j++) e[k] += B[k, j] * u[j];
                    for (int k = 0; k < 3; k++) for (int j = 0; j < 3; j++) s[k] += D[k, j] * e[j];
                    return new[] { "  GP 1.1 :  strains " + Es(new[] { e[0], e[1], -nu / (1 - nu) * (e[0] + e[1]), 0, 0, e[2] }),
                                   "              stresses " + Es(new[] { s[0], s[1], 0, 0, 0, s[2] }) };
                };
            } else if (IC.Equals(r.Type, "Spring")) {
                if (ns.Length != 2) throw Err(ln, "Spring needs 2 nodes");
                if (r.I("mode") != 1) throw Err(ln, "only Spring mode 1 is supported");
                var o = r.L("orientation"); double len = Math.Sqrt(o.Sum(v => v * v)), k = r.D("k");
                if (o.Length != 2 || len == 0) throw Err(ln, "orientation must be a non-zero 2-vector");
                var v4 = new[] { -o[0] / len, -o[1] / len, o[0] / len, o[1] / len };
                el.G = ns.SelectMany(n => new[] { Dof(n, 1, ln), Dof(n, 2, ln) }).ToArray();
                el.K = new double[4, 4];
                for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) el.K[i, j] = k * v4[i] * v4[j];
                el.Head = "spring element";
                el.Out = u => new[] { "  spring force or moment " + E(k * Enumerable.Range(0, 4).Sum(i => v4[i] * u[i])) };
            } else {
                if (ns.Length != 2) throw Err(ln, "Beam3d needs 2 nodes");
                var cs = Get(csD, r.I("crossSect"), ln, "cross section"); var m = Get(matD, r.I("mat"), ln, "material");
                double A = cs.D("area"), Iy = cs.D("Iy"), Iz = cs.D("Iz"), Ik = cs.D("Ik"), Em = m.D("E"), Gm = Em / (2 * (1 + m.D("n")));
                double[] xa = ns[0].X, xr = Node(r.I("refnode"), ln).X, d = ns[1].X.Select((v, i) => v - xa[i]).ToArray();
                double L = Math.Sqrt(d.Sum(v => v * v));
                if (L == 0) throw Err(ln, $"beam {r.Id} has zero length");
                double[] Cr(double[] p, double[] q) => new[] { p[1] * q[2] - p[2] * q[1], p[2] * q[0] - p[0] * q[2], p[0] * q[1] - p[1] * q[0] };
                double[] Un(double[] p) { double n = Math.Sqrt(p.Sum(v => v * v)); return n > 1e-12 * L ? p.Select(v => v / n).ToArray() : throw Err(ln, $"beam {r.Id}: reference node on the beam axis"); }
                var ex = Un(d); var ez = Un(Cr(ex, xr.Select((v, i) => v - xa[i]).ToArray())); var ey = Cr(ez, ex);
                var R = new[] { ex, ey, ez };
                var T = new double[12, 12];
                for (int b = 0; b < 4; b++) for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) T[3 * b + i, 3 * b + j] = R[i][j];
                var Kl = new double[12, 12];
                void S(int i, int j, double v) { Kl[i, j] = v; Kl[j, i] = v; }
                void Bend(int p, int q, int s, int w, double EI, double sg) {
                    double c = EI / (L * L * L);
                    S(p, p, 12 * c); S(s, s, 12 * c); S(p, s, -12 * c); S(q, q, 4 * L * L * c); S(w, w, 4 * L * L * c); S(q, w, 2 * L * L * c);
                    S(p, q, sg * 6 * L * c); S(p, w, sg * 6 * L * c); S(q, s, -sg * 6 * L * c); S(s, w, -sg * 6 * L * c);
                }
                S(0, 0, Em * A / L); S(6, 6, Em * A / L); S(0, 6, -Em * A / L);
                S(3, 3, Gm * Ik / L); S(9, 9, Gm * Ik / L); S(3, 9, -Gm * Ik / L);
                Bend(1, 5, 7, 11, Em * Iz, 1); Bend(2, 4, 8, 10, Em * Iy, -1);
                el.K = new double[12, 12];
                for (int i = 0; i < 12; i++) for (int j = 0; j < 12; j++) for (int p = 0; p < 12; p++) if (T[p, i] != 0) for (int q = 0; q < 12; q++) el.K[i, j] += T[p, i] * Kl[p, q] * T[q, j];
                el.G = ns.SelectMany(n => Enumerable.Range(1, 6).Select(i => Dof(n, i, ln))).ToArray();
                el.Head = "beam element";
                el.Out = ug => {
                    var ul = new double[12]; var F = new double[12];
                    for (int i = 0; i < 12; i++) for (int j = 0; j < 12; j++) ul[i] += T[i, j] * ug[j];
                    for (int i = 0; i < 12; i++) for (int j = 0; j < 12; j++) F[i] += Kl[i, j] * ul[j];
                    var o = new List<string> { "  local displacements " + Es(ul), "  local end forces " + Es(F) };
                    for (int g = 0; g < 3; g++) {
                        double xi = 0.5 + 0.5 * (g - 1) * Math.Sqrt(0.6);
                        double[] h = { (-6 + 12 * xi) / (L * L), (-4 + 6 * xi) / L, (6 - 12 * xi) / (L * L), (-2 + 6 * xi) / L };
                        double eps = (ul[6] - ul[0]) / L, kx = (ul[9] - ul[3]) / L;
                        double kz = h[0] * ul[1] + h[1] * ul[5] + h[2] * ul[7] + h[3] * ul[11], ky = -(h[0] * ul[2] - h[1] * ul[4] + h[2] * ul[8] - h[3] * ul[10]);
                        o.Add($"  GP 1.{g + 1} :  strains " + Es(new[] { eps, 0, 0, kx, ky, kz }));
                        o.Add("              stresses " + Es(new[] { Em * A * eps, -F[2], -F[1], Gm * Ik * kx, Em * Iy * ky, Em * Iz * kz }));
                    }
                    return o;
                };
            }
            els.Add(el);
        }

        // Free equations, ordered by reverse Cuthill-McKee to keep the skyline narrow.
        var fid = new int[nG]; int nf = 0;
        for (int g = 0; g < nG; g++) fid[g] = fixBc[g] == 0 ? nf++ : -1;
        var adjS = Enumerable.Range(0, nf).Select(_ => new HashSet<int>()).ToArray();
        foreach (var el in els) {
            var fr = el.G.Where(g => fid[g] >= 0).Select(g => fid[g]).Distinct().ToArray();
            foreach (var p in fr) foreach (var q in fr) if (p != q) adjS[p].Add(q);
        }
        var adj = adjS.Select(s => s.ToArray()).ToArray(); adjS = null;
        var mark = new int[nf]; int stamp = 0; var order = new List<int>(nf); var done = new bool[nf];
        List<int> Bfs(int s) {
            var q = new List<int> { s }; mark[s] = ++stamp;
            for (int h = 0; h < q.Count; h++)
                foreach (var v in adj[q[h]].Where(v => mark[v] != stamp).OrderBy(v => adj[v].Length)) { mark[v] = stamp; q.Add(v); }
            return q;
        }
        for (int s0 = 0; s0 < nf; s0++) {
            if (done[s0]) continue;
            int s = s0; for (int it = 0; it < 2; it++) s = Bfs(s).Last(); // pseudo-peripheral start
            foreach (var v in Bfs(s)) { done[v] = true; order.Add(v); }
        }
        var eqOfFid = new int[nf];
        for (int i = 0; i < nf; i++) eqOfFid[order[i]] = nf - 1 - i;
        var eq = fid.Select(i => i >= 0 ? eqOfFid[i] : -1).ToArray();

        // Skyline (row profile of the lower triangle) assembly.
        var first = Enumerable.Range(0, nf).ToArray();
        foreach (var el in els) {
            var es = el.G.Select(g => eq[g]).Where(i => i >= 0).ToArray();
            if (es.Length == 0) continue;
            int mn = es.Min(); foreach (var i in es) first[i] = Math.Min(first[i], mn);
        }
        var start = new long[nf + 1];
        for (int i = 0; i < nf; i++) start[i + 1] = start[i] + i - first[i] + 1;
        var a = new double[start[nf]]; var rhs = new double[nf];
        for (int g = 0; g < nG; g++) if (eq[g] >= 0) rhs[eq[g]] = f[g];
        foreach (var el in els)
            for (int p = 0; p < el.G.Length; p++) {
                int i = eq[el.G[p]]; if (i < 0) continue;
                for (int q = 0; q < el.G.Length; q++) {
                    int j = eq[el.G[q]];
                    if (j < 0) rhs[i] -= el.K[p, q] * presc[el.G[q]];
                    else if (i >= j) a[start[i] + j - first[i]] += el.K[p, q];
                }
            }

        // LDL^T factorization; a DOF whose pivot vanishes (nothing stiffens it) is pinned at 0.
        var pinned = new bool[nf]; int nPin = 0;
        for (int i = 0; i < nf; i++) {
            long si = start[i]; int fi = first[i]; double orig = a[si + i - fi];
            for (int j = fi; j < i; j++) {
                long sj = start[j]; int fj = first[j]; double s = a[si + j - fi];
                for (int k = Math.Max(fi, fj); k < j; k++) s -= a[si + k - fi] * a[sj + k - fj];
                a[si + j - fi] = s;
            }
            double dg = orig;
            for (int j = fi; j < i; j++) { double g = a[si + j - fi], l = g / a[start[j] + j - first[j]]; a[si + j - fi] = l; dg -= g * l; }
            if (!(dg > 1e-10 * orig)) { dg = double.PositiveInfinity; pinned[i] = true; nPin++; }
            a[si + i - fi] = dg;
        }
        for (int i = 0; i < nf; i++) { double s = rhs[i]; for (int j = first[i]; j < i; j++) s -= a[start[i] + j - first[i]] * rhs[j]; rhs[i] = s; }
        for (int i = 0; i < nf; i++) rhs[i] /= a[start[i] + i - first[i]];
        for (int i = nf - 1; i >= 0; i--) { double x = rhs[i]; for (int j = first[i]; j < i; j++) rhs[j] -= a[start[i] + j - first[i]] * x; }
        var u = new double[nG];
        for (int g = 0; g < nG; g++) u[g] = eq[g] < 0 ? presc[g] : pinned[eq[g]] ? 0 : rhs[eq[g]];
        if (u.Any(v => double.IsNaN(v) || double.IsInfinity(v))) throw new ArithmeticException("solution is not finite");

        // Internal forces K u; reactions = K u - f on fixed DOFs, residual check on free ones.
        var ru = new double[nG];
        foreach (var el in els) for (int p = 0; p < el.G.Length; p++) for (int q = 0; q < el.G.Length; q++) ru[el.G[p]] += el.K[p, q] * u[el.G[q]];
        double res = 0, fmax = f.Select(Math.Abs).DefaultIfEmpty(0).Max();
        for (int g = 0; g < nG; g++) if (eq[g] >= 0 && !pinned[eq[g]]) res = Math.Max(res, Math.Abs(ru[g] - f[g]));

        var nl = Environment.NewLine; var o2 = new StringBuilder();
        var head = new List<string> {
            "############################################################## OOFEM 2.4 stand-in ###",
            "Stand-in for the OOFEM 2.4 solver program (stubs/Oofem): linear static analysis", "",
            "Input file  : " + Path.GetFullPath(inPath), "Output file : " + outPath,
            "Description : " + lines[1].Trim(), "Analysis    : " + lines[2].Trim(), "Domain      : " + lines[3].Trim(), "",
            $"Nodes {nodes.Count}, elements {els.Count}, DOFs {nG}, equations {nf}, fixed {nG - nf}, pinned (unstiffened) {nPin}",
            $"Profile entries {a.LongLength}, max |K u - f| on free DOFs {E(res)} (max |f| {E(fmax)})" };
        while (head.Count < 21) head.Add("");
        head.AddRange(new[] { "Output for time 1.00000000e+00", "", "DofManager output:", new string('-', 80) });
        foreach (var h in head) o2.Append(h).Append(nl);
        int seq = 0;
        foreach (var nd in nodes) {
            o2.Append($"Node{nd.R.Id,8} ({++seq,8}):").Append(nl);
            for (int j = 0; j < nd.Ids.Length; j++) o2.Append($"  dof {nd.Ids[j]}   d {E(u[nd.G[j]], 8)}").Append(nl);
        }
        o2.Append(nl).Append("Element output:").Append(nl).Append(new string('-', 80)).Append(nl);
        seq = 0;
        foreach (var el in els) {
            o2.Append($"{el.Head} {el.R.Id} ({++seq,8}) :").Append(nl);
            foreach (var s in el.Out(el.G.Select(g => u[g]).ToArray())) o2.Append(s).Append(nl);
        }
        o2.Append(nl).Append(nl).Append("\tR E A C T I O N S  O U T P U T:").Append(nl).Append("\t_______________________________").Append(nl).Append(nl);
        foreach (var nd in nodes)
            for (int j = 0; j < nd.Ids.Length; j++)
                if (nd.Dt[j] == 0 && nd.Bc[j] != 0) o2.Append($"\tNode {nd.R.Id,8} iDof {nd.Ids[j],2} reaction {E(ru[nd.G[j]] - f[nd.G[j]])}    [bc-id: {nd.Bc[j]}]").Append(nl);
        o2.Append(nl);
        File.WriteAllText(outPath, o2.ToString());
        Console.WriteLine($"oofem stand-in: {nodes.Count} nodes, {els.Count} elements, {nf} equations, {nPin} unstiffened DOFs pinned at 0, max residual {E(res)}");
        Console.WriteLine("oofem stand-in: output written to " + outPath);
    }
}
