/*
 * Derives from ModelBase unchanged, giving the load classes a common base.
 */
using Util.PropertyChanged;

namespace DataModel
{
    public class Model : ModelBase
    {
        public Model()
            : base()
        { }
    }
}
