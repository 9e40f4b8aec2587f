/*
 * Collects the node, element and beam results of one load case or combination in three observable
 * dictionaries keyed by int, together with per-field minimum and maximum holders. The holders are
 * FENodeResult and FEElementResult objects with ID -1 that are reused, never replaced:
 * InitializeMinMax resets their tracked fields to MaxValue or MinValue, and CalculateMinMax then
 * folds every element and node value into them, skipping NaN. ClearResults empties nodes and
 * elements and resets the holders, leaving beam results and the triangulation untouched. HasResult
 * reports data only when both nodes and elements are present.
 */
using System;
using System.Linq;

using DataModel;
using Util.Helpers;
using Util.PropertyChanged;
using Util;

namespace CentralDataManager
{
    /// <summary>
    /// FEResult beinhaltet alle Knoten und Elementergebnisse 
    /// </summary>
    public class FEResult
    {
        /// <summary>
        /// Created in the constructor and never reassigned; the getter hands out this instance, so
        /// callers add and remove entries directly.
        /// </summary>
        private ObservableDictionary<int, FENodeResult> mFENodeResults;

        /// <summary>
        /// For nodes only FHG1 is tracked; Reactions and the coordinates are not.
        /// </summary>
        private FENodeResult mMinFENodeResult;
        private FENodeResult mMaxFENodeResult;

        private ObservableDictionary<int, FEElementResult> mFEElementResults;

        /// <summary>
        /// The element holders track As_x, As_z, nxx, nzz, nxz, fx, fz, ftot, n1, n2, U_sigma and
        /// Sigma_c; every other field stays 0 on them.
        /// </summary>
        private FEElementResult mMinFEElementResult;
        private FEElementResult mMaxFEElementResult;

        private ObservableDictionary<int, FEBeamResult> mFEBeamResults;

        /// <summary>
        /// A field of its own, distinct from DataOutput.TriangleResult; the constructor builds a
        /// TriangulationResult from null and the setter can replace it.
        /// </summary>
        private TriangulationResult mTriangleResult;

        public ObservableDictionary<int, FENodeResult> FENodeResults
        {
            get { return mFENodeResults; }
        }
        public FENodeResult MinFENodeResult
        {
            get { return mMinFENodeResult; }
        }
        public FENodeResult MaxFENodeResult
        {
            get { return mMaxFENodeResult; }
        }

        public ObservableDictionary<int, FEElementResult> FEElementResults
        {
            get { return mFEElementResults; }
        }
        public FEElementResult MinFEElementResult
        {
            get { return mMinFEElementResult; }
        }
        public FEElementResult MaxFEElementResult
        {
            get { return mMaxFEElementResult; }
        }

        public ObservableDictionary<int, FEBeamResult> FEBeamResults
        {
            get { return mFEBeamResults; }
        }

        public TriangulationResult TriangleResult
        {
            get { return mTriangleResult; }
            set { mTriangleResult = value; }
        }

        public bool HasResult
        {
            get 
            {
                // True only when both dictionaries have at least one key; a result with nodes but
                // no elements, or with beam results alone, counts as empty.
                if (this.mFENodeResults.Keys.Count != 0 && this.mFEElementResults.Keys.Count != 0)
                    return true;
                else return false;  
            }
        }

        public FEResult()
        {
            // The holders exist from construction but hold zeros until InitializeMinMax runs, so
            // reading Min or Max before the first CalculateMinMax or ClearResults gives 0 for
            // every field.
            mMinFEElementResult = new FEElementResult(-1);
            mMaxFEElementResult = new FEElementResult(-1);

            mMinFENodeResult = new FENodeResult(-1);
            mMaxFENodeResult = new FENodeResult(-1);

            mFENodeResults = new ObservableDictionary<int, FENodeResult>();
            mFEElementResults = new ObservableDictionary<int, FEElementResult>();

            mTriangleResult = new TriangulationResult(null);
            mFEBeamResults = new ObservableDictionary<int, FEBeamResult>();
        }

        private void InitializeMinMax()
        {
            // Seeding each minimum with double.MaxValue and each maximum with double.MinValue lets
            // the first real value replace both. If no value reaches a field (empty dictionary or
            // all NaN), the sentinels remain, so a minimum above its maximum means no data.
            MinFENodeResult.FHG1 = double.MaxValue;
            MaxFENodeResult.FHG1 = double.MinValue;

            MinFEElementResult.As_x = double.MaxValue;
            MinFEElementResult.As_z = double.MaxValue;
          
            MinFEElementResult.nxx = double.MaxValue;
            MinFEElementResult.nzz = double.MaxValue;
            MinFEElementResult.nxz = double.MaxValue;

            MinFEElementResult.fx = double.MaxValue;
            MinFEElementResult.fz = double.MaxValue;
            MinFEElementResult.ftot = double.MaxValue;

            MinFEElementResult.n1 = double.MaxValue;
            MinFEElementResult.n2 = double.MaxValue;

            MinFEElementResult.U_sigma = double.MaxValue;
            MinFEElementResult.Sigma_c = double.MaxValue;


            MaxFEElementResult.As_x = double.MinValue;
            MaxFEElementResult.As_z = double.MinValue;
         
            MaxFEElementResult.nxx = double.MinValue;
            MaxFEElementResult.nzz = double.MinValue;
            MaxFEElementResult.nxz = double.MinValue;

            MaxFEElementResult.fx = double.MinValue;
            MaxFEElementResult.fz = double.MinValue;
            MaxFEElementResult.ftot = double.MinValue;

            MaxFEElementResult.n1 = double.MinValue;
            MaxFEElementResult.n2 = double.MinValue;
         

            MaxFEElementResult.U_sigma = double.MinValue;
            MaxFEElementResult.Sigma_c = double.MinValue;
        }

        public void ClearResults()
        {
            // FEBeamResults and TriangleResult are left as they are.
            mFENodeResults.Clear();
            mFEElementResults.Clear();

            InitializeMinMax();
        }

        /// <summary>
        /// Neu berechnen der minimalen und maximalen Ergebnisse
        /// </summary>
        internal void CalculateMinMax()
        {
            // Resetting first discards extremes from an earlier call, so values changed since
            // then, for example by FixUnits, are measured afresh.
            InitializeMinMax();

            foreach (var item in FEElementResults.Values)
            {
                // Nur sinnvolle Werte berücksichtigen
                if (!Double.IsNaN(item.As_x))
                {
                    // With As_x values 3, NaN and -2: the minimum goes MaxValue, 3, -2 and the
                    // maximum goes MinValue, 3, 3. The NaN is skipped because Math.Min and
                    // Math.Max return NaN when either argument is NaN, which would spoil the
                    // extreme for good.
                    MinFEElementResult.As_x = Math.Min(this.MinFEElementResult.As_x, item.As_x);
                    MaxFEElementResult.As_x = Math.Max(this.MaxFEElementResult.As_x, item.As_x);
                }
                if (!Double.IsNaN(item.As_z))
                {
                    MinFEElementResult.As_z = Math.Min(this.MinFEElementResult.As_z, item.As_z);
                    MaxFEElementResult.As_z = Math.Max(this.MaxFEElementResult.As_z, item.As_z);
                }
                if (!Double.IsNaN(item.nxx))
                {
                    MinFEElementResult.nxx = Math.Min(this.MinFEElementResult.nxx, item.nxx);
                    MaxFEElementResult.nxx = Math.Max(this.MaxFEElementResult.nxx, item.nxx);
                }
                if (!Double.IsNaN(item.nzz))
                {
                    MinFEElementResult.nzz = Math.Min(this.MinFEElementResult.nzz, item.nzz);
                    MaxFEElementResult.nzz = Math.Max(this.MaxFEElementResult.nzz, item.nzz);
                }
                if (!Double.IsNaN(item.nxz))
                {
                    MinFEElementResult.nxz = Math.Min(this.MinFEElementResult.nxz, item.nxz);
                    MaxFEElementResult.nxz = Math.Max(this.MaxFEElementResult.nxz, item.nxz);
                }
                if (!Double.IsNaN(item.fx))
                {
                    MinFEElementResult.fx = Math.Min(this.MinFEElementResult.fx, item.fx);
                    MaxFEElementResult.fx = Math.Max(this.MaxFEElementResult.fx, item.fx);
                }
                if (!Double.IsNaN(item.fz))
                {
                    MinFEElementResult.fz = Math.Min(this.MinFEElementResult.fz, item.fz);
                    MaxFEElementResult.fz = Math.Max(this.MaxFEElementResult.fz, item.fz);
                }
                if (!Double.IsNaN(item.ftot))
                {
                    MinFEElementResult.ftot = Math.Min(this.MinFEElementResult.ftot, item.ftot);
                    MaxFEElementResult.ftot = Math.Max(this.MaxFEElementResult.ftot, item.ftot);
                }
                if (!Double.IsNaN(item.n1))
                {
                    MinFEElementResult.n1 = Math.Min(this.MinFEElementResult.n1, item.n1);
                    MaxFEElementResult.n1 = Math.Max(this.MaxFEElementResult.n1, item.n1);
                }
                if (!Double.IsNaN(item.n2))
                {
                    MinFEElementResult.n2 = Math.Min(this.MinFEElementResult.n2, item.n2);
                    MaxFEElementResult.n2 = Math.Max(this.MaxFEElementResult.n2, item.n2);
                }
                if (!Double.IsNaN(item.U_sigma))
                {
                    MinFEElementResult.U_sigma = Math.Min(this.MinFEElementResult.U_sigma, item.U_sigma);
                    MaxFEElementResult.U_sigma = Math.Max(this.MaxFEElementResult.U_sigma, item.U_sigma);
                }
                if (!Double.IsNaN(item.Sigma_c))
                {
                    MinFEElementResult.Sigma_c = Math.Min(this.MinFEElementResult.Sigma_c, item.Sigma_c);
                    MaxFEElementResult.Sigma_c = Math.Max(this.MaxFEElementResult.Sigma_c, item.Sigma_c);
                }                      
            }
          
            // Nodes contribute only FHG1, under the same NaN rule.
            foreach (var item in FENodeResults.Values)
            {
                if (!Double.IsNaN(item.FHG1))
                {
                    this.MinFENodeResult.FHG1 = Math.Min(this.MinFENodeResult.FHG1, item.FHG1);
                    this.MaxFENodeResult.FHG1 = Math.Max(this.MaxFENodeResult.FHG1, item.FHG1);
                }
            }
        }

       
    }
}
