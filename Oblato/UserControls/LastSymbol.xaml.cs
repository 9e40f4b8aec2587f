using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using Util;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for LastSymbol.xaml
    /// </summary>
    public partial class LastSymbol : UserControl
    {
        /// <summary>
        /// Both arrows start collapsed. VNode shows PunktlastSymbol, VEdge shows LinienlastSymbol.
        /// </summary>
        public LastSymbol()
        {
            InitializeComponent();
            UpdateScaleTransform();
            ViewManager.Instance.PropertyChanged += ViewManager_PropertyChanged;
        }

        private void ViewManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentSystemZoomLevel")
            {
                UpdateScaleTransform();
            }
        }

        /// <summary>
        /// Inverse of the system zoom, so the load symbol keeps its size on screen.
        /// </summary>
        private void UpdateScaleTransform()
        {
            this.RenderTransform = new ScaleTransform(1.0 / ViewManager.Instance.CurrentSystemZoomLevel, 1.0 / ViewManager.Instance.CurrentSystemZoomLevel);
        }
    }
}
