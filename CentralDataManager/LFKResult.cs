/*
 * Holds the results for one LastfallKombination: a raw OOFEMResultNew, an FEResult and two public
 * flags. Both result getters create an empty object on first read, so they never return null, even
 * before anything is assigned. Setters raise OnPropertyChanged only when the new value differs by
 * !=, which compares references unless the type overloads the operator.
 */
using DataModel;

namespace CentralDataManager
{
    public class LFKResult : DataModel.Model
    {
        private LastfallKombination mLastfallkombination;
        private OOFEMResultNew mOOFEMResult;
        private FEResult mFEResult;
        /// <summary>
        /// Plain public fields, so setting them raises no change notification, unlike the
        /// properties below.
        /// </summary>
        public bool BewehrungsgradÜberschritten;
        public bool DruckspannungÜberschritten;


        public LastfallKombination Lastfallkombination
        {
            set
            {
                if (mLastfallkombination != value)
                {
                    mLastfallkombination = value;
                    OnPropertyChanged("Lastfallkombination", value);
                }
            }
            get
            { return mLastfallkombination; }
        }

        public OOFEMResultNew OOFEMResult
        {
            get
            {
                // The first read stores a new empty result without raising OnPropertyChanged.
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
                    OnPropertyChanged("OOFEMResult", value);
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

        public LFKResult(LastfallKombination lfk)
        {
            // Writes the field directly, so constructing an LFKResult raises no change
            // notification.
            mLastfallkombination = lfk;
        }
    }
}
