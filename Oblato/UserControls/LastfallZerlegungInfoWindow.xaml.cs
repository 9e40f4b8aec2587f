using System.Windows;

namespace Oblato.UserControls
{
    /// <summary>
    /// Help on the Richtungsbezug (INDIVIDUELL, HORIZONTAL, VERTIKAL) of line loads.
    /// </summary>
    public partial class LastfallZerlegungInfoWindow : Window
    {
        public LastfallZerlegungInfoWindow()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
