/*
 * Dialog that copies OriginalNode either to absolute coordinates or by a relative offset. The mode
 * comes from two radio buttons. In absolute mode, the text boxes hold the target coordinates. In
 * relative mode, they hold deltas, and ResultingXValue and ResultingYValue show the original
 * position plus those deltas in extra boxes. The copy button parses the active set of boxes and
 * passes one point, plus the loads and bearings flags, to DataManager.CloneNode. The window stays
 * open if the text does not parse.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using CentralDataManager;
using DataModel;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for CopyNodeWindow.xaml
    /// </summary>
    public partial class CopyNodeWindow : Window, INotifyPropertyChanged
    {

        private double mXValue;
        private double mYValue;
        /// <summary>
        /// Preview of the copy position, recomputed only in relative mode.
        /// </summary>
        private double mResultingXValue;
        private double mResultingYValue;

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string name, object newValue = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Node to copy; UpdateResultingValues and the copy button dereference it without a check,
        /// so it must be set before the window is shown.
        /// </summary>
        public NodeModel OriginalNode { get; set; }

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
                    // Affects the preview only in relative mode; in absolute mode the value is
                    // itself the target coordinate.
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

        public double ResultingXValue
        {
            get
            {
                return mResultingXValue;
            }
            set
            {
                if (mResultingXValue != value)
                {
                    mResultingXValue = value;
                    OnPropertyChanged("ResultingXValue");
                }
            }
        }

        public double ResultingYValue
        {
            get
            {
                return mResultingYValue;
            }
            set
            {
                if (mResultingYValue != value)
                {
                    mResultingYValue = value;
                    OnPropertyChanged("ResultingYValue");
                }
            }
        }

        public CopyNodeWindow()
        {
            this.DataContext = this;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts in absolute mode, where the two input boxes are the copy's coordinates.
            radioCopyTypeAbsolute.IsChecked = true;
            txtXPos.Focus();
            txtXPos.SelectAll();

            if (OriginalNode != null)
            {
                OriginalNodeMessage.Content = string.Format("Erzeugen einer Kopie von Punkt {0} ({1}/{2})", OriginalNode.ID, OriginalNode.X, OriginalNode.Y);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Example: a node at (2/5) with deltas 1.5 and -2 gives a result of (3.5/3). In absolute
        /// mode nothing is recomputed, so the result boxes keep their last relative values.
        /// </summary>
        private void UpdateResultingValues()
        {
            if (radioCopyTypeRelative.IsChecked == true)
            {
                this.ResultingXValue = OriginalNode.X + this.XValue;
                this.ResultingYValue = OriginalNode.Y + this.YValue;
            }
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Both modes share txtXPos and txtYPos and only the hints change, so a delta typed in
            // relative mode is read as an absolute coordinate after switching back.
            if (radioCopyTypeAbsolute.IsChecked == true)
            {
                txtResultingXPos.Visibility = Visibility.Collapsed;
                txtResultingYPos.Visibility = Visibility.Collapsed;
                MaterialDesignThemes.Wpf.HintAssist.SetHint(txtXPos, "X-Koordinate der Kopie");
                MaterialDesignThemes.Wpf.HintAssist.SetHint(txtYPos, "Z-Koordinate der Kopie");
            }
            else
            {
                txtResultingXPos.Visibility = Visibility.Visible;
                txtResultingYPos.Visibility = Visibility.Visible;
                MaterialDesignThemes.Wpf.HintAssist.SetHint(txtXPos, "Delta(x)");
                MaterialDesignThemes.Wpf.HintAssist.SetHint(txtYPos, "Delta(z)");
                // Recomputes on entering relative mode, because the values may have been typed
                // while absolute mode was active.
                UpdateResultingValues();
            }
        }

        /// <summary>
        /// Reads the text boxes, not the properties, with the current culture; empty or
        /// non-numeric text leaves the window open with a notice. In relative mode the read-only
        /// result boxes are parsed, so the copy lands where the preview shows.
        /// </summary>
        private void btnDialogCopyNode_Click(object sender, RoutedEventArgs e)
        {
            bool copyLoads = chkCopyLoads.IsChecked == true;
            bool copyBearings = chkCopyBearings.IsChecked == true;
            // Initialised because the && can skip the second TryParse, which would otherwise leave
            // y unassigned for the compiler.
            double x = 0, y = 0;
            bool valid;
            if (radioCopyTypeAbsolute.IsChecked == true)
            {
                valid = double.TryParse(txtXPos.Text, out x) && double.TryParse(txtYPos.Text, out y);
            }
            else
            {
                valid = double.TryParse(txtResultingXPos.Text, out x) && double.TryParse(txtResultingYPos.Text, out y);
            }
            if (!valid)
            {
                MessageBox.Show("Bitte gültige Koordinaten eingeben.", "Punkt kopieren");
                return;
            }
            // Loads and bearings are copied only when their boxes are checked; unchecked or
            // indeterminate counts as false.
            CentralDataManager.DataManager.Instance.CloneNode(OriginalNode, new Point(x, y), copyBearings, copyLoads);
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
