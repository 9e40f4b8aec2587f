/*
 * Base for beams and springs, with a Name that notifies on every assignment, a flag marking
 * placeholder entries and one lazily created placeholder named "- Keine -".
 */
namespace DataModel
{
    public class BeamOrSpring : Model
    {
        private string mName;
        public string Name
        {
            get { return mName; }
            set
            {
                // Notifies even when the value is unchanged, and passes the new name along.
                mName = value;
                OnPropertyChanged("Name", mName);
            }
        }

        private bool mIsEmptyEntry;
        public bool IsEmptyEntry
        {
            get { return mIsEmptyEntry; }
            protected set 
            { 
                mIsEmptyEntry = value;
            }
        }

        private static BeamOrSpring mEmptyModel;
        public static BeamOrSpring EmptyModel
        {
            get
            {
                if (mEmptyModel == null)
                {
                    mEmptyModel = new BeamOrSpring() { Name = "- Keine -", IsEmptyEntry = true };
                }

                return mEmptyModel;
            }
        }
    }
}
