using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DataModel;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for MoveSelectionWindow.xaml
    /// </summary>
    public partial class MoveSelectionWindow : Window
    {
        /// <summary>
        /// Offset in x, in metres.
        /// </summary>
        public double XValue { get; set; }

        /// <summary>
        /// Offset in z, in metres.
        /// </summary>
        public double YValue { get; set; }

        public MoveSelectionWindow()
        {
            this.DataContext = this;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SelectionMessage.Content = string.Format("Verschieben von {0} Punkt(en)", GetNodesToMove().Count);
            txtXPos.Focus();
        }

        /// <summary>
        /// The selected nodes and the end nodes of the selected edges, each node once, so a node
        /// shared by two selected edges moves only by one offset.
        /// </summary>
        private HashSet<NodeModel> GetNodesToMove()
        {
            HashSet<NodeModel> nodes = new HashSet<NodeModel>();
            foreach (object obj in SelectionHandler.SelectionHandler.SelectedObjects)
            {
                if (obj is NodeModel)
                {
                    nodes.Add((NodeModel)obj);
                }
                else if (obj is EdgeModel)
                {
                    nodes.Add(((EdgeModel)obj).StartNode);
                    nodes.Add(((EdgeModel)obj).EndNode);
                }
            }
            nodes.Remove(null);
            return nodes;
        }

        /// <summary>
        /// Moves the node objects in place, so edges, loads and bearings follow them.
        /// </summary>
        private void btnMove_Click(object sender, RoutedEventArgs e)
        {
            foreach (NodeModel node in GetNodesToMove())
            {
                node.X = node.X + XValue;
                node.Y = node.Y + YValue;
            }
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }
    }
}
