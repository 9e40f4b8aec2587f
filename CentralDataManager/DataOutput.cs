/*
 * Holds every computed result of a run: one TriangulationResult shared by all load cases, per-case
 * and per-combination results in two observable dictionaries keyed by Lastfall and
 * LastfallKombination, and a plain int-to-int map in ConnectedNodeSpringIDs. The three collections
 * are created lazily on first read, so callers never get null, and ClearAll empties them in place
 * instead of replacing them. CalculateMinMax and FixUnits both walk the FEResult of every entry in
 * both dictionaries. FixUnits rewrites stored element values, so it has to run before
 * CalculateMinMax if the extremes are to match the scaled values.
 */
using System;
using System.Collections.Generic;


using Util.PropertyChanged;
using Util;
using Util.Helpers;
using DataModel;
using System.Collections.Specialized;

namespace CentralDataManager
{
    /// <summary>
    /// DataOutput ist die Daten und Berechnungsklasse des Programms.
    /// Alle Berechnungsergebnisse (Verschiebungen, Schnittgrößen, Bewehrung,...) 
    /// sowie die zugrundeliegende Triangulation mit ihren Knoten und Dreiecken sind
    /// hier gespeichert.
    /// </summary>
    public class DataOutput : ModelBase
    {
        // Für alle Triangulationen gleich
        private TriangulationResult mTriangleResult;
        

        // Für jede Triangulation verschieden
        private ObservableDictionary<Lastfall, LastfallResult> mLastfallErgebnisse;
        /// <summary>
        /// Results of load-case combinations; every method of this class reaches it through
        /// LFKErgebnisse, which creates it on first access.
        /// </summary>
        private ObservableDictionary<LastfallKombination, LFKResult> mLFKErgebnisse;

        /// <summary>
        /// A plain Dictionary, unlike the two result dictionaries, so it raises no change events
        /// when filled or cleared.
        /// </summary>
        private Dictionary<int, int> mConnectedNodeSpringIDs;

        public DataOutput()
        {
            
        }

        /// <summary>
        /// Die Triangulation, die am Bildschirm angezeigt wird
        /// </summary>
        public TriangulationResult TriangleResult
        {
            // Plain field access with no PropertyChanged, even though the class derives from
            // ModelBase, so bound views are not told when the triangulation is replaced.
            get { return mTriangleResult; }
            set { mTriangleResult = value; }
        }

        #region LastfallErgebnisseDictionary
        public ObservableDictionary<Lastfall, LastfallResult> LastfallErgebnisse
        {
            get
            {
                // Created on the first get, so the handler below is attached exactly once per
                // DataOutput; ClearAll later clears this same instance rather than dropping it.
                if (mLastfallErgebnisse == null)
                {
                    mLastfallErgebnisse = new ObservableDictionary<Lastfall, LastfallResult>();
                    mLastfallErgebnisse.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(mLastfallErgebnisse_CollectionChanged);


                }
                return mLastfallErgebnisse;
            }
        }

        /// <summary>
        /// Subscribed to every change of the load-case dictionary; its body is empty, so additions,
        /// removals and clears cause no further work here.
        /// </summary>
        void mLastfallErgebnisse_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
        }


        #endregion
        #region LastfallKombinationErgebnisseDictionary
        public ObservableDictionary<LastfallKombination, LFKResult> LFKErgebnisse
        {
            get
            {
                if (mLFKErgebnisse == null)
                {
                    mLFKErgebnisse = new ObservableDictionary<LastfallKombination, LFKResult>();
                    mLFKErgebnisse.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(mLFKErgebnisse_CollectionChanged);


                }
                return mLFKErgebnisse;
            }
        }

        /// <summary>
        /// Same arrangement as the load-case handler: attached once on creation, with an empty
        /// body.
        /// </summary>
        void mLFKErgebnisse_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {

        }
        #endregion
        public Dictionary<int, int> ConnectedNodeSpringIDs
        {
            get
            {
                // Lazy creation as for the result dictionaries, but with no event subscription.
                if (mConnectedNodeSpringIDs == null)
                    mConnectedNodeSpringIDs = new Dictionary<int, int>();
                return mConnectedNodeSpringIDs;
            }
        }

        /// <summary>
        /// Löscht alle berechneten Ergebnisse
        /// </summary>
        public void ClearAll()
        {
            // Clearing through the properties first builds any dictionary not yet created, then
            // empties it; the instances survive, so references obtained earlier see empty
            // collections, not stale results.
            LastfallErgebnisse.Clear();
            LFKErgebnisse.Clear();
            ConnectedNodeSpringIDs.Clear();
            // Only the field is reset: TriangleResult reads as null until a new triangulation is
            // assigned, and any reader of it must allow for that.
            mTriangleResult = null;
        }

        /// <summary>
        /// Berechnet die minimalen und maximalen Werte für alle Datencontainer FE-Results.
        /// </summary>
        public void CalculateMinMax()
        {
            //calculate local results
            foreach (var item in LastfallErgebnisse.Values)
            {
                // Each load case's FEResult rescans its own elements and nodes; extremes are kept
                // per result, not across load cases.
                item.FEResult.CalculateMinMax();
            }

            //calculate combination results
            foreach (var item in LFKErgebnisse.Values)
            {
                // Combinations are handled the same way, independently of the load cases.
                item.FEResult.CalculateMinMax();
            }
        }

        /// <summary>
        /// Multipliziert die Elementergebnisse aller Lastfälle und Lastfallkombinationen mit 1000.
        /// </summary>
        public void FixUnits()
        {
            // Multiplies 18 element fields by 1000 in place, e.g. nxx 0.25 becomes 250. As_x,
            // As_z, the As_u/As_o values, Sigma_c, U_sigma, a_sw, Vrd_c, Vrd_max and gamma stay as
            // they are, and node and beam results are not touched.
            foreach (var item in LastfallErgebnisse.Values)
            {
                foreach (var ele in item.FEResult.FEElementResults.Values)
                {
                    // The notifying setters raise PropertyChanged for each value that really
                    // changes, so one element can raise many events here; a value of 0 stays 0 and
                    // raises none.
                    ele.mxx = ele.mxx * 1000;
                    ele.mxy = ele.mxy * 1000;
                    ele.myy = ele.myy * 1000;
                    ele.m1 = ele.m1 * 1000;
                    ele.m2 = ele.m2 * 1000;
                    ele.v1 = ele.v1 * 1000;
                    ele.vx = ele.vx * 1000;
                    ele.vy = ele.vy * 1000;
                    ele.Verformung = ele.Verformung * 1000;
                    ele.sigma_z = ele.sigma_z * 1000;
                    // nxx through ftot are auto-properties, so their scaling raises no
                    // notification at all.
                    ele.nxx = ele.nxx * 1000;
                    ele.nzz = ele.nzz * 1000;
                    ele.nxz = ele.nxz * 1000;
                    ele.n1 = ele.n1 * 1000;
                    ele.n2 = ele.n2 * 1000;
                    ele.fx = ele.fx * 1000;
                    ele.fz = ele.fz * 1000;
                    ele.ftot = ele.ftot * 1000;
                }
            }
            // The same 18 fields are scaled for every combination. Each call multiplies again, so
            // a second call turns 0.25 into 250000.
            foreach (var item in LFKErgebnisse.Values)
            {
                foreach (var ele in item.FEResult.FEElementResults.Values)
                {
                    ele.mxx = ele.mxx * 1000;
                    ele.mxy = ele.mxy * 1000;
                    ele.myy = ele.myy * 1000;
                    ele.m1 = ele.m1 * 1000;
                    ele.m2 = ele.m2 * 1000;
                    ele.v1 = ele.v1 * 1000;
                    ele.vx = ele.vx * 1000;
                    ele.vy = ele.vy * 1000;
                    ele.Verformung = ele.Verformung * 1000;
                    ele.sigma_z = ele.sigma_z * 1000;
                    ele.nxx = ele.nxx * 1000;
                    ele.nzz = ele.nzz * 1000;
                    ele.nxz = ele.nxz * 1000;
                    ele.n1 = ele.n1 * 1000;
                    ele.n2 = ele.n2 * 1000;
                    ele.fx = ele.fx * 1000;
                    ele.fz = ele.fz * 1000;
                    ele.ftot = ele.ftot * 1000;
                }
            }
        }
    }
}
