using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace InstInterface.InstallerActions
{
    /// <summary>
    /// Читает из реестра список файлов и папок, записанный при установке, в PathList; список
    /// заполняется на месте, так что RemoveFilesAction, держащий тот же список, удаляет именно их
    /// </summary>
    public class GetFileListAction : InstallerAction
    {
        private readonly List<FileSystemInfo> pathList = new List<FileSystemInfo>();

        public override string Name
        {
            get { return "GetFileListAction"; }
        }

        /// <summary>
        /// Ключ продукта в HKCU; если не задан, берётся ключ, куда пишут действия установки
        /// </summary>
        public string RegistryPath { get; set; }

        public List<FileSystemInfo> PathList
        {
            get { return pathList; }
        }

        public override bool Do()
        {
            string registryPath = string.IsNullOrEmpty(RegistryPath)
                ? string.Format(@"Software\{0}\Software\{1}\{2}\{3}", Product.ProductDescription.Manufacturer,
                                Product.ProductDescription.Locale, Product.ProductDescription.Name, Product.ProductDescription.Version)
                : RegistryPath;
            pathList.Clear();
            try
            {
                using (RegistryKey productKey = Registry.CurrentUser.OpenSubKey(registryPath))
                {
                    // Списки лежат в подключах ключа продукта; его собственные значения - не пути
                    if (productKey != null)
                        ReadSubKeys(productKey);
                }
            }
            catch (Exception ex)
            {
                Logger.Write("The action " + Name + " has failed: " + ex, Logger.MessageStatus.Error);
                Processor.InstallProcessError("Reading the installed file list failed: " + ex.Message);
                return false;
            }
            Processor.ReportProgress(Name, StartPercent, true);
            return true;
        }

        /// <summary>
        /// Имя значения - полный путь, данные говорят, папка это ("DIR", "Folder", "1") или файл
        /// </summary>
        private void ReadFileList(RegistryKey key)
        {
            foreach (string valueName in key.GetValueNames())
            {
                string kind = Convert.ToString(key.GetValue(valueName));
                if (kind == "DIR" || kind == "Folder" || kind == "1")
                    pathList.Add(new DirectoryInfo(valueName));
                else if (valueName != string.Empty)
                    pathList.Add(new FileInfo(valueName));
            }
            ReadSubKeys(key);
        }

        private void ReadSubKeys(RegistryKey key)
        {
            foreach (string subKeyName in key.GetSubKeyNames())
            {
                using (RegistryKey subKey = key.OpenSubKey(subKeyName))
                {
                    ReadFileList(subKey);
                }
            }
        }

        public override void Undo()
        {
        }
    }
}
