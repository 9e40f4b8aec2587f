/*
 * Holds the project-wide mesh size and raises a change notification only when a different value is
 * assigned.
 */
namespace DataModel
{
    public class SystemModel : Model
    {
        double mProjectMeshSize;

        public double ProjectMeshSize
        {
            get
            {
                return mProjectMeshSize;
            }
            set
            {
                if (mProjectMeshSize != value)
                {
                    mProjectMeshSize = value;
                    OnPropertyChanged("ProjectMeshSize", value);
                }
            }
        }

    }
}
