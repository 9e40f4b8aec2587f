/*
 * Stores a hole position as X and Y and keeps every constructed hole in a static registry keyed by
 * ID. Both constructors take IDs from a shared counter. The ID setter moves the registry entry and
 * rejects IDs already taken. The XML methods write and read ID, X and Y.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Util;
using System.Globalization;

namespace DataModel
{
    public class HoleModel : Model, IPBElement, IOblatoSaveElement
    {
        private static int nextID = 1;
        private static Dictionary<int, HoleModel> activeHoles = new Dictionary<int, HoleModel>();
        private int mID;
        private double mX;
        private double mY;

        /// <summary>
        /// Empties the registry but keeps the counter, so new holes continue the numbering; ResetID
        /// also restarts the counter at 1.
        /// </summary>
        public static void ClearActiveIDs()
        {
            activeHoles.Clear();
        }

        public static HoleModel GetHoleWithID(int ID)
        {
            if (activeHoles.ContainsKey(ID))
            {
                return activeHoles[ID];
            }

            return null;
        }

        public static void RemoveHole(int ID)
        {
            if (activeHoles.ContainsKey(ID))
            {
                activeHoles.Remove(ID);
            }
        }

        public int ID
        {
            get { return mID; }
            set
            {
                if (mID != value)
                {
                    // Checked before the old key is removed, so a rejected ID leaves the hole
                    // registered as before. Afterwards the counter is lifted past the new ID, e.g.
                    // setting 9 makes the next hole 10. Unlike X and Y, an ID change raises no
                    // notification.
                    if (activeHoles.ContainsKey(value))
                    {
                        throw new Exception("Hole with ID already exists");
                    }

                    RemoveHole(mID);
                    mID = value;
                    activeHoles[mID] = this;
                    if (nextID <= mID)
                    {
                        nextID = mID + 1;
                    }
                }
            }
        }

        public double X
        {
            get { return mX; }
            set
            {
                if (mX != value)
                {
                    mX = value;
                    OnPropertyChanged("X", null);
                }
            }
        }

        public double Y
        {
            get { return mY; }
            set
            {
                if (mY != value)
                {
                    mY = value;
                    OnPropertyChanged("Y", null);
                }
            }
        }

        public HoleModel()
            : base()
        {
            // Post-increment: the hole takes the current value and the counter moves one past it.
            mID = nextID++;
            activeHoles.Add(mID, this);
        }

        public HoleModel(double x, double y)
            : base()
        {
            mID = nextID++;
            // X and Y go through their setters, so a nonzero coordinate notifies during
            // construction, before the hole is registered.
            X = x;
            Y = y;
            activeHoles.Add(mID, this);
        }

        public static void ResetID()
        {
            nextID = 1;
            activeHoles.Clear();
        }

        #region IOblatoSaveElement-Member

        public XElement SerializeToXML()
        {
            return new XElement("Hole",
                new XElement("ID", this.ID),
                new XElement("X", this.X.ToString(CultureInfo.InvariantCulture)),
                new XElement("Y", this.Y.ToString(CultureInfo.InvariantCulture)));
        }

        public void DeserializeFromXML(XElement root)
        {
            this.X = double.Parse(root.Element("X").Value, CultureInfo.InvariantCulture);
            this.Y = double.Parse(root.Element("Y").Value, CultureInfo.InvariantCulture);
            // ID is optional, and files without it keep the number the constructor assigned; X and
            // Y are required.
            if (root.Element("ID") != null)
            {
                this.ID = int.Parse(root.Element("ID").Value);
            }
        }

        #endregion IOblatoSaveElement-Member
    }
}
