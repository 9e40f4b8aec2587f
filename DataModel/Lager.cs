/*
 * Describes a support by two flags that each notify when changed, and reports HasBearing when
 * either flag is set.
 */
namespace DataModel
{
    public class Lager : Model
    {
        private bool mDx;
        public bool Dx
        {
            get { return mDx; }
            set
            {
                if (mDx != value)
                {
                    mDx = value;
                    OnPropertyChanged("Dx", null);
                }
            }
        }

        private bool mDz;
        public bool Dz
        {
            get { return mDz; }
            set
            {
                if (mDz != value)
                {
                    mDz = value;
                    OnPropertyChanged("Dz", null);
                }
            }
        }

        public bool HasBearing
        {
            // Computed from the fields with no notification of its own; Dx false and Dz true give
            // true.
            get { return mDx || mDz; }
        }
    }
}
