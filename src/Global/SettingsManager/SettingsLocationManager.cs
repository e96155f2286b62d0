using System;
using System.Linq;
using System.IO;
using SettingsType = Global.SettingsManager.Enums.SettingsType;
using Components = Global.SettingsManager.Enums.Components;
using Product = Global.SettingsManager.Enums.Products;

namespace Global.SettingsManager
{
    /// <summary>
    /// Класс для работы с директорией настроек.
    /// </summary>
    public class SettingsLocationManager
    {
        /// <summary>
        /// Singleton этого класса
        /// </summary>
        private static readonly Lazy<SettingsLocationManager> _instance = new Lazy<SettingsLocationManager>(() => new SettingsLocationManager());

        /// <summary>
        /// Holds the application startup folder until one of the Init overloads is called.
        /// </summary>
        private string _baseLocation;

        /// <summary>
        /// Базовый конструктор класса.
        /// </summary>
        protected SettingsLocationManager()
        {
            _baseLocation = System.Windows.Forms.Application.StartupPath;
        }

        /// <summary>
        /// Возвращает экземпляр синглетона этого класса
        /// </summary>
        public static SettingsLocationManager Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// Базовый путь к папке с настройками.
        /// </summary>
        public string BaseLocation
        {
            get { return _baseLocation; }
        }

        /// <summary>
        /// Moves the base to the per-user product and version folder and creates it. Paths handed
        /// out earlier keep the old base.
        /// </summary>
        public void Init(Product product, int majorVersion)
        {
            _baseLocation = SettingsLocation.GetSettingsLocation(product, majorVersion);
            CreateDirectoryIfNotExists(_baseLocation);
        }

        public void Init(string path)
        {
            _baseLocation = path;
            CreateDirectoryIfNotExists(_baseLocation);
        }

        /// <summary>
        /// Возвращает путь к заданной директории.
        /// </summary>
        /// <param name="type">Тип настроек</param>
        /// <returns>Путь к запрошенной папке</returns>
        public string GetLocation(SettingsType type)
        {
            // Every type resolves under the base location except ExternalAssemblies, which always
            // stays under the startup folder.
            var path = Path.Combine(_baseLocation, type.ToString());
            if (type == SettingsType.ExternalAssemblies)
            {
                path = Path.Combine(
                       System.Windows.Forms.Application.StartupPath,
                       type.ToString());
            }
            
            CreateDirectoryIfNotExists(path);
            // Each call creates the folder if needed and returns the path with a trailing
            // backslash.
            return string.Format("{0}\\", path);
        }

        /// <summary>
        /// Возвращает путь к файлу в заданной директории.
        /// </summary>
        /// <param name="type">Тип настроек</param>
        /// <param name="fileName">Имя файла</param>
        /// <returns>Путь к запрошенному файлу</returns>
        public string GetFilePath(SettingsType type, string fileName)
        {
            // If fileName is a rooted path, Path.Combine returns it alone and the settings folder
            // is ignored.
            return Path.Combine(GetLocation(type), fileName);
        }

        /// <summary>
        /// Создает директорию по указанному пути, если она не существует
        /// </summary>
        /// <param name="path">Путь</param>
        private void CreateDirectoryIfNotExists(string path)
        {
            if (!Directory.Exists(path))
            {
                // CreateDirectory also creates missing parent folders.
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// Expects "-sp &lt;path&gt;". The flag is matched case-insensitively, only its first
        /// occurrence is used, and that pair is removed; e.g. {"a","-SP","dir","b"} returns
        /// {"a","b"}. Throws when "-sp" is absent or is the last argument.
        /// </summary>
        public static string[] InitFromCommandArguments(string[] args)
        {
            var argList = args.ToList();
            var index = argList.FindIndex(s => s.Equals("-sp", StringComparison.OrdinalIgnoreCase));
            if (index < 0 || (argList.Count - 1 == index))
                throw new Exception("arguments is invalid");
            var settingsPath = argList[index + 1];
            argList.RemoveRange(index, 2);
            SettingsLocationManager.Instance.Init(settingsPath);
            return argList.ToArray();
            
        }
    }
}
