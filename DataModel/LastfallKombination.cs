/*
 * Groups load cases with factors into a named combination that can be switched active, and keeps
 * every constructed combination in a static registry keyed by ID. The factor collection is created
 * on first access and subscribes to each item added. A change in an item, or in the collection, is
 * therefore raised again on the combination. Loading reads ID, name and entries, then drops
 * entries whose load case could not be resolved.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
using Util;

namespace DataModel
{
    public class LastfallKombination : Model, IOblatoSaveElement
    {
        private static Dictionary<int, LastfallKombination> activeLfks = new Dictionary<int, LastfallKombination>();
        private static int nextID = 1;

        public static void ResetID()
        {
            activeLfks.Clear();
            nextID = 1;
        }

        public static LastfallKombination GetLfkWithId(int id)
        {
            if (activeLfks.ContainsKey(id))
            {
                return activeLfks[id];
            }
            return null;
        }

        private int mID;
        public int ID
        {
            get { return mID; }
            set
            {
                // An ID already in use is not rejected; the registry entry for it is pointed at
                // this combination.
                if (mID != value)
                {
                    // The registry follows the ID, and nextID stays above every ID in use.
                    activeLfks.Remove(mID);
                    mID = value;
                    activeLfks[mID] = this;
                    if (nextID <= mID) nextID = mID + 1;
                }
            }
        }

        private bool mIsActive = true;
        public bool IsActive
        {
            get { return mIsActive; }
            set
            {
                if (mIsActive != value)
                {
                    mIsActive = value;
                    OnPropertyChanged("IsActive", value);
                }
            }
        }

        private string mName;
        public string Name
        {
            get { return mName; }
            set 
            {
                if (mName != value)
                {
                    mName = value;
                    OnPropertyChanged("Name", value);
                }
            }
        }

        private ObservableCollection<LastfallMitFaktor> mLastfälleMitFaktor;
        public ObservableCollection<LastfallMitFaktor> LastfälleMitFaktor
        {
            get
            {
                if (mLastfälleMitFaktor == null)
                {
                    mLastfälleMitFaktor = new ObservableCollection<LastfallMitFaktor>();
                    // Hooked once when the collection is created, so every item added through this
                    // property, including during loading, has its PropertyChanged forwarded.
                    mLastfälleMitFaktor.CollectionChanged += OnLastfaelleCollectionChanged;
                }
                return mLastfälleMitFaktor;
            }
        }

        public bool IsEmpty
        {
            get
            {
                // Reading this creates the collection if it does not exist yet.
                return LastfälleMitFaktor.Count == 0;
            }
        }

        public string RawResultData = string.Empty;

        /// <summary>
        /// Keeps item subscriptions in step with the collection: removed items are unhooked and
        /// added ones hooked, so a dropped entry stops raising events here. Afterwards the
        /// collection itself is reported as changed.
        /// </summary>
        protected virtual void OnLastfaelleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //registrierung für Die Elemente
            if (e.OldItems != null)
            {
                foreach (LastfallMitFaktor item in e.OldItems)
                {
                    item.PropertyChanged -= lastfall_PropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (LastfallMitFaktor item in e.NewItems)
                {
                    item.PropertyChanged += lastfall_PropertyChanged;
                }
            }

            OnPropertyChanged("LastfälleMitFaktor", null);
        }

        /// <summary>
        /// Forwards the item's property name unchanged, then reports the collection as changed, so
        /// bindings to either one refresh.
        /// </summary>
        private void lastfall_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // propagiere property changed
            OnPropertyChanged(e.PropertyName, null);

            //propagiere collection changed
            OnPropertyChanged("LastfälleMitFaktor", null);
        }

        public XElement SerializeToXML()
        {
            return new XElement("Lastfallkombination",
                new XElement("ID", mID),
                new XElement("Name", mName),
                new XElement("Lastfälle", 
                    from lfmf in LastfälleMitFaktor
                    select lfmf.SerializeToXML()
                    )
                );
        }

        public void DeserializeFromXML(XElement root)
        {
            // Name is optional, and files without it get a fixed default name. Entries are
            // appended to any already present, not put in their place.
            ID = int.Parse(root.Element("ID").Value);
            // backwards compatibility
            if (root.Element("Name") == null)
            {
                Name = "Lastfallkombination 1";
            }
            else
            {
                Name = root.Element("Name").Value;
            }
            foreach (XElement n in root.Element("Lastfälle").Elements("LastfallMitFaktor"))
            {
                LastfallMitFaktor lastfallMitFaktor = new LastfallMitFaktor();
                lastfallMitFaktor.DeserializeFromXML(n);
                LastfälleMitFaktor.Add(lastfallMitFaktor);
            }
            // Runs after all entries are added, because an entry whose LastfallID matches no
            // registered load case keeps CurrentLastfall null.
            CleanUpEmptyEntries();
        }

        private void CleanUpEmptyEntries()
        {
            // Iterates backwards so removing an entry does not shift the ones not yet checked.
            // Example: for entries [a, empty, b] it checks b, removes index 1, then checks a.
            for (int i = LastfälleMitFaktor.Count - 1; i >= 0; i--)
            {
                LastfallMitFaktor currentLf = LastfälleMitFaktor[i];
                if (currentLf.CurrentLastfall == null)
                {
                    LastfälleMitFaktor.Remove(currentLf);
                }
            }
        }

        public LastfallKombination()
            : base()
        {
            // Takes the counter value and advances it before registering.
            mID = nextID++;
            activeLfks.Add(ID, this);
        }
    }
}
