/*
 * Holds one beam's type, input mode, section values, plate dimensions, concrete class and
 * reinforcement distances, and keeps every constructed beam in a static registry keyed by ID. The
 * constructor takes the next free number from a shared counter. The ID setter moves the registry
 * entry and lifts the counter past the new ID, and ResetID empties both. Changes to type, input
 * mode or dimensions regenerate Name through UpdateName. SerializeToXML and DeserializeFromXML use
 * the same element names, and the stored name is applied last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Util;
using System.Globalization;

namespace DataModel
{
    public class BeamModel : BeamOrSpring, IPBElement, IOblatoSaveElement
    {
        /// <summary>
        /// Static registry shared by all beams and filled by the constructor and the ID setter. A
        /// beam stays in it until RemoveBeam or ResetID drops it.
        /// </summary>
        private static Dictionary<int, BeamModel> activeBeams = new Dictionary<int, BeamModel>();
        private int mID;

        /// <summary>
        /// Returns null rather than throwing when no beam is registered under the ID.
        /// </summary>
        public static BeamModel GetBeamWithID(int ID)
        {
            if (activeBeams.ContainsKey(ID))
            {
                return activeBeams[ID];
            }

            return null;
        }

        /// <summary>
        /// Returns the first entry in the dictionary's enumeration order, which Dictionary does not
        /// guarantee to be the lowest ID. Returns null when the registry is empty.
        /// </summary>
        public static BeamModel GetFirstBeam()
        {
            if (activeBeams.Count > 0)
            { 
                return activeBeams.First().Value;
            }

            return null;
        }

        /// <summary>
        /// Only drops the registry entry and leaves the beam object untouched, so another beam can
        /// later claim that ID.
        /// </summary>
        public static void RemoveBeam(int ID)
        {
            if (activeBeams.ContainsKey(ID))
            {
                activeBeams.Remove(ID);
            }
        }

        public int ID
        {
            get { return mID; }
            set
            {
                // The duplicate check runs before the old key is removed, so a rejected value
                // leaves the beam registered as before. Example: with beams 1 and 2 and nextID 3,
                // setting beam 2 to 7 frees key 2, registers 7 and raises nextID to 8; setting it
                // to 1 throws.
                if (mID != value)
                {
                    if (activeBeams.ContainsKey(value))
                    {
                        throw new Exception("Balken with ID already exists");
                    }

                    RemoveBeam(mID);
                    mID = value;
                    activeBeams[mID] = this;
                    if (nextID <= mID)
                    {
                        nextID = mID + 1;
                    }
                    // The name is not regenerated here, so a generated name that holds the old ID
                    // keeps that number.
                    OnPropertyChanged("ID", null);
                }
            }
        }

        /// <summary>
        /// Starts at 1. The constructor consumes it, and the ID setter pushes it past any larger
        /// explicit ID.
        /// </summary>
        private static int nextID = 1;

        private BeamType mBeamType;
        public BeamType BeamType
        {
            get { return mBeamType; }
            set
            {
                if (mBeamType != value)
                {
                    mBeamType = value;
                    OnPropertyChanged("BeamType", null);
                    // Type, input mode and the four dimension setters each call UpdateName after
                    // notifying, so the generated name follows the latest of these values.
                    UpdateName();
                }
            }
        }

        private BeamInputMode mBeamInputMode;
        public BeamInputMode BeamInputMode
        {
            get { return mBeamInputMode; }
            set
            {
                if (mBeamInputMode != value)
                {
                    mBeamInputMode = value;
                    OnPropertyChanged("BeamInputMode", null);
                    UpdateName();
                }
            }
        }

        private double mA;
        /// <summary>
        /// in m^2;          cross section of the beam
        /// </summary>
        public double A
        {
            get { return mA; }
            set
            {
                if (mA != value)
                {
                    mA = value;
                    OnPropertyChanged("A", null);
                }
            }
        }

        private double mIy;
        /// <summary>
        /// second Moment of Inertia (Flächenträgheitsmoment)
        /// </summary>
        public double Iy
        {
            get { return mIy; }
            set
            {
                if (mIy != value)
                {
                    mIy = value;
                    OnPropertyChanged("Iy", null);
                }
            }
        }

        private double mBeamWidth;
        public double BeamWidth
        {
            get { return mBeamWidth; }
            set
            {
                if (mBeamWidth != value)
                {
                    mBeamWidth = value;
                    OnPropertyChanged("BeamWidth", null);
                    UpdateName();
                }
            }
        }

        private double mBeamHeight;
        public double BeamHeight
        {
            get { return mBeamHeight; }
            set
            {
                if (mBeamHeight != value)
                {
                    mBeamHeight = value;
                    OnPropertyChanged("BeamHeight", null);
                    UpdateName();
                }
            }
        }

        private double mPlateWidth;
        public double PlateWidth
        {
            get { return mPlateWidth; }
            set
            {
                if (mPlateWidth != value)
                {
                    mPlateWidth = value;
                    OnPropertyChanged("PlateWidth", null);
                    UpdateName();
                }
            }
        }

        private double mPlateHeight;
        public double PlateHeight
        {
            get { return mPlateHeight; }
            set
            {
                if (mPlateHeight != value)
                {
                    mPlateHeight = value;
                    OnPropertyChanged("PlateHeight", null);
                    UpdateName();
                }
            }
        }

        /// <summary>
        /// Default class until a setter or DeserializeFromXML replaces it.
        /// </summary>
        private Betonklasse mBeamConcreteClass = Betonfestigkeiten.C2025;
        public Betonklasse BeamConcreteClass
        {
            get { return mBeamConcreteClass; }
            set
            {
                if (mBeamConcreteClass != value)
                {
                    mBeamConcreteClass = value;
                    OnPropertyChanged("BeamConcreteClass", null);
                }
            }
        }

        /// <summary>
        /// Both reinforcement distances default to 2.5, and files without these elements keep that
        /// value after loading.
        /// </summary>
        private double mBewehrungsabstandOben = 2.5;
        public double BewehrungsabstandOben
        {
            get { return mBewehrungsabstandOben; }
            set
            {
                if (mBewehrungsabstandOben != value)
                {
                    mBewehrungsabstandOben = value;
                    OnPropertyChanged("BewehrungsabstandOben", null);
                }
            }
        }

        private double mBewehrungsabstandUnten = 2.5;
        public double BewehrungsabstandUnten
        {
            get { return mBewehrungsabstandUnten; }
            set
            {
                if (mBewehrungsabstandUnten != value)
                {
                    mBewehrungsabstandUnten = value;
                    OnPropertyChanged("BewehrungsabstandUnten", null);
                }
            }
        }

        public BeamModel()
            :base()
        {
            // Takes the current counter value as ID and registers at once; Dictionary.Add throws
            // if that key is already present. The first beam after ResetID gets ID 1.
            mID = nextID;
            activeBeams.Add(mID, this);
            nextID++;
        }

        /// <summary>
        /// Checked at the start of UpdateName, where true stops generated names from overwriting
        /// Name. UpdateName leaves it false after each generated name.
        /// </summary>
        bool wasNameChangedByUser = false;
        private void UpdateName()
        {
            if (wasNameChangedByUser) return;

            string nameStr = "";
            // The prefix depends on beam type; a type outside these three cases leaves it empty.
            switch (BeamType)
            {
                case BeamType.Normalbalken:
                    nameStr = "B-";
                    break;
                case BeamType.DurchlaufträgerÜberZwischenstützen:
                    nameStr = "Üz-";
                    break;
                case BeamType.DurchlaufträgerUberZ:
                    nameStr = "Uz-";
                    break;
            }

            // Manual input builds the name from dimensions: type Normalbalken with width 30 and
            // height 50 gives "B-b30-h50". The "#.#" format keeps at most one decimal (12.34 gives
            // "12.3") and uses the current culture's separator. Continuous types add the plate
            // sizes unformatted, e.g. "Uz-b30-h50-bp100-hp20".
            if (mBeamInputMode == BeamInputMode.ManualInput)
            {
                nameStr += string.Format("b{0:#.#}-h{1:#.#}", mBeamWidth, mBeamHeight);
                if (mBeamType == BeamType.DurchlaufträgerUberZ || mBeamType == BeamType.DurchlaufträgerÜberZwischenstützen)
                {
                    nameStr += string.Format("-bp{0}-hp{1}", mPlateWidth, mPlateHeight);
                }
            }
            else
            {
                // Any other input mode appends the ID, e.g. "B-3" for a normal beam with ID 3.
                nameStr += mID.ToString();
            }

            Name = nameStr;
            wasNameChangedByUser = false;
        }

        /// <summary>
        /// Restarts numbering at 1 and empties the registry. Beams created earlier still exist, but
        /// ID lookups no longer find them.
        /// </summary>
        public static void ResetID()
        {
            nextID = 1;
            activeBeams.Clear();
        }

        public XElement SerializeToXML()
        {
            // Numbers are written with the invariant culture, and DeserializeFromXML parses them
            // the same way, so a file reads back under any culture.
            return new XElement("Beam",
                new XElement("ID", ID),
                new XElement("Name", Name),
                new XElement("BeamType", BeamType.ToString()),
                new XElement("BeamInputMode", BeamInputMode.ToString()),
                new XElement("A", A.ToString(CultureInfo.InvariantCulture)),
                new XElement("Iy", Iy.ToString(CultureInfo.InvariantCulture)),
                new XElement("BeamWidth", BeamWidth.ToString(CultureInfo.InvariantCulture)),
                new XElement("BeamHeight", BeamHeight.ToString(CultureInfo.InvariantCulture)),
                new XElement("BewehrungsabstandOben", BewehrungsabstandOben.ToString(CultureInfo.InvariantCulture)),
                new XElement("BewehrungsabstandUnten", BewehrungsabstandUnten.ToString(CultureInfo.InvariantCulture)),
                new XElement("PlateWidth", PlateWidth.ToString(CultureInfo.InvariantCulture)),
                new XElement("PlateHeight", PlateHeight.ToString(CultureInfo.InvariantCulture)),
                new XElement("ConcreteClass", BeamConcreteClass.Name.ToString())
                );
        }

        /// <summary>
        /// Every element except the two reinforcement distances is required: a missing one makes
        /// Element return null, and the .Value access throws. ID is set first, so a file ID already
        /// held by another registered beam throws before anything else changes.
        /// </summary>
        public void DeserializeFromXML(XElement root)
        {
            ID = int.Parse(root.Element("ID").Value);
            BeamType = (BeamType)Enum.Parse(typeof(BeamType), root.Element("BeamType").Value);
            BeamInputMode = (BeamInputMode)Enum.Parse(typeof(BeamInputMode), root.Element("BeamInputMode").Value);
            // The stored name must be a key of ConcreteClassDictionary, or the indexer throws
            // KeyNotFoundException. The mapped value is then resolved through
            // GetConcreteclassByName.
            BeamConcreteClass = Betonfestigkeiten.GetConcreteclassByName(Betonfestigkeiten.ConcreteClassDictionary[root.Element("ConcreteClass").Value]);
            A = double.Parse(root.Element("A").Value, CultureInfo.InvariantCulture);
            Iy = double.Parse(root.Element("Iy").Value, CultureInfo.InvariantCulture);
            BeamWidth = double.Parse(root.Element("BeamWidth").Value, CultureInfo.InvariantCulture);
            BeamHeight = double.Parse(root.Element("BeamHeight").Value, CultureInfo.InvariantCulture);
            PlateWidth = double.Parse(root.Element("PlateWidth").Value, CultureInfo.InvariantCulture);
            PlateHeight = double.Parse(root.Element("PlateHeight").Value, CultureInfo.InvariantCulture);
            
            // rückwärts kompatibilität
            if (root.Element("BewehrungsabstandOben") != null)
            {
                BewehrungsabstandOben = double.Parse(root.Element("BewehrungsabstandOben").Value, CultureInfo.InvariantCulture);
            }
            if (root.Element("BewehrungsabstandUnten") != null)
            {
                BewehrungsabstandUnten = double.Parse(root.Element("BewehrungsabstandUnten").Value, CultureInfo.InvariantCulture);
            }
            // Name is set after the type and dimension setters, so their UpdateName calls do not
            // overwrite the stored name with a generated one.
            this.Name = root.Element("Name").Value;
        }
    }
}
