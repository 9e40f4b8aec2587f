/*
 * Pairs one load case with a safety factor and forwards the load case's change events as its own.
 * It saves the pair as a "LastfallMitFaktor" element holding the case's ID and the factor.
 */
using System.Xml.Linq;
using Util;
using System.Globalization;

namespace DataModel
{
    public class LastfallMitFaktor : Model, IOblatoSaveElement
    {
        private Lastfall mLastfall;
        public Lastfall CurrentLastfall
        {
            get { return mLastfall; }
            set 
            {
                if (mLastfall != value)
                {
                    // Only the first assignment derives the factor from the load case type. Later
                    // swaps keep the current factor and only move the event subscription from the
                    // old case to the new one.
                    if (mLastfall == null)
                    {
                        Sicherheitsfaktor = LastfallFaktoren.FaktorFürLastfallArt(value.LastfallArt);
                    }
                    else
                    {
                        mLastfall.PropertyChanged -= mLastfall_PropertyChanged;
                    }

                    mLastfall = value;
                    mLastfall.PropertyChanged += mLastfall_PropertyChanged;

                    OnPropertyChanged("Lastfall", value);
                }
            }
        }

        /// <summary>
        /// wird gebraucht damit das Bezeichnungs feld auch neu aktuallisiert werden kann wenn sich was im Lastfall ändert
        /// </summary>
        private void mLastfall_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //propagiere Ereignis.
            OnPropertyChanged(e.PropertyName, null);
        }

        private double mSicherheitsfaktor;
        public double Sicherheitsfaktor
        {
            get { return mSicherheitsfaktor; }
            set
            {
                if (mSicherheitsfaktor != value)
                {
                    mSicherheitsfaktor = value;
                    OnPropertyChanged("Sicherheitsfaktor", value);
                }
            }
        }

        public XElement SerializeToXML()
        {
            return new XElement("LastfallMitFaktor",
                new XElement("LastfallID", mLastfall.ID),
                new XElement("Faktor", mSicherheitsfaktor.ToString(CultureInfo.InvariantCulture))
                );
        }

        public void DeserializeFromXML(XElement root)
        {
            // An ID with no registered load case leaves CurrentLastfall null, and
            // LastfallKombination later removes such entries. The factor is read after the case,
            // so the stored value replaces the one derived from the case type.
            CurrentLastfall = Lastfall.GetLastfallWithID(int.Parse(root.Element("LastfallID").Value));
            Sicherheitsfaktor = double.Parse(root.Element("Faktor").Value, CultureInfo.InvariantCulture);
        }
    }
}
