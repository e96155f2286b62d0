using Global.SettingsManager;
using SettingsType = Global.SettingsManager.Enums.SettingsType;

namespace Global
{
    /// <summary>
    /// The program's settings, kept in Global.settings in the settings location.
    /// </summary>
    public static class GlobalSettings
    {
        public static SettingsDataStructure Settings { get; private set; } = new SettingsDataStructure();

        public static string FileName
        {
            get { return SettingsLocationManager.Instance.GetFilePath(SettingsType.Settings, "Global.settings"); }
        }

        /// <summary>
        /// Loads the settings file; without one the settings start empty.
        /// </summary>
        public static void Init()
        {
            Settings = new SettingsDataStructure();
            Settings.LoadFromFile(FileName);
        }

        public static void Save()
        {
            Settings.SaveToFile(FileName);
        }
    }
}
