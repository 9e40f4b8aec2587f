/*
 * Edits one Lastfall: its area, line and point loads can be added or removed, and the whole case
 * can be deleted from the MainViewModel. The Lastfall is the DataContext, so the XAML binds
 * straight to it, while MainVM is used only for deletion. A master load case is shown with its
 * Eigengewicht section but cannot be renamed, retyped or deleted. Deleting a case also strips it
 * from every LastfallKombination that uses it, after one confirmation from the user.
 */
using DataModel;
using Oblato.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Util;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for LastfallEditor.xaml
    /// </summary>
    public partial class LastfallEditor : UserControl
    {
        Lastfall mCurrentLastfall;
        MainViewModel mMainVM;
        public Lastfall CurrentLastfall { get { return mCurrentLastfall; } }
        public MainViewModel MainVM
        {
            get { return mMainVM; }
        }

        /// <summary>
        /// Lists every Richtungsbezug value so the XAML can bind to them.
        /// </summary>
        public IEnumerable<Util.Richtungsbezug> LinienlastZerlegungTypeValues
        {
            get
            {
                return Enum.GetValues(typeof(Util.Richtungsbezug)).Cast<Util.Richtungsbezug>();
            }
        }

        

        /// <summary>
        /// Leaves MainVM and CurrentLastfall unset; with MainVM null, btnDeleteLf_Click does
        /// nothing.
        /// </summary>
        public LastfallEditor()
        {
            InitializeComponent();
        }

        public LastfallEditor(MainViewModel vm, Lastfall lastfall)
        {
            mMainVM = vm;
            mCurrentLastfall = lastfall;

            // Set before InitializeComponent so bindings created during initialization already
            // resolve against the Lastfall.
            this.DataContext = lastfall;

            InitializeComponent();

            // A master case keeps its name and type fixed and cannot be deleted; only it shows the
            // Eigengewicht section, and every other case shows the delete button instead.
            if (lastfall.IstMasterlastfall)
            {
                EigengewichtUI.Visibility = Visibility.Visible;
                btnDeleteLf.Visibility = Visibility.Hidden;

                LFNameTextBox.IsEnabled = false;

                LastfallArt_Combo.IsEnabled = false;


            }
            else
            {
                EigengewichtUI.Visibility = Visibility.Hidden;
                btnDeleteLf.Visibility = Visibility.Visible;

                LFNameTextBox.IsEnabled = true;

                LastfallArt_Combo.IsEnabled = true;
            }
        }

        /// <summary>
        /// The button's DataContext is the row's load; the type check skips any other context.
        /// </summary>
        private void DeleteSurfaceLoad_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button).DataContext is Flächenlast)
            {
                Flächenlast load = (Flächenlast)(sender as Button).DataContext;
                mCurrentLastfall.BodyLoads.Remove(load);
            }
        }

        private void DeleteEdgeLoad_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button).DataContext is Linienlast)
            {
                Linienlast load = (Linienlast)(sender as Button).DataContext;
                mCurrentLastfall.EdgeLoads.Remove(load);
            }
        }

        private void DeletePointLoad_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button).DataContext is Punktlast)
            {
                Punktlast load = (Punktlast)(sender as Button).DataContext;
                mCurrentLastfall.PointLoads.Remove(load);
            }
        }

        /// <summary>
        /// Starts editing on the first click instead of requiring a second one; cells whose column
        /// header is null are skipped.
        /// </summary>
        private void LoadGrid_Selected(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource.GetType() == typeof(DataGridCell))
            {
                // Selektiert auch Zeilenheader
                if ((e.OriginalSource as DataGridCell).Column.Header == null) { return; }
                (sender as DataGrid).BeginEdit(e);

                
            }
        }

        private void NeueFlächenlast_Click(object sender, RoutedEventArgs e)
        {
            mCurrentLastfall.BodyLoads.Add(new Flächenlast());
        }

        private void NeueLinienlast_Click(object sender, RoutedEventArgs e)
        {
            mCurrentLastfall.EdgeLoads.Add(new Linienlast());
        }

        private void NeuePunktlast_Click(object sender, RoutedEventArgs e)
        {
            mCurrentLastfall.PointLoads.Add(new Punktlast());
        }

       
        

        /// <summary>
        /// Loops over every combination and every entry, but asks at most once: userWasAsked makes
        /// later matches skip the dialog. Only Yes proceeds; No and Cancel return before anything
        /// is removed.
        /// </summary>
        private void btnDeleteLf_Click(object sender, RoutedEventArgs e)
        {
            // Remove any occurances of this Lastfall in an LastfallKombination
            bool userWasAsked = false;
            // Does nothing when the case is not, or no longer, in the list of load cases.
            if (this.MainVM != null && MainVM.Lastfälle.Contains(this.CurrentLastfall)) {

                foreach (LastfallKombination lfk in MainVM.LastfallKombinationen)
                {
                    foreach(LastfallMitFaktor lmf in lfk.LastfälleMitFaktor)
                    {
                        if(lmf.CurrentLastfall == this.CurrentLastfall)
                        {
                            if (userWasAsked == false)
                            {
                                userWasAsked = true;
                                MessageBoxResult result = MessageBox.Show("Der zu löschende Lastfall wird in einer oder mehreren Lastfallkombinationen verwendet. Wenn Sie diesen Lastfall löschen wird er auch aus allen Lastfallkombinationen entfernt.\n\nSoll der Lastfall gelöscht werden?", "Lastfall Löschen", MessageBoxButton.YesNoCancel);
                                if (result == MessageBoxResult.Yes)
                                {
                                    // Leaves only the inner loop, so the removal below runs for
                                    // this combination and the outer loop carries on.
                                    break;
                                }
                                else
                                {
                                    // Abbruch bzw. Nein wird als Abbruch behandelt.
                                    return;
                                }
                            }
                        }
                    }

                    // Runs after the inner foreach has finished, so the list is not changed while
                    // being enumerated; for combinations without the case it removes nothing.
                    lfk.LastfälleMitFaktor.RemoveAll(lmf => lmf.CurrentLastfall == this.CurrentLastfall);
                    
                }


                MainVM.Lastfälle.Remove(this.CurrentLastfall);
            }
        }

        private void btnLastzerlegungInfo_Click(object sender, RoutedEventArgs e)
        {
            // Modal: blocks until the info window closes.
            LastfallZerlegungInfoWindow zerlegungInfoWindow = new LastfallZerlegungInfoWindow();
            zerlegungInfoWindow.ShowDialog();
        }
    }
}
