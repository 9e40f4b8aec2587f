/*
 * Draws a Lager's Dx and Dz flags as two filled or hollow circles and keeps the control at a
 * constant on-screen size under system zoom. The circles are redrawn whenever ActiveLager is set
 * to a different instance or that instance raises any PropertyChanged. The scale is refreshed on
 * each CurrentSystemZoomLevel change from ViewManager.
 */
using DataModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Util;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for LagerSymbol.xaml
    /// </summary>
    public partial class LagerSymbol : UserControl
    {
        Lager mActiveLager;
        /// <summary>
        /// Detaches the handler from the previous Lager before attaching it to the new one, so only
        /// the current instance triggers redraws; setting the same instance again does nothing.
        /// </summary>
        public Lager ActiveLager { get { return mActiveLager; } set {

                if(mActiveLager != value)
                {
                    if (mActiveLager != null)
                    {
                        mActiveLager.PropertyChanged -= mActiveLager_PropertyChanged;
                    }

                    mActiveLager = value;
                    mActiveLager.PropertyChanged += mActiveLager_PropertyChanged;

                    UpdateBearingCircles();
                }
            } }

        /// <summary>
        /// Ignores the property name, so any change on the Lager redraws both circles.
        /// </summary>
        private void mActiveLager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateBearingCircles();
        }

        public LagerSymbol()
        {
            InitializeComponent();
            UpdateScaleTransform();
            // Weak, so a removed symbol can be collected.
            PropertyChangedEventManager.AddHandler(ViewManager.Instance, ViewManager_PropertyChanged, string.Empty);
        }


        private void ViewManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "CurrentSystemZoomLevel")
            {
                UpdateScaleTransform();
            }
        }

        private void UpdateScaleTransform()
        {
            this.RenderTransform = new ScaleTransform(1.0 / ViewManager.Instance.CurrentSystemZoomLevel, 1.0 / ViewManager.Instance.CurrentSystemZoomLevel);
        }

        /// <summary>
        /// A set flag gives a black circle with a black outline; a cleared flag gives a white
        /// circle with a gray outline.
        /// </summary>
        private void UpdateBearingCircles()
        {
            LagerDx.Fill = mActiveLager.Dx ? Brushes.Black : Brushes.White;
            LagerDz.Fill = mActiveLager.Dz ? Brushes.Black : Brushes.White;

            LagerDx.Stroke = mActiveLager.Dx ? Brushes.Black : Brushes.Gray;
            LagerDz.Stroke = mActiveLager.Dz ? Brushes.Black : Brushes.Gray;
        }
    }
}
