using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Util;

namespace Oblato.UserControls.ResultVisuals
{
    /// <summary>
    /// Scrollable result canvas (ZCanvas). The mouse wheel zooms it through
    /// ViewManager.CurrentResultZoomLevel, which the canvas follows.
    /// </summary>
    public partial class MyZoomControl : UserControl
    {
        public MyZoomControl()
        {
            InitializeComponent();
            // The drawing is shifted by VisualTranslateX/Y, so the canvas spans twice that to show
            // coordinates from Globals.MinimumSupportedCoordinate up to its mirror value.
            ZCanvas.Width = 2 * ViewManager.Instance.VisualTranslateX;
            ZCanvas.Height = 2 * ViewManager.Instance.VisualTranslateY;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts with the origin of the system near the top left corner.
            ZScrollViewer.ScrollToHorizontalOffset((ViewManager.Instance.VisualTranslateX - 50) * ViewManager.Instance.CurrentResultZoomLevel);
            ZScrollViewer.ScrollToVerticalOffset((ViewManager.Instance.VisualTranslateY - 50) * ViewManager.Instance.CurrentResultZoomLevel);
        }

        private void ZScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each notch zooms by 10 percent, within the limits of the ViewManager.
            double zoom = ViewManager.Instance.CurrentResultZoomLevel * (e.Delta > 0 ? 1.1 : 1 / 1.1);
            zoom = Math.Max(ViewManager.Instance.MinZoomLevel, Math.Min(ViewManager.Instance.MaxZoomLevel, zoom));
            ViewManager.Instance.CurrentResultZoomLevel = zoom;
            e.Handled = true;
        }
    }
}
