/*
 * Shows one point of the model and handles its clicks and context menu. The NodeVM data context
 * supplies ParentModel, which is what the shared SelectionHandler.SelectedObjects collection
 * holds. Every change to that collection recolors the click ellipse red or transparent.
 * Context-menu commands add the point to the selection before opening a modal dialog that acts on
 * the whole selection.
 */
using DataModel;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Util;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for VNode.xaml
    /// </summary>
    public partial class VNode : UserControlBase
	{
		/// <summary>
		/// Null until a NodeVM arrives as data context, yet the menu, selection and click handlers
		/// dereference it.
		/// </summary>
		private NodeVM mViewModel;

		public VNode()
		{
			InitializeComponent();
            this.lastSymbol.PunktlastSymbol.Visibility = Visibility.Visible;
            // The handler dereferences mViewModel, so the data context must be a NodeVM before the
            // selection first changes. The subscription is weak, so a removed control can be
            // collected.
            CollectionChangedEventManager.AddHandler(SelectionHandler.SelectionHandler.SelectedObjects, SelectedObjects_CollectionChanged);

            this.ContextMenuOpening += VNode_ContextMenuOpening;
        }

        private void VNode_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The info line is visible only with an empty selection or with this point selected
            // alone, because it describes one point.
            if(SelectionHandler.SelectionHandler.SelectedObjects.Count == 0 || (SelectionHandler.SelectionHandler.SelectedObjects.Count == 1 && SelectionHandler.SelectionHandler.SelectedObjects[0] == mViewModel.ParentModel))
            {
                string bearingInfo = "";
                // Bearing flags come first, then a spring name. For example, Dx and Dz both set
                // give "Lager: Dx Dz ".
                if(mViewModel.CurrentLager.HasBearing)
                {
                    bearingInfo = "Lager: " + (mViewModel.CurrentLager.Dx ? "Dx " : "") + (mViewModel.CurrentLager.Dz ? "Dz " : "");
                }
                else if(mViewModel.ParentModel.HasSpring)
                {
                    bearingInfo = "Lager: " + mViewModel.ParentModel.Spring.Name;
                }

                // Gives a header such as "Punkt 5 (1.25/3) Lager: Dz ", with both coordinates
                // rounded to two decimals.
                this.MenuInfoItem.Header = string.Format("Punkt {0} ({1}/{2}) {3}", 
                                            mViewModel.ID,
                                            Math.Round(mViewModel.ParentModel.X,2),
                                            Math.Round(mViewModel.ParentModel.Y, 2),
                                            bearingInfo);
                this.MenuInfoItem.Visibility = Visibility.Visible;
            }
            else
            {
                this.MenuInfoItem.Visibility = Visibility.Collapsed;
            }
        }

        private void SelectedObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Tests membership rather than reading the event arguments, so every kind of
            // collection change leaves the right color.
            if (SelectionHandler.SelectionHandler.SelectedObjects.Contains(mViewModel.ParentModel))
            {
                // The click ellipse doubles as the selection marker: red when selected,
                // transparent otherwise.
                this.ClickEllipse.Stroke = new SolidColorBrush(Colors.Red);
            }
            else
            {
                this.ClickEllipse.Stroke = new SolidColorBrush(Colors.Transparent);
            }
        }

        private void Ellipse_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
            bool isCtrlPressed = (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control;
            // Passes the parent model and whether Control is among the held modifiers.
            SelectionHandler.SelectionHandler.NodeClicked(mViewModel.ParentModel, isCtrlPressed);

            if (mViewModel != null)
            {
                // IsSelected is read back from the shared collection after NodeClicked. This keeps
                // it matching the selection rather than toggling on each click.
                mViewModel.IsSelected = SelectionHandler.SelectionHandler.SelectedObjects.Contains(mViewModel.ParentModel);
            }

            // Handling the event keeps the click from reaching parent elements.
            e.Handled = true;
        }

		private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Other context types leave mViewModel and the bearing symbol unchanged. The symbol
			// takes the view model's bearing only at this point.
			if (this.DataContext != null && this.DataContext is NodeVM)
			{
				mViewModel = this.DataContext as NodeVM;
				this.lagerSymbol.ActiveLager = mViewModel.CurrentLager;
			}
		}

        private void AddNodalLoad_Click(object sender, RoutedEventArgs e)
        {
			// Selecting the point first means the dialog includes it even if it was right-clicked
			// while unselected.
			AddToSelection();
			AddLoadToSelectionWindow dialog = new AddLoadToSelectionWindow();
            dialog.SelectedLastfall = (Lastfall)ViewManager.Instance.CurrentSystemDisplayLastfall;
            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            dialog.ShowDialog();
		}

        private void MovePoint_Click(object sender, RoutedEventArgs e)
        {
            AddToSelection();
            MoveSelectionWindow dialog = new MoveSelectionWindow();
            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            dialog.ShowDialog();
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
			// Skips the add when the parent model is already present, so the selection gets no
			// duplicate from here. An add recolors every affected visual through
			// CollectionChanged.
			if (!SelectionHandler.SelectionHandler.SelectedObjects.Contains(mViewModel.ParentModel))
            {
                SelectionHandler.SelectionHandler.SelectedObjects.Add(mViewModel.ParentModel);
            }
        }
    }
}
