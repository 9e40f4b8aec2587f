/*
 * Holds one static list of beam-to-element maps shared by every BeamMapper instance; the
 * constructor does nothing.
 */
using System.Collections.Generic;

namespace CentralDataManager
{
    public class BeamMapper
    {
        private static List<BeamToElementMap> mBeamMap = new List<BeamToElementMap>();
        public static List<BeamToElementMap> BeamMap
        {
            get
            {
                return mBeamMap;
            }
        }

        public BeamMapper()
        {
            
        }
    }
}
