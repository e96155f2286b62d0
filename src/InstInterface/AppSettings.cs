/*
 * One shared instance holds two settings that are read from and written to an XML file in the
 * program's base directory with XmlSerializer. Load remembers the file path for the parameterless
 * Save. If Load never ran, Save builds the same path itself.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace InstHost
{
    /// <summary>
    /// Настройки хоста из Uninstall.config рядом с ним: файл пишет CreateUninstallerAction, и хост,
    /// запущенный из папки деинсталлятора, переходит в режим удаления
    /// </summary>
    public class AppSettings
    {
        public const string FileName = "Uninstall.config";

        private static AppSettings instance;
        private string path;

        public static AppSettings Instance
        {
            get
            {
                if (instance == null)
                    instance = new AppSettings();
                return instance;
            }
        }

        public bool Uninstall { get; set; }

        public string DefaultSelected { get; set; }

        /// <summary>
        /// Читает Uninstall.config из папки хоста; без файла остаются значения по умолчанию
        /// </summary>
        public void Load()
        {
            path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
            // With no file the current values stay, which on a fresh instance are false and null.
            if (!File.Exists(path))
                return;
            using (FileStream stream = File.OpenRead(path))
            {
                // Reads into a separate object and copies both properties, so the shared Instance
                // stays the object callers hold. Malformed XML throws out of Load.
                AppSettings loaded = (AppSettings)new XmlSerializer(typeof(AppSettings)).Deserialize(stream);
                Uninstall = loaded.Uninstall;
                DefaultSelected = loaded.DefaultSelected;
            }
        }

        public bool Save()
        {
            // The path field is set only by Load.
            return Save(path ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName));
        }

        public bool Save(string fileName)
        {
            try
            {
                // File.Create overwrites an existing file. Any failure is logged and returned as
                // false rather than thrown.
                using (FileStream stream = File.Create(fileName))
                {
                    // Only the public read-write properties Uninstall and DefaultSelected are
                    // written. The constant and the static Instance are not.
                    new XmlSerializer(typeof(AppSettings)).Serialize(stream, this);
                }
                return true;
            }
            catch (Exception ex)
            {
                InstInterface.Logger.Write("AppSettings.Save: " + ex, InstInterface.Logger.MessageStatus.Error);
                return false;
            }
        }
    }
}
