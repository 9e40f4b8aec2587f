/*
 * Runs the whole finite-element calculation against the external solver and checks that the
 * support reactions balance the loads. Wall builds a small project in the shared DataManager, and
 * Calculate meshes it, then for each load case and then each combination writes a solver input
 * file, runs the solver under mono, parses its output and stores the result in
 * DataManager.Instance.Output. The test sums the vertical reactions along the supported edge for
 * the load case and for the combination. Both helpers work on the static DataManager, Triangulator
 * and ID counters, so Wall must run before Calculate.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CentralDataManager;
using DataModel;
using FELibrary;
using Oblato;
using TriangleNet.Geometry;
using Util;
using Util.Helpers;
using Xunit;

namespace Tests
{
    public class CalculationTests
    {
        /// <summary>
        /// The path climbs four folders from the test assembly's directory into the application's
        /// Release build, so that build must exist before this test can start the solver.
        /// </summary>
        static readonly string Solver = Path.Combine(Path.GetDirectoryName(typeof(CalculationTests).Assembly.Location),
            "..", "..", "..", "..", "Oblato", "bin", "Release", "net48", "oofem_2.4", "oofem.exe");

        // FEProcessor.ExecuteFEProcess and FEConnector.ExecuteFEProgram mention MessageBox, so under Mono
        // their steps run here in the same order: mesh, then per load case and combination reset the
        // loads, stratify, write the input, run the solver program built beside the application, parse,
        // convert (load case) or design (combination); last FixUnits and CalculateMinMax.
        internal static void Calculate(double meshSize)
        {
            DataManager dataManager = DataManager.Instance;
            // The same value is passed for both mesh parameters, and a failed triangulation stops
            // the test here.
            Assert.True(Triangulator.Instance.Triangulate(meshSize, meshSize));
            // Concat puts all load cases ahead of all combinations; the as-casts below then tell
            // which kind the current object is, leaving the other variable null.
            foreach (object lastfallOrLfk in dataManager.Input.Lastfälle.Cast<object>().Concat(dataManager.Input.LastfallKombinationen))
            {
                Lastfall lastfall = lastfallOrLfk as Lastfall;
                LastfallKombination lfk = lastfallOrLfk as LastfallKombination;
                // Each pass zeroes the values left on triangles and vertices by the previous pass,
                // so one case does not start from another case's results.
                foreach (TriangleElement triangle in dataManager.Output.TriangleResult.CurrentTriangles.Values)
                    triangle.LastDx = 0;
                foreach (Vertex vertex in Triangulator.Instance.CurrentMesh.Vertices)
                    vertex.LastDx = vertex.LastDz = 0;
                // A new stratifier is built per pass, and bearings, springs and beams are applied
                // before the loads of the current case or combination.
                var stratifier = new FEStratifier();
                stratifier.StratifyBearings();
                stratifier.ApplySprings();
                stratifier.ApplyBeams();
                if (lastfall != null)
                    stratifier.StratifyLoads(lastfall);
                else
                    stratifier.StratifyLoads(lfk);

                // The same two file names under OblatoBasePath are overwritten on every pass.
                string input = Path.Combine(OblatoFileHelper.OblatoBasePath, "oofeminput_test.txt");
                string output = Path.Combine(OblatoFileHelper.OblatoBasePath, "oofemoutput_test.txt");
                // The %OUTPUTFILE% placeholder is replaced so the solver writes its results to
                // exactly the file parsed below.
                File.WriteAllText(input, FEInputCreator.CreateInput().Replace("%OUTPUTFILE%", output));
                var start = new ProcessStartInfo("mono", $"\"{Solver}\" -f \"{input}\"") { UseShellExecute = false, RedirectStandardOutput = true };
                using (Process solver = Process.Start(start))
                {
                    // Standard output is read to its end before WaitForExit; waiting first could
                    // block for good once the redirected pipe's buffer is full.
                    solver.StandardOutput.ReadToEnd();
                    solver.WaitForExit();
                    Assert.Equal(0, solver.ExitCode);
                }
                OOFEMResultNew result = new FEParser().Parse(File.ReadAllText(output));
                result.CalculateVerformung();
                result.MultiplyWithThickness();

                if (lastfall != null)
                {
                    var lastfallResult = new LastfallResult(lastfall) { OOFEMResult = result };
                    lastfallResult.OOFEMToFEElement();
                    // Each load case maps to one result; the dictionary Add throws if the same
                    // case came up twice.
                    dataManager.Output.LastfallErgebnisse.Add(lastfall, lastfallResult);
                }
                else
                {
                    var lfkResult = new LFKResult(lfk);
                    // The combination's result is added to Output before the parsed solver result
                    // is attached and before Analyze runs.
                    dataManager.Output.LFKErgebnisse.Add(lfk, lfkResult);
                    lfkResult.OOFEMResult = result;
                    TextWriter stdout = Console.Out;
                    // The analyzer's console output is sent to TextWriter.Null, and the finally
                    // restores the old writer even when Analyze throws.
                    Console.SetOut(TextWriter.Null);
                    try { new FEAnalyzer().Analyze(lfk); }
                    finally { Console.SetOut(stdout); }
                }
            }
            dataManager.Output.FixUnits();
            dataManager.Output.CalculateMinMax();
        }

        // A 4 m x 2.5 m wall on its bottom edge, drawn after a node was created and deleted, so the
        // node IDs (2..5) differ from the solver's node numbers (1..4); its dead weight is combined
        // with the factor 1.35.
        internal static NodeModel[] Wall()
        {
            ProjectFile.New();
            NodeModel.RemoveNode(new NodeModel().ID);
            DataInput input = DataManager.Instance.Input;
            // At writes the coordinates directly, so the corners are (0,0), (4,0), (4,2.5),
            // (0,2.5) in counter-clockwise order.
            NodeModel[] nodes = { CentralDataManagerTests.At(0, 0), CentralDataManagerTests.At(4, 0), CentralDataManagerTests.At(4, 2.5), CentralDataManagerTests.At(0, 2.5) };
            foreach (NodeModel node in nodes)
                input.UserNodes.Add(node);
            // Edge i joins node i to node i+1 and the modulo closes the outline, so edge 0 is the
            // bottom edge from (0,0) to (4,0).
            for (int i = 0; i < 4; i++)
                input.UserEdges.Add(new EdgeModel { StartNode = nodes[i], EndNode = nodes[(i + 1) % 4] });
            // Only the bottom edge is supported, fixed in both directions.
            input.UserEdges[0].CurrentLager = new Lager { Dx = true, Dz = true };

            var lfk = new LastfallKombination { Name = "GZT" };
            // Lastfälle[0] is the load case that ProjectFile.New() leaves in the project; no case
            // is added here.
            lfk.LastfälleMitFaktor.Add(new LastfallMitFaktor { CurrentLastfall = input.Lastfälle[0], Sicherheitsfaktor = 1.35 });
            input.LastfallKombinationen.Add(lfk);
            return nodes;
        }

        [Fact]
        public void WallReactionsAddUpToTheDeadWeightAndTheFactoredSum()
        {
            NodeModel[] nodes = Wall();
            DataInput input = DataManager.Instance.Input;
            EdgeModel bottom = input.UserEdges[0];
            Lastfall eigengewicht = input.Lastfälle[0];
            LastfallKombination lfk = input.LastfallKombinationen[0];
            // A mesh size of 0.5 sets the spacing of the inner vertices on the bottom edge that
            // the reaction sum below walks over.
            Calculate(0.5);

            // For example, a thickness of 0.2 m gives 25 * 0.2 * 4 * 2.5 = 50 for the load case
            // and 1.35 * 50 = 67.5 for the combination.
            double deadWeight = 25 * SurfaceModel.MasterBetonDaten.ThicknessInM * 4 * 2.5;
            foreach (Tuple<object, double> expected in new[] { Tuple.Create((object)eigengewicht, deadWeight), Tuple.Create((object)lfk, 1.35 * deadWeight) })
            {
                // Line values [kN/m] at the inner points stand for one interval each; the end points
                // are read as node reactions [kN].
                var line = CDUtil.GetReactionsForEdge(bottom, expected.Item1, AxisType.Z).Values.ToList();
                // The edge is split into one more interval than it has inner vertices; with 7
                // inner vertices the 4 m edge gives 4 / 8 = 0.5 m.
                double interval = bottom.Length / (bottom.SegmentInnerVertices.Count + 1);
                // The first and last line entries belong to the corner nodes; they are skipped and
                // replaced by the node reactions of nodes[0] and nodes[1].
                double total = line.Skip(1).Take(line.Count - 2).Sum() * interval
                    + CDUtil.GetReactionForNode(nodes[0], expected.Item1, AxisType.Z) + CDUtil.GetReactionForNode(nodes[1], expected.Item1, AxisType.Z);
                // The sign of the reaction is dropped, and the tolerance is one thousandth of the
                // expected value.
                Assert.Equal(expected.Item2, Math.Abs(total), expected.Item2 * 1e-3);
            }
        }
    }
}
