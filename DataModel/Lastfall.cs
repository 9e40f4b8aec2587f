/*
 * Represents a load case: an ID-registered record with a name, a kind, a master flag, a
 * self-weight flag and three observable collections of point, line and surface loads. Each
 * collection hooks the PropertyChanged event of items as they are added and unhooks it on removal,
 * then re-raises both collection changes and item property names on the load case, so one
 * subscriber sees any edit inside it. IDs come from a static counter and a registry shared by the
 * constructor and the ID setter. XML reading maps unknown kind names onto current kinds and
 * rebuilds loads that resolve nodes and edges by ID, so those must exist first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
using NLog;
using Util;
using Util.PropertyChanged;

namespace DataModel
{
    public class Lastfall : Model, IOblatoSaveElement
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Counter and registry behind ID and GetLastfallWithID; the constructor and the ID setter
        /// fill them, ResetID clears both.
        /// </summary>
        private static int nextID = 1;
        private static Dictionary<int, Lastfall> activeLastfaelle = new Dictionary<int, Lastfall>();
        private int mID;
        private string mName;
        private Boolean mIstMasterlastfall;
        private LastfallArten mLastfallArt;
        /// <summary>
        /// Created on first read by the collection getters, which attach the change handlers; the
        /// class uses the getters, so handlers are in place before any item is added.
        /// </summary>
        private ObservableCollection<Punktlast> mPointLoads;
        private ObservableCollection<Linienlast> mEdgeLoads;
        private ObservableCollection<Flächenlast> mBodyLoads;
        /// <summary>
        /// Only surfaces through HatEigenlast when the kind is Eigengewicht.
        /// </summary>
        private Boolean mHatEigenlast = false;
        public string RawResultData = String.Empty;

        public static void ResetID(){
            // Restarts numbering at 1 and forgets all registered load cases, so GetLastfallWithID
            // returns null until new ones are made.
            Lastfall.nextID = 1;
            Lastfall.activeLastfaelle.Clear();
        }

        /// <summary>
        /// Returns null for an unknown ID.
        /// </summary>
        public static Lastfall GetLastfallWithID(int id) {
            if (Lastfall.activeLastfaelle.ContainsKey(id)) {
                return Lastfall.activeLastfaelle[id];
            }
            return null;
        }

        public int ID
        {
            get
            {
                return mID;
            }
            set
            {
                // Assigning the current ID does nothing; a taken ID throws before any change, the
                // old key is removed, and nextID moves past the new ID, e.g. from 2 to 8 when 7 is
                // assigned.
                if (mID != value)
                {
                    if (Lastfall.activeLastfaelle.ContainsKey(value)) {
                        throw (new Exception("Lastfall mit ID existiert bereits."));
                    }

                    if (Lastfall.activeLastfaelle.ContainsKey(mID)) {
                        Lastfall.activeLastfaelle.Remove(mID);
                    }
                    mID = value;
                    Lastfall.activeLastfaelle.Add(mID, this);

                    if (Lastfall.nextID <= mID) {
                        Lastfall.nextID = mID + 1;
                    }
                }
            }
        }

        public string Name {
            get {
                return mName;
            }
            set {
                if (mName != value) {
                    mName = value;
                    OnPropertyChanged("Name", value);
                }
            }
        }

        /// <summary>
        /// IsEmpty treats a master case as never empty.
        /// </summary>
        public bool IstMasterlastfall {
            get {
                return mIstMasterlastfall;
            }
            set {
                if (mIstMasterlastfall != value) {
                    mIstMasterlastfall = value;
                    OnPropertyChanged("IstMasterlastfall", value);
                }
            }
        }

        public LastfallArten LastfallArt {
            get {
                return mLastfallArt;
            }
            set {
                if (mLastfallArt != value) {
                    mLastfallArt = value;
                    OnPropertyChanged("LastfallArt", value);
                }
            }
        }

        public ObservableCollection<Punktlast> PointLoads
        {
            get
            {
                // Created with OnPointLoadsCollectionChanged attached, so every later Add or
                // Remove hooks or unhooks that load's PropertyChanged.
                if (mPointLoads == null)
                {
                    mPointLoads = new ObservableCollection<Punktlast>();
                    mPointLoads.CollectionChanged += new NotifyCollectionChangedEventHandler(OnPointLoadsCollectionChanged);
                }
                return mPointLoads;
            }
        }

        // < summary >
        // Gets called when a new point load was added to the collection
        // </ summary >
        protected virtual void OnPointLoadsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Old items are unhooked before new ones are hooked, so a Replace moves the
            // subscription from the outgoing load to the incoming one.
            if (e.OldItems != null)
            {
                foreach (Punktlast l in e.OldItems)
                {
                    l.PropertyChanged -=
                   new System.ComponentModel.PropertyChangedEventHandler(pointLoad_PropertyChanged);
                }
            }
            if (e.NewItems != null)
            {
                foreach (Punktlast l in e.NewItems)
                {
                    l.PropertyChanged +=
                   new System.ComponentModel.PropertyChangedEventHandler(pointLoad_PropertyChanged);
                }
            }

            // Raised after re-hooking, so listeners reacting to it see the collection already
            // wired.
            OnPropertyChanged("PointLoads");
        }

        // < summary >
        // Gets called when some sub - property of some point load in the collection was changed
        // </ summary >
        private void pointLoad_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Forwards the name unchanged: a Dx edit on any point load is raised as "Dx" on the
            // load case, without saying which load changed.
            OnPropertyChanged(e.PropertyName);
        }   // end of pointLoad_PropertyChanged


        public ObservableCollection<Linienlast> EdgeLoads
        {
            get
            {
                // Same hook-and-forward pattern as PointLoads, for line loads.
                if (mEdgeLoads == null)
                {
                    mEdgeLoads = new ObservableCollection<Linienlast>();
                    mEdgeLoads.CollectionChanged += new NotifyCollectionChangedEventHandler(OnEdgeLoadsCollectionChanged);
                }
                return mEdgeLoads;
            }
        }

        // < summary >
        // Gets called when a new edge load was added to the collection
        // </ summary >
        protected virtual void OnEdgeLoadsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Linienlast l in e.OldItems)
                {
                    l.PropertyChanged -=
                   new System.ComponentModel.PropertyChangedEventHandler(edgeLoad_PropertyChanged);
                }
            }
            if (e.NewItems != null)
            {
                foreach (Linienlast l in e.NewItems)
                {
                    l.PropertyChanged +=
                   new System.ComponentModel.PropertyChangedEventHandler(edgeLoad_PropertyChanged);
                }
            }

            OnPropertyChanged("EdgeLoads");
        }

        // < summary >
        // Gets called when some sub - property of some edge load in the collection was changed
        // </ summary >
        private void edgeLoad_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A Linienlast's EdgeID or Edge change appears here under that same name.
            OnPropertyChanged(e.PropertyName);
        }   // end of edgeLoad_PropertyChanged


        public ObservableCollection<Flächenlast> BodyLoads {
            get {
                // Same pattern for surface loads, wired to OnDistributedLoadsCollectionChanged.
                if (mBodyLoads == null) {
                    mBodyLoads = new ObservableCollection<Flächenlast>();
                    mBodyLoads.CollectionChanged += new NotifyCollectionChangedEventHandler(OnDistributedLoadsCollectionChanged);
                }
                return mBodyLoads;
            }
        }

        // < summary >
        // Gets called when a new body load was added to the collection
        // </ summary >
        protected virtual void OnDistributedLoadsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (e.OldItems != null) {
                foreach (Flächenlast l in e.OldItems) {
                    l.PropertyChanged -=
                   new System.ComponentModel.PropertyChangedEventHandler(bodyLoad_PropertyChanged);
                }
            }
            if (e.NewItems != null) {
                foreach (Flächenlast l in e.NewItems) {
                    l.PropertyChanged +=
                   new System.ComponentModel.PropertyChangedEventHandler(bodyLoad_PropertyChanged);
                }
            }

            OnPropertyChanged("BodyLoads");
        }

        // < summary >
        // Gets called when some sub - property of some body load in the collection was changed
        // </ summary >
        private void bodyLoad_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            OnPropertyChanged(e.PropertyName);
        }   // end of bodyLoad_PropertyChanged


        // < summary >
        // Represents self load
        // </ summary >
        public Boolean HatEigenlast
        {
            get
            {
                // Reads false for any kind other than Eigengewicht, whatever the stored flag
                // holds.
                if (LastfallArt != LastfallArten.Eigengewicht)
                {
                    return false;
                } else
                {
                    return mHatEigenlast;
                }
            }
            set
            {
                // Writes are dropped unless the kind is Eigengewicht, so LastfallArt must be set
                // before this flag; DeserializeFromXML keeps that order.
                if (LastfallArt != LastfallArten.Eigengewicht)
                {
                    return;
                }
                if (mHatEigenlast != value)
                {
                    mHatEigenlast = value;
                    OnPropertyChanged("HatEigenlast", value);
                }
            }
        }

        public Lastfall()
        {
            // Takes the next number without the setter and registers it via Dictionary.Add, which
            // throws if that ID is already present.
            mID = nextID++;
            Lastfall.activeLastfaelle.Add(ID, this);
        }

        public XElement SerializeToXML() {
            // Writes the raw mHatEigenlast rather than the gated property, so the stored flag is
            // saved whatever the kind; Typ holds the enum name.
            return new XElement("Lastfall",
                new XElement("ID", mID),
                new XElement("Name", mName),
                new XElement("Typ", LastfallArt.ToString()),
                new XElement("HatEigenlast", mHatEigenlast.ToString()),
                new XElement("IstMasterlastfall", mIstMasterlastfall.ToString()),
                new XElement("Punktlasten", PointLoads.Select(pl => pl.SerializeToXML())),
                new XElement("Linienlasten", EdgeLoads.Select(el => el.SerializeToXML())),
                new XElement("Flächenlasten", BodyLoads.Select(fl => fl.SerializeToXML()))
                );
        }   // end of SerializeToXML

        public void DeserializeFromXML(XElement root) {
            // Every element is optional; missing ones leave current values, including the ID the
            // constructor assigned.
            if (root.Element("ID") != null) {
                // Re-registers under the saved ID and throws if another load case holds it.
                ID = int.Parse(root.Element("ID").Value);
            }

            if (root.Element("Name") != null) {
                Name = root.Element("Name").Value;
            }

            if (root.Element("Typ") != null) {
                try {
                    // Enum.Parse accepts defined names and numeric strings; any other text throws
                    // and falls into the name mapping below.
                    this.LastfallArt = (LastfallArten)Enum.Parse(typeof(LastfallArten), root.Element("Typ").Value);
                } catch (Exception e) {
                    logger.Debug(e, "Unknow LastfallArt in Savefile: " + root.Element("Typ").Value + ". Trying to map to new types.");

                    // Three known names map to current kinds and anything else becomes Sonstige,
                    // so an unreadable kind does not stop loading.
                    if (root.Element("Typ").Value == "Ständige_Last") {
                        this.LastfallArt = LastfallArten.Eigengewicht;
                        logger.Debug("LastfallArt mapped to Eigengewicht");
                    } else if (root.Element("Typ").Value == "Schnee_Eislast") {
                        this.LastfallArt = LastfallArten.Schneelast;
                        logger.Debug("LastfallArt mapped to Schneelast");
                    } else if (root.Element("Typ").Value == "Temperaturlast") {
                        this.LastfallArt = LastfallArten.Temperatureinwirkung;
                        logger.Debug("LastfallArt mapped to Temperatureinwirkung");
                    } else {
                        this.LastfallArt = LastfallArten.Sonstige;
                        logger.Debug("No valid mapping found. LastfallArt mapped to Sonstige");
                    }
                }
            }

            if (root.Element("HatEigenlast") != null) {
                // Comes after LastfallArt so the setter's kind check sees the loaded kind; a true
                // flag stored for another kind is discarded.
                this.HatEigenlast = Boolean.Parse(root.Element("HatEigenlast").Value);
            }

            if (root.Element("IstMasterlastfall") != null) {
                this.IstMasterlastfall = Boolean.Parse(root.Element("IstMasterlastfall").Value);
            }

            if (root.Element("Punktlasten") != null) {
                // Loads are appended to whatever the collections hold. Each new Punktlast starts
                // on the first registered node, and its reader moves it only when the saved
                // PunktID names a registered node, so nodes must be loaded before load cases.
                foreach (XElement e in root.Element("Punktlasten").Elements()) {
                    Punktlast pl = new Punktlast();
                    pl.DeserializeFromXML(e);
                    this.PointLoads.Add(pl);
                }
            }

            if (root.Element("Linienlasten") != null) {
                // Elements("Linienlasten") gathers the children of every such element, whereas the
                // point-load branch reads only the first Punktlasten element. Each line load
                // resolves its edge by ID, so edges must exist first.
                foreach (XElement e in root.Elements("Linienlasten").Elements()) {
                    Linienlast el = new Linienlast();
                    el.DeserializeFromXML(e);
                    this.EdgeLoads.Add(el);
                }
            }

            if (root.Element("Flächenlasten") != null) {
                // Reads the children of every Flächenlasten element, as for line loads.
                foreach (XElement e in root.Elements("Flächenlasten").Elements()) {
                    Flächenlast fl = new Flächenlast();
                    fl.DeserializeFromXML(e);
                    this.BodyLoads.Add(fl);
                }
            }
        }   // end of DeserializeFromXML

        public bool IsEmpty() {
            // Empty means no loads of any kind and not a master case; HatEigenlast is not
            // considered.
            if (this.PointLoads.Count == 0 && this.EdgeLoads.Count == 0 && this.BodyLoads.Count == 0 && !IstMasterlastfall) {
                return true;
            } 

            return false;
        }

    } // end of Lastfall
}
