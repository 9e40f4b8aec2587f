/*
 * Attaches an area load to a surface by keeping a SurfaceModel reference and its ID in step
 * through two setters that call each other. It saves the load as a "Flaechenlast" element holding
 * the base Last element and the surface ID.
 */
using System.Xml.Linq;
using Util;

namespace DataModel
{
    public class Flächenlast : Last, IOblatoSaveElement
    {
        public Flächenlast()
            : base()
        {
            // Starts on whichever surface GetFirstSurface returns, possibly none.
            this.Surface = SurfaceModel.GetFirstSurface();            
        }

        private int mSurfaceID;
        public int SurfaceID
        {
            get { return mSurfaceID; }
            set 
            {
                // The ID of a registered surface moves the load onto that surface; any other
                // number leaves the load as it was.
                SurfaceModel surface = SurfaceModel.GetSurfaceWithID(value);
                if (mSurfaceID != value && surface != null)
                {
                    mSurfaceID = value;
                    OnPropertyChanged("SurfaceID", value);
                    Surface = surface;
                }
            }
        }

        private SurfaceModel mSurface;
        public SurfaceModel Surface
        {
            get { return mSurface; }
            set 
            {
                if (mSurface != value)
                {
                    mSurface = value;
                    OnPropertyChanged("Surface", value);
                    if (mSurface != null)
                    {
                        // Feeds the ID setter. If the registry returns this same object for that
                        // ID, the nested Surface assignment sees no change and stops.
                        SurfaceID = mSurface.ID;
                    }
                }
            }
        }


        public XElement SerializeToXML()
        {
            return new XElement("Flaechenlast",
                base.SerializeToXML(),
                new XElement("SurfaceID", mSurface?.ID ?? mSurfaceID)
                );
        }


        public void DeserializeFromXML(XElement root)
        {
            // SurfaceID is set first. An ID with no registered surface leaves the constructor's
            // default surface in place.
            SurfaceID = int.Parse(root.Element("SurfaceID").Value);
            base.DeserializeFromXML(root.Element("Last"));
        }

        internal void Delete()
        {
            // The field is written directly because the setter ignores IDs without a surface.
            // Setting Surface to null then skips the ID sync, so SerializeToXML writes -1.
            mSurfaceID = -1;
            Surface = null;
        }
    }
}
