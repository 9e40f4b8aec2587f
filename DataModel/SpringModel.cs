/*
 * Describes a spring with two stiffness values and keeps every constructed spring in a static
 * registry keyed by ID. The constructor numbers springs from a shared counter and names them after
 * that number. The ID setter moves the registry entry and rejects taken IDs. XML loading restores
 * ID, name and both stiffnesses.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Util;
using System.Globalization;

namespace DataModel
{
    public class SpringModel : BeamOrSpring, IPBElement, IOblatoSaveElement
    {
        private double mStiffnessFz = 1000;        
        private double mStiffnessFx = 1000;


        private int mID;
        private static Dictionary<int, SpringModel> activeSprings = new Dictionary<int, SpringModel>();

        public static SpringModel GetSpringWithID(int ID)
        {
            if (activeSprings.ContainsKey(ID))
            {
                return activeSprings[ID];
            }

            return null;
        }

        public static void RemoveSpring(int ID)
        {
            if (activeSprings.ContainsKey(ID))
            {
                activeSprings.Remove(ID);
            }
        }

        public int ID
        {
            get { return mID; }
            set
            {
                if (mID != value)
                {
                    if (activeSprings.ContainsKey(value))
                    {
                        throw new Exception("Spring with ID already exists");
                    }

                    RemoveSpring(mID);
                    mID = value;
                    activeSprings.Add(mID, this);
                    if (nextID <= mID)
                    {
                        nextID = mID + 1;
                    }
                    OnPropertyChanged("ID", null);
                }
            }
        }

        /// <summary>
        /// Starts at 0, which the placeholder spring created during type initialization takes;
        /// ResetID restarts at 1 instead.
        /// </summary>
        private static int nextID = 0;

        /// <summary>
        /// Federsteifigkeit in [N/m²] für die Federrichtung z.
        /// </summary>
        public double StiffnessFz
        {
            get { return mStiffnessFz; }
            set
            {
                if (mStiffnessFz != value)
                {
                    mStiffnessFz = value;
                    OnPropertyChanged("StiffnessFz", value);
                }
            }
        }

        /// <summary>
        /// Federsteifigkeit in [N/m²] für die Federrichtung x.
        /// </summary>
        public double StiffnessFx
        {
            get { return mStiffnessFx; }
            set
            {
                if (mStiffnessFx != value)
                {
                    mStiffnessFx = value;
                    OnPropertyChanged("StiffnessFx", value);
                }
            }
        }


        /// <summary>
        /// Static fields initialize in declaration order, so the registry and counter exist when
        /// this runs. The placeholder goes through the normal constructor, is registered under ID 0
        /// and is named "Feder 0" until the initializer sets its name and flag.
        /// </summary>
        private static SpringModel mEmptySpring = new SpringModel() { Name = "- Keine -", IsEmptyEntry = true };
        public static SpringModel EmptySpring
        {
            get { return mEmptySpring; }
        }

        public SpringModel()
            : base()
        {
            mID = nextID;
            activeSprings.Add(mID, this);
            nextID++;
            // The name uses the assigned ID; with no reset, the third ordinary spring gets ID 3
            // and "Feder 3".
            Name = string.Format("Feder {0}", mID);
        }

        /// <summary>
        /// Clears the registry along with the placeholder's ID 0 entry, so GetSpringWithID(0) then
        /// returns null. The placeholder stays reachable through EmptySpring.
        /// </summary>
        public static void ResetID()
        {
            activeSprings.Clear();
            nextID = 1;
        }

        public XElement SerializeToXML()
        {
            return new XElement("Spring",
                new XElement("ID", ID),
                new XElement("Name", Name),
                new XElement("Fz", StiffnessFz.ToString(CultureInfo.InvariantCulture)),
                new XElement("Fx", StiffnessFx.ToString(CultureInfo.InvariantCulture))
                );
        }

        public void DeserializeFromXML(XElement root)
        {
            // ID is set first, so a taken ID throws before anything changes. The stored name then
            // replaces the generated one.
            ID = int.Parse(root.Element("ID").Value);
            Name = root.Element("Name").Value;
            StiffnessFz = double.Parse(root.Element("Fz").Value, CultureInfo.InvariantCulture);
            StiffnessFx = double.Parse(root.Element("Fx").Value, CultureInfo.InvariantCulture);
        }
    }
}
