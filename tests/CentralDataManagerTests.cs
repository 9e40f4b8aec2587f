/*
 * Tests the input checks and extents of DataInput, the unit scaling and min/max of the output, how
 * an element result answers each display unit, and the CDUtil lookups that turn solver reactions
 * and beam values into node, edge and chart data. The constructor resets node IDs and
 * DataManager.Instance before every test because both are static. The helpers register hand-made
 * results in DataManager.Instance.Output under a load case or combination, which is where CDUtil
 * finds them. At is also used by CalculationTests to place nodes without WPF.
 */
using System.Linq;
using System.Reflection;
using CentralDataManager;
using DataModel;
using TriangleNet.Geometry;
using Util;
using Xunit;

namespace Tests
{
    public class CentralDataManagerTests
    {
        public CentralDataManagerTests()
        {
            // Node IDs and the singleton's input and output would otherwise carry over from
            // earlier tests.
            NodeModel.ResetID();
            DataManager.Instance.ResetAll();
        }

        // NodeModel's X/Y setters need WPF (MessageBox), so the coordinates are put in their fields.
        internal static NodeModel At(double x, double y)
        {
            var n = new NodeModel();
            // The fields are found by name through reflection; if mX or mY were renamed, GetField
            // would return null and SetValue would throw a NullReferenceException.
            typeof(NodeModel).GetField("mX", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(n, x);
            typeof(NodeModel).GetField("mY", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(n, y);
            return n;
        }

        /// <summary>
        /// Each row lists x,y pairs: two nodes are not enough, four nodes on only two distinct
        /// positions are not enough, and three distinct positions are valid.
        /// </summary>
        [Theory]
        [InlineData(false, new double[] { 0, 0, 1, 0 })]
        [InlineData(false, new double[] { 0, 0, 1, 0, 1, 0, 0, 0 })]
        [InlineData(true, new double[] { 0, 0, 1, 0, 1, 0, 0, 1 })]
        public void ValidSystemNeedsThreeDistinctNodes(bool valid, double[] xy)
        {
            var input = new DataInput();
            // The loop steps by two, turning each pair of entries into one node.
            for (int i = 0; i < xy.Length; i += 2)
                input.UserNodes.Add(At(xy[i], xy[i + 1]));
            Assert.Equal(valid, input.IsValidSystem);
        }

        [Fact]
        public void MinMaxCoordinatesSpanAllNodes()
        {
            var input = new DataInput();
            input.UserNodes.Add(At(2, -1));
            input.UserNodes.Add(At(-3, 4));
            input.UserNodes.Add(At(5, 0.5));
            // The tuple holds min x, max x, min y, max y: x runs from -3 to 5 and y from -1 to 4.
            Assert.Equal(System.Tuple.Create(-3.0, 5.0, -1.0, 4.0), input.GetMinMaxCoordinates());
        }

        [Fact]
        public void FixUnitsScalesForcesNotReinforcementAndMinMaxSkipsNaN()
        {
            var output = DataManager.Instance.Output;
            var lfr = new LastfallResult(new Lastfall());
            lfr.FEResult.FEElementResults.Add(1, new FEElementResult(1) { nxx = 0.002, n2 = -0.001, Verformung = 0.0005, As_x = 5 });
            lfr.FEResult.FEElementResults.Add(2, new FEElementResult(2) { nxx = -0.004, As_x = double.NaN });
            output.LastfallErgebnisse.Add(lfr.Lastfall, lfr);
            var lfkr = new LFKResult(new LastfallKombination());
            lfkr.FEResult.FEElementResults.Add(1, new FEElementResult(1) { nzz = 0.003, As_z = 7, U_sigma = 0.5 });
            output.LFKErgebnisse.Add(lfkr.Lastfallkombination, lfkr);

            // FixUnits runs before CalculateMinMax, so the min/max values below are in the scaled
            // units.
            output.FixUnits();
            output.CalculateMinMax();
            FEResult r = lfr.FEResult;
            // Forces and the deformation are multiplied by 1000: nxx 0.002 becomes 2, n2 -0.001
            // becomes -1 and Verformung 0.0005 becomes 0.5.
            Assert.Equal(new[] { 2, -1, 0.5 }, new[] { r.FEElementResults[1].nxx, r.FEElementResults[1].n2, r.FEElementResults[1].Verformung }, new Tol());
            // Element 2's nxx of -0.004 becomes -4, the minimum; the third argument asks for nine
            // decimal places.
            Assert.Equal(-4, r.MinFEElementResult.nxx, 9);
            Assert.Equal(2, r.MaxFEElementResult.nxx, 9);
            // As_x is not scaled, and element 2's NaN is skipped, so both min and max are element
            // 1's 5.
            Assert.Equal(5, r.MinFEElementResult.As_x);
            Assert.Equal(5, r.MaxFEElementResult.As_x);
            FEElementResult k = lfkr.FEResult.FEElementResults[1];
            // In the combination only nzz is scaled (0.003 to 3); As_z 7 and U_sigma 0.5 keep
            // their values.
            Assert.Equal(new[] { 3, 7, 0.5 }, new[] { k.nzz, k.As_z, k.U_sigma }, new Tol());
            Assert.Equal(3, lfkr.FEResult.MaxFEElementResult.nzz, 9);
        }

        // Two-component units pick by coordinate; units without a value give 0.
        [Theory]
        [InlineData(LFKResultDisplayUnit.nxx, 'x', 1)]
        [InlineData(LFKResultDisplayUnit.nxx, 'y', 2)]
        [InlineData(LFKResultDisplayUnit.nzz, '-', 2)]
        [InlineData(LFKResultDisplayUnit.Mxy, 'x', 0)]
        public void ElementValuePerDisplayUnit(LFKResultDisplayUnit unit, char coordinate, double expected)
        {
            var e = new FEElementResult(1) { nxx = 1, nzz = 2, nxz = 3, n1 = 4, n2 = 5, fx = 6, fz = 7, ftot = 8,
                As_x = 9, As_z = 10, Sigma_c = 11, U_sigma = 12 };
            // '-' selects the one-argument GetValue; nxx asked with 'y' gives nzz's 2, and Mxy
            // gives 0 because no field holds it.
            Assert.Equal(expected, coordinate == '-' ? e.GetValue(unit) : e.GetValue(unit, coordinate));
        }

        /// <summary>
        /// Reactions come in pairs per node, and the node result IDs are 1, 2, ...; for example
        /// 0.1, 0.15 become Dof1 and Dof2 of node result 1.
        /// </summary>
        static LastfallResult ResultWithReactions(Lastfall lf, params double[] dof1dof2ById)
        {
            var r = new LastfallResult(lf);
            for (int i = 0; i < dof1dof2ById.Length / 2; i++)
            {
                var n = new OOFEMNodeResult(i + 1);
                n.Dof1.Reaction = dof1dof2ById[2 * i];
                n.Dof2.Reaction = dof1dof2ById[2 * i + 1];
                r.OOFEMResult.NodeResults.Add(i + 1, n);
            }
            DataManager.Instance.Output.LastfallErgebnisse.Add(lf, r);
            return r;
        }

        // Edge 1-2 (2 m) with two inner mesh vertices (IDs 2, 3 -> results 3, 4): interval 2/3 m.
        static EdgeModel Edge(NodeModel a, NodeModel b)
        {
            var edge = new EdgeModel { StartNode = a, EndNode = b };
            edge.SegmentInnerVertices.Add(new Vertex(0.5, 0) { ID = 2 });
            edge.SegmentInnerVertices.Add(new Vertex(1, 0) { ID = 3 });
            return edge;
        }

        [Fact]
        public void ReactionsAreScaledPerNodeAndPerEdgeLength()
        {
            // Nodes on mesh vertices 0 and 1 (results 1, 2).
            NodeModel a = At(0, 0), b = At(2, 0);
            a.TriVertex = new Vertex(0, 0) { ID = 0 };
            b.TriVertex = new Vertex(2, 0) { ID = 1 };
            var lf = new Lastfall();
            ResultWithReactions(lf, 0.1, 0.15, 0.2, 0.25, 0.3, 0.35, 0.4, 0.45);
            // Vertex ID 1 maps to node result 2, so Dof1 0.2 times 1000 gives 200 for X and Dof2
            // 0.25 gives 250 for Z.
            Assert.Equal(200, CDUtil.GetReactionForNode(b, (object)lf, AxisType.X), 9);
            Assert.Equal(250, CDUtil.GetReactionForNode(b, lf, AxisType.Z), 9);
            // A load case with no registered result, or an object that is not a load case at all,
            // yields 0 rather than an exception.
            Assert.Equal(0, CDUtil.GetReactionForNode(b, new Lastfall(), AxisType.X));
            Assert.Equal(0, CDUtil.GetReactionForNode(b, "kein Lastfall", AxisType.X));

            var edge = Edge(a, b);
            // The edge's points are ordered start node, inner vertices, end node, each as its
            // result ID (vertex ID + 1).
            Assert.Equal(new[] { 1, 3, 4, 2 }, CDUtil.GetEdgePointIDs(edge));
            var line = CDUtil.GetReactionsForEdge(edge, lf, AxisType.Z);
            // The end point stands for half an interval: node result 1's Dof2 0.15 gives 150 kN,
            // divided by 1/3 m.
            Assert.Equal(150 / (1.0 / 3), line[1], 9);
            // Inner points stand for a whole interval: result 3's Dof2 0.35 gives 350, divided by
            // 2/3 m.
            Assert.Equal(350 / (2.0 / 3), line[3], 9);
            Assert.Equal(450 / (2.0 / 3), line[4], 9);
            // With no result for the case the dictionary is empty.
            Assert.Empty(CDUtil.GetReactionsForEdge(edge, new Lastfall(), AxisType.Z));
        }

        // Two solver elements of five entries each on a 4 m beam: one chart value and one label
        // per element, and the last at the beam's end.
        [Fact]
        public void BeamChartHasOneLabelPerValueUpToTheBeamLength()
        {
            var edge = new EdgeModel { StartNode = At(0, 0), EndNode = At(4, 0) };
            var lfk = new LastfallKombination();
            var result = new LFKResult(lfk);
            var beam = new FEBeamResult();
            for (int i = 0; i < 10; i++)
                beam.Results.Add(new FEBeamValue { As_main = i });
            result.FEResult.FEBeamResults.Add(edge.ID, beam);
            DataManager.Instance.Output.LFKErgebnisse.Add(lfk, result);

            ParsedBeamResult chart = CDUtil.GetBeamResultForBeam(edge, lfk);
            // As_main equals each entry's index, so the expected values show which entries are
            // used: 0 and 5 open the two elements, and 8 is used for the end; labels step by 4 m /
            // 2 elements = 2 m.
            Assert.Equal(new[] { 0.0, 5, 8 }, chart.AsmainBeamChartValues);
            Assert.Equal(new[] { 0, 2, 4 }.Select(x => x.ToString()), chart.XAxisLabels);
        }

        /// <summary>
        /// Compares doubles within 1e-9 so scaled values such as 0.002 * 1000 still match 2.
        /// </summary>
        internal class Tol : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => System.Math.Abs(a - b) < 1e-9;
            /// <summary>
            /// A constant hash keeps the comparer consistent, since values that count as equal must
            /// share a hash code.
            /// </summary>
            public int GetHashCode(double d) => 0;
        }
    }
}
