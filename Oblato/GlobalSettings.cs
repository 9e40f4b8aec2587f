using Oblato.Properties;
using System.ComponentModel;

namespace Oblato
{
    /// <summary>
    /// Program settings, edited in the SettingsWindow. Every change is saved at once in the user's
    /// settings (Properties.Settings), so it is kept across starts.
    /// </summary>
    public class GlobalSettings : INotifyPropertyChanged
    {
        private static GlobalSettings mInstance;
        public static GlobalSettings Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new GlobalSettings();
                }
                return mInstance;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private GlobalSettings()
        {
            // A reset without an explicit backup restores the values read at start.
            BackupValues();
        }

        [DisplayName("Hintergrundraster [m]")]
        [Description("Abstand der Linien des Hintergrundrasters.")]
        public double BackgroundGridSize
        {
            get { return Settings.Default.BackgroundGridSize; }
            set
            {
                if (Settings.Default.BackgroundGridSize != value)
                {
                    Settings.Default.BackgroundGridSize = value;
                    Save(nameof(BackgroundGridSize));
                }
            }
        }

        [DisplayName("Hintergrundraster anzeigen")]
        public bool IsBackgroundGridVisible
        {
            get { return Settings.Default.IsBackgroundGridVisible; }
            set
            {
                if (Settings.Default.IsBackgroundGridVisible != value)
                {
                    Settings.Default.IsBackgroundGridVisible = value;
                    Save(nameof(IsBackgroundGridVisible));
                }
            }
        }

        [DisplayName("Raster der Ergebniswerte [m]")]
        [Description("Ein Dreieck zeigt seinen Wert nur, wenn es einen Punkt dieses Rasters enthält; 0 zeigt die Werte aller Dreiecke.")]
        public double VectortextGridSize
        {
            get { return Settings.Default.VectortextGridSize; }
            set
            {
                if (Settings.Default.VectortextGridSize != value)
                {
                    Settings.Default.VectortextGridSize = value;
                    Save(nameof(VectortextGridSize));
                }
            }
        }

        private double mBackupBackgroundGridSize;
        private bool mBackupIsBackgroundGridVisible;
        private double mBackupVectortextGridSize;

        /// <summary>
        /// Remembers the current values for ResetFromBackup.
        /// </summary>
        public void BackupValues()
        {
            mBackupBackgroundGridSize = BackgroundGridSize;
            mBackupIsBackgroundGridVisible = IsBackgroundGridVisible;
            mBackupVectortextGridSize = VectortextGridSize;
        }

        /// <summary>
        /// Restores the values of the last BackupValues call.
        /// </summary>
        public void ResetFromBackup()
        {
            BackgroundGridSize = mBackupBackgroundGridSize;
            IsBackgroundGridVisible = mBackupIsBackgroundGridVisible;
            VectortextGridSize = mBackupVectortextGridSize;
        }

        private void Save(string name)
        {
            Settings.Default.Save();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
