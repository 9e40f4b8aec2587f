/*
 * Holds one OOFEM analysis result as dictionaries of node, element and beam results keyed by
 * integer ID. OOFEMElementResult keeps 8 strains and 8 stresses and exposes named components and
 * principal values over them; OOFEMNodeResult holds six degrees of freedom, each with a value and
 * a reaction. CalculateVerformung averages the Dof1 and Dof2 values of each element's three
 * corners into fx and fz. MultiplyWithThickness scales nxx, nzz and nxz by the element thickness.
 * Both look up elements in the shared DataManager triangulation at element ID − 1 and nodes at
 * mesh vertex index + 1.
 */
using System;
using System.Collections.Generic;

namespace CentralDataManager
{
    /// <summary>
    /// Named components are views into Strains and Stresses, so setting nxx, nzz or nxz writes into
    /// the Stresses array itself. If an array is replaced by a shorter one, reading a component
    /// past its end throws IndexOutOfRangeException.
    /// </summary>
    public class OOFEMElementResult
    {
        private double mVerformung;

        public int ID
        {
            get;
            private set;
        }
        public double[] Strains
        {
            get;
            set;
        }
        public double[] Stresses
        {
            get;
            set;
        }

        public double fx
        {
            get;
            set;
        }

        public double fz
        {
            get;
            set;
        }

        public double gamma
        {
            get
            {
                return Strains[5];
            }
        }

        public double nxx
        {
            get
            {
                return Stresses[0];
            }
            set
            {
                Stresses[0] = value;
            }
        }
        public double nzz
        {
            get
            {
                return Stresses[1];
            }
            set
            {
                Stresses[1] = value;
            }
        }
        public double nxz
        {
            get
            {
                return Stresses[5];
            }
            set
            {
                Stresses[5] = value;
            }
        }

        /// <summary>
        /// Larger principal value of the in-plane forces: the mean of nxx and nzz plus the Mohr's
        /// circle radius. Example: nxx = 3, nzz = 1, nxz = 0 gives 0.5 * (4 + 2) = 3, and n2 gives
        /// 0.5 * (4 − 2) = 1.
        /// </summary>
        public double n1
        {
            get
            {
                return 0.5 * (nxx + nzz + Math.Pow(Math.Pow(nxx - nzz, 2) + 4 * Math.Pow(nxz, 2), 0.5));
            }
        }
        public double n2
        {
            get
            {
                return 0.5 * (nxx + nzz - Math.Pow(Math.Pow(nxx - nzz, 2) + 4 * Math.Pow(nxz, 2), 0.5));
            }
        }

        /// <summary>
        /// Magnitude of (fx, fz), which CalculateVerformung fills; fx = 3 and fz = 4 give 5.
        /// </summary>
        public double ftot
        {
            get
            {
                return Math.Sqrt(Math.Pow(fx, 2) + Math.Pow(fz, 2));
            }
        }

        /// <summary>
        /// Independent of the Strains and Stresses arrays; stays 0 until it is assigned.
        /// </summary>
        public double sigma_z { get; set; }

        /// <summary>
        /// Moment components are read-only views of Stresses[3], [4] and [5]; they have no setters.
        /// </summary>
        public double mxx
        {
            get
            {
                return Stresses[3];
            }
        }
        public double myy
        {
            get
            {
                return Stresses[4];
            }
        }
        public double mxy
        {
            get
            {
                return Stresses[5];
            }
        }

        public double vx
        {
            get
            {
                return Stresses[6];
            }
        }
        public double vy
        {
            get
            {
                return Stresses[7];
            }
        }

        /// <summary>
        /// Same principal-value formula as n1, applied to mxx, myy and mxy. m1 ≥ m2 always holds,
        /// because the square root is non-negative.
        /// </summary>
        public double m1
        {
            get
            {
                return 0.5 * (mxx + myy + Math.Pow(Math.Pow(mxx - myy, 2) + 4 * Math.Pow(mxy, 2), 0.5));
            }
        }
        public double m2
        {
            get
            {
                return 0.5 * (mxx + myy - Math.Pow(Math.Pow(mxx - myy, 2) + 4 * Math.Pow(mxy, 2), 0.5));
            }
        }

        /// <summary>
        /// Resultant of vx and vy; vx = 6 and vy = 8 give 10.
        /// </summary>
        public double v1
        {
            get
            {
                return Math.Sqrt(Math.Pow(vx, 2) + Math.Pow(vy, 2));
            }
        }

        /// <summary>
        /// Plain stored value; nothing in this class computes it from fx or fz.
        /// </summary>
        public double Verformung
        {
            get
            {
                return mVerformung;
            }
            set
            {
                mVerformung = value;
            }
        }

        public OOFEMElementResult(int id)
        {
            ID = id;
            // Both arrays start as 8 zeros, and every component getter uses an index from 0 to 7,
            // so this length covers them all.
            Strains = new double[8];
            Stresses = new double[8];
        }
    }


    /// <summary>
    /// One degree of freedom at a node: its solved value and its reaction, both 0 until set.
    /// </summary>
    public class OOFEMNodeDof
    {
        private double mValue;
        public double Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
            }
        }
        private double mReaction;
        public double Reaction
        {
            get
            {
                return mReaction;
            }
            set
            {
                mReaction = value;
            }
        }
    }

    /// <summary>
    /// The six DOF objects are created with the node and cannot be replaced, only edited in place.
    /// CalculateVerformung reads only Dof1 and Dof2.
    /// </summary>
    public class OOFEMNodeResult
    {
        public int ID
        {
            get;
            private set;
        }

        private OOFEMNodeDof mDof1 = new OOFEMNodeDof();
        public OOFEMNodeDof Dof1
        {
            get
            {
                return mDof1;
            }
        }
        private OOFEMNodeDof mDof2 = new OOFEMNodeDof();
        public OOFEMNodeDof Dof2
        {
            get
            {
                return mDof2;
            }
        }
        private OOFEMNodeDof mDof3 = new OOFEMNodeDof();
        public OOFEMNodeDof Dof3
        {
            get
            {
                return mDof3;
            }
        }
        private OOFEMNodeDof mDof4 = new OOFEMNodeDof();
        public OOFEMNodeDof Dof4
        {
            get
            {
                return mDof4;
            }
        }
        private OOFEMNodeDof mDof5 = new OOFEMNodeDof();
        public OOFEMNodeDof Dof5
        {
            get
            {
                return mDof5;
            }
        }
        private OOFEMNodeDof mDof6 = new OOFEMNodeDof();
        public OOFEMNodeDof Dof6
        {
            get
            {
                return mDof6;
            }
        }

        public OOFEMNodeResult(int id)
        {
            ID = id;
        }
    }

    /// <summary>
    /// Each dictionary is created on first access through its property, so reading an empty result
    /// never returns null.
    /// </summary>
    public class OOFEMResultNew
    {
        private Dictionary<int, OOFEMNodeResult> mNodeResults;
        public Dictionary<int, OOFEMNodeResult> NodeResults
        {
            get
            {
                if (mNodeResults == null)
                {
                    mNodeResults = new Dictionary<int, OOFEMNodeResult>();
                }
                return mNodeResults;
            }
        }

        private Dictionary<int, OOFEMElementResult> mElementResults;
        public Dictionary<int, OOFEMElementResult> ElementResults
        {
            get
            {
                if (mElementResults == null)
                {
                    mElementResults = new Dictionary<int, OOFEMElementResult>();
                }
                return mElementResults;
            }
        }

        private Dictionary<int, OOFEMBeamResult> mBeamResults;
        public Dictionary<int, OOFEMBeamResult> BeamResults
        {
            get
            {
                if (mBeamResults == null)
                {
                    mBeamResults = new Dictionary<int, OOFEMBeamResult>();
                }
                return mBeamResults;
            }
        }

        /// <summary>
        /// Requires the current DataManager triangulation to be the mesh these results came from,
        /// and NodeResults to hold every corner. A missing node key throws KeyNotFoundException.
        /// </summary>
        public void CalculateVerformung()
        {
            // Checks the field, not the property, so no empty dictionary is created when there are
            // no element results.
            if (mElementResults == null)
            {
                return;
            }
            foreach (var item in mElementResults.Values)
            {
                // Element IDs are one more than the triangle key: element 1 reads
                // CurrentTriangles[0].
                TriangleElement element = DataManager.Instance.Output.TriangleResult.CurrentTriangles[item.ID - 1];
                int i0 = element.BaseTriangle.P0;
                int i1 = element.BaseTriangle.P1;
                int i2 = element.BaseTriangle.P2;

                // Node results are keyed by mesh vertex index + 1, so vertex 0 is NodeResults[1].
                double dux0 = NodeResults[i0 + 1].Dof1.Value;
                double dux1 = NodeResults[i1 + 1].Dof1.Value;
                double dux2 = NodeResults[i2 + 1].Dof1.Value;
                double duz0 = NodeResults[i0 + 1].Dof2.Value;
                double duz1 = NodeResults[i1 + 1].Dof2.Value;
                double duz2 = NodeResults[i2 + 1].Dof2.Value;
                // Plain average over the three corners: Dof1 values 0.3, 0.6 and 0.9 give fx =
                // 0.6.
                item.fx = (dux0 + dux1 + dux2) / 3;
                item.fz = (duz0 + duz1 + duz2) / 3;
            }
        }

        /// <summary>
        /// Each call multiplies again, so calling it twice scales by t squared. It has to run
        /// exactly once per parsed result.
        /// </summary>
        public void MultiplyWithThickness()
        {
            foreach (int key in ElementResults.Keys)
            {
                OOFEMElementResult result = ElementResults[key];
                // Same ID − 1 lookup as CalculateVerformung. Every triangle must have Betondaten
                // assigned, or this throws NullReferenceException.
                double t = DataManager.Instance.Output.TriangleResult.CurrentTriangles[key - 1].Betondaten.ThicknessInM;
                // Example: nxx = 2000 with ThicknessInM = 0.25 becomes 500.
                result.nxx *= t;
                result.nzz *= t;
                result.nxz *= t;
            }
        }
    }
}
