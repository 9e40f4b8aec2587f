/*
 * Holds the results for one Lastfall, with the same lazily created OOFEMResultNew and FEResult and
 * the same change-checked setters as LFKResult. OOFEMToFEElement copies each OOFEM element result
 * into a new FEElementResult under the same ID. It must therefore run after
 * OOFEMResult.ElementResults has been filled. Any CalculateVerformung or MultiplyWithThickness
 * step has to come before it, because the values are read once at copy time and later changes to
 * the OOFEM results are not carried over.
 */
using DataModel;

namespace CentralDataManager
{
    public class LastfallResult : DataModel.Model
    {
        private Lastfall mLastfall;
        private OOFEMResultNew mOOFEMResult;
        private FEResult mFEResult;

        public Lastfall Lastfall
        {
            set
            {
                if (mLastfall != value)
                {
                    mLastfall = value;
                    OnPropertyChanged("Lastfall", value);
                }
            }
            get
            { return mLastfall; }
        }

        /// <summary>
        /// Reading this property creates an empty OOFEMResultNew if none was set, so
        /// OOFEMToFEElement on a fresh object just iterates an empty dictionary.
        /// </summary>
        public OOFEMResultNew OOFEMResult
        {
            get
            {
                if (mOOFEMResult == null)
                {
                    mOOFEMResult = new OOFEMResultNew();
                }
                return mOOFEMResult;
            }
            set
            {
                if (mOOFEMResult != value)
                {
                    mOOFEMResult = value;
                    OnPropertyChanged("OOFEMResult",value);
                }
            }
        }

        public FEResult FEResult
        {
            get
            {
                if (mFEResult == null)
                {
                    mFEResult = new FEResult();
                }
                return mFEResult;
            }
            set
            {
                if (mFEResult != value)
                {
                    mFEResult = value;
                    OnPropertyChanged("FEResult", value);
                }
            }
        }

        public LastfallResult(Lastfall lf)
        {
            mLastfall = lf;
        }

        /// <summary>
        /// Derived values such as m1, m2, v1, n1, n2 and ftot are computed by their getters at this
        /// moment. Each FEElementResult gets the numbers as they are now, not a link to the source
        /// element.
        /// </summary>
        public void OOFEMToFEElement()
        {
            foreach (var item in this.OOFEMResult.ElementResults.Values)
            {
                int id = item.ID;
                FEElementResult element = new FEElementResult(id);
                element.mxx = item.mxx;
                element.myy = item.myy;
                element.mxy = item.mxy;
                element.m1 = item.m1;
                element.m2 = item.m2;
                element.vx = item.vx;
                element.vy = item.vy;
                element.v1 = item.v1;
                element.Verformung = item.Verformung;
                element.sigma_z = item.sigma_z;
                element.nzz = item.nzz;
                element.nxx = item.nxx;
                element.nxz = item.nxz;
                element.fx = item.fx;
                element.fz = item.fz;
                element.gamma = item.gamma;
                element.n1 = item.n1;
                element.n2 = item.n2;
                element.ftot = item.ftot;

                // Uses the FEResult property rather than the field, so the lazy getter supplies an
                // empty FEResult when none was assigned. The entries are keyed by the OOFEM
                // element ID.
                FEResult.FEElementResults.Add(id, element);
            }
        }
    }
}
