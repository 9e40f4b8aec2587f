/*
 * Links one beam and one edge to the integer ids of its elements; the id list is created with the
 * object and can only be changed in place, never replaced.
 */
using DataModel;
using System.Collections.Generic;

namespace CentralDataManager
{
    public class BeamToElementMap
    {
        private List<int> mBeamElementIds = new List<int>();
        public List<int> BeamElementIds
        {
            get
            {
                return mBeamElementIds;
            }
        }
        public BeamModel Beam
        {
            get;
            set;
        }
        public EdgeModel Edge
        {
            get;
            set;
        }
        
        public BeamToElementMap()
        {
            
        }
    }
}
