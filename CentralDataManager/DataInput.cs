/*
 * Holds the model entered in the input tool: project settings with change notification, the solver
 * settings TriangleMaxEdgeLength, SigmaRdMaxFaktor and AsMinXFaktor, the current norm, and
 * observable collections of nodes, edges, surfaces, beams, holes, springs, load cases and
 * combinations. Each collection is created on first access and is never replaced, so other code
 * and any collection-change handlers keep working on the same instances. IsValidSystem and
 * GetMinMaxCoordinates derive their results from UserNodes alone. ClearAll empties every
 * collection and restores the initial values kept in static fields. Other classes reach this
 * object through DataManager.Instance.Input.
 */
using DataModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Util;
using Util.PropertyChanged;

namespace CentralDataManager
{
    /// <summary>
    /// Speichert die Daten, die im Eingabetool eingeben werden.
    /// </summary>
    public class DataInput : ModelBase
    {

        #region public Properties

        public string CurrentFileName
        {
            get
            {
                return currentFileName;
            }
            set
            {
                // Setters with this check raise the change notification only when the value
                // differs; assigning the same value is silent.
                if(currentFileName != value)
                {
                    currentFileName = value;
                    OnPropertyChanged("CurrentFileName", value);
                }
            }
        }
        public string ProjectName
        {
            get
            {
                return mProjectName;
            }
            set
            {
                if (mProjectName != value)
                {
                    mProjectName = value;
                    OnPropertyChanged("ProjectName", value);
                }
            }
        }

        public string Positionsbezeichnung
        {
            get
            {
                return mPositionsbezeichnung;
            }
            set
            {
                if (mPositionsbezeichnung != value)
                {
                    mPositionsbezeichnung = value;
                    OnPropertyChanged("Positionsbezeichnung", value);
                }
            }
        }

        /// <summary>
        /// Starts at initialTriangleMaxEdgeLength, and ClearAll sets it back to that value.
        /// </summary>
        public double TriangleMaxEdgeLength
        {
            get
            {
                return mTriangleMaxEdgeLength;
            }
            set
            {
                if(mTriangleMaxEdgeLength != value)
                {
                    mTriangleMaxEdgeLength = value;
                    OnPropertyChanged("TriangleMaxEdgeLength", value);
                }
            }
        }

        public bool VerwendeMindestbewehrung
        {
            get
            {
                return mVerwendeMindestbewehrung;
            }
            set
            {
                if (mVerwendeMindestbewehrung != value)
                {
                    mVerwendeMindestbewehrung = value;
                    OnPropertyChanged("VerwendeMindestbewehrung", value);
                }
            }
        }

        public bool IsAussergewoehnlicheBelastung
        {
            get
            {
                return mIsAussergewoehnlicheBelastung;
            }
            set
            {
                // Unlike most setters here, this one has no equality check and notifies on every
                // assignment. It also writes the flag through to CurrentNorm, which must be
                // non-null at that moment; a norm assigned later through CurrentNorm does not get
                // the flag from this setter.
                mIsAussergewoehnlicheBelastung = value;
                CurrentNorm.IsAussergewoehnlicheBelastung = mIsAussergewoehnlicheBelastung;
                OnPropertyChanged("IsAussergewoehnlicheBelastung", value);
            }
        }

        /// <summary>
        /// Starts as the norm NormHandler returns for NormType.SIA; ClearAll does not reset it.
        /// </summary>
        public Norm CurrentNorm
        {
            get
            {
                return mCurrentNorm;
            }
            set
            {
                if (mCurrentNorm != value)
                {
                    mCurrentNorm = value;
                    OnPropertyChanged("CurrentNorm", value);
                }
            }
        }

        public double SigmaRdMaxFaktor
        {
            get
            {
                return mSigmaRdMaxFaktor;
            }
            // No equality check: every assignment raises a notification, including the reset
            // ClearAll performs even when the value has not changed.
            set
            {
                mSigmaRdMaxFaktor = value;
                OnPropertyChanged("SigmaRdMaxFaktor", value);
            }
        }


        /// <summary>
        /// Starts at initialAsMinXFaktor and, like SigmaRdMaxFaktor, notifies on every assignment.
        /// </summary>
        public double AsMinXFaktor
        {
            get
            {
                return mAsMinXFaktor;
            }
            set
            {
                mAsMinXFaktor = value;
                OnPropertyChanged("AsMinXFaktor", value);
            }
        }

        /// <summary>
        /// Liste mit allen User defined Nodes im Modell
        /// </summary>
        public ObservableCollection<NodeModel> UserNodes
        {
            get
            {
                // Created on first read, so the getter never returns null; with no setter, the
                // same collection instance lasts for the life of this object.
                if(mUserNodes == null)
                {
                    mUserNodes = new ObservableCollection<NodeModel>();
                }
                return mUserNodes;
            }
        }
        /// <summary>
        /// Liste mit allen User Edges im Modell
        /// </summary>
        public ObservableCollection<EdgeModel> UserEdges
        {
            get
            {
                if(mUserEdges == null)
                {
                    mUserEdges = new ObservableCollection<EdgeModel>();
                }
                return mUserEdges;
            }
        }
        /// <summary>
        /// Liste mit allen User Flächen im Modell
        /// </summary>
        public ObservableCollection<SurfaceModel> UserSurfaces
        {
            get
            {
                if(mUserSurfaces == null)
                {
                    mUserSurfaces = new ObservableCollection<SurfaceModel>();
                }
                return mUserSurfaces;
            }
        }
        /// <summary>
        /// Liste mit allen BeamModellen
        /// </summary>
        public ObservableCollection<BeamModel> Beams
        {
            get
            {
                if(mBeams == null)
                {
                    mBeams = new ObservableCollection<BeamModel>();
                }
                return mBeams;
            }
        }

        /// <summary>
        /// Liste mit allen Löchern im Modell
        /// </summary>
        public ObservableCollection<HoleModel> Holes
        {
            get
            {
                if(mHoles == null)
                {
                    mHoles = new ObservableCollection<HoleModel>();
                }
                return mHoles;
            }
        }
        /// <summary>
        /// Liste mit allen FedermodellenAufKnoten im Modell
        /// </summary>
        public ObservableCollection<SpringModel> NodeSprings
        {
            get
            {
                if (mNodeSprings == null)
                {
                    mNodeSprings = new ObservableCollection<SpringModel>();
                }
                return mNodeSprings;
            }
        }
        /// <summary>
        /// Liste mit allen FedermodellenAufKante im Modell
        /// </summary>
        public ObservableCollection<SpringModel> EdgeSprings
        {
            get
            {
                if (mEdgeSprings == null)
                {
                    mEdgeSprings = new ObservableCollection<SpringModel>();
                }
                return mEdgeSprings;
            }
        }


        /// <summary>
        /// Liste mit allen Lastfällen im Modell
        /// </summary>
        public ObservableCollection<Lastfall> Lastfälle
        {
            // Load cases are scanned by CDUtil.EdgeHasLoad, by the clone helpers in DataManager
            // and by EdgeCleaner when edges are merged or split, so their point and edge loads
            // must refer to objects held in these collections.
            get
            {
                if(mLastfälle == null)
                {
                    mLastfälle = new ObservableCollection<Lastfall>();
                }
                return mLastfälle;
            }
        }
        /// <summary>
        /// Liste mit allen Lastfallkombinationen im Modell
        /// </summary>
        public ObservableCollection<LastfallKombination> LastfallKombinationen
        {
            get
            {
                if(mLastfallKombinationen == null)
                {
                    mLastfallKombinationen = new ObservableCollection<LastfallKombination>();
                }
                return mLastfallKombinationen;
            }
        }
        #endregion public Properties

        #region private and internal Fields
        /// <summary>
        /// Starts as string.Empty, which ClearAll restores.
        /// </summary>
        string currentFileName = string.Empty;
        /// <summary>
        /// These static values serve both as field defaults and as the values ClearAll resets to,
        /// so changing one changes both.
        /// </summary>
        private static double initialTriangleMaxEdgeLength = 0.8;
        private double mTriangleMaxEdgeLength = initialTriangleMaxEdgeLength;
        /// <summary>
        /// The initializer runs on construction, so NormHandler.Instance must be able to supply
        /// this norm before any DataInput is created.
        /// </summary>
        private Norm mCurrentNorm = NormHandler.Instance.GetNorm(NormType.SIA, false);
        private static double initialSigmaRdMaxFaktor = 0.75;
        private static double initialAsMinXFaktor = 0.2;
        private double mSigmaRdMaxFaktor = initialSigmaRdMaxFaktor;
        private double mAsMinXFaktor = initialAsMinXFaktor;
        #endregion private Fields

        /// <summary>
        /// Gibt true zurück, wenn das eingegebene System gültig ist. 
        /// </summary>
        /// <returns></returns>
        public bool IsValidSystem
        {
            get
            {
                // Fewer than three nodes can never give three distinct positions, so this returns
                // early.
                if (UserNodes.Count < 3)
                {
                    return false;
                }
                else
                {
                    // Positions are compared with exact double equality, so nodes a tiny distance
                    // apart count as distinct. Example: (0,0), (0,0), (1,0) give two distinct
                    // points and false; adding (0,1) makes it true.
                    List<Point> distinctPoints = new List<Point>();
                    foreach (NodeModel node in UserNodes)
                    {
                        bool isNew = true;
                        foreach (Point point in distinctPoints)
                        {
                            if (point.X == node.X && point.Y == node.Y)
                            {
                                isNew = false;
                            }
                        }
                        if (isNew)
                        {
                            distinctPoints.Add(new Point(node.X, node.Y));
                        }
                        // The search stops as soon as three distinct points are known, and the
                        // remaining nodes are not visited.
                        if (distinctPoints.Count >= 3)
                        {
                            break;
                        }
                    }
                    if (distinctPoints.Count >= 3)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }


        /// <summary>
        /// Gibt ein Tuple zurück. Dieses enthält die Min- und Max Werte (x,y) aller Punkte im EingabeModell
        /// </summary>
        /// <returns></returns>
        public Tuple<double,double,double,double> GetMinMaxCoordinates()
        {
            // These start values let the first node set all four bounds. With no nodes the tuple
            // is (MaxValue, MinValue, MaxValue, MinValue), so each minimum exceeds its maximum.
            double minx = double.MaxValue;
            double maxx = double.MinValue;
            double miny = double.MaxValue;
            double maxy = double.MinValue;

            foreach (NodeModel node in UserNodes)
            {
                minx = Math.Min(minx, node.X);
                maxx = Math.Max(maxx, node.X);
                miny = Math.Min(miny, node.Y);
                maxy = Math.Max(maxy, node.Y);
            }

            // The tuple order is minX, maxX, minY, maxY, grouped by axis rather than by point.
            return new Tuple<double, double, double, double>(minx, maxx, miny, maxy);
        }
        #region Private fields
        /// <summary>
        /// Both start as null; ClearAll sets them to empty strings.
        /// </summary>
        private string mProjectName;
        private string mPositionsbezeichnung;
        private bool mVerwendeMindestbewehrung;
        private bool mIsAussergewoehnlicheBelastung;

        private ObservableCollection<NodeModel> mUserNodes;
        private ObservableCollection<EdgeModel> mUserEdges;
        private ObservableCollection<SurfaceModel> mUserSurfaces;
        private ObservableCollection<BeamModel> mBeams;
        private ObservableCollection<HoleModel> mHoles;
        private ObservableCollection<SpringModel> mNodeSprings;
        private ObservableCollection<SpringModel> mEdgeSprings;
        private ObservableCollection<Lastfall> mLastfälle;
        private ObservableCollection<LastfallKombination> mLastfallKombinationen;

        #endregion Private Fields

        /// <summary>
        /// Each collection is emptied with RemoveAt(0) in a loop, so every removal raises its own
        /// Remove notification naming the removed item, where ObservableCollection.Clear would
        /// raise a single Reset without the items. The collection instances stay in place.
        /// </summary>
        internal void ClearAll()
        {
            while (Holes.Count > 0)
            {
                Holes.RemoveAt(0);

            }
            while (UserNodes.Count > 0)
            {
                UserNodes.RemoveAt(0);

            }
            while (UserEdges.Count > 0)
            {
                UserEdges.RemoveAt(0);

            }
            while (UserSurfaces.Count > 0)
            {
                UserSurfaces.RemoveAt(0);

            }
            while (LastfallKombinationen.Count > 0)
            {
                LastfallKombinationen.RemoveAt(0);

            }
            while (Lastfälle.Count > 0)
            {
                Lastfälle.RemoveAt(0);

            }
            while (NodeSprings.Count > 0)
            {
                NodeSprings.RemoveAt(0);

            }
            while (EdgeSprings.Count > 0)
            {
                EdgeSprings.RemoveAt(0);

            }
            while (Beams.Count > 0)
            {
                Beams.RemoveAt(0);

            }


            // Scalar settings go back to their initial values, while CurrentNorm and
            // IsAussergewoehnlicheBelastung keep their current values.
            CurrentFileName = string.Empty;
            Positionsbezeichnung = "";
            ProjectName = "";

            VerwendeMindestbewehrung = false;

            TriangleMaxEdgeLength = initialTriangleMaxEdgeLength;
            SigmaRdMaxFaktor = initialSigmaRdMaxFaktor;
            AsMinXFaktor = initialAsMinXFaktor;
        }
    }
}
