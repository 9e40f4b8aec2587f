/*
 * Dialog that moves OriginalEdge by the offsets XValue and YValue. It previews the shifted
 * endpoints the same way the copy dialog does. Confirming writes the new coordinates directly into
 * the edge's start and end node objects and then closes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using CentralDataManager;
using DataModel;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for MoveEdgeWindow.xaml
    /// </summary>
    public partial class MoveEdgeWindow : Window, INotifyPropertyChanged
    {

        private double mXValue;
        private double mYValue;

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string name, object newValue = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Edge to move; the preview and the message skip a null edge, but the move button
        /// dereferences it and both of its nodes.
        /// </summary>
        public EdgeModel OriginalEdge { get; set; }

        public double XValue
        {
            get
            {
                return mXValue;
            }
            set
            {
                if (mXValue != value)
                {
                    mXValue = value;
                    OnPropertyChanged("XValue");
                    UpdateResultingValues();
                }
            }
        }

        public double YValue
        {
            get
            {
                return mYValue;
            }
            set
            {
                if (mYValue != value)
                {
                    mYValue = value;
                    OnPropertyChanged("YValue");
                    UpdateResultingValues();
                }
            }
        }

        public MoveEdgeWindow()
        {
            this.DataContext = this;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtXPos.Focus();
            txtXPos.SelectAll();
            // Called explicitly because the setters fire only on a change; with zero offsets, the
            // preview would otherwise stay empty.
            UpdateResultingValues();

            if (OriginalEdge != null)
            {
                OriginalEdgeMessage.Content = string.Format("Verschieben von Linie {0} (P{1}/P{2})", OriginalEdge.ID, OriginalEdge.StartNode.ID, OriginalEdge.EndNode.ID);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Example: start (0/0) and end (5/0), with XValue 2 and YValue 1, give P1(2/1), P2(7/1).
        /// </summary>
        private void UpdateResultingValues()
        {
            if (OriginalEdge != null)
            {
                Point resultingStartPoint = new Point(OriginalEdge.StartNode.X + this.XValue, OriginalEdge.StartNode.Y + YValue);
                Point resultingEndPoint = new Point(OriginalEdge.EndNode.X + this.XValue, OriginalEdge.EndNode.Y + YValue);
                lblNewLineCoordinates.Content = string.Format("P1({0}/{1}), P2({2}/{3})", resultingStartPoint.X, resultingStartPoint.Y, resultingEndPoint.X, resultingEndPoint.Y);
            }
        }

        /// <summary>
        /// Moves the edge by changing X and Y on the NodeModel objects it refers to, in place,
        /// rather than creating new nodes or calling DataManager. Cancel closes without touching
        /// them.
        /// </summary>
        private void btnDialogMoveEdge_Click(object sender, RoutedEventArgs e)
        {
            OriginalEdge.StartNode.X = OriginalEdge.StartNode.X + XValue;
            OriginalEdge.StartNode.Y = OriginalEdge.StartNode.Y + YValue;
            OriginalEdge.EndNode.X = OriginalEdge.EndNode.X + XValue;
            OriginalEdge.EndNode.Y = OriginalEdge.EndNode.Y + YValue;
            Close();
        }

        private void txtXPos_GotFocus(object sender, RoutedEventArgs e)
        {
            txtXPos.SelectAll();
        }

        private void txtYPos_GotFocus(object sender, RoutedEventArgs e)
        {
            txtYPos.SelectAll();
        }
    }
}
