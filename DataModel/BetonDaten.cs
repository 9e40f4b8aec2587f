/*
 * Holds concrete slab data with change notification on each setter: a thickness, four
 * reinforcement distances and a concrete class name. It converts that data to and from a
 * "Betondaten" XML element and can copy it. Defaults are thickness 20, x distances 2.5, y
 * distances 3.5 and the fourth entry of ConcreteClassDictionary. Clone and DeserializeFromXML both
 * go through the public setters, so each value that differs from the current one raises its own
 * notification.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Util;
using System.Globalization;

namespace DataModel
{
    public class BetonDaten : Model, IOblatoSaveElement, ICloneable
    {
        #region Eigenschaften

        private double mThickness = 20d;
        public double Thickness
        {
            get { return mThickness; }
            set
            {
                if (mThickness != value)
                {
                    mThickness = value;
                    OnPropertyChanged("Thickness", null);
                }
            }
        }

        /// <summary>
        /// Derived by dividing by 100, so the default 20 gives 0.2. It raises no notification of
        /// its own, so listeners must react to Thickness.
        /// </summary>
        public double ThicknessInM
        {
            get { return mThickness / 100d; }
        }

        private double md_x_u = 2.5d;
        /// <summary>
        /// Bewehrungsabstand in cm
        /// </summary>
        public double d_x_u
        {
            get { return md_x_u; }
            set
            {
                if (md_x_u != value)
                {
                    md_x_u = value;
                    OnPropertyChanged("d_x_u", null);
                }
            }
        }

        private double md_y_u = 3.5d;
        /// <summary>
        /// Bewehrungsabstand in cm
        /// </summary>
        public double d_y_u
        {
            get { return md_y_u; }
            set
            {
                if (md_y_u != value)
                {
                    md_y_u = value;
                    OnPropertyChanged("d_y_u", null);
                }
            }
        }

        private double md_x_o = 2.5d;
        /// <summary>
        /// Bewehrungsabstand in cm
        /// </summary>
        public double d_x_o
        {
            get { return md_x_o; }
            set
            {
                if (md_x_o != value)
                {
                    md_x_o = value;
                    OnPropertyChanged("d_x_o", null);
                }
            }
        }

        private double md_y_o = 3.5d;
        /// <summary>
        /// Bewehrungsabstand in cm
        /// </summary>
        public double d_y_o
        {
            get { return md_y_o; }
            set
            {
                if (md_y_o != value)
                {
                    md_y_o = value;
                    OnPropertyChanged("d_y_o", null);
                }
            }
        }

        /// <summary>
        /// The default is the value at position 3 of the dictionary's enumeration order, i.e. its
        /// fourth entry. The class is kept as that string, not as an object.
        /// </summary>
        private string mConcreteClass = Betonfestigkeiten.ConcreteClassDictionary.ElementAt(3).Value;
        public string ConcreteClass
        {
            get
            {
                return mConcreteClass;
            }
            set
            {
                if (mConcreteClass != value)
                {
                    mConcreteClass = value;
                    OnPropertyChanged("ConcreteClass", null);
                }
            }
        }

        #endregion Eigenschaften

        #region Methods
        public XElement SerializeToXML()
        {
            // Every number goes through the invariant culture on both write and read, so files
            // read back under any program culture.
            return new XElement("Betondaten",
                new XElement("Thickness", Thickness.ToString(CultureInfo.InvariantCulture)),
                new XElement("dxu", d_x_u.ToString(CultureInfo.InvariantCulture)),
                new XElement("dyu", d_y_u.ToString(CultureInfo.InvariantCulture)),
                new XElement("dxo", d_x_o.ToString(CultureInfo.InvariantCulture)),
                new XElement("dyo", d_y_o.ToString(CultureInfo.InvariantCulture)),
                new XElement("Klasse", ConcreteClass.ToString())
                );
        }

        /// <summary>
        /// All six elements are required. A missing one makes Element return null and .Value throw,
        /// while the properties read before it have already changed.
        /// </summary>
        public void DeserializeFromXML(XElement root)
        {
            Thickness = double.Parse(root.Element("Thickness").Value, CultureInfo.InvariantCulture);
            d_x_u = double.Parse(root.Element("dxu").Value, CultureInfo.InvariantCulture);
            d_y_u = double.Parse(root.Element("dyu").Value, CultureInfo.InvariantCulture);
            d_x_o = double.Parse(root.Element("dxo").Value, CultureInfo.InvariantCulture);
            d_y_o = double.Parse(root.Element("dyo").Value, CultureInfo.InvariantCulture);
            // The class name is taken as written, with no check against ConcreteClassDictionary.
            ConcreteClass = root.Element("Klasse").Value;
        }

        /// <summary>
        /// Builds a new instance through the setters, and every field is a number or a string, so
        /// the copy shares no mutable state with the original. Example: copying a thickness of 25
        /// raises Thickness on the copy, because a new instance starts at 20.
        /// </summary>
        public object Clone()
        {
            return new BetonDaten()
            {
                ConcreteClass = this.ConcreteClass,
                d_x_o = this.d_x_o,
                d_x_u = this.d_x_u,
                d_y_o = this.d_y_o,
                d_y_u = this.d_y_u,
                Thickness = this.Thickness
            };
        }
        #endregion Methods

        #region Konstruktor
        public BetonDaten()
            : base()
        {
        }
        #endregion
    }
}
