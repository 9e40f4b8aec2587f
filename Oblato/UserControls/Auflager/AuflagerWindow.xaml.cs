using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using CentralDataManager;
using DataModel;
using Util;

namespace Oblato.UserControls.Auflager
{
    /// <summary>
    /// Non-modal window with the support reactions along one edge (CDUtil.GetReactionsForEdge) for
    /// a load-case combination, one row per point of the edge from start to end node.
    /// </summary>
    public partial class AuflagerWindow : Window, INotifyPropertyChanged
    {
        private EdgeModel mSelectedEdge;
        private LastfallKombination mSelectedLFK;

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// The edges that carry reactions: with a bearing, a spring or a beam.
        /// </summary>
        public List<EdgeModel> Edges { get; }

        public ObservableCollection<LastfallKombination> LastfallKombinationen
        {
            get { return DataManager.Instance.Input.LastfallKombinationen; }
        }

        /// <summary>
        /// The edge shown once the window is loaded.
        /// </summary>
        public EdgeModel EdgeToLoad { get; set; }

        public EdgeModel SelectedEdge
        {
            get { return mSelectedEdge; }
            set
            {
                if (mSelectedEdge != value)
                {
                    mSelectedEdge = value;
                    OnPropertyChanged("SelectedEdge");
                    UpdateReactions();
                }
            }
        }

        public LastfallKombination SelectedLFK
        {
            get { return mSelectedLFK; }
            set
            {
                if (mSelectedLFK != value)
                {
                    mSelectedLFK = value;
                    OnPropertyChanged("SelectedLFK");
                    UpdateReactions();
                }
            }
        }

        public AuflagerWindow()
        {
            Edges = DataManager.Instance.Input.UserEdges.Where(e => e.HasBearing || e.HasBeamOrSpring).ToList();
            this.DataContext = this;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (SelectedLFK == null)
            {
                SelectedLFK = LastfallKombinationen.FirstOrDefault();
            }
            SelectedEdge = EdgeToLoad ?? Edges.FirstOrDefault();
        }

        private void UpdateReactions()
        {
            if (mSelectedEdge == null || mSelectedLFK == null)
            {
                ReactionGrid.ItemsSource = null;
                return;
            }

            // Both dictionaries are keyed by the same point IDs; they are empty while the
            // combination has no results.
            Dictionary<int, double> rx = CDUtil.GetReactionsForEdge(mSelectedEdge, mSelectedLFK, AxisType.X);
            Dictionary<int, double> rz = CDUtil.GetReactionsForEdge(mSelectedEdge, mSelectedLFK, AxisType.Z);
            ReactionGrid.ItemsSource = rx.Keys.Select(id => new { Punkt = id, Rx = Math.Round(rx[id], 2), Rz = Math.Round(rz[id], 2) }).ToList();
        }
    }
}
