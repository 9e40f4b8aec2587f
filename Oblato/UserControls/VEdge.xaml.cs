/*
 * Shows one edge of the model and handles its clicks and context menu. The EdgeVM data context
 * supplies ParentModel, which is the object stored in the shared SelectionHandler.SelectedObjects
 * collection. Every change to that collection recolors this edge's hit line. Context-menu commands
 * first make sure the edge is in the selection, then open a modal dialog that works on the whole
 * selection.
 */
using DataModel;
using Oblato.SelectionHandler;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Util;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for VEdge.xaml
    /// </summary>
    public partial class VEdge : UserControlBase
    {
        /// <summary>
        /// Stays null until an EdgeVM arrives as data context, yet most handlers dereference it.
        /// </summary>
        private EdgeVM mViewModel;

        public VEdge()
        {
            InitializeComponent();
            this.lastSymbol.LinienlastSymbol.Visibility = Visibility.Visible;
            // The handler dereferences mViewModel, so the data context must be an EdgeVM before
            // the selection first changes. The subscription is weak, so a removed control can be
            // collected.
            CollectionChangedEventManager.AddHandler(SelectionHandler.SelectionHandler.SelectedObjects, SelectedObjects_CollectionChanged);

            this.ContextMenuOpening += VEdge_ContextMenuOpening;
        }

        private void VEdge_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The info line describes a single edge. It shows only when nothing is selected or
            // when this edge alone is selected, and it is collapsed otherwise.
            if (SelectionHandler.SelectionHandler.SelectedObjects.Count == 0 || (SelectionHandler.SelectionHandler.SelectedObjects.Count == 1 && SelectionHandler.SelectionHandler.SelectedObjects[0] == mViewModel.ParentModel))
            {
                string bearingInfo = "";
                // A bearing's Dx and Dz flags take priority over a beam or spring name. For
                // example, Dx alone gives "Lager: Dx ". With neither, the text stays empty.
                if (mViewModel.CurrentLager.HasBearing)
                {
                    bearingInfo = "Lager: " + (mViewModel.CurrentLager.Dx ? "Dx " : "") + (mViewModel.CurrentLager.Dz ? "Dz " : "");
                }
                else if (mViewModel.ParentModel.HasBeamOrSpring)
                {
                    bearingInfo = "Lager: " + mViewModel.ParentModel.BeamOrSpring.Name;
                }

                // Gives a header such as "Linie 3 (P1 - P2) L=4.5 Lager: Dx ", with the length
                // rounded to two decimals.
                this.MenuInfoItem.Header = string.Format("Linie {0} (P{1} - P{2}) L={3} {4}",
                                            mViewModel.ID,
                                            mViewModel.ParentModel.StartNode.ID,
                                            mViewModel.ParentModel.EndNode.ID,
                                            Math.Round(mViewModel.ParentModel.Length, 2),
                                            bearingInfo);
                this.MenuInfoItem.Visibility = Visibility.Visible;
            }
            else
            {
                this.MenuInfoItem.Visibility = Visibility.Collapsed;
            }
        }

        private void Menu_Click(object sender, RoutedEventArgs e)
        {
            // Removes the first context-menu item on every call. On an empty menu, RemoveAt(0)
            // throws ArgumentOutOfRangeException.
            ClickLine.ContextMenu.Items.RemoveAt(0);
        }

        /// <summary>
        /// Each live VEdge runs this on every add, remove or reset. It checks membership instead of
        /// the event arguments, so the result is right for any kind of change.
        /// </summary>
        private void SelectedObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (SelectionHandler.SelectionHandler.SelectedObjects.Contains(mViewModel.ParentModel))
            {
                // The wide transparent stroke is the hit area. Painting it red marks the edge as
                // selected without changing the thin VisualLine.
                this.ClickLine.Stroke = new SolidColorBrush(Colors.Red);
            }
            else
            {
                this.ClickLine.Stroke = new SolidColorBrush(Colors.Transparent);
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Other data context types are ignored, so mViewModel keeps the previous EdgeVM. The
            // bearing symbol is refreshed only here, when the context changes.
            if (this.DataContext != null && this.DataContext is EdgeVM)
            {
                mViewModel = this.DataContext as EdgeVM;
                this.lagerSymbol.ActiveLager = mViewModel.CurrentLager;
            }
        }

        private void Line_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only the Control flag is tested, so Ctrl combined with Shift or Alt still counts as
            // pressed.
            bool isCtrlPressed = (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control;
            SelectionHandler.SelectionHandler.EdgeClicked(mViewModel.ParentModel, isCtrlPressed);

            if (mViewModel != null)
            {
                // WasClicked flips on every click, whatever the selection now holds.
                mViewModel.WasClicked = !mViewModel.WasClicked;
            }

            // Marking the event handled stops it from routing on to parent elements.
            e.Handled = true;
        }

        private void AddEdgeLoad_Click(object sender, RoutedEventArgs e)
        {
            // Adding the edge first means the dialog sees it even when the right-click came
            // without a prior selection.
            AddToSelection();
            AddLoadToSelectionWindow dialog = new AddLoadToSelectionWindow();
            dialog.SelectedLastfall = (Lastfall)ViewManager.Instance.CurrentSystemDisplayLastfall;
            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // ShowDialog blocks until the dialog closes.
            dialog.ShowDialog();
        }

        private void MoveEdge_Click(object sender, RoutedEventArgs e)
        {
            AddToSelection();
            MoveSelectionWindow window = new MoveSelectionWindow();
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            window.ShowDialog();
        }

        private void AddBearing_Click(object sender, RoutedEventArgs e)
        {
            AddToSelection();
            AddBearingToSelectionWindow dialog = new AddBearingToSelectionWindow();
            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            dialog.ShowDialog();
        }

        void AddToSelection()
        {
			// Adds the parent model only when it is absent, so repeated commands never duplicate
			// it. The add raises CollectionChanged, which turns the edge red.
			if (!SelectionHandler.SelectionHandler.SelectedObjects.Contains(mViewModel.ParentModel))
            {
                SelectionHandler.SelectionHandler.SelectedObjects.Add(mViewModel.ParentModel);
            }
        }
    }
}
