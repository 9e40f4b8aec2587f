/*
 * Dialog that applies one load pair, Dx and Dz, to every node and edge in the shared
 * SelectionHandler selection, writing into SelectedLastfall. Nodes get entries in PointLoads and
 * edges get entries in EdgeLoads. When the window loads, it scans the selection to enable only the
 * radio buttons for object kinds that are present. Checking a radio button sets the unit hints
 * and, for a single selected object, prefills Dx and Dz from that object's existing load. The add
 * button updates matching loads or creates new ones and then closes. SelectedLastfall must be set
 * before the window is shown.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DataModel;
using Oblato.SelectionHandler;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for AddLoadToSelectionWindow.xaml
    /// </summary>
    public partial class AddLoadToSelectionWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the load components in x and z; both start at zero and are written
        /// unchanged into every load the dialog touches.
        /// </summary>
        private double mDx;
        private double mDz;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the name only; newValue is accepted but never passed on.
        /// </summary>
        public virtual void OnPropertyChanged(string name, object newValue = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public double Dx
        {
            get
            {
                return mDx;
            }
            set
            {
                // Notifies only on a real change, so writing back the same value from a prefilled
                // load raises no event.
                if (mDx != value)
                {
                    mDx = value;
                    OnPropertyChanged("Dx");
                }
            }
        }

        public double Dz
        {
            get
            {
                return mDz;
            }
            set
            {
                if (mDz != value)
                {
                    mDz = value;
                    OnPropertyChanged("Dz");
                }
            }
        }

        /// <summary>
        /// Load case that receives the loads; Window_Loaded and both handlers dereference it
        /// without a null check.
        /// </summary>
        public Lastfall SelectedLastfall { get; set; }

        public AddLoadToSelectionWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this;

            // Any selected object that is not a NodeModel counts as a line selection; the scan
            // stops once both kinds have been seen, since no later object can change either flag.
            var hasNodeSelection = false;
            var hasLineSelection = false;
            foreach (var obj in SelectionHandler.SelectionHandler.SelectedObjects)
            {
                if (obj is NodeModel)
                {
                    hasNodeSelection = true;
                }
                else
                {
                    hasLineSelection = true;
                }
                if (hasNodeSelection && hasLineSelection)
                {
                    break;
                }
            }

            // A kind missing from the selection is left unchecked and disabled, so only present
            // kinds can be chosen; with an empty selection both buttons stay disabled.
            radioEdges.IsChecked = hasLineSelection;
            radioNodes.IsChecked = hasNodeSelection;
            radioNodes.IsEnabled = hasNodeSelection;
            radioEdges.IsEnabled = hasLineSelection;
            // A null Name shows as an empty label.
            lblSelectedLf.Content = SelectedLastfall.Name ?? "";
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so true and false are tested separately; an
            // indeterminate state changes neither the hints nor the values.
            if(radioNodes.IsChecked == true)
            {
                MaterialDesignThemes.Wpf.HintAssist.SetHint(txtLoadDx, "Last Richtung x [kN]");
                MaterialDesignThemes.Wpf.HintAssist.SetHint(txtLoadDz, "Last Richtung z [kN]");
                // Prefills only when exactly one object is selected, since several objects may
                // carry different loads; if that object has no load yet, Dx and Dz keep their
                // current values.
                if (SelectionHandler.SelectionHandler.SelectedObjects.Count == 1)
                {
                    var firstPoint = (NodeModel)SelectionHandler.SelectionHandler.SelectedObjects[0];
                    var existingPointLoad = SelectedLastfall.PointLoads.Where(p => p.Node == firstPoint).FirstOrDefault();
                    if (existingPointLoad != null)
                    {
                        Dx = existingPointLoad.Dx;
                        Dz = existingPointLoad.Dz;
                    }
                }
            }
            else if (radioNodes.IsChecked == false)
            {
                MaterialDesignThemes.Wpf.HintAssist.SetHint(txtLoadDx, "Last Richtung x [kN/m]");
                MaterialDesignThemes.Wpf.HintAssist.SetHint(txtLoadDz, "Last Richtung z [kN/m]");
                if (SelectionHandler.SelectionHandler.SelectedObjects.Count == 1)
                {
                    var onlyEdge = (EdgeModel)SelectionHandler.SelectionHandler.SelectedObjects[0];
                    var existingEdgeLoad = SelectedLastfall.EdgeLoads.Where(edgeLoad => edgeLoad.Edge == onlyEdge).FirstOrDefault();
                    if (existingEdgeLoad != null)
                    {
                        Dx = existingEdgeLoad.Dx;
                        Dz = existingEdgeLoad.Dz;
                    }
                }
            }
        }

        /// <summary>
        /// Applies Dx and Dz to every selected node and edge regardless of which radio button is
        /// checked, and skips objects of any other type. Example: with nodes A and B selected and
        /// only A already loaded, A's Punktlast is overwritten and B gets a new one, both with the
        /// same Dx and Dz.
        /// </summary>
        private void btnAddLoad_Click(object sender, RoutedEventArgs e)
        {
            foreach (var sel in SelectionHandler.SelectionHandler.SelectedObjects)
            {
                if (sel is NodeModel)
                {
                    var point = (NodeModel)sel;
                    // Reuses the first load already on this node, so a second click edits that
                    // load instead of adding a duplicate.
                    var existingPointLoad = SelectedLastfall.PointLoads.Where(p => p.Node == point).FirstOrDefault();
                    Punktlast pLoad;
                    if (existingPointLoad != null)
                    {
                        pLoad = existingPointLoad;
                    }
                    else
                    {
                        pLoad = new Punktlast();
                        pLoad.Node = point;
                        SelectedLastfall.PointLoads.Add(pLoad);
                    }
                    pLoad.Dx = Dx;
                    pLoad.Dz = Dz;
                }
                else if (sel is EdgeModel)
                {
                    var edge = (EdgeModel)sel;
                    var existingLoad = SelectedLastfall.EdgeLoads.Where(x => x.Edge == edge).FirstOrDefault();
                    Linienlast eLoad;
                    if (existingLoad != null)
                    {
                        eLoad = existingLoad;
                    }
                    else
                    {
                        eLoad = new Linienlast();
                        eLoad.Edge = edge;
                        SelectedLastfall.EdgeLoads.Add(eLoad);
                    }
                    eLoad.Dx = Dx;
                    eLoad.Dz = Dz;
                }
            }
            // Add and cancel both end with a plain Close, so the dialog's result does not tell a
            // caller which button was used.
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
