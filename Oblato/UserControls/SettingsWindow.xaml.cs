/*
 * Edits GlobalSettings.Instance directly through a property grid, saves a backup when the window
 * loads, and restores it on Cancel or on any close not made through the buttons. OK keeps the
 * edited values because they were written to the shared instance all along.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        bool isWindowClosedByButtons = false;

        public SettingsWindow()
        {
            InitializeComponent();

            GlobalSettingsPropertyGrid.SelectedObject = GlobalSettings.Instance;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Done on load, so the backup holds the values from before any edit in this window.
            GlobalSettings.Instance.BackupValues();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            isWindowClosedByButtons = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            GlobalSettings.Instance.ResetFromBackup();
            isWindowClosedByButtons = true;
            this.Close();
        }

        /// <summary>
        /// A close through the title bar or Alt+F4 leaves the flag false and restores the backup,
        /// acting like Cancel.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if(isWindowClosedByButtons == false)
            {
                GlobalSettings.Instance.ResetFromBackup();
            }
        }
    }
}
