/*
 * Keeps this symbol control at a constant on-screen size by scaling it with the inverse of the
 * system zoom level. The scale is applied once in the constructor and again each time ViewManager
 * reports a CurrentSystemZoomLevel change.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Util;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for FederSymbol.xaml
    /// </summary>
    public partial class FederSymbol : UserControl
    {
        public FederSymbol()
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
            // At zoom 4.0 this yields a scale of 0.25 on both axes, quartering the symbol.
            this.RenderTransform = new ScaleTransform(1.0 / ViewManager.Instance.CurrentSystemZoomLevel, 1.0 / ViewManager.Instance.CurrentSystemZoomLevel);
        }
    }
}
