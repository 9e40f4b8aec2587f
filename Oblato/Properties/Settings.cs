using System.Configuration;

namespace Oblato.Properties
{
    /// <summary>
    /// The user's program settings, stored per user by the .NET configuration system and kept
    /// across starts. GlobalSettings reads and writes them.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public double BackgroundGridSize
        {
            get { return (double)this["BackgroundGridSize"]; }
            set { this["BackgroundGridSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsBackgroundGridVisible
        {
            get { return (bool)this["IsBackgroundGridVisible"]; }
            set { this["IsBackgroundGridVisible"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public double VectortextGridSize
        {
            get { return (double)this["VectortextGridSize"]; }
            set { this["VectortextGridSize"] = value; }
        }
    }
}
