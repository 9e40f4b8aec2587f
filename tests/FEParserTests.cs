/*
 * Provides the rectangle mesh that the other test classes build on, and checks FEParser against an
 * OOFEM output file kept next to the test assembly. The first test reads node displacements and
 * reactions, element forces and one beam. It then runs the two follow-up steps on the parsed
 * result and checks corner means and thickness scaling against the current triangulation. The
 * second test damages single lines to see which faults give NaN and which stop the parse.
 */
using System;
using System.IO;
using System.Linq;
using CentralDataManager;
using DataModel;
using FELibrary;
using TriangleNet.Geometry;
using TriangleNet.Meshing;
using Xunit;

namespace Tests
{
    public class FEParserTests
    {
        // Meshes a w x h rectangle through the TriangleNet API and makes it the current triangulation
        // (20 cm concrete on every triangle), as Triangulator and FEProcessor leave it.
        internal static TriangulationResult Rectangle(double w, double h, double maxArea = 0)
        {
            // The shared DataManager is cleared first so no earlier test's model remains.
            DataManager.Instance.ResetAll();
            // Every corner gets marker 1, and every outline segment below gets label 1.
            var v = new[] { new Vertex(0, 0, 1), new Vertex(w, 0, 1), new Vertex(w, h, 1), new Vertex(0, h, 1) };
            var poly = new Polygon();
            foreach (var x in v) poly.Add(x);
            // (i + 1) % 4 closes the outline: i = 3 joins v[3] back to v[0].
            for (int i = 0; i < 4; i++) poly.Add(new Segment(v[i], v[(i + 1) % 4], 1), false);
            // With maxArea 0 there are no quality limits, so Rectangle(1, 1) stays at two
            // triangles, matching the two element records parsed below.
            var quality = maxArea > 0 ? new QualityOptions { MinimumAngle = 2, MaximumAngle = 180, MaximumArea = maxArea } : null;
            var tr = new TriangulationResult(new GenericMesher().Triangulate(poly, new ConstraintOptions { ConformingDelaunay = true }, quality));
            foreach (var t in tr.CurrentTriangles.Values) t.Betondaten = new BetonDaten();
            // The triangulation goes into the shared output, where FEAnalyzer and the result steps
            // read it.
            DataManager.Instance.Output.TriangleResult = tr;
            return tr;
        }

        /// <summary>
        /// The file is found in a "data" folder beside the test assembly, so it must be copied to
        /// the build output.
        /// </summary>
        static string[] Lines() => File.ReadAllLines(Path.Combine(
            Path.GetDirectoryName(typeof(FEParserTests).Assembly.Location), "data", "oofem_square.txt"));

        static OOFEMResultNew Parse(string[] lines) => new FEParser().Parse(string.Join(Environment.NewLine, lines));

        [Fact]
        public void ParsedValuesLandWhereResultsAreRead()
        {
            TriangulationResult tr = Rectangle(1, 1);
            DataManager.Instance.Output.ConnectedNodeSpringIDs.Add(5, 2); // spring support node 5 -> vertex label 2

            // Parse gets the whole file as one string, joined with Environment.NewLine.
            OOFEMResultNew r = Parse(Lines());
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, r.NodeResults.Keys.OrderBy(k => k));
            Assert.Equal(3e-3, r.NodeResults[3].Dof1.Value, 12);
            Assert.Equal(-3e-4, r.NodeResults[3].Dof2.Value, 12);
            Assert.Equal(6e-5, r.NodeResults[4].Dof6.Value, 12);
            // Node 5's Dof2 reaction is expected as 0.
            Assert.Equal(new[] { -0.25, 0.75, -0.125, 0, 1.5 }, new[] { r.NodeResults[1].Dof1.Reaction, r.NodeResults[1].Dof2.Reaction,
                r.NodeResults[2].Dof2.Reaction, r.NodeResults[5].Dof2.Reaction, r.NodeResults[4].Dof6.Reaction });

            Assert.Equal(new[] { 1, 2 }, r.ElementResults.Keys.OrderBy(k => k));
            OOFEMElementResult e1 = r.ElementResults[1];
            Assert.Equal(new[] { 1.5, -0.5, 0.25, 3e-5 }, new[] { e1.nxx, e1.nzz, e1.nxz, e1.gamma });
            Assert.Equal(-0.5, r.ElementResults[2].nxz);

            OOFEMBeamResult b = Assert.Single(r.BeamResults.Values);
            Assert.Equal(4, b.Id);
            Assert.Equal(new[] { 1.2e-3, 1, 12, 106, 26, 301 }, new[] { b.LocalDisplacements[11], b.LocalEndForces[0],
                b.LocalEndForces[11], b.Gp1Stresses[5], b.Gp2Strains[5], b.Gp3Stresses[0] });

            // FEConnector's follow-up: corner means of the displacements, then stresses times thickness.
            r.CalculateVerformung();
            r.MultiplyWithThickness();
            foreach (OOFEMElementResult e in r.ElementResults.Values)
            {
                // The triangles' vertex labels in the file run one above the mesh labels, so node
                // n has x displacement n·1e-3 and z -n·1e-4.
                var t = tr.CurrentTriangles[e.ID - 1].BaseTriangle;
                double labels = t.P0 + t.P1 + t.P2 + 3;
                // fx is the mean of the corner x displacements. Vertex labels 0, 1, 2 give (1 + 2
                // + 3) / 3 · 1e-3 = 2e-3.
                Assert.Equal(labels / 3 * 1e-3, e.fx, 12);
                Assert.Equal(-labels / 3 * 1e-4, e.fz, 12);
            }
            // 1.5, -0.5 and 0.25 times the 0.2 m thickness give 0.3, -0.1 and 0.05.
            Assert.Equal(new[] { 0.3, -0.1, 0.05 }, new[] { e1.nxx, e1.nzz, e1.nxz }, new CentralDataManagerTests.Tol());
        }

        [Fact]
        public void BadDofValueGivesNaNOtherShortLineAborts()
        {
            Rectangle(1, 1);
            string[] lines = Lines();
            // The exact line text is searched for, so a change in the file's spacing would make
            // IndexOf return -1.
            int dof = Array.IndexOf(lines, "  dof 2   d -3.00000000e-04");
            lines[dof] = "  dof 2   d";
            // A dof line with no number still parses, but its value becomes NaN.
            Assert.True(double.IsNaN(Parse(lines).NodeResults[3].Dof2.Value));

            int element = Array.FindIndex(lines, l => l.StartsWith("element 2"));
            // An element line cut down to its ID makes Parse throw; any exception type passes.
            lines[element] = "element 2";
            Assert.ThrowsAny<Exception>(() => Parse(lines));
        }
    }
}
