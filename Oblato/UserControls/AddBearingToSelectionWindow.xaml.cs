using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Oblato.SelectionHandler;
using Oblato.ViewModel;
using DataModel;
using CentralDataManager;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for AddBearingToSelectionWindow.xaml
    /// </summary>
    public partial class AddBearingToSelectionWindow : Window
    {
        public MainViewModel MainVM { get; set; }

        /// <summary>
        /// The collections are assigned before InitializeComponent because these properties raise
        /// no change notification. The ItemsSource bindings only see the values present when they
        /// first resolve. Without a MainViewModel the collections are built from DataManager.
        /// </summary>
        public AddBearingToSelectionWindow()
        {
            UpdateCollections();
            this.DataContext = this;
            InitializeComponent();
        }
        public AddBearingToSelectionWindow(MainViewModel mainVm)
        {
            MainVM = mainVm;
            UpdateCollections();
            this.DataContext = this;
            InitializeComponent();
        }

        /// <summary>
        /// With no nodes selected, which includes an empty selection, edge mode is forced and node
        /// mode is disabled. With no edges selected, the reverse applies. A mixed selection starts
        /// in node mode.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Wenn keine Knoten in Auswahl: Nur Kanten ausgewählt
            if (SelectionHandler.SelectionHandler.SelectedObjects.Where(o => o is NodeModel).Count() == 0)
            {
                radioEdges.IsChecked = true;
                radioNodes.IsEnabled = false;
            }
            //Wenn keine Kanten in Auswahl: Nur Knoten ausgewählt
            else if (SelectionHandler.SelectionHandler.SelectedObjects.Where(o => o is EdgeModel).Count() == 0)
            {
                radioNodes.IsChecked = true;
                radioEdges.IsEnabled = false;
            }
            //Default: Knoten ausgewählt
            else
            {
                radioNodes.IsChecked = true;
            }
            // Both combos are reset to index 0 before UpdateView, so the Preselect methods can then
            // preselect a spring shared by the whole selection. UpdateView is called directly
            // because checking only radioEdges raises no handler.
            comboNodeSpring.SelectedIndex = 0;
            comboEdgeSpring.SelectedIndex = 0;
            UpdateView();

        }

        public System.Windows.Data.CompositeCollection NodeSpringCollection { get; set; }
        public System.Windows.Data.CompositeCollection EdgeSpringCollection { get; set; }

        private void UpdateCollections()
        {
            if (MainVM != null)
            {
                NodeSpringCollection = MainVM.NodeSpringCollection;
                EdgeSpringCollection = MainVM.EdgeSpringCollection;
            }
            else
            {
                // The empty entry is added first, so index 0 means "no spring" in the combos'
                // handlers. In the edge list, edge springs follow and beams come after them.
                CollectionContainer containerN = new CollectionContainer();
                containerN.Collection = DataManager.Instance.Input.NodeSprings;

                CompositeCollection NodeSpringCollection = new CompositeCollection();
                NodeSpringCollection.Add(SpringModel.EmptySpring);
                NodeSpringCollection.Add(containerN);

                this.NodeSpringCollection = NodeSpringCollection;

                CollectionContainer containerE = new CollectionContainer();
                containerE.Collection = DataManager.Instance.Input.EdgeSprings;
                CollectionContainer containerB = new CollectionContainer();
                containerB.Collection = DataManager.Instance.Input.Beams;

                CompositeCollection EdgeSpringCollection = new CompositeCollection();
                EdgeSpringCollection.Add(BeamOrSpring.EmptyModel);
                EdgeSpringCollection.Add(containerE);
                EdgeSpringCollection.Add(containerB);

                this.EdgeSpringCollection = EdgeSpringCollection;
            }
        }

        /// <summary>
        /// Aktualisiert die Checkboxen
        /// </summary>
        private void UpdateBearingCheckboxes()
        {
            // Each checkbox gets one of three states from the objects of the current mode: false
            // when none has the bearing, true when all have it, and null when only some do. For
            // example, 3 nodes with 2 having Dx gives chkDx null. An empty selection gives false.
            var nodes = SelectionHandler.SelectionHandler.SelectedObjects.Where(n => n is NodeModel).ToList();
            var edges = SelectionHandler.SelectionHandler.SelectedObjects.Where(e => e is EdgeModel).ToList();

            List<object> geometries;
            List<object> Dx;
            List<object> Dz;

            if (radioNodes.IsChecked == true)
            {
                geometries = nodes;
                Dx = nodes.Where(n => (n as NodeModel).CurrentLager.Dx).ToList();
                Dz = nodes.Where(n => (n as NodeModel).CurrentLager.Dz).ToList();
            }
            else
            {
                geometries = edges;
                Dx = edges.Where(e => (e as EdgeModel).CurrentLager.Dx).ToList();
                Dz = edges.Where(e => (e as EdgeModel).CurrentLager.Dz).ToList();
            }
            
            //Überprüfung Dx
            //keine vorhanden
            if (Dx.Count == 0)
            {
                chkDx.IsChecked = false;
            }
            //vorhanden, ausgewählte Anzahl gleich/größer als alle
            else if (Dx.Count == geometries.Count)
            {
                chkDx.IsChecked = true;
            }
            //vorhanden, ausgewählte Anzahl kleiner als alle
            else
            {
                chkDx.IsChecked = null;
            }

            //Überprüfung Dz
            //keine vorhanden
            if (Dz.Count == 0)
            {
                chkDz.IsChecked = false;
            }
                //vorhanden, ausgewählte Anzahl gleich/größer als alle
                else if (Dz.Count == geometries.Count)
            {
                chkDz.IsChecked = true;
            }
            //vorhanden, ausgewählte Anzahl kleiner als alle
            else
            {
                chkDz.IsChecked = null;
            }
        }

        /// <summary>
        /// Aktualisiert die Ansicht beim Wechsel zwischen Knoten und Kanten
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            UpdateView();
        }

        /// <summary>
        /// Prüft, ob die Auswahl verwendet werden kann
        /// </summary>
        private void UpdateView()
        {
            if (radioNodes.IsChecked == true)
            {
                chkDz.Content = "Lager in z";
                chkDx.Content = "Lager in x";

                NodeSpringPanel.Visibility = Visibility.Visible;
                EdgeSpringPanel.Visibility = Visibility.Collapsed;

                PreselectCommonNodeSpring();
            }
            else
            {
                chkDz.Content = "Lager in z";
                chkDx.Content = "Lager in x";

                NodeSpringPanel.Visibility = Visibility.Collapsed;
                EdgeSpringPanel.Visibility = Visibility.Visible;

                PreselectCommonEdgeSpring();
            }

            // This must run after the Preselect call. Preselecting a spring fires SelectionChanged,
            // which may clear both checkboxes, so they are refilled from the model here.
            UpdateBearingCheckboxes();
        }

        private void PreselectCommonEdgeSpring()
        {
            // The combo is preselected only when every selected edge has the same BeamOrSpring and
            // that value is not the empty model. Otherwise the combo keeps its current entry.
            var edges = SelectionHandler.SelectionHandler.SelectedObjects.Where(n => n is EdgeModel).ToList();
            BeamOrSpring current = null;
            bool allSame = true;
            foreach (EdgeModel edge in edges)
            {
                if (current == null)
                {
                    current = edge.BeamOrSpring;
                }
                else
                {
                    if (edge.BeamOrSpring != current)
                    {
                        allSame = false;
                        break;
                    }
                }
            }
            if (allSame && current != BeamOrSpring.EmptyModel)
            {
                this.comboEdgeSpring.SelectedItem = current;
            }
        }

        private void PreselectCommonNodeSpring()
        {
            // The same rule as PreselectCommonEdgeSpring, applied to node springs.
            var nodes = SelectionHandler.SelectionHandler.SelectedObjects.Where(n => n is NodeModel).ToList();
            SpringModel current = null;
            bool allSame = true;
            foreach (NodeModel node in nodes)
            {
                if (current == null)
                {
                    current = node.Spring;
                }
                else
                {
                    if (node.Spring != current)
                    {
                        allSame = false;
                        break;
                    }
                }
            }
            if (allSame && current != SpringModel.EmptySpring)
            {
                this.comboNodeSpring.SelectedItem = current;
            }
        }

        /// <summary>
        /// Setzt die Lager
        /// </summary>
        private void btnAddBearing_Click(object sender, RoutedEventArgs e)
        {
            
            // A checkbox in the null (mixed) state leaves that bearing of every selected object as
            // it is. The chosen spring is always written, including the empty entry, which
            // replaces any existing spring.
            if(radioNodes.IsChecked == true)
            {
                foreach (var node in SelectionHandler.SelectionHandler.SelectedObjects.Where(n => n is NodeModel))
                {
                    if (chkDx.IsChecked != null) ((NodeModel)node).CurrentLager.Dx = chkDx.IsChecked == true;
                    if (chkDz.IsChecked != null) ((NodeModel)node).CurrentLager.Dz = chkDz.IsChecked == true;
                    ((NodeModel)node).Spring = (SpringModel)comboNodeSpring.SelectedItem;
                }
            }
            else
            {
                foreach (var edge in SelectionHandler.SelectionHandler.SelectedObjects.Where(ed => ed is EdgeModel))
                {
                    if (chkDx.IsChecked != null) ((EdgeModel)edge).CurrentLager.Dx = chkDx.IsChecked == true;
                    if (chkDz.IsChecked != null) ((EdgeModel)edge).CurrentLager.Dz = chkDz.IsChecked == true;
                    ((EdgeModel)edge).BeamOrSpring = (BeamOrSpring)comboEdgeSpring.SelectedItem;
                }
            }

            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void comboSpring_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both spring combos share this handler, which is why it reads the sender. A spring
            // cannot be combined with x or z bearings, so picking one clears both checkboxes, also
            // mixed ones, after the notice.
            if ((sender as ComboBox).SelectedIndex != 0 && (chkDx.IsChecked != false || chkDz.IsChecked != false))
            {
                MessageBox.Show("Die gleichzeitige Verwendung einer Feder mit anderen Lagerbedingungen ist nicht möglich. Die aktivierten Lager werden daher nun deaktiviert.", "Feder hinzufügen", MessageBoxButton.OK);
                this.chkDx.IsChecked = false;
                this.chkDz.IsChecked = false;
            }
            
        }

        /// <summary>
        /// This replaces the CheckBox's own mouse toggle, and e.Handled stops the default toggle,
        /// so a click never produces the mixed state. A checked box becomes unchecked. An unchecked
        /// or mixed box becomes checked, unless the spring combo of the current mode is off index 0.
        /// </summary>
        private void chkBearing_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var chkBox = (CheckBox)sender;
            if(chkBox.IsChecked == true)
            {
                chkBox.IsChecked = false;
            } 
            else if((radioNodes.IsChecked == true ? comboNodeSpring : comboEdgeSpring).SelectedIndex != 0)
            {
                MessageBox.Show("Die gleichzeitige Verwendung einer Feder mit anderen Lagerbedingungen ist nicht möglich.", "Hinweis");
            }
            else
            {
                chkBox.IsChecked = true;
            }
            e.Handled = true;
        }
    }
}
