using System.ComponentModel;
using Util;
using Util.PropertyChanged;

namespace DataModel
{
    /// <summary>
    /// Provides visual elements of the hole.
    /// </summary>
    public class HoleVM : Model
    {
        /// <summary>
        /// Readonly: each hole view model stays tied to one model for its whole lifetime.
        /// </summary>
        public readonly HoleModel ParentModel;
        private double mX;
        /// <summary>
        /// Represents the visual x-coordinate of the node.
        /// </summary>
        public double X
        {
            get { return mX; }
            set
            {
                if (mX != value)
                {
                    mX = value;
                    OnPropertyChanged("X");
                }
            }
        }

        private double mY;
        /// <summary>
        /// Represents the visual y-coordinate of the node.
        /// </summary>
        public double Y
        {
            get { return mY; }
            set
            {
                if (mY != value)
                {
                    mY = value;
                    OnPropertyChanged("Y");
                }
            }
        }

        private double mCrosshairCenter;
        /// <summary>
        /// Represents the visual x center of the crosshair.
        /// </summary>
        public double CrosshairCenter
        {
            get { return mCrosshairCenter; }
            set
            {
                if (mCrosshairCenter != value)
                {
                    mCrosshairCenter = value;
                    OnPropertyChanged("CrosshairCenter");
                }
            }
        }

        /// <summary>
        /// The size stays 15 at every zoom level; only the position follows the scale factor.
        /// </summary>
        private double mDiameter = 15;
        /// <summary>
        /// Represents the diameter of the visual element.
        /// </summary>
        public double Diameter
        {
            get { return mDiameter; }
            set
            {
                if (mDiameter != value)
                {
                    mDiameter = value;
                    OnPropertyChanged("Diameter");
                }
            }
        }
        /// <summary>
        /// Creates a new instance of the holeVM class.
        /// </summary>
        /// <param name="model"></param>
        public HoleVM(HoleModel model)
        {
            ParentModel = model;
            ParentModel.PropertyChanged += parentModel_PropertyChanged;
            // Reacts to every ViewManager property without filtering, so unrelated changes also
            // recompute the coordinates, which is harmless because they are idempotent. The
            // subscription is weak, so a removed hole can be collected.
            PropertyChangedEventManager.AddHandler(ViewManager.Instance, ViewManager_PropertyChanged, string.Empty);

            // Initial setup
            CalculateCoordinates();
        }

        /// <summary>
        /// Handles PropertyChanged event of the ViewManager.
        /// </summary>
        private void ViewManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalculateCoordinates();
        }

        /// <summary>
        /// Handles PropertyChanged event of the ParentModel-
        /// </summary>
        private void parentModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalculateCoordinates();
        }

        /// <summary>
        /// Calculates the visual x and y coordinates based on
        /// the parent model's coordinates and ViewManager's scale factor
        /// </summary>
        private void CalculateCoordinates()
        {
            // Shifts the scaled position by half the diameter so the point is the top-left corner
            // of a circle centered on the hole, e.g. a hole at 10 with scale 20 gives 200 - 7.5 =
            // 192.5.
            X = ParentModel.X * ViewManager.Instance.ScaleFactor - Diameter / 2;
            Y = ParentModel.Y * ViewManager.Instance.ScaleFactor - Diameter / 2;
            // The crosshair is centered within the circle's own 15 x 15 box, at 7.5.
            CrosshairCenter = Diameter / 2;
        }
    }
}
