/*
 * Edits one LastfallKombination by moving load cases from a source list into the combination and
 * taking them out again; it can also remove the combination from the MainViewModel. The control is
 * its own DataContext, so the XAML binds to LFKombination and MainVM.
 */
using DataModel;
using Oblato.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for LastfallKombinator.xaml
    /// </summary>
    public partial class LastfallKombinator : UserControl
    {
        LastfallKombination mLFKombination;
        MainViewModel mMainVM;
        public LastfallKombination LFKombination
        {
            get { return mLFKombination; }
            set { if (mLFKombination != value)
                {
                    mLFKombination = value; }
            }
        }

        public MainViewModel MainVM
        {
            get { return mMainVM; }
            set { if( mMainVM != value)
                {
                    mMainVM = value;
                }
            }
        }

        /// <summary>
        /// LFKombination and MainVM raise no change notification, so they must be set before
        /// InitializeComponent for the bindings to see them.
        /// </summary>
        public LastfallKombinator(LastfallKombination lfk, MainViewModel mainVM)
        {
            this.MainVM = mainVM;
            this.DataContext = this;
            this.LFKombination = lfk;

            InitializeComponent();
        }

        /// <summary>
        /// Does nothing when no source item is selected. There is no duplicate check, so adding the
        /// same Lastfall twice makes two entries.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            Lastfall lf = (Lastfall)LastfallSource.SelectedItem;
            if(lf == null)
            {
                return;
            }

            LastfallMitFaktor lmf = new LastfallMitFaktor();
            lmf.CurrentLastfall = lf;

            LFKombination.LastfälleMitFaktor.Add(lmf);

        }

        /// <summary>
        /// Does nothing when no entry in the combination is selected.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            LastfallMitFaktor lmf = (LastfallMitFaktor)LastfallTarget.SelectedItem;
            if (lmf == null)
            {
                return;
            }

            LFKombination.LastfälleMitFaktor.Remove(lmf);
        }

        /// <summary>
        /// Removes the combination only if the view model holds it; a null MainVM leaves it alone.
        /// </summary>
        private void btnDeleteLfk_Click(object sender, RoutedEventArgs e)
        {
            if (this.MainVM != null && MainVM.LastfallKombinationen.Contains(this.LFKombination))
            {
                MainVM.LastfallKombinationen.Remove(this.LFKombination);
            }
        }
    }
}
