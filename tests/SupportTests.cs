/*
 * Checks the OOFEM input text for supports, springs and beams on a meshed wall. The wall gets a
 * fixed edge, a node spring and a beam edge. The spring and the beam are put straight into private
 * fields. The stratifier then spreads supports, springs, beams and loads onto the mesh vertices in
 * that order, and FEInputCreator writes the records the test searches. A second wall is meshed so
 * coarsely that its edges have no inner vertices, and its steps run twice.
 */
using System.Linq;
using System.Reflection;
using CentralDataManager;
using DataModel;
using FELibrary;
using TriangleNet.Geometry;
using Util;
using Xunit;
using static Tests.CentralDataManagerTests;

namespace Tests
{
    public class SupportTests
    {
        // The setters of NodeModel.Spring and EdgeModel.BeamOrSpring need WPF (MessageBox), so the
        // spring and the beam are put in their fields.
        static void SetField(object target, string field, object value)
            => target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

        [Fact]
        public void SolverInputHoldsSupportSpringAndBeamRecords()
        {
            Oblato.ProjectFile.New();
            DataInput input = DataManager.Instance.Input;
            // The fifth node at (0, 1.25) splits the left side into two edges.
            NodeModel[] n = { At(0, 0), At(4, 0), At(4, 2.5), At(0, 2.5), At(0, 1.25) };
            foreach (NodeModel node in n)
                input.UserNodes.Add(node);
            foreach (int[] ends in new[] { new[] { 0, 1 }, new[] { 1, 2 }, new[] { 2, 3 }, new[] { 3, 4 }, new[] { 4, 0 } })
                input.UserEdges.Add(new EdgeModel { StartNode = n[ends[0]], EndNode = n[ends[1]] });
            EdgeModel bottom = input.UserEdges[0], top = input.UserEdges[2];
            // Fixing both Dx and Dz shows up on the bottom edge's vertices as "bc 2 1 1".
            bottom.CurrentLager = new Lager { Dx = true, Dz = true };
            SetField(n[4], "mSpring", new SpringModel { StiffnessFx = 100, StiffnessFz = 200 });
            // Setting the field skips the Spring setter, so HasSpring is set by hand.
            n[4].HasSpring = true;
            SetField(top, "mBeamOrSpring", new BeamModel { A = 1500, Iy = 450000, BeamConcreteClass = Betonfestigkeiten.C3037 });

            Assert.True(Triangulator.Instance.Triangulate(0.5, 0.5));
            var stratifier = new FEStratifier();
            // The steps run in this order before CreateInput reads what they left on the vertices.
            stratifier.StratifyBearings();
            stratifier.ApplySprings();
            stratifier.ApplyBeams();
            stratifier.StratifyLoads(input.Lastfälle[0]);
            // Trimming drops indentation and any '\r' left by splitting on '\n'.
            string[] lines = FEInputCreator.CreateInput().Split('\n').Select(l => l.Trim()).ToArray();
            // Node records are numbered vertex ID plus one; the trailing space keeps "node 1" from
            // matching "node 10".
            string Record(Vertex v) => lines.Single(l => l.StartsWith("node " + (v.ID + 1) + " "));

            foreach (Vertex v in bottom.SegmentInnerVertices.Concat(new[] { n[0].TriVertex, n[1].TriVertex }))
                Assert.EndsWith("bc 2 1 1", Record(v));

            int label = n[4].TriVertex.ID + 1;
            string[] springs = lines.Where(l => l.StartsWith("Spring ")).ToArray();
            // The spring gives one record per stiffness: z (200) with orientation 2 0 1 first,
            // then x (100) with 2 1 0.
            Assert.Equal(new[] { "orientation 2 0 1 k 200", "orientation 2 1 0 k 100" }, springs.Select(l => l.Substring(l.IndexOf("orientation"))));
            // The fifth token of the first spring record is taken as the added support node, which
            // the next two checks confirm.
            string support = springs[0].Split(' ')[4];
            Assert.All(springs, l => Assert.Contains(" nodes 2 " + support + " " + label + " ", l));
            // The support node sits at the spring node's place (0, 1.25) with both dofs fixed.
            Assert.Contains(lines, l => l == "node " + support + " coords 3 0 1.25 0.0 bc 2 1 1");

            foreach (Vertex v in top.SegmentInnerVertices.Concat(new[] { n[2].TriVertex, n[3].TriVertex }))
                Assert.Contains("dofidmask 6 1 2 3 4 5 6 bc 6 ", Record(v));
            // An edge with k inner vertices gives k + 1 beam elements.
            Assert.Equal(top.SegmentInnerVertices.Count + 1, lines.Count(l => l.StartsWith("Beam3d ")));
        }

        // A mesh coarser than the wall leaves its edges without inner vertices: the spring edges
        // at the bottom and on the right share corner b, which takes half of each in every load
        // case, and the beam on top is a single element.
        [Fact]
        public void SpringsAndABeamOnEdgesWithoutInnerVertices()
        {
            Oblato.ProjectFile.New();
            DataInput input = DataManager.Instance.Input;
            NodeModel[] n = { At(0, 0), At(1, 0), At(1, 1), At(0, 1) };
            foreach (NodeModel node in n)
                input.UserNodes.Add(node);
            for (int i = 0; i < 4; i++)
                input.UserEdges.Add(new EdgeModel { StartNode = n[i], EndNode = n[(i + 1) % 4] });
            input.UserEdges[3].CurrentLager = new Lager { Dx = true, Dz = true };
            SetField(input.UserEdges[0], "mBeamOrSpring", new SpringModel { StiffnessFz = 100 });
            SetField(input.UserEdges[1], "mBeamOrSpring", new SpringModel { StiffnessFz = 300 });
            SetField(input.UserEdges[2], "mBeamOrSpring", new BeamModel { A = 1500, Iy = 450000, BeamConcreteClass = Betonfestigkeiten.C3037 });

            // A 1 m square meshed with these settings gets no edge inner vertices, which the next
            // line checks.
            Assert.True(Triangulator.Instance.Triangulate(2, 2));
            Assert.All(input.UserEdges, edge => Assert.Empty(edge.SegmentInnerVertices));
            var stratifier = new FEStratifier();
            // The steps run twice to show that a second pass does not add to what the first left.
            for (int loadCase = 0; loadCase < 2; loadCase++)
            {
                stratifier.StratifyBearings();
                stratifier.ApplySprings();
                stratifier.ApplyBeams();
                stratifier.StratifyLoads(input.Lastfälle[0]);
            }
            // Corner b takes half of the bottom spring (50) and half of the right one (150): 200,
            // unchanged after the second pass.
            Assert.Equal(200, n[1].TriVertex.StiffnessFz);
            // With no inner vertices the top beam is 0 + 1 = 1 element.
            Assert.Single(FEInputCreator.CreateInput().Split('\n'), l => l.StartsWith("Beam3d "));
        }
    }
}
