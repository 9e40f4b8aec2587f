/*
 * Checks the reinforcement and stress design that FEAnalyzer works out for one load combination. A
 * 2 m × 1 m mesh is made current, and the norm and the minimum reinforcement flag are set on the
 * shared input. Every element gets the same membrane forces, and one node gets a result. The
 * result is registered for the combination in the shared output before Analyze runs. The test then
 * compares each element's reinforcement and utilization, the two exceeded flags, and the node
 * values copied over.
 */
using System;
using System.IO;
using CentralDataManager;
using DataModel;
using FELibrary;
using Util;
using Xunit;

namespace Tests
{
    public class FEAnalyzerTests
    {
        /// <summary>
        /// Any key other than "EU" or "NAOE" gives the NAD norm, always asked for under normal
        /// loading (false).
        /// </summary>
        static Norm NormFor(string key)
        {
            switch (key)
            {
                case "EU": return NormHandler.Instance.GetNorm(NormType.EU, false);
                case "NAOE": return NormHandler.Instance.GetNorm(NormType.NAOE, false);
                default: return NormHandler.Instance.GetNorm(NormType.NAD, false);
            }
        }

        // 2 m x 1 m wall, 20 cm C25/30 (fcd 16.7, limit 0.75 fcd = 12.5 MPa, 4 % = 80 cm2/m), fsd = 500/gamma_s.
        // Membrane forces in MN/m on every element, reinforcement in cm2/m.
        [Theory]
        [InlineData("EU", false, 0, 0, 0.1, 2.3, 2.3, 0.04, false, false)]
        [InlineData("EU", false, 4, 0, 0, 92, 0, 0, true, false)]
        [InlineData("EU", false, -3, -3, 0, 0, 0, 1.2, false, true)]
        [InlineData("EU", false, -0.005, -0.005, 0, 0, 0, 0, false, false)]
        [InlineData("NAOE", true, 0.02, 0, 0, 0.8, 4, 0, false, false)]
        [InlineData("NAOE", false, 0.02, 0, 0, 0.46, 0, 0, false, false)]
        [InlineData("NAD", true, 0.02, 0, 0, 0.6, 3, 0, false, false)]
        [InlineData("NAD", true, -3, -3, 0, 2.07, 10.35, 1.412, false, true)]
        public void DesignOfCombination(string norm, bool minimum, double nxx, double nzz, double nxz,
            double asx, double asz, double uSigma, bool asExceeded, bool sigmaExceeded)
        {
            // The 0.25 area limit splits the 2 m² wall into several triangles, so the per-element
            // checks run more than once.
            TriangulationResult tr = FEParserTests.Rectangle(2, 1, 0.25);
            DataInput input = DataManager.Instance.Input;
            input.CurrentNorm = NormFor(norm);
            // The NAOE cases show the flag's effect: 0.02 MN/m tension gives 0.8 and 4 cm²/m with
            // it, but 0.46 and 0 without it.
            input.VerwendeMindestbewehrung = minimum;

            var lfk = new LastfallKombination();
            var result = new LFKResult(lfk);
            // Element results are keyed by triangle key plus one, the same offset FEParserTests
            // undoes with e.ID - 1.
            foreach (int id in tr.CurrentTriangles.Keys)
                result.OOFEMResult.ElementResults.Add(id + 1, new OOFEMElementResult(id + 1) { nxx = nxx, nzz = nzz, nxz = nxz });
            // Dof1's value and Dof2's reaction should reappear as FHG1 and Reactions[1].
            var node = new OOFEMNodeResult(1);
            node.Dof1.Value = 0.004;
            node.Dof2.Reaction = -0.3;
            result.OOFEMResult.NodeResults.Add(1, node);
            // The result is filed under the combination in the shared output, where Analyze looks
            // it up by lfk.
            DataManager.Instance.Output.LFKErgebnisse.Add(lfk, result);

            TextWriter stdout = Console.Out;
            // Analyze's console output is thrown away; the finally block restores stdout even if
            // Analyze throws.
            Console.SetOut(TextWriter.Null);
            try { new FEAnalyzer().Analyze(lfk); }
            finally { Console.SetOut(stdout); }

            // One FE result per triangle. Worked case EU, nxx 4: 4 / (500/1.15) = 0.0092 m² = 92
            // cm²/m, over 80, so the flag is set.
            Assert.Equal(tr.CurrentTriangles.Count, result.FEResult.FEElementResults.Count);
            foreach (FEElementResult e in result.FEResult.FEElementResults.Values)
            {
                Assert.Equal(asx, e.As_x, 2);
                Assert.Equal(asz, e.As_z, 2);
                // EU, -3/-3: 3 MN/m over 0.2 m is 15 MPa, and 15 / 12.5 = 1.2, which is above 1,
                // so the compression flag is set.
                Assert.Equal(uSigma, e.U_sigma, 3);
                Assert.Equal(nxx, e.nxx);
            }
            Assert.Equal(asExceeded, result.BewehrungsgradÜberschritten);
            Assert.Equal(sigmaExceeded, result.DruckspannungÜberschritten);
            Assert.Equal(0.004, result.FEResult.FENodeResults[1].FHG1);
            Assert.Equal(-0.3, result.FEResult.FENodeResults[1].Reactions[1]);
        }
    }
}
