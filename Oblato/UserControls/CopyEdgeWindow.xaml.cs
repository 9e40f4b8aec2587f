/*
 * Dialog that copies OriginalEdge shifted by the offsets XValue and YValue. Every change to an
 * offset refreshes a label that previews the new endpoint coordinates. Confirming computes the
 * same shifted points and passes them, together with the two checkbox flags, to
 * DataManager.CloneEdge.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using CentralDataManager;
using DataModel;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for CopyEdgeWindow.xaml
    /// </summary>
    public partial class CopyEdgeWindow : Window, INotifyPropertyChanged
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
        /// Edge to copy; the preview and the message skip a null edge, but the copy button
        /// dereferences it, so it must be set before the window is shown.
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
                // Each change to an offset refreshes the preview label immediately.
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

        public CopyEdgeWindow()
        {
            this.DataContext = this;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtXPos.Focus();
            txtXPos.SelectAll();
            // Called explicitly because the setters fire only on a change; with both offsets still
            // at zero, the label would otherwise stay empty. At zero offset it shows the original
            // coordinates.
            UpdateResultingValues();

            if (OriginalEdge != null)
            {
                OriginalEdgeMessage.Content = string.Format("Erzeugen einer Kopie von Linie {0} (P{1}/P{2})", OriginalEdge.ID, OriginalEdge.StartNode.ID, OriginalEdge.EndNode.ID);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shifts both endpoints by the same offsets. Example: start (1/2) and end (4/2), with
        /// XValue 3 and YValue -1, give P1(4/1), P2(7/1).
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

        private void btnDialogCopyEdge_Click(object sender, RoutedEventArgs e)
        {
            // An unchecked or indeterminate box counts as false.
            bool copyLoads = chkCopyLoads.IsChecked == true;
            bool copyBearings = chkCopyBearings.IsChecked == true;
            // Uses the same arithmetic as the preview, so the copy lands at the coordinates shown.
            Point startPoint = new Point(OriginalEdge.StartNode.X + this.XValue, OriginalEdge.StartNode.Y + YValue);
            Point endPoint = new Point(OriginalEdge.EndNode.X + this.XValue, OriginalEdge.EndNode.Y + YValue);
            CentralDataManager.DataManager.Instance.CloneEdge(OriginalEdge, startPoint, endPoint, copyBearings, copyLoads);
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
